/*
 * Drives the shop's weapon detail panel for one weapon id: it shows the weapon's stats, then
 * offers equip and upgrade for an owned weapon or buy and unlock for one that is not owned.
 * SetInfoWeapon is the entry point; it hides every action widget, loads the weapon config, draws
 * the stats through InfoWeapon, branches on ownership, and finally picks one upgrade material per
 * slot through SetDefautImageMaterial. An upgrade spends cash and one of each picked material,
 * raises the level, rolls stat gains in RandomStatusUpgrade and saves the weapon record. The three
 * material flags, listConfigMaterial and amountCashUpgrade are shared state; OnUpgradeGun relies
 * on SetInfoWeapon having filled them first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WeaponDetail : MonoBehaviour
{
    public WeaponView weaponView;

    [SerializeField]
    private Image imgIconWeaponType;

    [SerializeField]
    private Image imgLineBottomGroupInfoGun;
    public Image progressBarDamage;

    public Image progressBarRateOfFire;

    public Image progressBarAccuracy;

    public Image progressBarDamagePlus;

    public Image progressBarAccuracyPlus;

    public Text txtNumDamage;

    public Text txtNumRateOfFire;

    public Text txtNumAcurracy;

    public Text txtNumClipSize;

    public Text txtNumReloadSpeed;

    public Text txtNumCritical;

    public Text txtCriticalPlus;

    public Text txtNumRange;

    /// <summary>
    /// Bonus of the owned weapon over the config base (damageUI minus progressDamage), shown as
    /// "+n". The same applies to the two fields below. RandomStatusUpgrade also adds to these
    /// bonuses.
    /// </summary>
    private int numDamage;

    private int numAccuracy;

    private int numCritical;

    public Button btnUnlockPart;

    public Button btnBuy;

    public GameObject btnUnlock;

    public Button btnEquip;

    public GameObject equippedGun;

    public Button btnUpgradeGun;

    public GameObject lockGO;

    public GameObject groupLevelUnlock;

    public Text txtCashUpgrade;

    public Text txtCashUnlock;

    public Text txtGold;

    public Text txtNumPart;

    public Text txtUnlockAtRank;

    /// <summary>
    /// Cash price of the next level. CheckUpgrade computes it and OnUpgradeGun checks the balance
    /// against it.
    /// </summary>
    private int amountCashUpgrade = 0;

    public Text txtUpgradeUserLevelToUnlock;

    public GameObject groupLineBottom;

    public Text txtNeedMaterial;

    public GameObject groupMaterial;

    /// <summary>
    /// One UI slot per material type. SetDefautImageMaterial fills each slot and sets the flags
    /// below from it.
    /// </summary>
    public List<MaterialObjectInfo> listMaterialObjectInfo;

    public GameObject goImgBlock;

    public RectTransform rect;

    /// <summary>
    /// These flags turn true only when the player owns the material picked for that type. The
    /// upgrade button is enabled only when all three are true.
    /// </summary>
    public bool isDamageMaterial = false;

    public bool isAccuracyMaterial = false;

    public bool isCriticalMaterial = false;

    private int idWeapon;

    public ConfigWeaponRecord configWeapon;
    /// <summary>
    /// The first unlock-level record whose user_level is above the player's current level. It stays
    /// null when no such record exists.
    /// </summary>
    private ConfigWeaponUnlockLevelRecord configWeaponUnlockLevel;

    private List<ConfigWeaponUnlockLevelRecord> listConfigWeaponUnlockLevel = new List<ConfigWeaponUnlockLevelRecord>();
    /// <summary>
    /// Materials picked for the current upgrade. SetDefautImageMaterial adds each one at most once,
    /// and RandomStatusUpgrade reads their rarity.
    /// </summary>
    public List<ConfigMaterialRecord> listConfigMaterial = new List<ConfigMaterialRecord>();

    /// <summary>
    /// The picked record of each material type, set only when that material is owned. OnUpgradeGun
    /// decrements these.
    /// </summary>
    [HideInInspector]
    public ConfigMaterialRecord configMaterialDamage;
    [HideInInspector]
    public ConfigMaterialRecord configMaterialAccuracy;
    [HideInInspector]
    public ConfigMaterialRecord configMaterialCritical;

    private WeaponData wpData = null;
    /// <summary>
    /// Returns the player's saved record for idWeapon, or null when the weapon-available dictionary
    /// has no key for it. A null return means the weapon is treated as not owned.
    /// </summary>
    public WeaponData CurrentWeaponData
    {
        get
        {
            // The cached record is looked up again after idWeapon changes. A cached null is also
            // looked up again, so a weapon unlocked later is picked up on the next access.
            if (wpData == null || wpData.id != idWeapon)
            {
                if (SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData().ContainsKey(idWeapon.ToKey()))
                {
                    wpData = SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData()[idWeapon.ToKey()];
                }
                else
                {
                    wpData = null;
                }
            }
            return wpData;
        }
    }
    [SerializeField]
    private Text txtPowerWeapon;
    /// <summary>
    /// The order of the steps matters. All action widgets are hidden first, so only the branch
    /// taken below shows its own widgets. The material pass runs last, so its CheckEnoughMaterial
    /// can turn on the upgrade button after CheckUpgrade has set it to non-interactable.
    /// </summary>
    public void SetInfoWeapon(int idWeapon_)
    {
        // The previous weapon's picks are dropped here, so a material of another weapon type can't
        // remain in the list.
        listConfigMaterial.Clear();
        idWeapon = idWeapon_;

        imgLineBottomGroupInfoGun.gameObject.SetActive(false);
        equippedGun.SetActive(false);
        btnEquip.gameObject.SetActive(false);
        btnUpgradeGun.gameObject.SetActive(false);
        btnUnlock.gameObject.SetActive(false);
        btnUnlockPart.gameObject.SetActive(false);
        btnBuy.gameObject.SetActive(false);
        lockGO.SetActive(false);
        txtNeedMaterial.gameObject.SetActive(false);
        txtUpgradeUserLevelToUnlock.gameObject.SetActive(false);
        groupMaterial.SetActive(false);
        groupLevelUnlock.SetActive(false);
        groupLineBottom.SetActive(false);

        weaponView.weaponViewModel.ChangeModelWeapon(idWeapon);

        configWeapon = ConfigManager.configWeapon.GetRecord(idWeapon);

        SetIconWeaponType(configWeapon.weaponType);

        weaponView.txtNameWeapon.text = configWeapon.weaponName;

        listConfigWeaponUnlockLevel = ConfigManager.configWeaponUnlockLevel.GetListWeaponUnlockLevel(configWeapon.weaponLevelID);
        // Selects the next user-level gate. For example, with gates at user levels 5, 10 and 15
        // and a player at level 10, the gate at 15 is picked, because the comparison is strictly
        // greater.
        configWeaponUnlockLevel = listConfigWeaponUnlockLevel.Find(config => config.user_level > SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel);

        InfoWeapon();

        weaponView.weaponCurrentSelected.LoadNumberSkin(configWeapon.id, CurrentWeaponData);

        // Owned weapons get the equip and upgrade widgets. Weapons that are not owned get the buy
        // and unlock widgets.
        if (CurrentWeaponData != null)
        {
            CheckEquippedStt();
            CheckUpgrade();
        }
        else
        {
            CheckBuyBtns();
        }

        SetDefautImageMaterial();
    }
    [SerializeField]
    private RectTransform parentImgProgressRect;
    /// <summary>
    /// Animates the stat bars over 0.5 seconds and writes the stat texts. Both SetInfoWeapon and a
    /// successful upgrade save call it.
    /// </summary>
    public void InfoWeapon()
    {
        weaponView.OnPlayParticlesWeaponDetail();
        // Bar width is |progress / 60| times the parent width. For example, progressDamage 30 in a
        // 300-wide parent gives 150. All three base bars take their height from the damage bar.
        progressBarDamage.rectTransform.DOSizeDelta(new Vector2(Mathf.Abs(configWeapon.progressDamage / 60f) * parentImgProgressRect.rect.width, progressBarDamage.rectTransform.rect.height), 0.5f);
        progressBarRateOfFire.rectTransform.DOSizeDelta(new Vector2(Mathf.Abs(configWeapon.progressRateOfFire / 60f) * parentImgProgressRect.rect.width, progressBarDamage.rectTransform.rect.height), 0.5f);
        progressBarAccuracy.rectTransform.DOSizeDelta(new Vector2(Mathf.Abs(configWeapon.progressAccuracy / 60f) * parentImgProgressRect.rect.width, progressBarDamage.rectTransform.rect.height), 0.5f);
        txtNumCritical.text = configWeapon.progressCritical.ToString();
        txtNumRateOfFire.text = configWeapon.progressRateOfFire.ToString();
        txtNumClipSize.text = configWeapon.clipSizeBullet.ToString();
        txtNumReloadSpeed.text = configWeapon.replaceBulletTime.ToString() + "s";
        txtNumRange.text = configWeapon.range.ToString();

        // The bonus widgets start hidden, so a weapon that is not owned shows only its base stats.
        txtCriticalPlus.gameObject.SetActive(false);
        txtNumAcurracy.gameObject.SetActive(false);
        txtNumDamage.gameObject.SetActive(false);
        progressBarDamagePlus.gameObject.SetActive(false);
        progressBarAccuracyPlus.gameObject.SetActive(false);
        if (CurrentWeaponData != null)
        {
            // Subtracting the config base from the saved UI value leaves only the upgrade bonus.
            // For example, damageUI 45 with progressDamage 30 gives +15.
            numDamage = CurrentWeaponData.damageUI - configWeapon.progressDamage;
            numCritical = (int)CurrentWeaponData.criticalUI - configWeapon.progressCritical;
            numAccuracy = (int)CurrentWeaponData.accuracyUI - configWeapon.progressAccuracy;
            progressBarDamagePlus.gameObject.SetActive(true);
            progressBarAccuracyPlus.gameObject.SetActive(true);
            // The base plus the bonus equals damageUI, so the damage bonus bar spans the whole
            // stat. Its width is capped at 4 below the parent width. For example, damageUI 66 in a
            // 300-wide parent would give 330, so it is set to 296.
            if (((float)configWeapon.progressDamage + numDamage) / 60f * parentImgProgressRect.rect.width > parentImgProgressRect.rect.width - 4f)
            {
                progressBarDamagePlus.rectTransform.DOSizeDelta(new Vector2(Mathf.Abs(parentImgProgressRect.rect.width - 4f), progressBarDamagePlus.rectTransform.rect.height), 0.5f);
            }
            else
            {
                progressBarDamagePlus.rectTransform.DOSizeDelta(new Vector2(Mathf.Abs(((float)configWeapon.progressDamage + numDamage) / 60f) * parentImgProgressRect.rect.width, progressBarDamagePlus.rectTransform.rect.height), 0.5f);
            }
            // The accuracy bonus bar uses the same formula as the damage bar but has no cap.
            progressBarAccuracyPlus.rectTransform.DOSizeDelta(new Vector2(Mathf.Abs(((float)configWeapon.progressAccuracy + numAccuracy) / 60f) * parentImgProgressRect.rect.width, progressBarAccuracyPlus.rectTransform.rect.height), 0.5f);
        }
        // The ownership check stops bonus values left over from a previously shown weapon from
        // being displayed here.
        if (numDamage > 0 && CurrentWeaponData != null)
        {
            txtNumDamage.text = "+" + numDamage;
            txtNumDamage.gameObject.SetActive(true);
        }

        if (numAccuracy > 0 && CurrentWeaponData != null)
        {
            txtNumAcurracy.text = "+" + numAccuracy;
            txtNumAcurracy.gameObject.SetActive(true);
        }

        if (numCritical > 0 && CurrentWeaponData != null)
        {
            txtCriticalPlus.text = "+" + numCritical;
            txtCriticalPlus.gameObject.SetActive(true);
        }
        // Power comes from the saved record when the weapon is owned, and from the config
        // otherwise.
        int powerWeapon = 0;
        if (SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData().ContainsKey(idWeapon.ToKey()))
        {
            powerWeapon = SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData()[idWeapon.ToKey()].weaponPower;
        }
        else
        {
            powerWeapon = configWeapon.weaponPower;
        }
        // The shown power is ceil((power + powerFoot) * powerFactor). For example, power 100,
        // powerFoot 20 and powerFactor 1.25 give 150.
        txtPowerWeapon.text = "<color=#EAAA0F>POWER: " + Mathf.CeilToInt((powerWeapon + ConfigManager.configDefault.powerFoot) * ConfigManager.configDefault.powerFactor) + "</color>";
    }

    /// <summary>
    /// Shows either the equip button or the equipped marker, based on whether any equipped weapon
    /// has this id.
    /// </summary>
    public void CheckEquippedStt()
    {
        if (SingletonMono<DataAPIManager>.instance.GetAllWeaponEquipped().Exists(data => data.id == idWeapon))
        {
            btnEquip.gameObject.SetActive(false);
            equippedGun.SetActive(true);
        }
        else
        {
            btnEquip.gameObject.SetActive(true);
            equippedGun.SetActive(false);
        }
    }

    /// <summary>
    /// Dereferences CurrentWeaponData, so it must only run for an owned weapon. Below max level it
    /// shows a non-interactable upgrade button with a price. It then blocks the upgrade behind the
    /// next user-level gate, or asks for materials. At max level it shows a disabled button
    /// labelled "MAX UPGRADE!".
    /// </summary>
    private void CheckUpgrade()
    {
        if (CurrentWeaponData.level < configWeapon.maxLevel)
        {
            btnUpgradeGun.gameObject.SetActive(true);
            btnUpgradeGun.interactable = false;
            txtNeedMaterial.gameObject.SetActive(true);
            txtUpgradeUserLevelToUnlock.gameObject.SetActive(false);
            groupMaterial.SetActive(true);
            groupLineBottom.SetActive(false);
            // The price is min + (max - min) * ((level - 1) / (maxLevel - 1))^growthFactor,
            // truncated to an int. For example, min 100, max 1100, level 3, maxLevel 5 and growth
            // 2 give 100 + 1000 * 0.25 = 350. At level 1 the price is min.
            amountCashUpgrade = (int)(configWeapon.minValue + (configWeapon.maxValue - configWeapon.minValue) * Mathf.Pow((float)(CurrentWeaponData.level - 1) / (float)(configWeapon.maxLevel - 1), configWeapon.growthFactor));
            txtCashUpgrade.text = (amountCashUpgrade).ToString();
            // The gate is checked only if the weapon's level list contains the first record whose
            // weapon_level_id equals this weapon id, and a next gate exists. Otherwise the
            // material prompt text is set without any gate check.
            if (listConfigWeaponUnlockLevel.Contains(ConfigManager.configWeaponUnlockLevel.records.Find(config => config.weapon_level_id == idWeapon)) &&
            configWeaponUnlockLevel != null)
            {
                // The upgrade is blocked when the next level would reach the gate's weapon level
                // while the player is still below its user level. For example, with a gate at
                // weapon level 10 and user level 15, a level 9 weapon and a level 12 player are
                // blocked.
                if (SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel < configWeaponUnlockLevel.user_level && CurrentWeaponData.level + 1 >= configWeaponUnlockLevel.weapon_level)
                {
                    groupMaterial.SetActive(false);
                    groupLineBottom.SetActive(true);
                    imgLineBottomGroupInfoGun.gameObject.SetActive(true);
                    txtNeedMaterial.gameObject.SetActive(false);
                    txtUpgradeUserLevelToUnlock.gameObject.SetActive(true);
                    txtUpgradeUserLevelToUnlock.text = "UPGRADE USER LEVEL " + configWeaponUnlockLevel.user_level + " TO CONTINUE UPGRADE!";
                }
                else
                {
                    groupMaterial.SetActive(true);
                    txtNeedMaterial.gameObject.SetActive(true);
                    txtUpgradeUserLevelToUnlock.gameObject.SetActive(false);
                    txtNeedMaterial.text = "SELECT MATERIAL TO UPGRADE!";
                }
            }
            else
            {
                txtNeedMaterial.text = "SELECT MATERIAL TO UPGRADE!";
            }
        }
        else
        {
            // Max level: the materials group is hidden, and the disabled button stays visible next
            // to the "MAX UPGRADE!" text.
            groupMaterial.SetActive(false);
            groupLineBottom.SetActive(true);
            imgLineBottomGroupInfoGun.gameObject.SetActive(true);
            txtNeedMaterial.gameObject.SetActive(false);
            txtUpgradeUserLevelToUnlock.gameObject.SetActive(true);
            btnUpgradeGun.gameObject.SetActive(true);
            btnUpgradeGun.interactable = false;
            txtUpgradeUserLevelToUnlock.text = "MAX UPGRADE!";
        }
    }

    /// <summary>
    /// Layout for a weapon that is not owned. It shows the lock overlay, the gold buy button with
    /// its price and the cash unlock button with its price.
    /// </summary>
    private void CheckBuyBtns()
    {
        btnEquip.gameObject.SetActive(false);
        equippedGun.SetActive(false);
        txtGold.text = configWeapon.costGoldBuy.ToString();
        btnBuy.gameObject.SetActive(true);
        btnUnlock.gameObject.SetActive(true);
        lockGO.SetActive(true);

        txtCashUnlock.text = configWeapon.costCashBuy.ToString();

        // The player's level must be at least the weapon's userLevelUnlock. When it is, the cash
        // unlock button is enabled only if the cash price is positive, and the parts button
        // appears only if parts are needed.
        if (configWeapon.userLevelUnlock <= SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel)
        {
            if (configWeapon.costCashBuy > 0)
            {
                btnUnlock.GetComponent<Button>().interactable = true;
                groupLevelUnlock.SetActive(false);
            }
            if (configWeapon.numPartNeed > 0)
            {
                btnUnlockPart.gameObject.SetActive(true);
                // Shows progress as "owned/needed", for example "3/10".
                txtNumPart.text = SingletonMono<DataAPIManager>.instance.GetObjectAmount(ObjectType.gun_part, idWeapon) + "/" + configWeapon.numPartNeed;
            }
        }
        else
        {
            // Below the required level, cash unlock is disabled and "LEVEL n" is shown instead.
            btnUnlock.GetComponent<Button>().interactable = false;
            txtUnlockAtRank.text = "LEVEL " + configWeapon.userLevelUnlock;
            groupLevelUnlock.SetActive(true);
        }
    }
    /// <summary>
    /// Applies the stat gains of one upgrade to CurrentWeaponData and saves the record. It needs
    /// listConfigMaterial to hold a damage, an accuracy and a critical material. OnUpgradeGun calls
    /// it after raising the level and before clearing that list.
    /// </summary>
    public void RandomStatusUpgrade()
    {
        List<int> listPropertyPercents = new List<int>();
        int finalListPercentGood = 0;
        int finalListPercentNormal = 0;
        int finalListPercentExcellent = 0;
        // Adds up the three percent values of each material by index: index 0 goes to good, 1 to
        // normal and 2 to excellent.
        foreach (var mat in listConfigMaterial)
        {
            List<int> listPercentMaterial = mat.GetListPercentMaterial();
            finalListPercentGood += listPercentMaterial[0];
            finalListPercentNormal += listPercentMaterial[1];
            finalListPercentExcellent += listPercentMaterial[2];
        }
        listPropertyPercents.Add(finalListPercentGood);
        listPropertyPercents.Add(finalListPercentNormal);
        listPropertyPercents.Add(finalListPercentExcellent);
        List<int> listRandom = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            listRandom.Add(HelperMethods.ChooseObjectWithPercent(listPropertyPercents));
        }
        int value_normal = ConfigManager.configDefault.normal_value;
        int value_good = ConfigManager.configDefault.good_value;
        int value_excellent = ConfigManager.configDefault.excellent_value;

        int progress_normal_value = ConfigManager.configDefault.progress_normal_value;
        int progress_good_value = ConfigManager.configDefault.progress_good_value;
        int progress_excellent_value = ConfigManager.configDefault.progress_excellent_vaule;

        int numberPropertyUpgradeGood = 0;
        int numberPropertyUpgradeNormal = 0;
        int numberPropertyUpgradeExcellent = 0;
        int averageValueUpgrade = 0;

        int totalUpgradePower = 0;
        // The material's rare minus 1 selects the tier: rare 1 is normal, 2 is good, 3 is
        // excellent. Any other rare adds nothing. Damage has no cap. The stored gain is later used
        // to pick the tier label.
        switch (listConfigMaterial.Find(x => x.materialType == MaterialType.damage).rare - 1)
        {
            case 0:
                CurrentWeaponData.damageUI += progress_normal_value;
                numDamage += progress_normal_value;
                numberPropertyUpgradeGood = progress_normal_value;
                totalUpgradePower += value_normal;
                break;

            case 1:
                CurrentWeaponData.damageUI += progress_good_value;
                numDamage += progress_good_value;
                numberPropertyUpgradeGood = progress_good_value;
                totalUpgradePower += value_good;
                break;

            case 2:
                CurrentWeaponData.damageUI += progress_excellent_value;
                numDamage += progress_excellent_value;
                numberPropertyUpgradeGood = progress_excellent_value;
                totalUpgradePower += value_excellent;
                break;
        }

        // Accuracy adds the tier's power value even when its stat gain is refused by the cap
        // below.
        switch (listConfigMaterial.Find(x => x.materialType == MaterialType.accuracy).rare - 1)
        {
            case 0:
                float totalAccuracyUpgradeNormal = CurrentWeaponData.accuracyUI;
                totalAccuracyUpgradeNormal += progress_normal_value;
                totalUpgradePower += value_normal;
                // The gain is applied only when the new total stays strictly below
                // maxProgressAccuracy. If it would reach the cap, accuracyUI is left unchanged and
                // the stored gain stays 0.
                if (totalAccuracyUpgradeNormal < configWeapon.maxProgressAccuracy)
                {
                    CurrentWeaponData.accuracyUI = totalAccuracyUpgradeNormal;
                    numAccuracy += progress_normal_value;
                    numberPropertyUpgradeNormal = progress_normal_value;
                }
                break;

            case 1:
                float totalAccuracyUpgradeGood = CurrentWeaponData.accuracyUI;
                totalAccuracyUpgradeGood += progress_good_value;
                totalUpgradePower += value_good;
                if (totalAccuracyUpgradeGood < configWeapon.maxProgressAccuracy)
                {
                    CurrentWeaponData.accuracyUI = totalAccuracyUpgradeGood;
                    numAccuracy += progress_good_value;
                    numberPropertyUpgradeNormal = progress_good_value;
                }
                break;

            case 2:
                float totalAccuracyUpgradeExcellent = CurrentWeaponData.accuracyUI;
                totalAccuracyUpgradeExcellent += progress_excellent_value;
                totalUpgradePower += value_excellent;
                if (totalAccuracyUpgradeExcellent < configWeapon.maxProgressAccuracy)
                {
                    CurrentWeaponData.accuracyUI = totalAccuracyUpgradeExcellent;
                    numAccuracy += progress_excellent_value;
                    numberPropertyUpgradeNormal = progress_excellent_value;
                }
                break;
        }

        // Critical follows the same rules as accuracy, checked against maxProgressCritical.
        switch (listConfigMaterial.Find(x => x.materialType == MaterialType.critical).rare - 1)
        {
            case 0:
                float totalCriticalUpgradeNormal = CurrentWeaponData.criticalUI;
                totalCriticalUpgradeNormal += progress_normal_value;
                totalUpgradePower += value_normal;
                if (totalCriticalUpgradeNormal < configWeapon.maxProgressCritical)
                {
                    CurrentWeaponData.criticalUI = totalCriticalUpgradeNormal;
                    numCritical += progress_normal_value;
                    numberPropertyUpgradeExcellent = progress_normal_value;
                }
                break;

            case 1:
                float totalCriticalUpgradeGood = CurrentWeaponData.criticalUI;
                totalCriticalUpgradeGood += progress_good_value;
                totalUpgradePower += value_good;
                if (totalCriticalUpgradeGood < configWeapon.maxProgressCritical)
                {
                    CurrentWeaponData.criticalUI = totalCriticalUpgradeGood;
                    numCritical += progress_good_value;
                    numberPropertyUpgradeExcellent = progress_good_value;
                }
                break;

            case 2:
                float totalCriticalUpgradeExcellent = CurrentWeaponData.criticalUI;
                totalCriticalUpgradeExcellent += progress_excellent_value;
                totalUpgradePower += value_excellent;
                if (totalCriticalUpgradeExcellent < configWeapon.maxProgressCritical)
                {
                    CurrentWeaponData.criticalUI = totalCriticalUpgradeExcellent;
                    numCritical += progress_excellent_value;
                    numberPropertyUpgradeExcellent = progress_excellent_value;
                }
                break;
        }
        // The power gain is the average of the three tier power values, rounded. For example,
        // values 10 + 20 + 20 = 50, and 50 / 3 = 16.67 becomes 17.
        averageValueUpgrade = (int)System.Math.Round((decimal)totalUpgradePower / 3, System.MidpointRounding.AwayFromZero);
        CurrentWeaponData.weaponPower += averageValueUpgrade;
        string[] groupTextContentUpgare = new string[3];
        groupTextContentUpgare[0] = "1.";
        groupTextContentUpgare[1] = "2.";
        groupTextContentUpgare[2] = "3.";
        // Each result line is "n.STAT.TIER.+gain". The tier is found by matching the stored gain
        // against the tier progress values in the order normal, good, excellent. A capped stat
        // keeps a gain of 0, so its line shows only its number prefix unless a tier value is
        // itself 0.
        if (numberPropertyUpgradeGood == progress_normal_value)
        {
            groupTextContentUpgare[0] += "DAMAGE." + "<color=#D86B23>NORMAL</color>." + "<color=#109728>+" + numberPropertyUpgradeGood + "</color>";
        }
        else if (numberPropertyUpgradeGood == progress_good_value)
        {
            groupTextContentUpgare[0] += "DAMAGE." + "<color=#A2A09A>GOOD</color>." + "<color=#109728>+" + numberPropertyUpgradeGood + "</color>";
        }
        else if (numberPropertyUpgradeGood == progress_excellent_value)
        {
            groupTextContentUpgare[0] += "DAMAGE." + "<color=#EAAA0F>EXCELLENT</color>." + "<color=#109728>+" + numberPropertyUpgradeGood + "</color>";
        }
        if (numberPropertyUpgradeNormal == progress_normal_value)
        {
            groupTextContentUpgare[1] += "ACCURACY." + "<color=#D86B23>NORMAL</color>." + "<color=#109728>+" + numberPropertyUpgradeNormal + "</color>";
        }
        else if (numberPropertyUpgradeNormal == progress_good_value)
        {
            groupTextContentUpgare[1] += "ACCURACY." + "<color=#A2A09A>GOOD</color>." + "<color=#109728>+" + numberPropertyUpgradeNormal + "</color>";
        }
        else if (numberPropertyUpgradeNormal == progress_excellent_value)
        {
            groupTextContentUpgare[1] += "ACCURACY." + "<color=#EAAA0F>EXCELLENT</color>." + "<color=#109728>+" + numberPropertyUpgradeNormal + "</color>";
        }
        if (numberPropertyUpgradeExcellent == progress_normal_value)
        {
            groupTextContentUpgare[2] += "CRITICAL." + "<color=#D86B23>NORMAL</color>." + "<color=#109728>+" + numberPropertyUpgradeExcellent + "</color>";
        }
        else if (numberPropertyUpgradeExcellent == progress_good_value)
        {
            groupTextContentUpgare[2] += "CRITICAL." + "<color=#A2A09A>GOOD</color>." + "<color=#109728>+" + numberPropertyUpgradeExcellent + "</color>";
        }
        else if (numberPropertyUpgradeExcellent == progress_excellent_value)
        {
            groupTextContentUpgare[2] += "CRITICAL." + "<color=#EAAA0F>EXCELLENT</color>." + "<color=#109728>+" + numberPropertyUpgradeExcellent + "</color>";
        }
        // CurrentWeaponData has already been changed before this save. The callback only handles
        // the success path.
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        SingletonMono<DataAPIManager>.instance.UpdateWeaponAvailableData(CurrentWeaponData.id.ToKey(), CurrentWeaponData, isOk => {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            if (isOk)
            {
                SingletonMono<DataAPIManager>.instance.UpdateAllWeaponSlot(CurrentWeaponData);
                // The dialog receives the gain and the power before the gain, for example 17 and
                // 133 when the new power is 150.
                ShowUpgradeSuccessDialog(groupTextContentUpgare, averageValueUpgrade, CurrentWeaponData.weaponPower - averageValueUpgrade);
                InfoWeapon();
            }
        });
    }

    /// <summary>
    /// Opens the upgrade result dialog with the result lines, the power gain and the power before
    /// the gain.
    /// </summary>
    public void ShowUpgradeSuccessDialog(string[] txtContent_, int numberPowerUpgrade, int totalWeaponPower)
    {
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.UpgradeSuccessDialog, new UpgradeSuccessDialogParam
        {
            txtContent = txtContent_,
            amountWeaponPowerUpgrade = numberPowerUpgrade,
            totalWeaponPower = totalWeaponPower
        });
    }

    /// <summary>
    /// Handler for the upgrade button.
    /// </summary>
    public void OnUpgradeGun()
    {
        // All four conditions must hold. If any of them fails, including a missing material, the
        // player is sent to the cash shop with this weapon id saved so the panel can come back to
        // it.
        if (SingletonMono<DataAPIManager>.instance.GetItemAmount(ItemType.cash) >= amountCashUpgrade && isDamageMaterial && isAccuracyMaterial && isCriticalMaterial)
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            // The cash is deducted without waiting for this callback. The material and stat steps
            // below run straight after the call.
            SingletonMono<DataAPIManager>.instance.ChangeItemAmount(ItemType.cash, -amountCashUpgrade, isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });

            // Takes one of each picked material. Each record is read from the player's material
            // data, decremented and written back under its own id.
            MaterialData matD = SingletonMono<DataAPIManager>.instance.GetPlayerMaterialData()[configMaterialDamage.id.ToKey()];
            matD.amount--;
            SingletonMono<DataAPIManager>.instance.UpdatePlayerMaterialData(configMaterialDamage.id.ToKey(), matD);
            MaterialData matA = SingletonMono<DataAPIManager>.instance.GetPlayerMaterialData()[configMaterialAccuracy.id.ToKey()];
            matA.amount--;
            SingletonMono<DataAPIManager>.instance.UpdatePlayerMaterialData(configMaterialAccuracy.id.ToKey(), matA);
            MaterialData matC = SingletonMono<DataAPIManager>.instance.GetPlayerMaterialData()[configMaterialCritical.id.ToKey()];
            matC.amount--;
            SingletonMono<DataAPIManager>.instance.UpdatePlayerMaterialData(configMaterialCritical.id.ToKey(), matC);

            // The level goes up before RandomStatusUpgrade, so the saved record carries the new
            // level. CheckUpgrade then prices the level after it.
            CurrentWeaponData.level++;

            RandomStatusUpgrade();
            CheckUpgrade();
            weaponView.CheckNotifiToUpgradeWeapon();
            isDamageMaterial = false;
            isAccuracyMaterial = false;
            isCriticalMaterial = false;
            // Cleared only after RandomStatusUpgrade has read the rarities. SetDefautImageMaterial
            // then picks the materials again from the new stock and may turn the flags back on.
            listConfigMaterial.Clear();
            SetDefautImageMaterial();
            // Logs the upgrade quest action with the weapon id and the level it has just reached.
            SingletonMono<QuestController>.instance.LogQuest(new QuestActionUpgradeGunData
            {
                questActionType = QuestActionType.UpgradeGun,
                idWeapon = idWeapon,
                levelUpgrade = CurrentWeaponData.level
            });
        }
        else
        {
            // Sets the weapon id to return to before the cash shop view opens.
            weaponView.weaponSelect.idWeaponComeBackToUpgrade = idWeapon;
            weaponView.OnShopView(TypeContainInShop.Cash);
        }
    }

    /// <summary>
    /// If GetWeaponDataSlot2 returns a record, the EquipGunDialog opens. Otherwise the weapon is
    /// equipped directly and the equipped marker is refreshed on success.
    /// </summary>
    public void OnEquipWeapon()
    {
        if (SingletonMono<DataAPIManager>.instance.GetWeaponDataSlot2() != null)
        {
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.EquipGunDialog);
        }
        else
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            // Passes the weapon id with 0 as the second argument. The loading image stays up until
            // the callback runs.
            SingletonMono<DataAPIManager>.instance.EquipWeapon(CurrentWeaponData.id, 0, isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                if (isOk)
                {
                    CheckEquippedStt();
                }
            });
        }
    }

    /// <summary>
    /// Buys the weapon with gold when the balance covers costGoldBuy. Otherwise it plays the button
    /// sound and opens the gold shop, saving the weapon id to return to.
    /// </summary>
    public void OnBuy()
    {
        if (SingletonMono<DataAPIManager>.instance.GetItemAmount(ItemType.gold) >= configWeapon.costGoldBuy)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("WEAPON_BUY_GOLD");
            SingletonMono<SoundManager>.instance.BuySuccessSFX();
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            // The gold deduction and the unlock are two separate asynchronous calls, each with its
            // own loading toggle. Only the unlock callback refreshes the panel.
            SingletonMono<DataAPIManager>.instance.ChangeItemAmount(ItemType.gold, -configWeapon.costGoldBuy, isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.UnlockWeapon(configWeapon.id, isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                // On success the buy button and the lock overlay are hidden, and the owned-weapon
                // widgets are built as SetInfoWeapon would build them.
                if (isOk)
                {
                    btnBuy.gameObject.SetActive(false);
                    lockGO.gameObject.SetActive(false);
                    CheckEquippedStt();
                    CheckUpgrade();
                    SetDefautImageMaterial();
                    weaponView.CheckNotifiToUpgradeWeapon();
                }
            });
        }
        else
        {
            SingletonMono<SoundManager>.instance.ButtonSFX();
            weaponView.weaponSelect.idWeaponComeBackToUpgrade = idWeapon;
            weaponView.OnShopView(TypeContainInShop.Gold);
        }
    }

    /// <summary>
    /// Same flow as OnBuy, but paid with cash against costCashBuy, and on success it hides the
    /// unlock button. A shortfall sends the player to the cash shop.
    /// </summary>
    public void OnUnlock()
    {
        if (SingletonMono<DataAPIManager>.instance.GetItemAmount(ItemType.cash) >= configWeapon.costCashBuy)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("WEAPON_BUY_CASH");
            SingletonMono<SoundManager>.instance.BuySuccessSFX();
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.ChangeItemAmount(ItemType.cash, -configWeapon.costCashBuy, isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.UnlockWeapon(configWeapon.id, isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                if (isOk)
                {
                    btnUnlock.gameObject.SetActive(false);
                    lockGO.gameObject.SetActive(false);
                    CheckEquippedStt();
                    CheckUpgrade();
                    SetDefautImageMaterial();
                    weaponView.CheckNotifiToUpgradeWeapon();
                }
            });
        }
        else
        {
            weaponView.weaponSelect.idWeaponComeBackToUpgrade = idWeapon;
            weaponView.OnShopView(TypeContainInShop.Cash);
        }
    }

    public void OnUnlockPart()
    {

    }

    /// <summary>
    /// Picks one material record for each slot using the weapon type and the slot's material type,
    /// sets up the slot and sets that type's flag when the material is owned. It ends by calling
    /// CheckEnoughMaterial.
    /// </summary>
    public void SetDefautImageMaterial()
    {
        foreach (var item in listMaterialObjectInfo)
        {
            var listMat = ConfigManager.configMaterial.GetListMaterial(configWeapon.weaponType, item.materialType);
            ConfigMaterialRecord configMaterial = GetConfigMaterials(listMat);
            item.Setup(configMaterial);
            // The amount is treated as 0 when the player's material data has no entry for this id.
            int amounMat = 0;
            if (SingletonMono<DataAPIManager>.instance.GetPlayerMaterialData().ContainsKey(configMaterial.id.ToKey()))
            {
                amounMat = SingletonMono<DataAPIManager>.instance.GetObjectAmount(ObjectType.material, configMaterial.id);
            }
            else
            {
                amounMat = 0;
            }

            // An owned material unblocks the slot, sets only its own type's flag and becomes the
            // record OnUpgradeGun will decrement.
            if (amounMat > 0)
            {
                item.imgBlock.SetActive(false);
                switch (configMaterial.materialType)
                {
                    case MaterialType.damage:
                        isDamageMaterial = true;
                        configMaterialDamage = configMaterial;
                        break;
                    case MaterialType.critical:
                        isCriticalMaterial = true;
                        configMaterialCritical = configMaterial;
                        break;
                    case MaterialType.accuracy:
                        isAccuracyMaterial = true;
                        configMaterialAccuracy = configMaterial;
                        break;
                }
            }
            else
            {
                // A missing material blocks the slot and clears all three flags. All three
                // therefore end true only when no slot is blocked.
                item.imgBlock.SetActive(true);
                item.imgMaterialEmpty.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configMaterial.image_name];
                isAccuracyMaterial = false;
                isCriticalMaterial = false;
                isDamageMaterial = false;
            }
            // The record is added even when it is not owned. Later slots can't add it twice.
            if (!listConfigMaterial.Contains(configMaterial))
            {
                listConfigMaterial.Add(configMaterial);
            }
        }
        CheckEnoughMaterial();

    }

    /// <summary>
    /// Chooses which rarity a slot shows. It starts from the last record with its owned amount and
    /// walks backward. A lower-rare record replaces the current choice only while the current
    /// choice's amount is 0. The list must not be empty, or the first index throws.
    /// </summary>
    private ConfigMaterialRecord GetConfigMaterials(List<ConfigMaterialRecord> listConfigMat)
    {
        int maxQuantity = 0;
        ConfigMaterialRecord configMaterial = new ConfigMaterialRecord();
        configMaterial = listConfigMat[listConfigMat.Count - 1];
        if (SingletonMono<DataAPIManager>.instance.GetPlayerMaterialData().ContainsKey(configMaterial.id.ToKey()))
        {
            maxQuantity = SingletonMono<DataAPIManager>.instance.GetObjectAmount(ObjectType.material, configMaterial.id);
        }
        else
        {
            maxQuantity = 0;
        }
        int rareConfig = configMaterial.rare;
        // Traces, with records listed by rising rare: amounts [r1:5, r2:3, r3:0] pick r2; [r1:5,
        // r2:0, r3:0] pick r1; and with nothing owned the walk ends on r1.
        for (int i = listConfigMat.Count - 1; i >= 0; i--)
        {
            var mat = listConfigMat[i];
            int e = 0;
            if (SingletonMono<DataAPIManager>.instance.GetPlayerMaterialData().ContainsKey(mat.id.ToKey()))
            {
                e = SingletonMono<DataAPIManager>.instance.GetObjectAmount(ObjectType.material, mat.id);
            }
            // Records with the same or higher rare than the current choice are never taken.
            if (configMaterial.rare > mat.rare)
            {
                if (maxQuantity != 0)
                {
                    continue;
                }
                maxQuantity = e;
                configMaterial = mat;
                rareConfig = mat.rare;
            }
        }
        return configMaterial;
    }

    /// <summary>
    /// Sets up every slot with the same record.
    /// </summary>
    public void SetSpriteMaterial(ConfigMaterialRecord configMaterialRecord)
    {
        foreach (var item in listMaterialObjectInfo)
        {
            item.Setup(configMaterialRecord);
        }
    }

    /// <summary>
    /// Only turns the upgrade button on. Turning it off is left to CheckUpgrade, which sets
    /// interactable to false on every call.
    /// </summary>
    public void CheckEnoughMaterial()
    {
        if (isDamageMaterial && isAccuracyMaterial && isCriticalMaterial)
        {
            btnUpgradeGun.interactable = true;
            txtNeedMaterial.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Maps the weapon type to its icon key in the UI sprite dictionary. A type not listed keeps
    /// the previous sprite.
    /// </summary>
    private void SetIconWeaponType(WeaponType weapontype)
    {
        switch (weapontype)
        {
            case WeaponType.auto_gun:
                imgIconWeaponType.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["iconAutoGun"];
                break;

            case WeaponType.hand_gun:
                imgIconWeaponType.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["iconHandGun"];
                break;
            case WeaponType.machine_gun:
                imgIconWeaponType.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["iconMachineGun"];
                break;
            case WeaponType.shotgun:
                imgIconWeaponType.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["iconShotGun"];
                break;
            case WeaponType.sniper_gun:
                imgIconWeaponType.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["iconSniperGun"];
                break;
        }
    }
}
