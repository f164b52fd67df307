using System.Collections.Generic;
using UnityEngine;

/// <summary>The 3D stage of the weapon screen: shows the model of the selected weapon.</summary>
public class WeaponViewModel : MonoBehaviour
{
    [SerializeField]
    private Transform transContainer;

    /// <summary>
    /// Model of the weapon shown
    /// </summary>
    [HideInInspector]
    public WeaponModelElement weaponModelElement;

    private int idCurrentWeapon;
    private Dictionary<string, WeaponModelElement> dicModel = new Dictionary<string, WeaponModelElement>();

    public void ChangeModelWeapon(int _idWeapon)
    {
        if (idCurrentWeapon == _idWeapon)
            return;

        if (weaponModelElement)
            weaponModelElement.gameObject.SetActive(false);

        idCurrentWeapon = _idWeapon;
        ConfigWeaponRecord configWeapon = ConfigManager.configWeapon.GetRecord(idCurrentWeapon);

        if (dicModel.ContainsKey(configWeapon.prefabName))
        {
            weaponModelElement = dicModel[configWeapon.prefabName];
            weaponModelElement.gameObject.SetActive(true);
        }
        else
        {
            GameObject goModel = Instantiate(Resources.Load("WeaponModel/model_" + configWeapon.prefabName, typeof(GameObject))) as GameObject;
            goModel.transform.SetParent(transContainer, false);
            goModel.transform.localPosition = Vector3.zero;
            goModel.transform.localRotation = Quaternion.identity;
            goModel.transform.localScale = Vector3.one;

            weaponModelElement = goModel.GetComponent<WeaponModelElement>();
            dicModel.Add(configWeapon.prefabName, weaponModelElement);
        }
    }
}
