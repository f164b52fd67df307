/*
 * Main weapon screen view. Setup stores the view param, unblocks touch, starts a delayed audio
 * snapshot change, creates the 3D weapon model once (later calls only reactivate it), checks the
 * upgrade badge and sets up weapon selection. Other handlers open material, gun and shop dialogs
 * or views. OnHide hides the model, and OnBackAndroid steps back through the top bar's view
 * history. CheckNotifiToUpgradeWeapon turns on the upgrade badge when some owned weapon below max
 * level has all three material types available and a cost the player's cash covers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponView : BaseView
{
    Canvas canvas;

    public WeaponSelect weaponSelect;
    public WeaponCurrentSelected weaponCurrentSelected;
    public WeaponDetail weaponDetail;
    public WeaponViewParticles weaponViewParticles;
    public WeaponViewModel weaponViewModel;

    public GameObject goWeaponViewModel;

    GameObject goModelWeapon;

    public Text txtNameWeapon;

    [HideInInspector]
    public int idMaterialType;

    public GameObject goNotifiUpgrade;

    public WeaponViewParam weaponViewParam;

    protected override void Awake()
    {
        // The canvas is fetched before base.Awake runs.
        canvas = SingletonMono<ViewManager>.instance.GetComponent<Canvas>();
        base.Awake();
    }
    
    public override void Setup(ViewParam param)
    {
        base.Setup(param);
        weaponViewParam = param as WeaponViewParam;
        SingletonMono<SystemUIControl>.instance.ToggleBlockUITouch(false);
        // Started by name, so the string must match the coroutine's method name.
        StartCoroutine("BlendAudio");
        // The model is instantiated only on the first Setup; OnHide deactivates it, and later
        // setups reactivate the same instance.
        if (goModelWeapon == null)
        {
            goModelWeapon = Instantiate(goWeaponViewModel);
            // The model is detached to the scene root, so it does not move with the UI hierarchy.
            goModelWeapon.transform.SetParent(null);
            goModelWeapon.transform.position = Vector3.zero;
            goModelWeapon.transform.rotation = Quaternion.identity;
            goModelWeapon.transform.localScale = Vector3.one;
            weaponViewModel = goModelWeapon.GetComponentInChildren<WeaponViewModel>();
        }
        else
        {
            goModelWeapon.SetActive(true);
        }
        CheckNotifiToUpgradeWeapon();
        weaponSelect.Setup();
    }

    public override void ShowDone()
    {
        base.ShowDone();
    }

    public void OnClickMaterial()
    {
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.MaterialDialog);
    }

    public void OnClickShowInfoMaterial(int idMaterialType)
    {
        // The type id is stored on the view before the dialog opens, and the view itself is passed
        // in the param.
        this.idMaterialType = idMaterialType;
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.SelectMaterialDialog, new SelectMaterialDialogParam()
        {
            materialType = (MaterialType)idMaterialType,
            weaponView = this,
        });
    }

    public void OnClickShowAllGunDialog()
    {
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.AllGunDialog, new AllGunDialogParam()
        {
            idWeaponEquiped = weaponSelect.idWeapon
        });
    }

    public void OnShopView(TypeContainInShop _typeContainInShop)
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView, new ShopviewParam()
        {
            typeContainInShop = _typeContainInShop
        });
    }

    /// <summary>
    /// Finds the costliest upgrade the player can afford among eligible weapons, and shows the
    /// badge only if one is found.
    /// </summary>
    public void CheckNotifiToUpgradeWeapon()
    {
        goNotifiUpgrade.SetActive(false);
        WeaponData weaponDataUpgradeEasy = new WeaponData();
        Dictionary<WeaponData, int> dicNotifyUpgradeWeaponGold = new Dictionary<WeaponData, int>();
        List<MaterialData> lsMaterialData_Damage = new List<MaterialData>();
        List<MaterialData> lsMaterialData_Accuracy = new List<MaterialData>();
        List<MaterialData> lsMaterialData_Critical = new List<MaterialData>();
        int cashUpgradeMax = 0;
        // Sorts owned materials with a positive amount into three lists by type; other types are
        // ignored.
        foreach (var item in SingletonMono<DataAPIManager>.instance.GetPlayerMaterialData())
        {
            if (item.Value.amount > 0 && item.Value.materialType == MaterialType.damage)
            {
                lsMaterialData_Damage.Add(item.Value);
            }
            if (item.Value.amount > 0 && item.Value.materialType == MaterialType.critical)
            {
                lsMaterialData_Critical.Add(item.Value);
            }
            if (item.Value.amount > 0 && item.Value.materialType == MaterialType.accuracy)
            {
                lsMaterialData_Accuracy.Add(item.Value);
            }
        }

        List<ConfigWeaponUnlockLevelRecord> lsConfigWeaponUnlockLevelRecord = new List<ConfigWeaponUnlockLevelRecord>();
        ConfigWeaponUnlockLevelRecord configWeaponUnlockLevelRecord;

        foreach (var item in SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData())
        {
            ConfigWeaponRecord configWeapon = ConfigManager.configWeapon.GetRecord(item.Value.id);
            // Weapons already at or above max level are skipped.
            if (item.Value.level >= configWeapon.maxLevel)
            {
                continue;
            }

            lsConfigWeaponUnlockLevelRecord = ConfigManager.configWeaponUnlockLevel.GetListWeaponUnlockLevel(configWeapon.weaponLevelID);
            // Takes the first unlock-level record that needs a higher user level than the player
            // has; null if there is none.
            configWeaponUnlockLevelRecord = lsConfigWeaponUnlockLevelRecord.Find(config =>
            {
                return config.user_level > SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel;
            });
            // Cost follows a power curve from minValue to maxValue. With min 100, max 1100, level
            // 3, maxLevel 11 and growth 2, the base is (2/10)^2 = 0.04, giving 100 + 1000 * 0.04 =
            // 140. The cast to int truncates.
            int goldUpgrade = (int)(configWeapon.minValue + (configWeapon.maxValue - configWeapon.minValue) * Mathf.Pow(((float)(item.Value.level - 1) / (configWeapon.maxLevel - 1)), configWeapon.growthFactor));
            // A weapon qualifies only if damage, accuracy and critical materials all exist for its
            // weapon type.
            if (
                lsMaterialData_Damage.Exists(x => x.weaponType == configWeapon.weaponType)
                && lsMaterialData_Accuracy.Exists(x => x.weaponType == configWeapon.weaponType)
                && lsMaterialData_Critical.Exists(x => x.weaponType == configWeapon.weaponType)
            )
            {
                // If the weapon's unlock list contains the first record whose weapon_level_id
                // equals the weapon's id, the weapon is added only when its next level stays below
                // the found record's weapon_level, or when no record was found. Otherwise it is
                // added directly.
                if (lsConfigWeaponUnlockLevelRecord.Contains(ConfigManager.configWeaponUnlockLevel.records.Find(config => config.weapon_level_id == item.Value.id)))
                {
                    if (configWeaponUnlockLevelRecord != null)
                    {
                        if (item.Value.level + 1 < configWeaponUnlockLevelRecord.weapon_level)
                        {
                            dicNotifyUpgradeWeaponGold.Add(item.Value, goldUpgrade);
                        }
                    }
                    else
                    {
                        dicNotifyUpgradeWeaponGold.Add(item.Value, goldUpgrade);
                    }
                }
                else
                {
                    dicNotifyUpgradeWeaponGold.Add(item.Value, goldUpgrade);
                }

            }
        }
        // Keeps the highest cost not above current cash. With costs 140 and 300 and cash 200, 140
        // is chosen.
        foreach (var item in dicNotifyUpgradeWeaponGold)
        {
            if (item.Value > cashUpgradeMax)
            {
                if (SingletonMono<DataAPIManager>.instance.GetItemAmount(ItemType.cash) >= item.Value)
                {
                    cashUpgradeMax = item.Value;
                    weaponDataUpgradeEasy = item.Key;
                }
            }
        }

        // weaponDataUpgradeEasy stays the freshly created WeaponData unless a candidate was
        // picked, and the badge appears only when the picked entry's id is positive.
        if (weaponDataUpgradeEasy.id > 0)
        {
            goNotifiUpgrade.SetActive(true);
        }

    }

    public override void OnHide()
    {
        base.OnHide();
        // Hides the model that Setup created; Setup reactivates it.
        goModelWeapon.SetActive(false);
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();

        // Back navigation works only after the tutorial is done.
        if (SingletonMono<TutorialManager>.instance.isDoneTutorial)
        {
            SingletonMono<SoundManager>.instance.ButtonSFX();
            List<ViewIndex> lsViewToBack = new List<ViewIndex>();
            lsViewToBack = SingletonMono<SystemUIControl>.instance.topBarControl.listViewToBack;
            // The last history entry is the current view, so the list must hold at least one
            // entry.
            ViewIndex viewIndex = lsViewToBack[lsViewToBack.Count - 1];
            // With more than one entry, the view switches to the second-to-last entry.
            if (lsViewToBack.Count > 1)
            {
                SingletonMono<ViewManager>.instance.SwitchView(lsViewToBack[lsViewToBack.Count - 2]);
            }

            // List.Remove drops the first entry equal to the current view's index.
            lsViewToBack.Remove(viewIndex);
        }
    }

    public void OnPlayParticlesWeaponDetail()
	{
		weaponViewParticles.OnPlayParticlesWeaponDetail();
	}

    /// <summary>
    /// Waits two seconds after Setup, then switches the mixer to the "Ambient" snapshot.
    /// </summary>
    protected IEnumerator BlendAudio()
    {
        yield return new WaitForSeconds(2);
        SingletonMono<PartMixerManager>.instance.SetSnapShot("Ambient");
    }

}
