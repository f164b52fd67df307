using DG.Tweening;
using UnityEngine;

/// <summary>
/// BottomBarControl
/// Quản lý thanh điều khiển và hiển thị các nút điều hướng dưới cùng của giao diện, bao gồm việc ẩn/hiện
/// Đồng thời kiểm tra và cập nhật trạng thái thông báo (notify UI) cho các màn hình như Quest, Gacha và Weapon
/// </summary>
public class BottomBarControl : MonoBehaviour
{
    /// <summary>
    /// Starts hidden, so the first switch to HomeView slides the bar in and refreshes all notifies.
    /// </summary>
    private bool isShow = false;

    [SerializeField] private RectTransform groupBunttonRect;
    [SerializeField] private GameObject goNotifyQuest;
    [SerializeField] private GameObject goNotifyGacha;
    [SerializeField] private GameObject goNotifyWeapon;

    private void Awake()
    {
    }

    private void Start()
    {
        SingletonMono<ViewManager>.instance.ChangeViewEvent += ChangeViewEvent;
    }

    private void ChangeViewEvent(ViewIndex _viewIndex)
    {
        ToggleShowGroupButton(_viewIndex == ViewIndex.HomeView);
    }

    private void ToggleShowGroupButton(bool _isShow)
    {
        // Repeated calls with the same state are ignored, so the notify checks run only when the
        // bar goes from hidden to shown.
        if (isShow == _isShow) return;
        isShow = _isShow;
        if (isShow)
        {
            groupBunttonRect.DOAnchorPosY(0, 0.3f);
            CheckStatusOfQuesView();
            CheckStatusOfGachaView();
            CheckStatusWeaponView();
        }
        else
        {
            // Slides the bar 225 units below its shown position over 0.3 seconds.
            groupBunttonRect.DOAnchorPosY(-225, 0.3f);
        }
    }

    #region EVENT BUTTON

