using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The reward preview for one chest. It lists every possible reward and the way to open that chest.
/// </summary>
public class GachaViewPossibleRewardControl : MonoBehaviour
{
    public Button btnWatchAds;

    [SerializeField] private Button btnOpenChest;
    [SerializeField] private Text txtNameChest;
    public Text txtChestFreeTime;

    [SerializeField] private Image imgChest;

    [SerializeField] private RectTransform containerPossibleReward;
    [SerializeField] private GameObject goPrefabPossibleReward;
    private List<PrefabPossibleReward> listPrefabPossibleReward = new List<PrefabPossibleReward>();
    private List<RewardConfigData> listRewardConfigData = new List<RewardConfigData>();

    [SerializeField] private Image imgItemPrice;
    [SerializeField] private Text txtChestPrice;

    [SerializeField] private Text txtAmountChest;

    private List<RewardConfigData> itemOpenData;

    private GachaView gachaView;

    [HideInInspector] public bool isChestFree;
    private ConfigChestRecord configChest;
    private int amountChestData;
    private int idChest;
    private ConfigChestSlotRecord configChestSlot;
    private ConfigRandomNormalRecord configRandomNormal;

    public void Setup(int idChest, GachaView gachaView)
    {
        this.gachaView = gachaView;
        this.idChest = idChest;
        //Cấu hình lại vị trí của các vật phẩm có thể nhận được để tránh sai sót
        containerPossibleReward.anchoredPosition = Vector2.zero;
        //Bắt đầu set bằng việc đổi sang nhóm vật phẩm có thể nhận được
        this.gachaView.isGroupPossibleReward = true;
        this.gachaView.isGroupChest = false;

        configChest = ConfigManager.configChest.GetRecord(idChest);

        if (configChest.watch_ad)
            isChestFree = true;
        else
            isChestFree = false;

        itemOpenData = configChest.ItemOpendData();

        amountChestData = SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemOpenData[0].rewardObjectType, itemOpenData[0].rewardObjectID);
        txtAmountChest.text = "x" + amountChestData;

