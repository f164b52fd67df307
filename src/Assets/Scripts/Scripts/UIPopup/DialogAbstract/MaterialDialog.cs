/*
 * Lists every material the player owns with an amount above zero, one Text line each, reading
 * "name xN". The Text items are pooled, so reopening the dialog reuses and hides the previous
 * lines rather than creating new ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MaterialDialog : BaseDialog
{
    /// <summary>
    /// Pool of material lines; it only grows, and lines beyond the current material count stay
    /// hidden.
    /// </summary>
    private List<Text> lsItemMaterial = new List<Text>();
    public GameObject itemMaterial;
    public RectTransform itemContainer;

    public override void Setup(DialogParam param)
    {
        base.Setup(param);
        List<MaterialData> materialDataList = new List<MaterialData>();
        foreach (var data in SingletonMono<DataAPIManager>.instance.GetPlayerMaterialData())
        {
            if (data.Value.amount > 0)
            {
                materialDataList.Add(data.Value);
            }
        }
        lsItemMaterial.ForEach(item => item.gameObject.SetActive(false));
        for (int i = lsItemMaterial.Count; i < materialDataList.Count; i++)
        {
            lsItemMaterial.Add(Instantiate(itemMaterial, itemContainer, false).GetComponent<Text>());
        }
        for (int i = 0; i < materialDataList.Count; i++)
        {
            ConfigMaterialRecord configMaterial = ConfigManager.configMaterial.GetRecord(materialDataList[i].id);
            lsItemMaterial[i].gameObject.SetActive(true);
            // For example, a material named Iron with amount 3 shows as "Iron x3".
            lsItemMaterial[i].text = configMaterial.material_name + " x" + materialDataList[i].amount;
        }
    }

    public void OnClickHideDialog()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.MaterialDialog);
    }

    #region Back android
    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<SoundManager>.instance.ButtonSFX();
        OnClickHideDialog();
    }
    #endregion
}
