/*
 * Fills the material picker with one ItemObjectMaterial per material that fits the current
 * weapon's type and the requested material type, and offers a jump to the gacha view. Setup reuses
 * a pool of item objects, growing it when needed, and passes itself to each item so the item can
 * reach the weapon being upgraded through weaponView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectMaterialDialog : BaseDialog
{
    /// <summary>
    /// Pool of item instances; it only grows, and entries beyond the current list stay hidden.
    /// </summary>
    private List<ItemObjectMaterial> lsItemObjectMaterial = new List<ItemObjectMaterial>();
    public GameObject itemObjectMaterial;
    public RectTransform itemContainer;
    [HideInInspector] public WeaponView weaponView;
    public Button btnGotoShop;



    protected override void Awake()
    {
        base.Awake();
    }
    private List<ConfigMaterialRecord> listConfigMat;
    public override void Setup(DialogParam param)
    {
        base.Setup(param);
        var param_ = param as SelectMaterialDialogParam;
        weaponView = param_.weaponView;
        listConfigMat = ConfigManager.configMaterial.GetListMaterial(weaponView.weaponDetail.configWeapon.weaponType, param_.materialType);
        // With a pool of 3 and 5 materials, 2 items are created; with 2 materials, the third
        // pooled item stays hidden.
        lsItemObjectMaterial.ForEach(item => item.gameObject.SetActive(false));
        if (lsItemObjectMaterial.Count < listConfigMat.Count)
        {
            for (int i = lsItemObjectMaterial.Count; i < listConfigMat.Count; i++)
            {
                GameObject newObj = Instantiate(itemObjectMaterial, itemContainer, false);
                newObj.SetActive(false);
                var itemObj = newObj.GetComponent<ItemObjectMaterial>();
                lsItemObjectMaterial.Add(itemObj);
            }

        }
        for (int i = 0; i < listConfigMat.Count; i++)
        {
            lsItemObjectMaterial[i].gameObject.SetActive(true);
            lsItemObjectMaterial[i].Setup(listConfigMat[i], this);
        }
    }

    public void OnClickGoToGacha()
    {
        // The current weapon id is stored as the one to come back to before the view switches, and
        // the gacha view also receives the weapon id and material type.
        weaponView.weaponSelect.idWeaponComeBackToUpgrade = weaponView.weaponSelect.idWeapon;
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.GachaView, new GachaViewParam
        {
            idWeapon = weaponView.weaponSelect.idWeapon,
            idMaterialType = weaponView.idMaterialType
        });
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.SelectMaterialDialog);
    }

    public void OnClickHideDialog()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.SelectMaterialDialog);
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
