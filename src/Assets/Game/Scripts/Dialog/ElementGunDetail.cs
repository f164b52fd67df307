/*
 * Represents one weapon cell in the gun list. Setup binds it to a weapon config record, and
 * RefrehElementGunDetail updates its equip marker, lock icon and upgrade notice from the player's
 * saved data. The upgrade notice shows only for an owned weapon below max level. The player must
 * also hold damage, accuracy and critical materials for the weapon's type, the unlock-level gate
 * must allow the next level, and cash must cover the level price. OnClickShowGun closes the list
 * and moves the weapon view to this gun.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ElementGunDetail : MonoBehaviour
{
    [HideInInspector] public int idWeapon;
    [SerializeField] private Text txtNameWeapon;
    [SerializeField] private Image imgWeapon;
    [SerializeField] private GameObject goImgLock;
    [SerializeField] private GameObject goImgEquip;
    [HideInInspector] public WeaponType weaponType;

    [SerializeField] GameObject goNotifyUpgrade;

    private ConfigWeaponRecord configWeapon = new ConfigWeaponRecord();
    private WeaponData weaponDataToUpgrade;
    private List<ConfigWeaponUnlockLevelRecord> listConfigWeaponUnlockLevel = new List<ConfigWeaponUnlockLevelRecord>();

    private ConfigWeaponUnlockLevelRecord configWeaponUnlockLevel;
    public void Setup(int idWeapon)
    {
        this.idWeapon = idWeapon;

        goNotifyUpgrade.SetActive(false);
        configWeapon = ConfigManager.configWeapon.GetRecord(idWeapon);
        weaponType = configWeapon.weaponType;
        // The sprite is looked up by the record's prefab name in the shared UI sprite dictionary.
        imgWeapon.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configWeapon.prefabName];
        txtNameWeapon.text = configWeapon.weaponName;
    }

    public void RefrehElementGunDetail()
    {
        bool isEquip = SingletonMono<DataAPIManager>.instance.GetAllWeaponEquipped().Exists((gun) => { return gun.id == idWeapon; });
        goImgEquip.SetActive(isEquip);

        CheckStatusWeaponView();

        // The cell is unlocked either by reaching the config's user level or by already owning the
        // weapon.
        if (configWeapon.userLevelUnlock <= SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel || SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey((idWeapon))))
        {
            goImgLock.SetActive(false);
        }
        else
        {
            goImgLock.SetActive(true);
        }
    }

    public void OnClickShowGun()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.AllGunDialog);
        WeaponView weaponView = SingletonMono<ViewManager>.instance.CurrentView as WeaponView;
        // The view moves only when the current view is a WeaponView; otherwise the dialog just
        // closes.
        if (weaponView != null)
        {
            weaponView.weaponSelect.OnMoveToGun(idWeapon);
        }
    }

    private void CheckStatusWeaponView()
    {
        goNotifyUpgrade.SetActive(false);
        bool isUpLevelToGun = false;
        listConfigWeaponUnlockLevel = ConfigManager.configWeaponUnlockLevel.GetListWeaponUnlockLevel(configWeapon.weaponLevelID);
        // The first unlock entry whose user level is still above the player's, i.e. the next
        // threshold not yet reached; null once the player has passed them all.
        configWeaponUnlockLevel = listConfigWeaponUnlockLevel.Find((config) => { return config.user_level > SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel; });

        if (SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(configWeapon.id)))
        {
            weaponDataToUpgrade = SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData()[DataKeyUtilites.ToKey(configWeapon.id)];
        }

        List<MaterialData> materialDamageDataListChosen = new List<MaterialData>();
        List<MaterialData> materialAccDataListChosen = new List<MaterialData>();
        List<MaterialData> materialCriticalDataListChosen = new List<MaterialData>();
        // Check Material Upgrade
        foreach (var item in SingletonMono<DataAPIManager>.instance.GetPlayerMaterialData())
        {
            // Only materials with a positive amount count here; their weapon type is matched later
            // against this weapon's type.
            if (item.Value.amount > 0 && item.Value.materialType == MaterialType.damage)
            {
                materialDamageDataListChosen.Add(item.Value);
            }

            if (item.Value.amount > 0 && item.Value.materialType == MaterialType.critical)
            {
                materialCriticalDataListChosen.Add(item.Value);
            }

            if (item.Value.amount > 0 && item.Value.materialType == MaterialType.accuracy)
            {
                materialAccDataListChosen.Add(item.Value);
            }
        }

        if (weaponDataToUpgrade != null)
        {
            // Gun lv >= Max Gun lv
            if (weaponDataToUpgrade.level >= configWeapon.maxLevel) return;

            // Check material | ko đủ 3 Material
            if (materialDamageDataListChosen.Exists(x => x.weaponType == configWeapon.weaponType) && materialAccDataListChosen.Exists(x => x.weaponType == configWeapon.weaponType) && materialCriticalDataListChosen.Exists(x => x.weaponType == configWeapon.weaponType))
            {
                // CHeck WeaponUnlockLevel
                if (listConfigWeaponUnlockLevel.Contains(ConfigManager.configWeaponUnlockLevel.records.Find((config) => { return config.weapon_level_id == idWeapon; })))
                {
                    // Example: a next threshold with weapon_level 10 allows the notice at level 8
                    // (9 < 10) but not at level 9; with no threshold left, the notice is allowed.
                    if (configWeaponUnlockLevel != null)
                    {
                        if (weaponDataToUpgrade.level + 1 < configWeaponUnlockLevel.weapon_level)
                        {
                            isUpLevelToGun = true;
                        }
                    }
                    else
                    {
                        isUpLevelToGun = true;
                    }
                }
                else isUpLevelToGun = true;
            }

            // Check Price
            float value = configWeapon.minValue + ((configWeapon.maxValue - configWeapon.minValue) * Mathf.Pow((float)(weaponDataToUpgrade.level - 1) / (float)(configWeapon.maxLevel - 1), configWeapon.growthFactor));
            // The price curve is minValue plus the range scaled by ((level-1)/(maxLevel-1)) raised
            // to growthFactor, truncated by the cast; e.g. min 100, max 1100, level 3, max level 5
            // and growth 2 give 100 + 1000 × 0.25 = 350.
            int priceUpLevel = (int)value;

            // The notice needs both enough cash and a passed material and level gate.
            if ((SingletonMono<DataAPIManager>.instance.GetItemAmount(ItemType.cash) >= priceUpLevel) && isUpLevelToGun)
            {
                goNotifyUpgrade.SetActive(true);
            }
        }
    }
}
