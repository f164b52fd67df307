/*
 * Shows one weapon in battle setup with its sprite, a required power text and an upgrade marker;
 * tapping opens WeaponView for this weapon. Setup reads missionInfoController.idMission, so that
 * controller must already hold a mission.
 */
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.UI;

public class GoWeaponBattle : MonoBehaviour
{
    public Image imgWeapon;
    private int idWeapon;
    private MissionInfoController missionInfoController;
    [SerializeField]
    private GameObject goNeedUpgrade;
    [SerializeField]
    private Text txtNeedPower;

    public void Setup(int idWeapon_, MissionInfoController missionInfoController)
    {
        this.idWeapon = idWeapon_;
        this.missionInfoController = missionInfoController;
        var config = ConfigManager.configWeapon.GetRecord(idWeapon);
        var config2 = ConfigManager.configMission.GetRecord(missionInfoController.idMission);

        // Required power is (missionDifferentFactor + powerFoot) * powerFactor, so 2, 3 and 10
        // show "NEED POWER: 50".
        txtNeedPower.text = "NEED POWER: " + ((config2.missionDifferentFactor + ConfigManager.configDefault.powerFoot) * ConfigManager.configDefault.powerFactor);

        goNeedUpgrade.SetActive(false);

        // The marker compares missionDifferentFactor on its own, not the displayed total, against
        // the weapon's stored weaponPower.
        if (config2.missionDifferentFactor > SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData()[DataKeyUtilites.ToKey(config.id)].weaponPower)
        {
            goNeedUpgrade.SetActive(true);
        }
        imgWeapon.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[config.prefabName];
    }

    public void OnSelectWeapon()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.WeaponView, new WeaponViewParam()
        {
            idWeapon = idWeapon
        });
    }
}
