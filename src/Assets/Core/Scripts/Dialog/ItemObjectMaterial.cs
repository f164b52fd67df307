/*
 * Shows one material slot in the material picker and, when tapped, assigns that material to the
 * weapon being upgraded. SelectMaterialDialog calls Setup on a pooled item, which reads the
 * player's owned amount and sets the icon, rarity frame and lock overlay. Start then caches the
 * WeaponDetail reached through the dialog stored by Setup, so Setup has to run first.
 * OnSelectMaterial writes the choice into that WeaponDetail and closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemObjectMaterial : MonoBehaviour
{
    public Image imgMaterial;
    public Image imgFrameMaterial;
    public Image imgStarMaterial;
    public Image imgBlock;
    public Text txtAmount;
    public Text txtBonus;


    private ConfigMaterialRecord configMaterialRecord;
    private SelectMaterialDialog selectMaterialDialog;



    public Button btnSelectMaterial;
    private WeaponDetail weaponDetail;
    /// <summary>
    /// Owned count captured by Setup; OnSelectMaterial reads it to ignore materials the player has
    /// none of.
    /// </summary>
    private int currentAmount;
    private void Start()
    {
        weaponDetail = selectMaterialDialog.weaponView.weaponDetail;

    }
    public void Setup(ConfigMaterialRecord configMat, SelectMaterialDialog selectMaterialDialog_)
    {
        configMaterialRecord = configMat;
        selectMaterialDialog = selectMaterialDialog_;
        // An id missing from the player's material data counts as zero owned instead of being
        // looked up.
        if (SingletonMono<DataAPIManager>.instance.GetPlayerMaterialData().ContainsKey(DataKeyUtilites.ToKey(configMat.id)))
        {
            currentAmount = SingletonMono<DataAPIManager>.instance.GetObjectAmount(ObjectType.material, configMat.id);
        }
        else
        {
            currentAmount = 0;
        }
        // With 3 owned the label reads " x3" and the lock overlay is hidden; with 0 the overlay
        // shows and the label reads " x0", its active state left as it was.
        if (currentAmount > 0)
        {
            imgBlock.gameObject.SetActive(false);
            txtAmount.gameObject.SetActive(true);
            txtAmount.text = " x" + currentAmount;
        }
        else
        {
            imgBlock.gameObject.SetActive(true);
            txtAmount.text = " x0";
        }
        // The sprite is looked up by the record's image name in SystemUIControl's sprite
        // dictionary, so that name must be a key there.
        imgMaterial.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configMaterialRecord.image_name];
        SingletonMono<SystemUIControl>.instance.SetBgRareMaterial(imgFrameMaterial, imgStarMaterial, configMaterialRecord.rare);

    }


    public void OnSelectMaterial()
    {
        // Tapping a material the player owns none of does nothing and leaves the dialog open.
        if (currentAmount <= 0) return;
        // Each case flags that slot as filled, refreshes the weapon's material check and slot
        // sprite, and stores the record in the slot's own field; any other type changes nothing
        // but still closes the dialog.
        switch (configMaterialRecord.materialType)
        {
            case MaterialType.damage:
                weaponDetail.isDamageMaterial = true;
                weaponDetail.CheckEnoughMaterial();
                weaponDetail.SetSpriteMaterial(configMaterialRecord);
                weaponDetail.configMaterialDamage = configMaterialRecord;
                // An entry of the same type already in listConfigMaterial is swapped for this
                // record, which goes to the end of the list; if the list holds no entry of this
                // type it is left unchanged.
                var materialDamage = weaponDetail.listConfigMaterial.Find(x => x.materialType == configMaterialRecord.materialType);
                if (weaponDetail.listConfigMaterial.Exists(x => x.materialType == configMaterialRecord.materialType))
                {
                    if (materialDamage != null)
                        weaponDetail.listConfigMaterial.Remove(materialDamage);
                    weaponDetail.listConfigMaterial.Add(configMaterialRecord);
                }
                break;

            case MaterialType.accuracy:
                weaponDetail.isAccuracyMaterial = true;
                weaponDetail.CheckEnoughMaterial();
                weaponDetail.SetSpriteMaterial(configMaterialRecord);
                weaponDetail.configMaterialAccuracy = configMaterialRecord;
                var materialAccurancy = weaponDetail.listConfigMaterial.Find(x => x.materialType == configMaterialRecord.materialType);
                if (weaponDetail.listConfigMaterial.Exists(x => x.materialType == configMaterialRecord.materialType))
                {
                    if (materialAccurancy != null)
                        weaponDetail.listConfigMaterial.Remove(materialAccurancy);
                    weaponDetail.listConfigMaterial.Add(configMaterialRecord);
                }
                break;

            case MaterialType.critical:
                weaponDetail.isCriticalMaterial = true;
                weaponDetail.CheckEnoughMaterial();
                weaponDetail.SetSpriteMaterial(configMaterialRecord);
                weaponDetail.configMaterialCritical = configMaterialRecord;
                var materialCritical = weaponDetail.listConfigMaterial.Find(x => x.materialType == configMaterialRecord.materialType);
                if (weaponDetail.listConfigMaterial.Exists(x => x.materialType == configMaterialRecord.materialType))
                {
                    if (materialCritical != null)
                        weaponDetail.listConfigMaterial.Remove(materialCritical);
                    weaponDetail.listConfigMaterial.Add(configMaterialRecord);
                }
                break;
        }
     SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.SelectMaterialDialog);
    }
}
