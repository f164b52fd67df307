/*
 * One skin tile in a weapon's skin list. Setup stores the owning WeaponCurrentSelected and the
 * ids, sizes the star image once, and compares the parts the player owns with the skin's num_part
 * to show a count, a lock or neither. OnClickSkin toggles the skin description texts and passes
 * the ids and unlock state to WeaponCurrentSelected.OnSelectSkin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinObject : MonoBehaviour
{
    public Image imgSkinWeapon;
    WeaponCurrentSelected weaponCurrentSelected;
    public Image imgLock;
    public Text txtNumpart;
    bool isSkinDefault = false;
    bool isUnlockSkin = false;
    int idSkinDetail;
    int idSkin;
    public Image imgStar;
    bool isSetSizeStar = false;

    public void Setup(WeaponCurrentSelected weaponCurrentSelected_, int idSkinDetail_, int idSkin_, int idWeapon)
    {
        weaponCurrentSelected = weaponCurrentSelected_;
        idSkinDetail = idSkinDetail_;
        idSkin = idSkin_;
        // The star width is multiplied by idSkin only on the first Setup. Tile position 3 gives
        // three star widths, and the flag stops a reused tile from widening again.
        if (!isSetSizeStar)
        {
            imgStar.rectTransform.sizeDelta = new Vector2(imgStar.rectTransform.rect.width * idSkin, imgStar.rectTransform.rect.height);
            isSetSizeStar = true;
        }
        ConfigSkinRecord configSkin = ConfigManager.configSkin.GetRecord(idSkinDetail);
        int amount = 0;
        // amount stays 0 when the player has no entry for this skin's key.
        if (SingletonMono<DataAPIManager>.instance.GetPlayerSkinData().ContainsKey(DataKeyUtilites.ToKey(configSkin.id)))
        {
            amount = SingletonMono<DataAPIManager>.instance.GetObjectAmount(ObjectType.skin, configSkin.id);
        }

        // A num_part of zero or less marks a skin that needs no parts, so it counts as default and
        // unlocked, and no count is shown.
        if(configSkin.num_part <= 0)
        {
            txtNumpart.gameObject.SetActive(false);
            isSkinDefault = true;
            isUnlockSkin = true;
        }
        else
        {
            // With 2 of 5 parts owned, the text reads "2/5".
            txtNumpart.text = amount + "/" + configSkin.num_part;
        }

        // With num_part 0 and amount 0 this branch runs too, so a default skin shows no lock or
        // count. With 2 of 5 parts owned, the else branch shows the lock and the count.
        if(amount >= configSkin.num_part)
        {
            imgLock.gameObject.SetActive(false);
            isUnlockSkin = true;
            txtNumpart.gameObject.SetActive(false);
        }
        else
        {
            imgLock.gameObject.SetActive(true);
            isUnlockSkin = false;
            txtNumpart.gameObject.SetActive(true);
        }

        imgSkinWeapon.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configSkin.image_name];
    }

    public void OnClickSkin()
    {
        // OnSelectSkin, called just below, sets each description text's visibility again from the
        // skin's detail list.
        if (isSkinDefault)
        {
            weaponCurrentSelected.lsTextDescriptionSkin.ForEach(item =>
            {
                item.gameObject.SetActive(false);
            });
        }
        else
        {
            weaponCurrentSelected.lsTextDescriptionSkin.ForEach(item =>
            {
                item.gameObject.SetActive(true);
            });
        }
        weaponCurrentSelected.OnSelectSkin(idSkinDetail, isUnlockSkin, idSkin);
    }
}
