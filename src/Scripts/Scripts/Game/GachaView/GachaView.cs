using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaView : BaseView
{
    /// <summary>
    /// ViewParamater 
    /// </summary>
    public GachaViewParam gachaViewParam;
    /// <summary>
    /// Control mở rương
    /// </summary>
    public OpenChestControl openChestControl;
    /// <summary>
    /// Control vật phẩm có thể nhận được
    /// </summary>
    public GachaViewPossibleRewardControl gachaViewPossibleRewardControl;
    /// <summary>
    /// Nhóm chứa các rương
    /// </summary>
    public GameObject groupChest;
    /// <summary>
    /// Nhóm chứa vật phẩm có thể nhận được
    /// </summary>
    public GameObject groupPossibleReward;
    /// <summary>
    /// Nhóm chứa kết quả vật phẩm nhận được
    /// </summary>
    public GameObject groupResultReward;
    /// <summary>
    /// View hiện tại có phải là nhóm chứa các rương không
    /// </summary>
    [HideInInspector]
    public bool isGroupChest;
    /// <summary>
    /// View hiện tại có phải là nhóm chứa vật phẩm có thể nhận được không
    /// </summary>
    [HideInInspector]
    public bool isGroupPossibleReward;
    /// <summary>
    /// Danh sách các GachaViewChestObject (đối tượng rương reward)
    /// </summary>
    public List<GachaViewChestObject> listGachaViewChestObject;
    /// <summary>
    /// Thời gian nhận rương (rương dùng để xem quảng cáo)
    /// </summary>
    public DateTime nextTimeCurrentChestFree;
    private ConfigChestRecord configChestFree;
    private List<RewardConfigData> itemOpenDataChestFree;

    /// <summary>
    /// Danh sách các text đếm thời gian reset của rương free
    /// </summary>
    public Text[] arrayTxtTimeResetFree;
    /// <summary>
    /// Danh sách các Button ADs của rương free
    /// </summary>
    public Button[] arrayBtnAds;

    /// <summary>
    /// Called when the view opens. It resets the view to the chest group and caches the watch_ad
    /// chest config that Update reads every frame.
    /// </summary>
    public override void Setup(ViewParam param)
    {
        //Bắt gói dữ liệu đầu vào của sự kiện bên ngoài gọi
        gachaViewParam = param as GachaViewParam;

        //Mặc định lần đầu chỉ bật nhóm rương reward
        groupPossibleReward.SetActive(false);
        groupChest.SetActive(true);
        isGroupChest = true;
        isGroupPossibleReward = false;

        // The config must contain a record with watch_ad set. Otherwise Find returns null and the
        // next line throws. Update also relies on this field, so Setup must run before the first
        // frame.
        configChestFree = ConfigManager.configChest.records.Find(config => config.watch_ad == true);
        itemOpenDataChestFree = configChestFree.ItemOpendData();

        //Hàm cấu hình dữ liệu cho nhóm chứa các rương
        SetupGroupChest();
    }

    /// <summary>
    /// Cấu hình dữ liệu cho nhóm chứa các rương
    /// </summary>
    public void SetupGroupChest()
    {
        // Called again after every open or back navigation, so that each chest re-reads its stock
        // and timer.
        foreach (GachaViewChestObject gachaViewChestObject in listGachaViewChestObject)
            gachaViewChestObject.Setup(this);
    }

    /// <summary>
    /// Tắt toàn bộ các nhóm
    /// </summary>
    public void OffAllGroup()
    {
        groupChest.SetActive(false);
        groupPossibleReward.SetActive(false);
        groupResultReward.SetActive(false);
    }

    /// <summary>
    /// Hàm xử lý mở rương
    /// </summary>
    public void ManageOpenChest(int idChest)
    {
        // Hides every group before showing only the result group, so the chest list and the reward
        // preview never stay visible behind the opening.
        OffAllGroup();
        groupResultReward.SetActive(true);
        openChestControl.OpenChest(idChest, this);
    }

    /// <summary>
    /// Hàm xử lý bật group vật phẩm có thể nhận được
    /// </summary>
    public void ManageGroupPossibleReward(int idChest)
    {
        gachaViewPossibleRewardControl.Setup(idChest, this);
    }

    /// <summary>
    /// Trả về đối tượng GachaViewChestObject
    /// </summary>
    GachaViewChestObject GetChestObject(int idChest)
    {
        // This assumes listGachaViewChestObject is ordered by chest id starting at 1. For example,
        // the chest with id 3 must sit at index 2.
        return listGachaViewChestObject[ConfigManager.configChest.GetRecord(idChest).id - 1];
    }

    /// <summary>
    /// Hàm gọi khi click mở rương
    /// </summary>
    public void OnOpenChest(int idChest)
    {
        // In ItemOpendData, entry 0 is the chest item held in stock and entry 1 is the price paid
        // when stock is empty. Paid chests need both entries.
        ConfigChestRecord configChest = ConfigManager.configChest.GetRecord(idChest);
        List<RewardConfigData> itemOpenData = configChest.ItemOpendData();
        if (configChest.watch_ad)
        {
            //Bật vòng quay loading
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            // The callback only hides the loading image. The chest opens on the next line without
            // waiting for the result.
            SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(itemOpenData[0].rewardObjectType, itemOpenData[0].rewardObjectID, -1, (isOk) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
            ManageOpenChest(configChest.id);
        }
        else
        {
            //Nếu số lượng rương trong kho trên bằng 0
            if (SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemOpenData[0].rewardObjectType, itemOpenData[0].rewardObjectID) <= 0)
            {
                // This is reached only with zero chests in stock. The player pays the full price
                // in entry 1 if the balance covers it.
                if (SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemOpenData[1].rewardObjectType, itemOpenData[1].rewardObjectID) >= itemOpenData[1].rewardAmount)
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                    SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(itemOpenData[1].rewardObjectType, itemOpenData[1].rewardObjectID, -itemOpenData[1].rewardAmount, (isOk) =>
                    {
                        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                    });
                    ManageOpenChest(configChest.id);
                }
                else
                {
                    // With too little currency, object id 1 leads to the Cash tab of the shop and
                    // id 2 to the Gold tab. Any other id does nothing.
                    if (itemOpenData[1].rewardObjectID == 1)
                        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView, new ShopviewParam()
                        {
                            typeContainInShop = TypeContainInShop.Cash
                        });
                    else if (itemOpenData[1].rewardObjectID == 2)
                        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView, new ShopviewParam()
                        {
                            typeContainInShop = TypeContainInShop.Gold
                        });
                }
            }
            //Nếu số lượng rương trong kho lớn hơn 0
            else
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(itemOpenData[0].rewardObjectType, itemOpenData[0].rewardObjectID, -1, (isOk) =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                });
                ManageOpenChest(configChest.id);
            }
        }

        //Cấu hình lại dữ liệu cho nhóm chứa các rương
        SetupGroupChest();

        //Cấu hình dữ liệu cho nhóm chứa rương và vật phẩm có thể nhận được
        gachaViewPossibleRewardControl.Setup(idChest, this);
    }

    /// <summary>
    /// Hàm bắt sự kiện mở rương bằng quảng cáo
    /// </summary>
    public void OnOpenWatchADS()
    {
        // If no ad is available, nothing happens and no loading image is shown.
        if (ManualSingletonMono<AdsManager>.instance.IsCheckAdsAvailable())
        {
            SingletonMono<SystemUIControl>.instance.DelayOffLoading(5);
            ManualSingletonMono<AdsManager>.instance.ShowRewardedVideo(delegate (bool result)
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                if (result)
                {
                    SingletonMono<QuestController>.instance.LogQuest(new QuestActionData()
                    {
                        questActionType = QuestActionType.WatchAdsGetFreeGold
                    });
                    // The ad chest opens straight away, without spending a chest item from stock.
                    ManageOpenChest(ConfigManager.configChest.records.Find(config => config.watch_ad == true).id);

                    //Cấu hình lại dữ liệu cho nhóm chứa các rương
                    SetupGroupChest();
                    // This runs after SetupGroupChest, because SetupGroupChest does not change the
                    // group flags. Setup here switches the flags to the reward preview.
                    gachaViewPossibleRewardControl.Setup(ConfigManager.configChest.records.Find(config => config.watch_ad == true).id, this);
                }
                else
                    Debug.Log("Video failed to show");
            });
        }
    }

    /// <summary>
    /// Hàm kiểm tra để hiện text cho rương free
    /// </summary>
    private void Update()
    {
        if (configChestFree.watch_ad)
        {
            // The countdown shows only while the free time is still ahead and no free chest is in
            // stock.
            if ((nextTimeCurrentChestFree > SingletonMono<GameTimestampManager>.instance.GetCurrentTime()) && (SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemOpenDataChestFree[0].rewardObjectType, itemOpenDataChestFree[0].rewardObjectID) <= 0))
            {
                TimeSpan sub = nextTimeCurrentChestFree - SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
                for (int i = 0; i < arrayTxtTimeResetFree.Length; i++)
                {
                    // The hours come from a floored TotalHours, so they can go past 24. For
                    // example, 26h 5m 9s shows "26:05:09". The format pads single digits to two
                    // digits.
                    arrayTxtTimeResetFree[i].text = "FREE CRATE IN:  " + string.Format("{00:0#;00}", Mathf.Floor((float)sub.TotalHours)) + ":" + string.Format("{00:0#;00}", sub.Minutes) + ":" + string.Format("{00:0#;00}", sub.Seconds);
                    arrayTxtTimeResetFree[0].fontSize = 35;
                }
            }
            else if (nextTimeCurrentChestFree <= SingletonMono<GameTimestampManager>.instance.GetCurrentTime())
            {
                for (int i = 0; i < arrayTxtTimeResetFree.Length; i++)
                {
                    // Refreshing depends on arrayBtnAds[0] being active. Once the setup hides that
                    // button, the branch stops repeating every frame.
                    if (isGroupChest && !isGroupPossibleReward && arrayBtnAds[0].gameObject.activeSelf)
                    {
                        arrayTxtTimeResetFree[0].text = "FREE CRATE READY!";
                        arrayTxtTimeResetFree[0].fontSize = 45;

                        GetChestObject(configChestFree.id).SetupChestFree();
                    }
                    else if (!isGroupChest && isGroupPossibleReward && gachaViewPossibleRewardControl.isChestFree && arrayBtnAds[0].gameObject.activeSelf)
                    {
                        arrayTxtTimeResetFree[1].text = "FREE CRATE READY!";

                        // This rebuilds the preview only while it shows the free chest.
                        gachaViewPossibleRewardControl.Setup(ConfigManager.configChest.records.Find(config => config.watch_ad == true).id, this);
                    }
                }
            }
        }
    }

    /// <summary>
    /// isBackPossibleObject is checked first. When it is set, back closes the result group before
    /// any other navigation.
    /// </summary>
    public bool isBackHomeView = true;
    public bool isBackPossibleObject = false;
    public override void OnBackAndroid()
    {
        // The base handler runs before the tutorial and canBackAndroid checks, so it always runs.
        base.OnBackAndroid();
        if (SingletonMono<TutorialManager>.instance.isDoneTutorial && canBackAndroid)
        {
            SingletonMono<SoundManager>.instance.ButtonSFX();
            if (isBackPossibleObject == true)
            {
                isBackPossibleObject = false;
                openChestControl.OnClickOffGroupResultReward();
            }
            else
            {
                // From the reward preview, back returns to the chest group instead of leaving the
                // view.
                if (isGroupPossibleReward)
                {
                    groupPossibleReward.SetActive(false);
                    groupChest.SetActive(true);
                    isGroupChest = true;
                    isGroupPossibleReward = false;
                    SetupGroupChest();
                }
                else
                {
                    List<ViewIndex> currentListView = new List<ViewIndex>();
                    // This replaces the new list with the shared back stack, so the Remove below
                    // edits topBarControl's own list. The list must not be empty here.
                    currentListView = SingletonMono<SystemUIControl>.instance.topBarControl.listViewToBack;
                    // The last entry is the current view. With only one entry, no switch happens,
                    // but the entry is still removed.
                    ViewIndex currentView = currentListView[currentListView.Count - 1];

                    if (currentListView.Count > 1)
                        SingletonMono<ViewManager>.instance.SwitchView(currentListView[currentListView.Count - 2]);

                    // List.Remove takes out the first entry equal to currentView.
                    currentListView.Remove(currentView);
                }
            }
        }

        
    }

    public bool canBackAndroid = true;
}
