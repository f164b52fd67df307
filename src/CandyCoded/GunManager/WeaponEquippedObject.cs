/*
 * Shows one equipped-weapon slot. Clicking it asks DataAPIManager to put the weapon selected in
 * WeaponView into this slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponEquippedObject : MonoBehaviour
{
    public Image imgWeapon;
    public EquipGunDialog equipGunDialog;
    private int idInListEquipped;
    private WeaponData weaponData;

    public void Setup(WeaponData weaponData_, EquipGunDialog equipGunDialog_, int idInListEquipped_)
    {
        equipGunDialog = equipGunDialog_;

        weaponData = weaponData_;

        idInListEquipped = idInListEquipped_;
       
        var configWeaponRecord = ConfigManager.configWeapon.GetRecord(weaponData.id);

        // The sprite is looked up by the config prefab name in dicSpriteUI, so that key must
        // exist.
        imgWeapon.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configWeaponRecord.prefabName];
    }

    public void OnClickChange()
    {
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        // The loading image stays up until this callback runs. If it fails, the dialog stays open
        // and nothing is refreshed.
        SingletonMono<DataAPIManager>.instance.EquipWeapon(equipGunDialog.weaponView.weaponSelect.idWeapon, idInListEquipped, isOk =>
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            if (isOk)
            {
                // Assumes the current view is a WeaponView, which is the case while this dialog is
                // opened from it.
                var view = SingletonMono<ViewManager>.instance.CurrentView as WeaponView;
                view.weaponDetail.CheckEquippedStt();
                SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.EquipGunDialog);
            }
        });
    }
}