    public void OnMission()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
    }

    public void OnWeaponView()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.WeaponView);
    }

    public void OnGachaView()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.GachaView);
    }

    public void OnShopView()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView);
    }

    public void OnAchievementDialog()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.AchievementView);
    }

    public void OnQuestView()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.QuestView);
    }

    #endregion

    /// <summary>
    /// Refreshes all three notifies whether or not the bar is shown.
    /// </summary>
    public void OnCheckAllNotifyUI()
    {
        CheckStatusOfQuesView();
        CheckStatusOfGachaView();
        CheckStatusWeaponView();
    }

    /// <summary>
    /// Cập nhật trạng thái thông báo (notify) trên nút Quest.
    /// Kiểm tra nếu có quest đã hoàn thành (Done). Nếu có, bật notify.
    /// </summary>
    private void CheckStatusOfQuesView()
    {
        goNotifyQuest.SetActive(false);
        // Achievement quests count only while Done and not yet claimed through isDoneAchievement.
        // Main and daily quests count whenever Done.
        goNotifyQuest.SetActive(SingletonMono<AchievementController>.instance.listQuestData.Exists(questData =>
                questData.questState == QuestState.Done && !questData.isDoneAchievement) ||
            SingletonMono<MainQuestController>.instance.listQuestData.Exists(questData =>
                questData.questState == QuestState.Done) ||
            SingletonMono<DailyQuestController>.instance.listQuestData.Exists(questData =>
                questData.questState == QuestState.Done));
    }

    /// <summary>
    /// Cập nhật trạng thái thông báo (notify) trên nút Gacha.
    /// Gacha có thể rút nếu có ít nhất 1 trong 3 loại key hoặc có rương đã đến thời gian miễn phí.
    /// Nếu đủ điều kiện, bật notify cho nút Gacha.
    /// </summary>
    private void CheckStatusOfGachaView()
    {
        var isClick = false;
        goNotifyGacha.SetActive(isClick);
        // Any positive amount of item 4, 5 or 6 is enough.
        if (SingletonMono<DataAPIManager>.instance.GetObjectAmount(ObjectType.item, 4) > 0 ||
            SingletonMono<DataAPIManager>.instance.GetObjectAmount(ObjectType.item, 5) > 0 ||
            SingletonMono<DataAPIManager>.instance.GetObjectAmount(ObjectType.item, 6) > 0)
        {
            isClick = true;
            goNotifyGacha.SetActive(isClick);
        }

        foreach (var item in SingletonMono<DataAPIManager>
                     .instance.GetDateTimeChest())
        {
            // A chest counts once the current time reaches its free time. DateTime.Parse throws if
            // nextTimeFree is not a parsable date.
            if (SingletonMono<GameTimestampManager>.instance.GetCurrentTime() >=
                System.DateTime.Parse(item.Value.nextTimeFree))
            {
                isClick = true;
                break;
            }
        }

        // Applied last, so a due free chest turns the notify on even with no keys.
        goNotifyGacha.SetActive(isClick);
    }

    /// <summary>
    /// Cập nhật trạng thái thông báo (notify) trên nút Weapon. 
    /// Kiểm tra xem có vật phẩm để nâng cấp trang bị hay không.
    /// Nếu đủ điều kiện, bật notify cho nút Weapon.
    /// </summary>
    private void CheckStatusWeaponView()
    {
        goNotifyWeapon.SetActive(false);
        var weaponMaxMinValue = new WeaponData();
        var dictWeaponCanUp = new System.Collections.Generic.Dictionary<WeaponData, int>();
        var listDamageMaterial = new System.Collections.Generic.List<MaterialData>();
        var listAccuracyMaterial = new System.Collections.Generic.List<MaterialData>();
        var listCriticalMaterial = new System.Collections.Generic.List<MaterialData>();
        var maxMinValue = 0;
        //get material and add to the list
        foreach (var materialData in SingletonMono<DataAPIManager>.instance.GetPlayerMaterialData())
        {
            if (materialData.Value.amount > 0 && materialData.Value.materialType == MaterialType.damage)
                listDamageMaterial.Add(materialData.Value);
            if (materialData.Value.amount > 0 && materialData.Value.materialType == MaterialType.critical)
                listCriticalMaterial.Add(materialData.Value);
            if (materialData.Value.amount > 0 && materialData.Value.materialType == MaterialType.accuracy)
                listAccuracyMaterial.Add(materialData.Value);
        }

        //kiểm tra từng loại Weapon 
        var configs = new System.Collections.Generic.List<ConfigWeaponUnlockLevelRecord>();
        ConfigWeaponUnlockLevelRecord nextLevel;
        foreach (var weaponAvailableData in SingletonMono<DataAPIManager>.instance
                     .GetWeaponAvailableData())
        {
            var configWeapon = ConfigManager.configWeapon.GetRecord(weaponAvailableData.Value.id);
            // Weapons at or above their max level never show the notify.
            if (weaponAvailableData.Value.level >= configWeapon.maxLevel)
                continue;
            configs = ConfigManager.configWeaponUnlockLevel.GetListWeaponUnlockLevel(configWeapon.weaponLevelID);
            // First unlock record gated above the player's current user level, or null when the
            // player has passed every gate.
            nextLevel = configs.Find(config =>
                config.user_level > SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel);
            // Upgrade cost curve, truncated to int. Level 1 costs minValue and maxLevel costs
            // maxValue. For example, min 100, max 1100, level 3, maxLevel 5, growth 2 gives
            // (2/4)^2 = 0.25, so the cost is 350.
            var tmpValue = (int)(configWeapon.minValue + (configWeapon.maxValue - configWeapon.minValue) *
                Mathf.Pow(
                    (float)(weaponAvailableData.Value.level - 1) / (configWeapon.maxLevel - 1),
                    configWeapon.growthFactor));
            // The weapon needs at least one owned damage, accuracy and critical material of its
            // own weaponType.
            if (listDamageMaterial.Exists(x => x.weaponType == configWeapon.weaponType) &&
                listAccuracyMaterial.Exists(x => x.weaponType == configWeapon.weaponType) &&
                listCriticalMaterial.Exists(x => x.weaponType == configWeapon.weaponType))
            {
                //check weapon level unlock
                if (configs.Contains(ConfigManager.configWeaponUnlockLevel.records.Find(config =>
                        config.weapon_level_id == weaponAvailableData.Value.id)))
                {
                    if (nextLevel != null)
                    {
                        // With a gate ahead, the weapon counts only if one more level stays below
                        // that gate's weapon_level.
                        if (weaponAvailableData.Value.level + 1 < nextLevel.weapon_level)
                        {
                            dictWeaponCanUp.Add(weaponAvailableData.Value, tmpValue);
                        }
                    }
                    else
                    {
                        dictWeaponCanUp.Add(weaponAvailableData.Value, tmpValue);
                    }
                }
                else
                {
                    dictWeaponCanUp.Add(weaponAvailableData.Value, tmpValue);
                }
            }
        }

        foreach (var item in dictWeaponCanUp)
        {
            // The strict comparison against a start of 0 means zero-cost entries are never picked.
            // Of the entries the current cash covers, the highest cost wins.
            if (item.Value > maxMinValue && SingletonMono<DataAPIManager>.instance.GetItemAmount(ItemType.cash) >=
                item.Value)
            {
                maxMinValue = item.Value;
                weaponMaxMinValue = item.Key;
            }
        }

        // The notify turns on only when the loop above replaced the placeholder with a weapon
        // whose id is positive.
        if (weaponMaxMinValue.id > 0)
        {
            goNotifyWeapon.SetActive(true);
        }
    }
}
