/*
 * Drives the skin row of the weapon screen. LoadNumberSkin reads the weapon's skin configs,
 * creates skin tiles only when there are fewer than needed, sets them up with 1-based positions,
 * and places the highlight and selected icon on the weapon's saved skin. OnSelectSkin, reached
 * from a tile's click, applies the skin material to the current model, fills the description texts
 * and, for unlocked skins on an owned weapon, saves the new skin through DataAPIManager. Both
 * methods assume the container's child order matches the tile order.
 */
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class WeaponCurrentSelected : MonoBehaviour
{
    public WeaponView weaponView;
    public List<Text> lsTextDescriptionSkin = new List<Text>();

    public RectTransform rectShowModelWeapon;

    public RectTransform imgSelectCurrentSkin;
    public RectTransform skinContainer;

    /// <summary>
    /// Tiles are kept and reused across calls; they are only ever added, never destroyed.
    /// </summary>
    List<SkinObject> lsSkinObject = new List<SkinObject>();

    public Image imgIconSelected;

    int numberSkin = 0;

    SpawnPool skinPool;

    public Button btnNext;
    public Button btnPrevious;

    ConfigWeaponRecord configWeapon;
    List<ConfigSkinRecord> lsConfigSkin;
    List<ConfigSkinDetailRecord> lsConfigSkinDetail;
    int idWeapon;
    [SerializeField] GameObject goSkinObject;

    [HideInInspector]
    public WeaponModelElement weaponModelElementCurrent;
    /// <summary>
    /// Holds the last saved skin position so that clicking the already saved skin sends no update.
    /// </summary>
    int idSkinTemp;
    public void LoadNumberSkin(int idWeapon_, WeaponData data)
    {
        idWeapon = idWeapon_;
        weaponModelElementCurrent = weaponView.weaponViewModel.weaponModelElement;
        configWeapon = ConfigManager.configWeapon.GetRecord(idWeapon);
        lsConfigSkin = ConfigManager.configSkin.GetListSkin(configWeapon.weaponLevelID);
        // The arrow buttons appear only when there are more than three skins.
        if (lsConfigSkin.Count > 3)
        {
            btnNext.gameObject.SetActive(true);
            btnPrevious.gameObject.SetActive(true);
        }
        else
        {
            btnNext.gameObject.SetActive(false);
            btnPrevious.gameObject.SetActive(false);
        }
        // Every tile is hidden first, so tiles left over from a weapon with more skins stay
        // hidden.
        lsSkinObject.ForEach(item =>
        {
            item.gameObject.SetActive(false);
        });

        // Only the missing tiles are created. Going from 2 tiles to 5 skins instantiates 3.
        if (lsSkinObject.Count < lsConfigSkin.Count)
        {
            for (int i = lsSkinObject.Count; i < lsConfigSkin.Count; i++)
            {
                GameObject goObject = Instantiate(goSkinObject, skinContainer, false);
                goObject.transform.localPosition = Vector3.zero;
                goObject.transform.rotation = Quaternion.identity;
                goObject.transform.localScale = Vector3.one;
                SkinObject skinObject = goObject.GetComponent<SkinObject>();
                lsSkinObject.Add(skinObject);
            }
        }
        for (int i = 0; i < lsConfigSkin.Count; i++)
        {
            lsSkinObject[i].gameObject.SetActive(true);
            // i + 1 becomes the tile's 1-based skin position, so the first config gets idSkin 1.
            lsSkinObject[i].Setup(this, lsConfigSkin[i].id, i + 1, idWeapon);
        }

        // The saved idSkin is 1-based, so skin 2 selects container child 1. Without weapon data,
        // the first child is used.
        imgSelectCurrentSkin.SetParent(skinContainer.GetChild(weaponView.weaponDetail.CurrentWeaponData != null ? weaponView.weaponDetail.CurrentWeaponData.idSkin - 1 : 0));
        imgSelectCurrentSkin.anchoredPosition = Vector3.zero;

        imgIconSelected.gameObject.SetActive(false);
        imgIconSelected.rectTransform.SetParent(skinContainer.GetChild(weaponView.weaponDetail.CurrentWeaponData != null ? weaponView.weaponDetail.CurrentWeaponData.idSkin - 1 : 0));
        imgIconSelected.rectTransform.anchoredPosition = new Vector3(4, 4, 0);

        // Without weapon data, the temp value defaults to position 1, matching the first tile.
        idSkinTemp = weaponView.weaponDetail.CurrentWeaponData != null ? weaponView.weaponDetail.CurrentWeaponData.idSkin : 1;
        if (weaponView.weaponDetail.CurrentWeaponData != null)
        {
            lsTextDescriptionSkin.ForEach(item =>
            {
                // Skin position 1 hides the descriptions; any other position shows them.
                item.gameObject.SetActive(weaponView.weaponDetail.CurrentWeaponData.idSkin - 1 == 0 ? false : true);
            });
        }
        else
        {
            lsTextDescriptionSkin.ForEach(item =>
            {
                item.gameObject.SetActive(false);
            });
        }
        // A positive idSkin in the passed data replays that tile's click, running OnSelectSkin for
        // it.
        if(data != null && data.idSkin > 0)
        {
            lsSkinObject[data.idSkin - 1].OnClickSkin();
        }
    }

    /// <summary>
    /// Applies the skin material to the current model before any ownership check, so locked skins
    /// can still be previewed.
    /// </summary>
    public void OnSelectSkin(int idSkinDetail, bool isUnlockSkin, int idSkin)
    {
        weaponModelElementCurrent.SetMaterialSkin(idSkin);
        ConfigSkinRecord configSkin = ConfigManager.configSkin.GetRecord(idSkinDetail);
        lsConfigSkinDetail = ConfigManager.configSkinDetail.GetListSkinDetail(configSkin.skin_detail_id);
        // With 3 texts and 2 detail rows, the first two get descriptions and the third is hidden.
        for (int i = 0; i < lsTextDescriptionSkin.Count; i++)
        {
            if (i >= lsConfigSkinDetail.Count)
            {
                lsTextDescriptionSkin[i].gameObject.SetActive(false);
            }
            else
            {
                lsTextDescriptionSkin[i].gameObject.SetActive(true);
                lsTextDescriptionSkin[i].text = lsConfigSkinDetail[i].description;
            }
        }

        // The highlight moves to the clicked tile whether or not the skin is unlocked.
        imgSelectCurrentSkin.SetParent(skinContainer.GetChild(idSkin - 1));
        imgSelectCurrentSkin.anchoredPosition = Vector3.zero;

        // With no current weapon data, selection stays a preview and nothing is saved.
        if (weaponView.weaponDetail.CurrentWeaponData == null)
        {
            return;
        }

        if (isUnlockSkin)
        {
            // Only unlocked skins move the selected icon.
            imgIconSelected.rectTransform.SetParent(skinContainer.GetChild(idSkin - 1));
            imgIconSelected.rectTransform.anchoredPosition = new Vector3(4, 4, 0);
            // Clicking the already saved skin stops here, so no save request is sent.
            if (idSkinTemp == idSkin)
            {
                return;
            }

            idSkinTemp = idSkin;
            weaponView.weaponDetail.CurrentWeaponData.idSkin = idSkin;
            // The loading image stays on until the save callback runs, whatever its result.
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.UpdateWeaponAvailableData(DataKeyUtilites.ToKey(idWeapon), weaponView.weaponDetail.CurrentWeaponData, (bool isOk) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
            // The weapon slots are updated right away, without waiting for the save callback.
            SingletonMono<DataAPIManager>.instance.UpdateAllWeaponSlot(weaponView.weaponDetail.CurrentWeaponData);
        }
    }
}
