/*
 * Drives the shop dialog's content tabs. Each tab loader first hides every container through
 * CheckSetActiveContainer, shows its own container and moves the shared selection highlight under
 * the matching tab button. It then fills the container with item views built from config records.
 * The combo packet, gold, cash and market-sell lists reuse pooled views: all are hidden, missing
 * ones are instantiated, and the first N are activated and set up. Equip and support views are
 * built on the first call and only reactivated afterwards. The market tab compares a stored reset
 * time with the game clock and regenerates offers once it has passed, while Update shows the
 * countdown and repeats the reset whenever it runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopViewShowGoods : MonoBehaviour
{ 
    [SerializeField] string prefabRewardName = "prefabReward";
    /// <summary>
    /// Supplies the shared selection highlight rectImgSelected and the tab buttons that each loader
    /// reparents it under.
    /// </summary>
    public ShopView shopView;


    [Header("Rect Transform")]
    public RectTransform containerComboPacket;
    public RectTransform containerCash;
    public RectTransform containerGold;
    public RectTransform containerEquip;
    public RectTransform containerSupport;
    public RectTransform containerMarket;
    public RectTransform containerOwnEquip;
    public RectTransform containerOwnSupport;
    public Text txtEquip;
    public Text txtSupport;

    [Header("GameObject")]
    public GameObject itemComboPacketFirst;
    public GameObject itemComboPacket;
    public GameObject itemCash;
    public GameObject itemGold;
    public GameObject itemEquip;
    public GameObject itemSupport;
    public GameObject itemMarket;
    public GameObject itemOwn;
    public GameObject itemMarketSell;

    /// <summary>
    /// Pooled views for the combo packet, gold and cash tabs. These lists only grow, and entries
    /// beyond the current record count stay inactive.
    /// </summary>
    List<ItemComboPacketDetail> lsItemComboPacket = new List<ItemComboPacketDetail>();
    List<ItemGoldDetail> lsItemGold = new List<ItemGoldDetail>();
    List<ItemCashDetail> lsItemCash = new List<ItemCashDetail>();
    /// <summary>
    /// Equip and support views are stored as GameObjects. They are filled once, on the first load
    /// of their tab.
    /// </summary>
    List<GameObject> lsItemEquip = new List<GameObject>();
    List<GameObject> lsItemSupport = new List<GameObject>();
    /// <summary>
    /// Every sell view ever instantiated, whether or not it is in use for the current material
    /// list.
    /// </summary>
    [HideInInspector] public List<ItemMarketSellDetail> lsItemMarketSell = new List<ItemMarketSellDetail>();
    /// <summary>
    /// Only the views set up by the latest LoadItemMarketSell. The weapon filter handlers draw the
    /// views they show from this list.
    /// </summary>
    public List<ItemMarketSellDetail> lsItemMarketSellTemp = new List<ItemMarketSellDetail>();
    List<ItemOwnDetail> lsItemOwn = new List<ItemOwnDetail>();

    /// <summary>
    /// Tinted like the image buttons in SetActiveButtonSelectMaterial: orange when the all-weapons
    /// filter is selected, white otherwise.
    /// </summary>
    [SerializeField] 
    Text imgBtnAll;
    [SerializeField] private Image imgBtnAutoGun;
    [SerializeField] private Image imgBtnShotGun;
    [SerializeField] private Image imgBtnHandGun;
    [SerializeField] private Image imgBtnMachineGun;
    [SerializeField] private Image imgBtnSniperGun;
    /// <summary>
    /// colorOrange marks the selected filter button and colorWhite marks the others.
    /// </summary>
    public Color colorOrange;
    public Color colorWhite;


    public MarketController marketController;

    /// <summary>
    /// Overwritten by each loader with the shop record it looked up by purchase_id.
    /// </summary>
    ConfigShopRecord configShopRecord;
    /// <summary>
    /// Holds the most recent owned-item view created by the equip or support loader.
    /// </summary>
    ItemOwnDetail itemOwnDetail;
    public Text txtTimeReset;
    public ScrollRect scrollRectMarket;
    public RectTransform containerMarketSell;
    /// <summary>
    /// button Buy and Sell market
    /// </summary>
    public GameObject groupBtnBuySell;
    public Text txtEmptyMarketSell;
    public GameObject groupBtnSelectMaterialType;

    PlayerMarketData playerMarketData;
    /// <summary>
    /// Moment at which the current market offers expire. SetupMarket and Update both read and
    /// rewrite it, and Update checks it every frame.
    /// </summary>
    DateTime nextTimeResetMarket;
    /// <summary>
    /// Ensures saved offers are turned into views only once per instance. It is also set after a
    /// reset, because LoadItemMarket repopulates the offers in that case.
    /// </summary>
    bool isLoadedMarket;
    public Image grayImageMarketBuy;
    public Image grayImageMarketSell;




    /// <summary>
    /// Shows the combo packet tab, with one view per packet config record. If 2 views are pooled
    /// and there are 5 records, 3 are created. The first of the new batch uses the
    /// itemComboPacketFirst prefab, so that prefab lands at index 0 only when the pool starts
    /// empty.
    /// </summary>
    public void LoadComboPacket()
    {
        CheckSetActiveContainer();
        containerComboPacket.gameObject.SetActive(true);
        containerComboPacket.anchoredPosition = Vector2.zero;
        // Reparenting, zeroing the position and moving to first sibling place the highlight behind
        // the tab button's own children.
        shopView.rectImgSelected.SetParent(shopView.btnPacks.transform);
        shopView.rectImgSelected.anchoredPosition = Vector3.zero;
        shopView.rectImgSelected.SetAsFirstSibling();

        List<ConfigPacketRecord> tempListConfig = new List<ConfigPacketRecord>();
        foreach (var config in ConfigManager.configPacket.records)
        {
            tempListConfig.Add(config);
        }

        // Hiding every pooled view first keeps views left over from a longer earlier list from
        // showing.
        lsItemComboPacket.ForEach(x => x.gameObject.SetActive(false));
        if (lsItemComboPacket.Count < tempListConfig.Count)
        {
            // i is the shortfall between records and pooled views, and j counts the views created
            // to cover it.
            for (int i = tempListConfig.Count - lsItemComboPacket.Count, j = 0; j < i; j++)
            {
                if (j == 0)
                {
                    GameObject objItemComboPacket = Instantiate(itemComboPacketFirst, containerComboPacket);
                    ItemComboPacketDetail itemComboPacket = objItemComboPacket.GetComponent<ItemComboPacketDetail>();
                    lsItemComboPacket.Add(itemComboPacket);
                }
                else
                {
                    GameObject objItemComboPacket = Instantiate(this.itemComboPacket, containerComboPacket);
                    ItemComboPacketDetail itemComboPacket = objItemComboPacket.GetComponent<ItemComboPacketDetail>();
                    lsItemComboPacket.Add(itemComboPacket);
                }
            }
        }

        // The pool now holds at least as many views as records, so indexing by i stays in range.
        // Each view receives the record id and this component.
        for (int i = 0; i < tempListConfig.Count; i++)
        {
            lsItemComboPacket[i].gameObject.SetActive(true);
            lsItemComboPacket[i].Setup(tempListConfig[i].id, this);
        }
    }

    /// <summary>
    /// Shows the gold tab with the purchase records listed for shop purchase_id 2, using the same
    /// pooled pattern as LoadComboPacket.
    /// </summary>
    public void LoadItemGold()
    {
        CheckSetActiveContainer();
        containerGold.gameObject.SetActive(true);
        containerGold.anchoredPosition = Vector2.zero;
        shopView.rectImgSelected.SetParent(shopView.btnGold.transform);
        shopView.rectImgSelected.anchoredPosition = Vector3.zero;
        shopView.rectImgSelected.SetAsFirstSibling();

        // Looks up the shop record whose purchase_id is 2, then passes that record's purchase_id
        // on to GetListPurchaseID.
        configShopRecord = ConfigManager.configShop.records.Find(config => config.purchase_id == 2);
        List<ConfigPurchaseRecord> tempListConfig = ConfigManager.configPurchase.GetListPurchaseID(configShopRecord.purchase_id);

        // Same hide, grow and activate sequence as the combo packets, so stale extra views stay
        // hidden.
        lsItemGold.ForEach(x => x.gameObject.SetActive(false));
        if (lsItemGold.Count < tempListConfig.Count)
        {
            for (int i = tempListConfig.Count - lsItemGold.Count, j = 0; j < i; j++)
            {
                GameObject objItemGold = Instantiate(this.itemGold, containerGold);
                ItemGoldDetail itemGold = objItemGold.GetComponent<ItemGoldDetail>();
                lsItemGold.Add(itemGold);
            }
        }

        for (int i = 0; i < tempListConfig.Count; i++)
        {
            lsItemGold[i].gameObject.SetActive(true);
            lsItemGold[i].Setup(tempListConfig[i].id, this);
        }

    }

    /// <summary>
    /// Shows the cash tab with the purchase records for shop purchase_id 1, using the same pooled
    /// pattern as the gold tab.
    /// </summary>
    public void LoadItemCash()
    {
        CheckSetActiveContainer();
        containerCash.gameObject.SetActive(true);
        containerCash.anchoredPosition = Vector2.zero;
        shopView.rectImgSelected.SetParent(shopView.btnCash.transform);
        shopView.rectImgSelected.anchoredPosition = Vector3.zero;
        shopView.rectImgSelected.SetAsFirstSibling();

        configShopRecord = ConfigManager.configShop.records.Find(config => config.purchase_id == 1);
        List<ConfigPurchaseRecord> tempListConfig = ConfigManager.configPurchase.GetListPurchaseID(configShopRecord.purchase_id);

        lsItemCash.ForEach(x => x.gameObject.SetActive(false));
        if (lsItemCash.Count < tempListConfig.Count)
        {
            for (int i = tempListConfig.Count - lsItemCash.Count, j = 0; j < i; j++)
            {
                GameObject objItemCash = Instantiate(this.itemCash, containerCash);
                ItemCashDetail itemCash = objItemCash.GetComponent<ItemCashDetail>();
                lsItemCash.Add(itemCash);
            }
        }

        for (int i = 0; i < tempListConfig.Count; i++)
        {
            lsItemCash[i].gameObject.SetActive(true);
            lsItemCash[i].Setup(tempListConfig[i].id, this);
        }
    }

    /// <summary>
    /// Shows the equip tab with its owned-items panel and label. Views are built only while
    /// lsItemEquip is empty, so later calls reuse the views from the first call and do not reread
    /// the config.
    /// </summary>
    public void LoadItemEquip()
    {
        CheckSetActiveContainer();
        containerEquip.gameObject.SetActive(true);
        containerEquip.anchoredPosition = Vector2.zero;
        containerOwnEquip.gameObject.SetActive(true);

        shopView.rectImgSelected.SetParent(shopView.btnEquip.transform);
        shopView.rectImgSelected.anchoredPosition = Vector3.zero;
        shopView.rectImgSelected.SetAsFirstSibling();
        txtEquip.gameObject.SetActive(true);

        // First call: one equip view is built per purchase record, and one owned view per distinct
        // buy_object_id.
        if (lsItemEquip.Count <= 0)
        {
            configShopRecord = ConfigManager.configShop.records.Find(config => config.purchase_id == 3);
            List<ConfigPurchaseRecord> tempListConfig = ConfigManager.configPurchase.GetListPurchaseID(configShopRecord.purchase_id);
            List<ConfigPurchaseRecord> listUniqueItem = new List<ConfigPurchaseRecord>();

            // Keeps the first record for each buy_object_id. For example, records with object ids
            // 7, 7 and 9 yield three equip views but only two owned views.
            tempListConfig.ForEach(config =>
            {
                if (!listUniqueItem.Exists(configUnique => configUnique.buy_object_id == config.buy_object_id))
                {
                    listUniqueItem.Add(config);
                }
            });

            foreach (var config in tempListConfig)
            {
                GameObject objItemEquip = Instantiate(this.itemEquip, containerEquip);
                ItemEquipDetail itemEquip = objItemEquip.GetComponent<ItemEquipDetail>();
                itemEquip.Setup(config.id, this);

                if (!lsItemEquip.Contains(objItemEquip))
                {
                    lsItemEquip.Add(objItemEquip);
                }
            }

            foreach (var config in listUniqueItem)
            {
                GameObject objItemOwn = Instantiate(itemOwn, containerOwnEquip);
                // The field is overwritten on each pass, while lsItemOwn accumulates the owned
                // views of both the equip and support tabs.
                itemOwnDetail = objItemOwn.GetComponent<ItemOwnDetail>();
                itemOwnDetail.Setup(config.buy_object_id, this);

                lsItemOwn.Add(itemOwnDetail);

            }
        }
        else
        {
            // Later calls reactivate the stored views, since the container itself was already
            // re-shown above.
            lsItemEquip.ForEach(x => x.SetActive(true));
        }
    }

    /// <summary>
    /// Mirrors LoadItemEquip for shop purchase_id 4, filling the support and owned-support
    /// containers.
    /// </summary>
    public void LoadItemSupport()
    {
        CheckSetActiveContainer();
        containerSupport.gameObject.SetActive(true);
        containerSupport.anchoredPosition = Vector2.zero;
        containerOwnSupport.gameObject.SetActive(true);

        shopView.rectImgSelected.SetParent(shopView.btnSupport.transform);
        shopView.rectImgSelected.anchoredPosition = Vector3.zero;
        shopView.rectImgSelected.SetAsFirstSibling();
        txtSupport.gameObject.SetActive(true);

        // Built only on the first call, exactly like the equip views.
        if (lsItemSupport.Count <= 0)
        {
            configShopRecord = ConfigManager.configShop.records.Find(config => config.purchase_id == 4);
            List<ConfigPurchaseRecord> tempListConfig = ConfigManager.configPurchase.GetListPurchaseID(configShopRecord.purchase_id);
            List<ConfigPurchaseRecord> listUniqueItem = new List<ConfigPurchaseRecord>();

            // Deduplicates by buy_object_id so that each distinct object gets a single
            // owned-support view.
            tempListConfig.ForEach(config =>
            {
                if (!listUniqueItem.Exists(configUnique => configUnique.buy_object_id == config.buy_object_id))
                {
                    listUniqueItem.Add(config);
                }
            });

            foreach (var config in tempListConfig)
            {
                GameObject objItemSupport = Instantiate(this.itemSupport, containerSupport);
                ItemSupportDetail itemSupport = objItemSupport.GetComponent<ItemSupportDetail>();
                itemSupport.Setup(config.id, this);

                if (!lsItemSupport.Contains(objItemSupport))
                {
                    lsItemSupport.Add(objItemSupport);
                }
            }

            foreach (var config in listUniqueItem)
            {
                GameObject objItemOwn = Instantiate(itemOwn, containerOwnSupport);
                itemOwnDetail = objItemOwn.GetComponent<ItemOwnDetail>();
                itemOwnDetail.Setup(config.buy_object_id, this);

                lsItemOwn.Add(itemOwnDetail);

            }
        }
        else
        {
            lsItemSupport.ForEach(x => x.SetActive(true));
        }
    }

    /// <summary>
    /// Passes every market config record, with its id and this component, to
    /// marketController.Setup. This method creates no views itself.
    /// </summary>
    public void LoadItemMarket()
    {
        foreach (var config in ConfigManager.configMarket.records)
        {
            marketController.Setup(config.id, config, this);
        }
    }

    /// <summary>
    /// Lists the player's materials with a positive amount as sell views, reusing pooled views.
    /// Material amounts of 3, 0 and 1 give two active views, with any other pooled views hidden.
    /// </summary>
    public void LoadItemMarketSell()
    {
        List<MaterialData> materialDataList = new List<MaterialData>();
        // Cleared first so that the filter buttons see only the views set up in this call.
        lsItemMarketSellTemp.Clear();
        foreach (var data in SingletonMono<DataAPIManager>.instance.GetPlayerMaterialData())
        {
            if (data.Value.amount > 0)
            {
                materialDataList.Add(data.Value);
            }
        }


        // Hides every pooled view, including views that were used by an earlier, longer material
        // list.
        lsItemMarketSell.ForEach(x => x.gameObject.SetActive(false));
        if (lsItemMarketSell.Count < materialDataList.Count)
        {
            for (int i = materialDataList.Count - lsItemMarketSell.Count, j = 0; j < i; j++)
            {
                GameObject itemMarketSellObj = Instantiate(this.itemMarketSell, containerMarketSell);
                ItemMarketSellDetail itemMarketSell = itemMarketSellObj.GetComponent<ItemMarketSellDetail>();
                lsItemMarketSell.Add(itemMarketSell);
            }
        }

        for (int i = 0; i < materialDataList.Count; i++)
        {
            lsItemMarketSell[i].gameObject.SetActive(true);
            lsItemMarketSell[i].Setup(materialDataList[i].id, materialDataList[i].amount, this);
            // Records that this view is current, so the weapon filters can show it.
            lsItemMarketSellTemp.Add(lsItemMarketSell[i]);
        }
    }

    /// <summary>
    /// Instantiates an offer view at once, but calls its Setup only after the server accepts the
    /// saved market data. If the update fails, the view remains in the container without Setup.
    /// </summary>
    public void CreateItemMarket(int idItem, ObjectType objectType_, int objectID_, int amount_, int payNum_, string pay_dolla_id_)
    {
        GameObject itemMarketObj = Instantiate(itemMarket, containerMarket);
        ItemMarketDetail itemMarketStartDetail = itemMarketObj.GetComponent<ItemMarketDetail>();
        
        var data = new MarketData
        {
            id = idItem,
            objectType = objectType_,
            objectID = objectID_,
            amount = amount_,
            pay_num = payNum_,
            pay_dolla_id = pay_dolla_id_
        };
        // The loading image covers the request and is hidden in the callback whether or not the
        // update succeeded.
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        // The offer is stored under the key derived from its id.
        SingletonMono<DataAPIManager>.instance.UpdateMarketData(data.id.ToKey(), data, isOk =>
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            if (isOk)
            {
                itemMarketStartDetail.Setup(idItem, objectType_, objectID_, amount_, payNum_, pay_dolla_id_, this);
            }
        });
    }

    /// <summary>
    /// Phần này dùng khi người chơi mở dialog shop và load thì nó sẽ lấy data trên sv về
    /// </summary>
    /// <param name="data"></param>
    private void CreateItemMarketHaveData(MarketData data)
    {
        // Unlike CreateItemMarket, this builds the view directly from saved data without a server
        // round trip.
        GameObject itemMarketObj = Instantiate(itemMarket, containerMarket);
        ItemMarketDetail itemMarketStartDetail = itemMarketObj.GetComponent<ItemMarketDetail>();
        itemMarketStartDetail.Setup(data.id, data.objectType, data.objectID, data.amount, data.pay_num, data.pay_dolla_id, this);
    }




    #region RESET MARKET

    /// <summary>
    /// Opens the market tab on the buy side, then either regenerates the offers or restores the
    /// saved ones. DateTime.Parse throws if the stored reset text is not a date.
    /// </summary>
    public void SetupMarket()
    {
        CheckSetActiveContainer();
        containerMarket.gameObject.SetActive(true);
        containerMarket.anchoredPosition = Vector2.zero;
        txtTimeReset.gameObject.SetActive(true);

        shopView.rectImgSelected.SetParent(shopView.btnMarket.transform);
        shopView.rectImgSelected.anchoredPosition = Vector3.zero;
        shopView.rectImgSelected.SetAsFirstSibling();

        OnClickMarketBuy();
        groupBtnBuySell.SetActive(true);

        // tinh thoi gian tu thoi diem hien tai, truong hop vao lan dau se lay data server voi item va Amount
        nextTimeResetMarket = DateTime.Parse(SingletonMono<DataAPIManager>.instance.GetTimeResetMarketData());
        // If the reset time has passed, the old offers are wiped and a new period begins. For
        // example, with timeResetMarket at 60 and the clock at 10:00, the next reset is 11:00.
        if (nextTimeResetMarket <= SingletonMono<GameTimestampManager>.instance.GetCurrentTime())
        {
            //neu t/gian "bat dau + chu ki" <= t/gian hien tai  => reset lai
            isLoadedMarket = true; // dieu kien kiem tra data Market

            //xoa data cu tren container market
            SingletonMono<DataAPIManager>.instance.GetListMarketData().Clear();
            // Unity defers Destroy until the end of the frame, so removing the children while
            // enumerating the transform does not disturb the loop.
            foreach (RectTransform item in containerMarket)
            {
                Destroy(item.gameObject);
            }
            //tinh thoi gian reset cho lan tiep theo
            nextTimeResetMarket = SingletonMono<GameTimestampManager>.instance.GetCurrentTime() + TimeSpan.FromMinutes(ConfigManager.configDefault.timeResetMarket);
            //setup new time and load new items
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            // New offers are requested only after the new reset time has been saved successfully.
            SingletonMono<DataAPIManager>.instance.UpdateTimeResetMarketData(nextTimeResetMarket.ToString(), isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                if (isOk)
                {
                    LoadItemMarket();
                }
            });
        }
        else
        {
            // neu chua reset thi load lay data items buy tren sv
            if (!isLoadedMarket)
            {
                // The reset time has not passed yet, so views are rebuilt once from the offers
                // already saved.
                foreach (var data in SingletonMono<DataAPIManager>.instance.GetListMarketData())
                {
                    CreateItemMarketHaveData(data.Value);
                }

                isLoadedMarket = true;
            }
        }
    }


    /// <summary>
    /// Runs every frame, whichever tab is visible. It shows the countdown until the reset time and
    /// performs the reset when that time has passed.
    /// </summary>
    private void Update()
    {
        //update time count-down
        if (nextTimeResetMarket > SingletonMono<GameTimestampManager>.instance.GetCurrentTime())
        {
            TimeSpan time = nextTimeResetMarket - SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
            // The 0# section pads each part to two digits, so 1 h 5 min 9 s shows as 01:05:09.
            // Only TimeSpan.Hours is used, so whole days are not shown.
            txtTimeReset.text = "TIME RESET:  " + string.Format("{00:0#;00}", time.Hours) + ":" + string.Format("{00:0#;00}", time.Minutes) + ":" + string.Format("{00:0#;00}", time.Seconds);
        }
        else
        {
            //neu t/gian "bat dau + chu ki" <= t/gian hien tai  => reset lai

            // xóa dic data do hêt time reset
            Dictionary<string, MarketData> resetMarketData = SingletonMono<DataAPIManager>.instance.GetListMarketData();
            // The local dictionary is emptied in place and the emptied dictionary is sent to the
            // server. The callback only hides the loading image.
            resetMarketData.Clear();
            
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.UpdateDicMarketData(resetMarketData, isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });


            //xoa data cu
            foreach (RectTransform item in containerMarket)
            {
                Destroy(item.gameObject);
            }
            //tinh thoi gian reset cho lan tiep theo
            nextTimeResetMarket = SingletonMono<GameTimestampManager>.instance.GetCurrentTime() + TimeSpan.FromMinutes(ConfigManager.configDefault.timeResetMarket);
            //setup new time and load new items
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            // Saves the new reset time, and only on success asks for fresh offers through
            // LoadItemMarket.
            SingletonMono<DataAPIManager>.instance.UpdateTimeResetMarketData(nextTimeResetMarket.ToString(), isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                if (isOk)
                {
                    LoadItemMarket();
                }
            });
        }
    }

    #endregion
    
    
    /// <summary>
    /// Switches the market to the buy list and points the scroll view at it. The gray overlay is
    /// enabled on the sell button, so the overlay marks the side that is not selected.
    /// </summary>
    public void OnClickMarketBuy()
    {
        containerMarketSell.gameObject.SetActive(false);
        containerMarket.gameObject.SetActive(true);
        grayImageMarketSell.enabled = true;
        grayImageMarketBuy.enabled = false;
        scrollRectMarket.content = containerMarket;
        txtTimeReset.gameObject.SetActive(true);
        groupBtnSelectMaterialType.SetActive(false);
        txtEmptyMarketSell.gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches to the sell list and rebuilds it from the player's materials. It then applies the
    /// all-weapons filter, which resets the filter buttons to their default highlight.
    /// </summary>
    public void OnClickMarketSell()
    {
        containerMarketSell.gameObject.SetActive(true);
        containerMarket.gameObject.SetActive(false);
        grayImageMarketSell.enabled = false;
        grayImageMarketBuy.enabled = true;
        scrollRectMarket.content = containerMarketSell;
        txtTimeReset.gameObject.SetActive(false);
        groupBtnSelectMaterialType.SetActive(true);

        LoadItemMarketSell();
        OnClickAllGun();

        // The empty message is shown only when the sell container has no children.
        if(containerMarketSell.childCount <= 0)
        {
            txtEmptyMarketSell.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the daily login dialog instead of filling a shop tab.
    /// </summary>
    public void OnClickFree()
    {
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.DailyLoginDialog);
    }


    /// <summary>
    /// Returns the panel to a blank state so that each loader ends with only its own containers
    /// visible. It hides containers only, and pooled item views keep their own active state.
    /// </summary>
    private void CheckSetActiveContainer()
    {
        containerComboPacket.gameObject.SetActive(false);
        containerCash.gameObject.SetActive(false);
        containerGold.gameObject.SetActive(false);
        containerEquip.gameObject.SetActive(false);
        containerSupport.gameObject.SetActive(false);
        containerMarket.gameObject.SetActive(false);
        containerOwnEquip.gameObject.SetActive(false);
        containerOwnSupport.gameObject.SetActive(false);
        txtTimeReset.gameObject.SetActive(false);
        txtEquip.gameObject.SetActive(false);
        txtSupport.gameObject.SetActive(false);
        groupBtnBuySell.SetActive(false);
        containerMarketSell.gameObject.SetActive(false);
        txtEmptyMarketSell.gameObject.SetActive(false);
        groupBtnSelectMaterialType.SetActive(false);
    }

    /// <summary>
    /// Hides every pooled sell view and then shows the current ones, so views left over from older
    /// loads stay hidden.
    /// </summary>
    public void OnClickAllGun()
    {
        SetActiveButtonSelectMaterial(WeaponType.none);
        lsItemMarketSell.ForEach(x => x.gameObject.SetActive(false));
        lsItemMarketSellTemp.ForEach(x => x.gameObject.SetActive(true));
    }

    /// <summary>
    /// Shows only the current sell views whose weaponType is auto_gun and highlights that filter
    /// button.
    /// </summary>
    public void OnClickAutoGun()
    {
        SetActiveButtonSelectMaterial(WeaponType.auto_gun);
        lsItemMarketSell.ForEach(x => x.gameObject.SetActive(false));

        foreach (var item in lsItemMarketSellTemp)
        {
            if (item.weaponType == WeaponType.auto_gun)
            {
                item.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows only the current sell views whose weaponType is hand_gun and highlights that filter
    /// button.
    /// </summary>
    public void OnClickHandGun()
    {
        SetActiveButtonSelectMaterial(WeaponType.hand_gun);
        lsItemMarketSell.ForEach(x => x.gameObject.SetActive(false));

        foreach (var item in lsItemMarketSellTemp)
        {
            if (item.weaponType == WeaponType.hand_gun)
            {
                item.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows only the current sell views whose weaponType is shotgun and highlights that filter
    /// button.
    /// </summary>
    public void OnClickShotGun()
    {
        SetActiveButtonSelectMaterial(WeaponType.shotgun);
        lsItemMarketSell.ForEach(x => x.gameObject.SetActive(false));

        foreach (var item in lsItemMarketSellTemp)
        {
            if (item.weaponType == WeaponType.shotgun)
            {
                item.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows only the current sell views whose weaponType is machine_gun and highlights that filter
    /// button.
    /// </summary>
    public void OnClickMachineGun()
    {
        SetActiveButtonSelectMaterial(WeaponType.machine_gun);
        lsItemMarketSell.ForEach(x => x.gameObject.SetActive(false));

        foreach (var item in lsItemMarketSellTemp)
        {
            if (item.weaponType == WeaponType.machine_gun)
            {
                item.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows only the current sell views whose weaponType is sniper_gun and highlights that filter
    /// button.
    /// </summary>
    public void OnClickSniperGun()
    {
        SetActiveButtonSelectMaterial(WeaponType.sniper_gun);
        lsItemMarketSell.ForEach(x => x.gameObject.SetActive(false));

        foreach (var item in lsItemMarketSellTemp)
        {
            if (item.weaponType == WeaponType.sniper_gun)
            {
                item.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Tints the selected filter button orange and the others white, with none standing for the
    /// all-weapons button. A weapon type not listed in the cases leaves every color unchanged.
    /// </summary>
    private void SetActiveButtonSelectMaterial(WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.auto_gun:
                imgBtnAll.color = colorWhite;
                imgBtnAutoGun.color = colorOrange;
                imgBtnShotGun.color = colorWhite;
                imgBtnHandGun.color = colorWhite;
                imgBtnMachineGun.color = colorWhite;
                imgBtnSniperGun.color = colorWhite;
                break;
            case WeaponType.hand_gun:
                imgBtnAll.color = colorWhite;
                imgBtnAutoGun.color = colorWhite;
                imgBtnShotGun.color = colorWhite;
                imgBtnHandGun.color = colorOrange;
                imgBtnMachineGun.color = colorWhite;
                imgBtnSniperGun.color = colorWhite;
                break;
            case WeaponType.machine_gun:
                imgBtnAll.color = colorWhite;
                imgBtnAutoGun.color = colorWhite;
                imgBtnShotGun.color = colorWhite;
                imgBtnHandGun.color = colorWhite;
                imgBtnMachineGun.color = colorOrange;
                imgBtnSniperGun.color = colorWhite;
                break;
            case WeaponType.shotgun:
                imgBtnAll.color = colorWhite;
                imgBtnAutoGun.color = colorWhite;
                imgBtnShotGun.color = colorOrange;
                imgBtnHandGun.color = colorWhite;
                imgBtnMachineGun.color = colorWhite;
                imgBtnSniperGun.color = colorWhite;
                break;
            case WeaponType.sniper_gun:
                imgBtnAll.color = colorWhite;
                imgBtnAutoGun.color = colorWhite;
                imgBtnShotGun.color = colorWhite;
                imgBtnHandGun.color = colorWhite;
                imgBtnMachineGun.color = colorWhite;
                imgBtnSniperGun.color = colorOrange;
                break;
            case WeaponType.none:
                imgBtnAll.color = colorOrange;
                imgBtnAutoGun.color = colorWhite;
                imgBtnShotGun.color = colorWhite;
                imgBtnHandGun.color = colorWhite;
                imgBtnMachineGun.color = colorWhite;
                imgBtnSniperGun.color = colorWhite;
                break;
        }
    }


}
