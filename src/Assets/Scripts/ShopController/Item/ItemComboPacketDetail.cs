/*
 * Shows a combo packet that bundles several purchase records for one real-money price. Setup fills
 * a reusable list of element views, one per record in the packet, choosing a weapon prefab for gun
 * rewards. It sets the price from store metadata, or shows one-time packets the player already
 * owns as bought. BuyItem either starts the store purchase or, when a gun in the bundle is already
 * owned, opens a confirmation dialog instead. CallBackBuy spawns the rewards through a coroutine
 * and records one-time packets in the player's packet data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;

public class ItemComboPacketDetail : MonoBehaviour
{
    public GameObject goBtnBuy;
    public Text txtTitlePacket;
    public Text descriptoin;
    public Image imgName;
    public Text txtCost;
    public RectTransform containerListCombo;
    public GameObject prfabWeaponCombo;
    public GameObject prefabCombo;
    public Text txtDescription;
    private ConfigPacketRecord configPacketRecord;
    [HideInInspector]
    public ShopViewShowGoods shopViewShowGoods;
    /// <summary>
    /// Element views kept between Setup calls; views not needed are hidden rather than destroyed.
    /// </summary>
    private List<ItemElementComboPacket> lsItemPacket = new List<ItemElementComboPacket>();
    /// <summary>
    /// Holds one RewardData for each element view created; BuyItem checks this list and
    /// DelayCollectReward spawns from it.
    /// </summary>
    private List<RewardData> listRewardData = new List<RewardData>();
    
    private ProductMetadata pm;
    public void Setup(int idPacket, ShopViewShowGoods shopViewShowGoods_)
    {
        shopViewShowGoods = shopViewShowGoods_;

        configPacketRecord = ConfigManager.configPacket.GetRecord(idPacket);
        txtTitlePacket.text = configPacketRecord.packet_name;

        List<ConfigPurchaseRecord> listPurchaseRecords = ConfigManager.configPurchase.GetListPurchaseID(configPacketRecord.purchase_id);

        // Hides every existing view first, so views left over from a larger packet stay hidden.
        lsItemPacket.ForEach(x => x.gameObject.SetActive(false));

        // Only the shortfall is instantiated, e.g. 2 views and 5 records create 3 new views.
        if (lsItemPacket.Count < listPurchaseRecords.Count)
        {
            int number = listPurchaseRecords.Count - lsItemPacket.Count;
            for (int i = 0; i < number; i++)
            {
                if (listPurchaseRecords[i].buy_object_type == ObjectType.gun)
                {
                    GameObject prefabCombo = Instantiate(prfabWeaponCombo, containerListCombo);
                    ItemElementComboPacket itemPacketCombo = prefabCombo.GetComponent<ItemElementComboPacket>();
                    lsItemPacket.Add(itemPacketCombo);
                }
                else
                {
                    GameObject prefabCombo = Instantiate(this.prefabCombo, containerListCombo);
                    ItemElementComboPacket itemPacketCombo = prefabCombo.GetComponent<ItemElementComboPacket>();
                    lsItemPacket.Add(itemPacketCombo);
                }

                RewardData rewardData = SingletonMono<RewardController>.instance.GetRewardData(listPurchaseRecords[i].buy_object_type,
                    listPurchaseRecords[i].buy_object_id, listPurchaseRecords[i].buy_num, listPurchaseRecords[i].buy_num);
                listRewardData.Add(rewardData);
            }
        }

        // Activates and fills exactly as many views as there are records; this relies on the list
        // having grown to at least that count above.
        for (int i = 0; i < listPurchaseRecords.Count; i++)
        {
            lsItemPacket[i].gameObject.SetActive(true);
            lsItemPacket[i].Setup(listPurchaseRecords[i], this);
        }

        descriptoin.text = configPacketRecord.description;

        if(Purchaser.m_StoreController != null)
        {
            if (Purchaser.m_StoreController.products != null)
            {
                foreach (var product in Purchaser.m_StoreController.products.all)
                {
                    if (product.definition.id == configPacketRecord.pay_dolla_id)
                    {
                        pm = product.metadata;
                    }
                }
            }
            if (pm != null)
                txtCost.text = pm.localizedPriceString.ToString();
        }
        else
        {
            txtCost.text = string.Format("{0:0.00}", configPacketRecord.pay_dolla_id) + "$";
        }

        // If a one-time packet is already in the saved packet data under its id's key, the price
        // is replaced with "BOUGHT" and the buy button is hidden.
        if (configPacketRecord.one_time_buy && SingletonMono<DataAPIManager>.instance.GetPacketData() != null)
        {
            if (SingletonMono<DataAPIManager>.instance.GetPacketData().ContainsKey(DataKeyUtilites.ToKey(configPacketRecord.id)))
            {
                txtCost.text = "BOUGHT";
                goBtnBuy.SetActive(false);
            }
        }
    }

    public void BuyItem()
    {
        bool isAllWeaponNotAvailable = false;

        // Any gun reward whose id is already in the weapon-available data sets the flag, which
        // sends the player to the confirmation dialog with the packet id and the reward list.
        foreach (RewardData rewardData in listRewardData)
        {
            if (rewardData.objectType == ObjectType.gun && SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(rewardData.objectID)))
            {
                isAllWeaponNotAvailable = true;
            }
        }

        if (!isAllWeaponNotAvailable)
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            Purchaser.instance.BuyConsumable(configPacketRecord.pay_dolla_id, CallBackBuy);
        }
        else
        {
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.ConfirmPurchaseDialog, new ConfirmPurchaseDialogParam()
            {
                idPacket = configPacketRecord.id,
                listRewardData = listRewardData
            });
        }

    }

    public void CallBackBuy(bool _isSuccess)
    {
        // Cleared before the result is checked, so the loading image goes off on both success and
        // failure.
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);

        if (_isSuccess)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("SHOP_PACKS",
                      "id", configPacketRecord.id);
            SingletonMono<SoundManager>.instance.BuySuccessSFX();
            // The coroutine is started by name, so the method must keep the name
            // DelayCollectReward.
            StartCoroutine("DelayCollectReward");
            // The button is hidden and the label changed before the save completes. The save
            // stores a PacketData under the packet's key, which Setup checks the next time the
            // packet is shown.
            if (configPacketRecord.one_time_buy)
            {
                txtCost.text = "BOUGHT";
                goBtnBuy.SetActive(false);
                PacketData packetData = new PacketData()
                {
                    idPacket = configPacketRecord.id
                };
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                SingletonMono<DataAPIManager>.instance.UpdatePacketData(DataKeyUtilites.ToKey(configPacketRecord.id), packetData, (isOk) =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                });
            }
            Debug.Log("BUy successlly");
        }
    }

    IEnumerator DelayCollectReward()
    {
        // Spawns one reward every 0.1 seconds, so five rewards take about half a second.
        for (int i = 0; i < listRewardData.Count; i++)
        {
            SingletonMono<RewardController>.instance.SpawnPrefabReward(listRewardData[i], this.gameObject.GetComponent<RectTransform>().position, 0.5f);
            yield return new WaitForSeconds(0.1f);
        }
    }
}
