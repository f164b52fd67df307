/*
 * Shows one real-money cash offer in the shop and completes its purchase. Setup reads the purchase
 * record and takes the price from the store's product metadata when the store controller exists.
 * It then picks one of two layouts: a daily pack when day_num is nonzero, or a plain amount plus
 * bonus otherwise. It also prepares the RewardData that CallBackBuy later spawns. BuyItem hands
 * the product id to Purchaser with CallBackBuy as the result handler, and for daily packs that
 * handler rewrites the player's saved pack list through DataAPIManager before granting the reward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;

public class ItemCashDetail : MonoBehaviour
{
    public Button btnBuy;
    public Text txtNum;
    public Text txtNumBonus;
    public Text txtCost;
    public Text txtNameItem;
    public Text txtDescription;
    public Image imgItem;

    /// <summary>
    /// Set by Setup when the record has a nonzero day_num; CallBackBuy reads it to choose between
    /// the daily-pack save flow and an immediate reward.
    /// </summary>
    private bool isPackDaily;
    private ProductMetadata pm;
    private ConfigPurchaseRecord configPurchaseRecord;
    private RewardData rewardData;
    /// <summary>
    /// Snapshot of the player's saved daily packs, taken in Setup; CallBackBuy searches it for the
    /// cash entry to remove.
    /// </summary>
    private List<ShopPackDailyData> listPlayerPackDaily = new List<ShopPackDailyData>();

    public void Setup(int idPurchase, ShopViewShowGoods shopViewShowGoods_)
    {
        configPurchaseRecord = ConfigManager.configPurchase.GetRecord(idPurchase);
        listPlayerPackDaily = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData().listShopPackDaily;
        if (Purchaser.m_StoreController != null)
        {
            if (Purchaser.m_StoreController.products != null)
            {
                // Scans every store product for the one whose id matches pay_dolla_id; pm stays
                // null if none matches, which leaves txtCost untouched.
                foreach (var product in Purchaser.m_StoreController.products.all)
                {
                    if (product.definition.id == configPurchaseRecord.pay_dolla_id)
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
            txtCost.text = string.Format("{0:0.00}", configPurchaseRecord.pay_dolla_id) + "$";
        }

        if (configPurchaseRecord.day_num != 0)
        {
            Color color = new Color32(234, 170, 15, 235);
            // Builds rich text with the amounts wrapped in a color tag made from the color above.
            // For example, buy_num 100, buy_num_bonus 3000 and day_num 30 give "+100 DAILY" and
            // then "TOTAL 3000 IN 30 DAYS".
            txtDescription.text = "<color=#" + ColorUtility.ToHtmlStringRGBA(color) + ">" + $"+{configPurchaseRecord.buy_num}" + "</color> DAILY\n" +
                "TOTAL <color=#" + ColorUtility.ToHtmlStringRGBA(color) + ">" + configPurchaseRecord.buy_num_bonus + "</color> IN " + configPurchaseRecord.day_num + " DAYS ";
            txtDescription.gameObject.SetActive(true);
            txtNum.gameObject.SetActive(false);
            txtNumBonus.gameObject.SetActive(false);
            isPackDaily = true;

            // Only the first entry with ItemType.cash is checked; with no such entry the buy
            // button keeps its current state.
            if (listPlayerPackDaily.Count != 0)
            {
                if (listPlayerPackDaily.Find(idItem => idItem.itemType == ItemType.cash) != null)
                {
                    ShopPackDailyData playerData = new ShopPackDailyData();
                    playerData = listPlayerPackDaily.Find(idItem => idItem.itemType == ItemType.cash);
                    // Once the logged days reach day_num, the entry is flagged done and saved, and
                    // buying is offered again; the loading image covers the save.
                    if (playerData.numberDayLogin >= configPurchaseRecord.day_num)
                    {
                        var dailyLoginData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData();
                        dailyLoginData.listShopPackDaily.Find(idItem => idItem.itemType == ItemType.cash).isDoneDailyLogin = true;
                        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                        SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(dailyLoginData, (isOk) =>
                        {
                            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                        });
                        btnBuy.gameObject.SetActive(true);
                    }
                    else
                    {
                        btnBuy.gameObject.SetActive(false);
                        // Shows the remaining days in place of the price, e.g. day_num 30 with
                        // numberDayLogin 12 shows "18 DAYS LEFT".
                        txtCost.text = configPurchaseRecord.day_num - playerData.numberDayLogin + " DAYS LEFT";
                    }
                }
            }
        }
        else
        {
            txtDescription.gameObject.SetActive(false);
            txtNum.gameObject.SetActive(true);
            txtNumBonus.gameObject.SetActive(true);
        }

        txtNameItem.text = configPurchaseRecord.purchase_name;
        // Values above 1 get a plus sign, so 5 shows "+5" while 1 or 0 show as is.
        if (configPurchaseRecord.buy_num_bonus > 1)
        {
            txtNumBonus.text = "+" + configPurchaseRecord.buy_num_bonus.ToString();
        }
        else
        {
            txtNumBonus.text = configPurchaseRecord.buy_num_bonus.ToString();
        }

        txtNum.text = configPurchaseRecord.buy_num.ToString();

        // A record with its own image_name uses that sprite; otherwise the sprite comes from the
        // item config of buy_object_id. Both are looked up by key in the shared sprite dictionary.
        if(configPurchaseRecord.image_name != string.Empty)
        {
            imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configPurchaseRecord.image_name];
        }
        else
        {
            var configItem = ConfigManager.configItem.GetRecord(configPurchaseRecord.buy_object_id);
            imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configItem.image_name];
        }
        if (configPurchaseRecord.buy_num <= 0)
        {
            txtNum.gameObject.SetActive(false);
        }

        // A daily pack grants buy_num as its reward amount, while a plain offer grants
        // buy_num_bonus.
        if (isPackDaily)
            rewardData = new RewardData()
            {
                spriteReward = imgItem.sprite,
                amountReward = configPurchaseRecord.buy_num,
                objectType = configPurchaseRecord.buy_object_type,
                objectID = configPurchaseRecord.buy_object_id,
                itemType = ItemType.cash,
            };
        else
        {
            rewardData = new RewardData()
            {
                spriteReward = imgItem.sprite,
                amountReward = configPurchaseRecord.buy_num_bonus,
                objectType = configPurchaseRecord.buy_object_type,
                objectID = configPurchaseRecord.buy_object_id,
                itemType = ItemType.cash,
            };
        }
    }

    public void BuyItem()
    {
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        // Purchaser calls CallBackBuy with the store result; the loading image turned on here is
        // cleared there.
        Purchaser.instance.BuyConsumable(configPurchaseRecord.pay_dolla_id, CallBackBuy);
    }

    public void CallBackBuy(bool _isSuccess)
    {
        if (_isSuccess)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("SHOP_CASH_TIMES_BUY",
                       "id", configPurchaseRecord.id);
            SingletonMono<SoundManager>.instance.BuySuccessSFX();
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            // For a daily pack, the old cash entry is removed and saved first. Only after that
            // save reports success is a fresh entry added and saved, so the reward and the
            // countdown appear only after both saves succeed.
            if (isPackDaily)
            {
                PlayerDailyLoginData playerDailyLogin = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData();
                if (playerDailyLogin.listShopPackDaily.Contains(listPlayerPackDaily.Find(idItem => idItem.itemType == ItemType.cash)))
                {
                    playerDailyLogin.listShopPackDaily.Remove(listPlayerPackDaily.Find(idItem => idItem.itemType == ItemType.cash));
                }
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(playerDailyLogin, (isOk) =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                    if (isOk)
                    {
                        // The new entry starts at day 1, takes the current game time as its last
                        // login day, and stores the reward amount.
                        ShopPackDailyData shopPackDaily = new ShopPackDailyData()
                        {
                            idPack = configPurchaseRecord.id,
                            numberDayLogin = 1,
                            lastDayLogin = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().ToString(),
                            isDoneDailyLogin = false,
                            itemType = ItemType.cash,
                            amount = rewardData.amountReward,
                        };
                        playerDailyLogin.listShopPackDaily.Add(shopPackDaily);
                        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                        SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(playerDailyLogin, (isOk2) =>
                        {
                            if (isOk2)
                            {
                                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                                SingletonMono<RewardController>.instance.SpawnPrefabReward(rewardData, this.gameObject.transform.position, 0.5f);
                                btnBuy.gameObject.SetActive(false);
                                playerDailyLogin = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData();
                                // Reads the saved data back, so with day_num 30 and a fresh entry
                                // at day 1 this shows "29 DAYS LEFT".
                                txtCost.text = configPurchaseRecord.day_num - playerDailyLogin.listShopPackDaily.Find(idItem => idItem.itemType == ItemType.cash).numberDayLogin + " DAYS LEFT";
                            }
                        });
                    }
                });
            }
            else
            {
                // Non-daily offers grant their reward at once, spawned from this item's position.
                SingletonMono<RewardController>.instance.SpawnPrefabReward(rewardData, this.gameObject.transform.position, 0.5f);
            }
            Debug.Log("BUy successlly");
        }
        else
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
    }
}
