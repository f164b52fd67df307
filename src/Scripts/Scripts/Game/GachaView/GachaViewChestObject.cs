using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card in the chest group. The serialized chestType picks which config record it shows.
/// </summary>
public class GachaViewChestObject : MonoBehaviour
{
    [SerializeField] private ChestType chestType;
    [SerializeField] private Text txtNameChest;
    [SerializeField] private GameObject btnOpenChest;
    [SerializeField] private Text txtAmountChestData;
    [SerializeField] private GameObject groupUseItemToOpen;

    [Header("Setting for Chest Bronze")]
    [SerializeField] private bool isChestFree;
    public Button btnWatchAds;
    public Text txtChestFreeTime;

    [SerializeField]
    [Header("Setting for Chest Silver, Gold")]
    private Image imgItemPrice;
    [SerializeField] private Text txtChestPrice;

    [SerializeField] private Text txtTaptoview;

    private ConfigChestRecord configChest;
    private List<RewardConfigData> itemOpenData;
    private int amountChestData;
    private GachaView gachaView;

    public void Setup(GachaView gachaView)
    {
        this.gachaView = gachaView;

        // This takes the first record with the matching chest_type.
        configChest = ConfigManager.configChest.records.Find(config => config.chest_type == chestType);

        itemOpenData = configChest.ItemOpendData();
        txtNameChest.text = configChest.chest_name;

        // This is a snapshot of stock at Setup. SetupChestPrice uses it, so changes in stock need
        // another Setup call.
        amountChestData = SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemOpenData[0].rewardObjectType, itemOpenData[0].rewardObjectID);
        txtAmountChestData.text = "x" + amountChestData;

        if (isChestFree)
            SetupChestFree();
        else
            SetupChestPrice();
    }

    public void SetupChestPrice()
    {
        //Nếu có rương trong kho thì hiện Button Open và hiện Text số lượng rương còn lại, ẩn Button TapToView
        if (amountChestData > 0)
        {
            btnOpenChest.SetActive(true);

            txtTaptoview.gameObject.SetActive(false);

            imgItemPrice.gameObject.SetActive(false);
            txtChestPrice.gameObject.SetActive(false);
        }
        //Nếu không có rương thì ngược lại
        else
        {
            btnOpenChest.SetActive(false);

            txtTaptoview.gameObject.SetActive(true);

            imgItemPrice.gameObject.SetActive(true);
            txtChestPrice.gameObject.SetActive(true);
            txtChestPrice.text = itemOpenData[1].rewardAmount.ToString();

            SingletonMono<SystemUIControl>.instance.SetObjecTypeReward(itemOpenData[1].rewardObjectType, itemOpenData[1].rewardObjectID, imgItemPrice);
        }
    }

    /// <summary>
    /// Stock 0 with no saved time starts a timer. An expired saved time grants one chest and clears
    /// the timer. A time still ahead shows the ad button.
    /// </summary>
    public void SetupChestFree()
    {
        //Ẩn Button Open Chest và Watch Ads
        btnOpenChest.SetActive(false);
        btnWatchAds.gameObject.SetActive(false);

        ChestFreeTimeData chestFreeTimeData = null;
        //Nếu danh sách có tồn tại thời gian được lưu lại trước đấy cho rương này
        if (SingletonMono<DataAPIManager>.instance.GetDateTimeChest().ContainsKey(DataKeyUtilites.ToKey(configChest.id)))
            chestFreeTimeData = SingletonMono<DataAPIManager>.instance.GetDateTimeChest()[DataKeyUtilites.ToKey(configChest.id)];

        //Kiểm tra xem đã có chest time trước đó hay không
        if (chestFreeTimeData != null)
        {
            // nextTimeFree is written with DateTime.ToString and read back with DateTime.Parse,
            // both using the current culture.
            gachaView.nextTimeCurrentChestFree = DateTime.Parse(chestFreeTimeData.nextTimeFree);

            //Nếu thời gian trước đó nhỏ hơn hoặc bằng thời gian hiện tại
            if (gachaView.nextTimeCurrentChestFree <= SingletonMono<GameTimestampManager>.instance.GetCurrentTime())
            {
                //Vòng quay reset lại thời gian
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                // This adds one chest item. The count on the next line is read right after the
                // request, without waiting for the callback.
                SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(itemOpenData[0].rewardObjectType, itemOpenData[0].rewardObjectID, 1, (isOk) =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                });

                txtAmountChestData.text = "x" + SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemOpenData[0].rewardObjectType, itemOpenData[0].rewardObjectID);
                btnOpenChest.SetActive(true);

                //Xóa khỏi dictionary và lưu lại dữ liệu
                Dictionary<string, ChestFreeTimeData> dicDateTime = SingletonMono<DataAPIManager>.instance.GetDateTimeChest();
                // The saved time is removed so the next zero-stock setup starts a fresh timer.
                dicDateTime.Remove(DataKeyUtilites.ToKey(configChest.id));
                SingletonMono<DataAPIManager>.instance.UpdateDicDateTimeChest(dicDateTime, null);
            }
            //Đang trong giai đoạn chờ
            else
            {
                //Nếu hết chest thì hiện Button reset
                btnWatchAds.gameObject.SetActive(true);
            }
        }
        //Chưa có chest time trước đó thì khởi tạo
        else
        {
            //Nếu hết chest thì hiện Button reset
            if (amountChestData <= 0)
            {
                // The next free time is now plus time_free seconds. For example, time_free 3600
                // gives one hour from now.
                chestFreeTimeData = new ChestFreeTimeData() { idChest = configChest.id, nextTimeFree = (SingletonMono<GameTimestampManager>.instance.GetCurrentTime() + TimeSpan.FromSeconds(configChest.time_free)).ToString() };
                //Lưu lại nextTime vào danh sách nếu chưa tồn tại
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                SingletonMono<DataAPIManager>.instance.UpdateDateTimeChest(DataKeyUtilites.ToKey(configChest.id), chestFreeTimeData, (isOk) =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                    if (isOk)
                    {
                        // The ad button is shown only when the save reports success.
                        btnWatchAds.gameObject.SetActive(true);
                    }
                });
            }
        }

        //Nếu rương trong kho player lớn hơn 0 thì ẩn nút ads đi
        if(SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemOpenData[0].rewardObjectType, itemOpenData[0].rewardObjectID)>0)
        {
            txtChestFreeTime.text = "FREE CRATE READY!";
            txtChestFreeTime.fontSize = 45;

            btnOpenChest.SetActive(true);
            btnWatchAds.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hàm gọi khi click Tap to view chest
    /// </summary>
    public void OnClickTapToViewChest()
    {
        // Only the active objects change here. The group flags are set inside
        // GachaViewPossibleRewardControl.Setup.
        gachaView.groupChest.SetActive(false);
        gachaView.groupPossibleReward.SetActive(true);

        gachaView.ManageGroupPossibleReward(configChest.id);
    }

    /// <summary>
    /// Hàm gọi khi click mở rương
    /// </summary>
    public void OnClickOpenChest()
    {
        gachaView.OnOpenChest(configChest.id);
    }

    /// <summary>
    /// Hàm gọi khi click mở rương bằng xem quảng cáo
    /// </summary>
    public void OnClickOpenWatchADS()
    {
        gachaView.OnOpenWatchADS();
    }
}