        // dicSpriteUI must hold a sprite under the chest's prefab_name. A missing key throws from
        // the dictionary indexer.
        imgChest.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configChest.prefab_name];
        txtNameChest.text = configChest.chest_name;

        listRewardConfigData.Clear();
        List<int> listCheckDetailGroupId = new List<int>();
        foreach (int chestSlotId in configChest.GetListChestSlot())
        {
            configChestSlot = ConfigManager.configChestSlot.GetRecord(chestSlotId);
            foreach (ConfigChestGroupRewardRecord chestGroupReward in ConfigManager.configChestGroupReward.GetListConfig(configChestSlot.group_reward_id))
            {
                // A detail group reached through several slots is listed only once.
                if (!listCheckDetailGroupId.Contains(chestGroupReward.random_detail_group_id))
                {
                    foreach (ConfigRandomNormalRecord randomNormal in ConfigManager.configRandomNormal.GetListConfig(chestGroupReward.random_detail_group_id))
                    {
                        // The preview shows num_min as the amount for each reward.
                        RewardConfigData data = new RewardConfigData() { rewardObjectType = randomNormal.object_type, rewardObjectID = randomNormal.object_id, rewardAmount = randomNormal.num_min };
                        listRewardConfigData.Add(data);
                    }

                    listCheckDetailGroupId.Add(chestGroupReward.random_detail_group_id);
                }
            }
        }

        //Nếu số vật phẩm có được nhiều hơn số lượng đang có thì Instantiate thêm
        if (listPrefabPossibleReward.Count < listRewardConfigData.Count)
        {
            int amountCreatePrefab = listRewardConfigData.Count - listPrefabPossibleReward.Count;
            for (int i = 0; i < amountCreatePrefab; i++)
            {
                GameObject goPrefabPossibleReward = Instantiate(this.goPrefabPossibleReward, containerPossibleReward, false) as GameObject;
                PrefabPossibleReward possibleReward = goPrefabPossibleReward.GetComponent<PrefabPossibleReward>();

                listPrefabPossibleReward.Add(possibleReward);
            }
        }

        //Tắt toàn bộ
        listPrefabPossibleReward.ForEach(delegate (PrefabPossibleReward _prefabPossibleReward)
        {
            _prefabPossibleReward.gameObject.SetActive(false);
        });
        //Bật theo số lượng và cấu hình dữ liệu
        for (int i = 0; i < listRewardConfigData.Count; i++)
        {
            listPrefabPossibleReward[i].gameObject.SetActive(true);
            listPrefabPossibleReward[i].Setup(idChest, listRewardConfigData[i].rewardObjectType, listRewardConfigData[i].rewardObjectID, listRewardConfigData[i].rewardAmount);
        }

        //Nếu là reset free
        if (isChestFree)
            SetupChestFree();
        else
            SetupChestPrice();
    }

    public void SetupChestPrice()
    {
        txtChestFreeTime.gameObject.SetActive(false);
        btnWatchAds.gameObject.SetActive(false);
        // The open button stays visible even with zero stock. GachaView.OnOpenChest then decides
        // between paying and going to the shop.
        btnOpenChest.gameObject.SetActive(true);

        //Nếu rương trong kho lớn hơn 0
        if (amountChestData > 0)
        {
            imgItemPrice.gameObject.SetActive(false);
            txtChestPrice.gameObject.SetActive(false);
            txtAmountChest.gameObject.SetActive(true);
        }
        else
        {
            imgItemPrice.gameObject.SetActive(true);
            txtChestPrice.gameObject.SetActive(true);
            txtAmountChest.gameObject.SetActive(false);
            txtChestPrice.text = itemOpenData[1].rewardAmount.ToString();

            SingletonMono<SystemUIControl>.instance.SetObjecTypeReward(itemOpenData[1].rewardObjectType, itemOpenData[1].rewardObjectID, imgItemPrice);
        }
    }

    /// <summary>
    /// This mirrors GachaViewChestObject.SetupChestFree and shares the same saved time key and
    /// grant-on-expiry step. Changes to that logic apply to both.
    /// </summary>
    public void SetupChestFree()
    {
        btnOpenChest.gameObject.SetActive(false);
        btnWatchAds.gameObject.SetActive(false);

        imgItemPrice.gameObject.SetActive(false);
        txtChestPrice.gameObject.SetActive(false);
        txtChestFreeTime.gameObject.SetActive(true);

        ChestFreeTimeData chestFreeTimeData = null;
        //Nếu danh sách có tồn tại thời gian được lưu lại trước đấy cho rương này
        if (SingletonMono<DataAPIManager>.instance.GetDateTimeChest().ContainsKey(DataKeyUtilites.ToKey(configChest.id)))
            chestFreeTimeData = SingletonMono<DataAPIManager>.instance.GetDateTimeChest()[DataKeyUtilites.ToKey(configChest.id)];

        //Kiểm tra xem đã có chest time trước đó hay không
        if (chestFreeTimeData != null)
        {
            gachaView.nextTimeCurrentChestFree = DateTime.Parse(chestFreeTimeData.nextTimeFree);

            //Nếu thời gian trước đó nhỏ hơn hoặc bằng thời gian hiện tại
            if (gachaView.nextTimeCurrentChestFree <= SingletonMono<GameTimestampManager>.instance.GetCurrentTime())
            {
                //Vòng quay reset lại thời gian
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(itemOpenData[0].rewardObjectType, itemOpenData[0].rewardObjectID, 1, (isOk) =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                });

                txtAmountChest.text = "x" + SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemOpenData[0].rewardObjectType, itemOpenData[0].rewardObjectID);
                btnOpenChest.gameObject.SetActive(true);

                //Xóa khỏi dictionary và lưu lại dữ liệu
                Dictionary<string, ChestFreeTimeData> dicDateTime = SingletonMono<DataAPIManager>.instance.GetDateTimeChest();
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
                // This stores the idChest argument. The key uses configChest.id, which is the
                // record looked up with that same id.
                chestFreeTimeData = new ChestFreeTimeData() { idChest = idChest, nextTimeFree = (SingletonMono<GameTimestampManager>.instance.GetCurrentTime() + TimeSpan.FromSeconds(configChest.time_free)).ToString() };
                //Lưu lại nextTime vào danh sách nếu chưa tồn tại
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                SingletonMono<DataAPIManager>.instance.UpdateDateTimeChest(DataKeyUtilites.ToKey(configChest.id), chestFreeTimeData, (isOk) =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                    if (isOk)
                    {
                        btnWatchAds.gameObject.SetActive(true);
                    }
                });
            }
        }

        //Nếu rương trong kho player lơn hơn 0 thì ẩn nút ads đi
        if (SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemOpenData[0].rewardObjectType, itemOpenData[0].rewardObjectID) > 0)
        {
            // Any stock above zero overrides the button states set above.
            txtChestFreeTime.text = "OPEN CHEST!";
            btnOpenChest.gameObject.SetActive(true);
            btnWatchAds.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hàm click back về group hiển thị chest chính
    /// </summary>
    public void OnClickBack()
    {
        gachaView.groupPossibleReward.SetActive(false);
        gachaView.groupChest.SetActive(true);
        gachaView.isGroupChest = true;
        gachaView.isGroupPossibleReward = false;
        // This re-reads stock and timers for every chest card, since an open may have changed them
        // while the preview was up.
        gachaView.SetupGroupChest();
    }

    /// <summary>
    /// Gọi khi click mở chest
    /// </summary>
    public void OnClickOpenChest()
    {
        gachaView.OnOpenChest(idChest);
    }

    /// <summary>
    /// Gọi khi click mở chest bằng xem quảng cáo
    /// </summary>
    public void OnClickOpenWatchADS()
    {
        gachaView.OnOpenWatchADS();
    }
}
