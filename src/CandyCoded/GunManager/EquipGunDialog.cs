/*
 * Lists the player's equipped weapons so one slot can be replaced. Setup finds the WeaponView in
 * the scene, which slots read to get the chosen weapon, and fills one WeaponEquippedObject per
 * equipped weapon.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipGunDialog : BaseDialog
{
    public WeaponView weaponView;
    public RectTransform container;
    public List<WeaponEquippedObject> lsWeaponEquipped;

    public void OnClickHideDialog()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.EquipGunDialog);
    }

    public override void Setup(DialogParam param)
    {
        base.Setup(param);
        weaponView = (WeaponView)FindObjectOfType(typeof(WeaponView));

        // lsWeaponEquipped must have at least as many entries as the equipped list. Each weapon's
        // id is passed as its slot id.
        for (int i = 0; i < SingletonMono<DataAPIManager>.instance.GetAllWeaponEquipped().Count; i++)
        {
            lsWeaponEquipped[i].Setup(SingletonMono<DataAPIManager>.instance.GetAllWeaponEquipped()[i], this, SingletonMono<DataAPIManager>.instance.GetAllWeaponEquipped()[i].id);
        }
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        OnClickHideDialog();
    }
}
