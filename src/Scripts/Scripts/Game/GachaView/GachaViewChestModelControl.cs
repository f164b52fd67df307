using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one chest model at a time under transContainer. Instances are cached by prefab name and
/// reused.
/// </summary>
public class GachaViewChestModelControl : MonoBehaviour
{
    [SerializeField]
    private Transform transContainer;

    /// <summary>
    /// Camera Chest
    /// </summary>
    [SerializeField] Camera camChest;

    private int idCurrentChest;
    private GameObject goCurrentChestModel;
    private Dictionary<string, GameObject> dicModel = new Dictionary<string, GameObject>();

    /// <summary>
    /// Off/On Camera Model
    /// </summary>
    public void ToggleCamera(bool isActive)
    {
        camChest.enabled = isActive;
    }

    /// <summary>
    /// Thay đổi Chest Model
    /// </summary>
    public void ChangeChestModel(int _idChest)
    {
        // idCurrentChest starts at 0, so a first call with id 0 returns without loading a model.
        if (idCurrentChest == _idChest)
            return;

        if (goCurrentChestModel)
            goCurrentChestModel.SetActive(false);

        //Gán id Chest
        idCurrentChest = _idChest;

        //Lấy ra config Chest thông qua id Chest
        ConfigChestRecord configChest = ConfigManager.configChest.GetRecord(idCurrentChest);

        // Chests that share a prefab_name share one instance.
        if (dicModel.ContainsKey(configChest.prefab_name))
        {
            goCurrentChestModel = dicModel[configChest.prefab_name];
            goCurrentChestModel.SetActive(true);
        }
        else
        {
            // The prefab must exist at Resources/ChestModel/model_<prefab_name>. Otherwise the
            // load returns null and Instantiate fails.
            goCurrentChestModel = Instantiate(Resources.Load("ChestModel/model_" + configChest.prefab_name, typeof(GameObject))) as GameObject;

            //Gán prefab mới vào
            goCurrentChestModel.transform.SetParent(transContainer, false);
            // SetParent with false keeps the prefab's local values, so they are reset here to sit
            // exactly at the container origin.
            goCurrentChestModel.transform.localPosition = Vector3.zero;
            goCurrentChestModel.transform.localRotation = Quaternion.identity;
            goCurrentChestModel.transform.localScale = Vector3.one;

            //Add vào trong dictionary
            dicModel.Add(configChest.prefab_name, goCurrentChestModel);
        }
    }
}
