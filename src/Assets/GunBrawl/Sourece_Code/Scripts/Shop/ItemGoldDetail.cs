/*
 * Shows one real-money gold offer in the shop and carries out its purchase. Setup reads a purchase
 * config record and fills the price, name, amounts and icon. For a daily pack (nonzero day_num) it
 * switches to a description layout and checks the player's saved gold pack entry to decide between
 * showing the buy button and replacing the price with a days-left count. It also builds the
 * RewardData that CallBackBuy later spawns. BuyItem passes the store product id to Purchaser with
 * CallBackBuy as the completion callback, and for daily packs that callback replaces the gold
 * entry in the saved daily-login data. Setup must run before BuyItem because both depend on
 * configPurchaseRecord and rewardData.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ItemGoldDetail : MonoBehaviour
{

    public Button btnBuy;
    
    public Text txtNum;
    public Text txtNumBonus;
    public Text txtCost;
    public Text txtNameItem;
    public Text txtDescription;

    public Image imgItem;

    /// <summary>
    /// Store metadata for the product whose id matches pay_dolla_id; it stays null when no product
    /// matches, and the price text is then left as it was.
    /// </summary>
    private ProductMetadata pm;
    private ConfigPurchaseRecord configPurchaseRecord;
    private RewardData rewardData;
    /// <summary>
    /// Set true by Setup when the record has a nonzero day_num; it picks the reward amount and the
    /// branch CallBackBuy takes.
    /// </summary>
    private bool isPackDaily = false;

    /// <summary>
    /// The player's saved pack entries, fetched in Setup; CallBackBuy searches this list for the
    /// gold entry it removes.
    /// </summary>
    private List<ShopPackDailyData> listPlayerPackDaily = new List<ShopPackDailyData>();
    
    public void Setup(int idPurchase, ShopViewShowGoods shopViewShowGoods_)
    {
        configPurchaseRecord = ConfigManager.configPurchase.GetRecord(idPurchase);
        listPlayerPackDaily =  SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData().listShopPackDaily;
        
        //PriceShow
        if (Purchaser.m_StoreController != null)
        {
            if (Purchaser.m_StoreController.products != null)
            {
                // The loop does not stop at a match, so if several products share the id, the last
                // one's metadata wins.
                foreach (var item in Purchaser.m_StoreController.products.all)
                {
                    if (item.definition.id == configPurchaseRecord.pay_dolla_id)
                    {
                        pm = item.metadata;
                    }
                }
            }

            if (pm != null)
            {
                txtCost.text = pm.localizedPriceString.ToString();
            }
        }
        else
        {
            // With no store controller the price is built from pay_dolla_id, which is a string, so
            // the numeric format has no effect and the id itself is shown followed by "$".
            txtCost.text = string.Format("{0:0.00}", configPurchaseRecord.pay_dolla_id) + "$";
        }

        //DailyLogin
        if (configPurchaseRecord.day_num != 0)
        {
            Color color = new Color32(234, 170, 15, 235);
            // Example: buy_num 100, buy_num_bonus 3000, day_num 30 gives "+100 DAILY" then "TOTAL
            // 3000 IN 30 DAYS ", with both numbers coloured by the hex RGBA of Color32(234, 170,
            // 15, 235).
            txtDescription.text = "<color=#" + ColorUtility.ToHtmlStringRGBA(color) + ">+" + configPurchaseRecord.buy_num + "</color> DAILY" +
                                  "\n" +
                                  "TOTAL" + " " + "<color=#" + ColorUtility.ToHtmlStringRGBA(color) + ">" +
                                  configPurchaseRecord.buy_num_bonus + "</color>" + " IN " + configPurchaseRecord.day_num + " " +
                                  "DAYS ";
        
            txtDescription.gameObject.SetActive(true);
            txtNum.gameObject.SetActive(false);
            txtNumBonus.gameObject.SetActive(false);
            isPackDaily = true;
        
            // If the player has no gold pack entry yet, the buy button keeps whatever state it
            // already had.
            if (listPlayerPackDaily.Count != 0)
            {
                if (listPlayerPackDaily.Find(idItem => idItem.itemType == ItemType.gold) != null)
                {
                    ShopPackDailyData shopPackDailyData = new ShopPackDailyData();
                    shopPackDailyData =   listPlayerPackDaily.Find(idItem => idItem.itemType == ItemType.gold);

                    // Example: day_num 30 with numberDayLogin 12 hides the button and shows "18
                    // DAYS LEFT"; at 30 or more the entry is marked done, saved, and the button
                    // shows.
                    if (shopPackDailyData.numberDayLogin >= configPurchaseRecord.day_num)
                    {
                        PlayerDailyLoginData playerDailyLoginData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData();
                    
                        // Mutates the object returned by GetPlayerDailyLoginData and then saves
                        // it; the callback hides the loading image whatever isOk reports.
                        playerDailyLoginData.listShopPackDaily.Find(idItem => idItem.itemType == ItemType.gold).isDoneDailyLogin = true;
                        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                        SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(playerDailyLoginData, ( isOk) =>
                        {
                            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                        });
                        
                        btnBuy.gameObject.SetActive(true);

                    }
                    else
                    {
                        btnBuy.gameObject.SetActive(false);
                            txtCost.text = configPurchaseRecord.day_num - shopPackDailyData.numberDayLogin + " DAYS LEFT";
                        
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
        // A plus sign is prefixed only when the bonus is above 1, so 1 shows "1" and 500 shows
        // "+500".
        if (configPurchaseRecord.buy_num_bonus > 1)
        {
            txtNumBonus.text = "+" + configPurchaseRecord.buy_num_bonus.ToString();
        }
        else
        {
            txtNumBonus.text = configPurchaseRecord.buy_num_bonus.ToString();
        }
        
        txtNum.text = configPurchaseRecord.buy_num.ToString();
        
        
        // An empty image_name falls back to the sprite of the item config for buy_object_id; a
        // name missing from dicSpriteUI makes the dictionary lookup throw.
        if (configPurchaseRecord.image_name != string.Empty)
        {
            imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configPurchaseRecord.image_name];
        }
        else
        {
            ConfigItemRecord configItemRecord = ConfigManager.configItem.GetRecord(configPurchaseRecord.buy_object_id);
            imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configItemRecord.image_name];
        }

        if (configPurchaseRecord.buy_num <= 0)
        {
            txtNum.gameObject.SetActive(false);
        }


        // Daily packs reward the per-day buy_num, while normal packs reward the full
        // buy_num_bonus.
        if (isPackDaily )
        {
            rewardData = new RewardData
            {
                spriteReward = imgItem.sprite,
                amountReward = configPurchaseRecord.buy_num,
                objectType = configPurchaseRecord.buy_object_type,
                objectID = configPurchaseRecord.buy_object_id,
                itemType = ItemType.gold
            };
        }
        else
        {
            rewardData = new RewardData
            {
                spriteReward = imgItem.sprite,
                amountReward = configPurchaseRecord.buy_num_bonus,
                objectType = configPurchaseRecord.buy_object_type,
                objectID = configPurchaseRecord.buy_object_id,
                itemType = ItemType.gold
            };
        }
    }

    /// <summary>
    /// Shows the loading image before the store call; CallBackBuy hides it on both success and
    /// failure.
    /// </summary>
    public void BuyItem()
    {
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        Purchaser.instance.BuyConsumable(configPurchaseRecord.pay_dolla_id, CallBackBuy);
    }

    /// <summary>
    /// Completion callback from Purchaser. On success it logs the purchase to Firebase Analytics,
    /// plays a sound and grants the reward; on failure it only clears the loading image.
    /// </summary>
    public void CallBackBuy(bool _isSuccess)
    {
        if (_isSuccess)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("SHOP_GOLD_TIMES_BUY", "id", configPurchaseRecord.id);

            SingletonMono<SoundManager>.instance.BuySuccessSFX();
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);

            if (isPackDaily)
            {
                PlayerDailyLoginData playerDailyLoginData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData();
                // The entry is located in the list captured by Setup and removed from the freshly
                // fetched data by that same reference, so nothing is removed if the reference is
                // not present there.
                if (playerDailyLoginData.listShopPackDaily.Contains(listPlayerPackDaily.Find(idItem => idItem.itemType == ItemType.gold)))
                {
                    playerDailyLoginData.listShopPackDaily.Remove(listPlayerPackDaily.Find(idItem => idItem.itemType == ItemType.gold));
                }
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                // The first save persists the removal, and the new entry is added only after that
                // save succeeds, so the list never holds two gold entries at once.
                SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(playerDailyLoginData, ( isOk) =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                    if (isOk)
                    {
                        // A fresh entry starts at day 1, stamped with the current game time, and
                        // stores buy_num as its per-day amount.
                        ShopPackDailyData shopPackDailyData = new ShopPackDailyData
                        {
                            idPack = configPurchaseRecord.id,
                            numberDayLogin = 1,
                            lastDayLogin = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().ToString(),
                            isDoneDailyLogin = false,
                            itemType = ItemType.gold,
                            amount = rewardData.amountReward
                        };
                        playerDailyLoginData.listShopPackDaily.Add(shopPackDailyData);
                        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                        
                        SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(playerDailyLoginData, ( isOk1) =>
                        {
                            if (isOk)
                            {
                                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                                // After the second save the reward is spawned, the button hidden,
                                // and the days left recomputed from re-fetched data; with day_num
                                // 30 the new entry shows "29 DAYS LEFT".
                                SingletonMono<RewardController>.instance.SpawnPrefabReward(rewardData,
                                    gameObject.transform.position, 0.5f);
                                btnBuy.gameObject.SetActive(false);
                                playerDailyLoginData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData();
                                txtCost.text = configPurchaseRecord.day_num - playerDailyLoginData.listShopPackDaily.Find(idItem => idItem.itemType == ItemType.gold).numberDayLogin + " DAYS LEFT";

                            }
                        });


                    }
                });
            }
            else
            {
                
                // For non-daily packs only the reward prefab is spawned here; no daily-login data
                // is saved.
                SingletonMono<RewardController>.instance.SpawnPrefabReward(rewardData, gameObject.transform.position, 0.5f);
            }
        
            Debug.Log("BUy successlly");
        }
        else
        {
            // A failed or cancelled purchase only clears the loading image and leaves the item as
            // it was.
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
        }
    }
    
}
