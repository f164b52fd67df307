/*
 * Shows one market listing and carries out its purchase by one of three routes that Setup chooses.
 * An empty pay_dolla_id with payNum zero or less means a rewarded ad, an empty pay_dolla_id with a
 * positive payNum means an in-game cost, and any other pay_dolla_id means a real-money store
 * product. Setup stores the listing fields, looks up the saved MarketData by key, and fills the
 * name, amount and sprite from the config table for objectType, adding rarity visuals for
 * materials and skins. On success each route adds amount to the player's objectType/objectID,
 * removes the listing from the market dictionary, saves it, and destroys this object once that
 * save succeeds. Setup must run first because every handler reads the fields it sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ItemMarketDetail : MonoBehaviour
{
    public Text txtAmount;
    public Text txtPayNum;
    public Text txtNameItem;
    public Image imgItem;
    public Image imgBgRareMaterial;
    public Image imgNumberStarRareMaterial;
    public Image imgPayItem;
    public Image imgStarSkin;

    public GameObject goWatchAds;
    public GameObject goCost;
    public GameObject btnBuy;
    public GameObject btnWatchADS;


    /// <summary>
    /// What the player receives: objectType, objectID and amount are passed to
    /// ChangeObjectDataAmount by every purchase route.
    /// </summary>
    private ObjectType objectType;
    private int objectID;
    private int amount;
    /// <summary>
    /// In-game cost; a value of zero or less together with an empty pay_dolla_id selects the
    /// watch-ads route.
    /// </summary>
    private int payNum;
    /// <summary>
    /// Store product id; an empty string means the listing is not sold for real money.
    /// </summary>
    private string pay_dolla_id;
    private ShopViewShowGoods shopViewShowGoods;
    /// <summary>
    /// Saved listing for idItem; it stays null when the key is absent, while all three purchase
    /// routes read marketData.id.
    /// </summary>
    private MarketData marketData;
    /// <summary>
    /// Set in Setup when pay_dolla_id is non-empty; OnClickBuyItem uses it to choose between the
    /// in-game charge and the store purchase.
    /// </summary>
    private bool isPayDollaId = false;
    private ProductMetadata pm;

    public void Setup(int idItem, ObjectType objectType_, int objectID_, int amount_, int payNum_, string pay_dolla_id_,
        ShopViewShowGoods shopViewShowGoods_)
    {
        // The market dictionary is keyed by DataKeyUtilites.ToKey of the listing id, and the same
        // key form is used to remove the listing after purchase.
        var listMarketData = SingletonMono<DataAPIManager>.instance.GetListMarketData();

        if (listMarketData.ContainsKey(DataKeyUtilites.ToKey(idItem)))
        {
            marketData = SingletonMono<DataAPIManager>.instance.GetListMarketData()[DataKeyUtilites.ToKey(idItem)];
        }

        objectType = objectType_;
        objectID = objectID_;
        amount = amount_;
        payNum = payNum_;
        pay_dolla_id = pay_dolla_id_;
        shopViewShowGoods = shopViewShowGoods_;

        // All rarity visuals are hidden first and only the material and skin cases turn theirs
        // back on, so a row set up again does not keep stale stars or backgrounds.
        imgBgRareMaterial.gameObject.SetActive(false);
        imgNumberStarRareMaterial.gameObject.SetActive(false);
        imgStarSkin.gameObject.SetActive(false);
        // An objectType not covered by these cases leaves the amount, name and sprite unchanged.
        switch (objectType)
        {
            case ObjectType.gun_part:
                ConfigWeaponRecord weaponRecord = ConfigManager.configWeapon.GetRecord(objectID);
                // Amounts above 1 get a plus sign: 5 shows "+5", 1 shows "1", 0 shows "0"; every
                // case below follows the same rule.
                if (amount > 1)
                {
                    txtAmount.text = "+" + amount;
                }
                else
                {
                    txtAmount.text = amount.ToString();
                }

                
                txtPayNum.text = payNum.ToString();

                // The description is appended after a hyphen only when present, e.g. a weapon name
                // with description "Barrel" shows as the name, a hyphen, then "Barrel".
                if (string.IsNullOrEmpty(weaponRecord.description))
                {
                    txtNameItem.text = weaponRecord.weaponName;
                }
                else
                {
                    txtNameItem.text = weaponRecord.weaponName + "-" + weaponRecord.description;
                }
                
                // Gun parts share the single "gun_part" sprite rather than one per weapon record.
                imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["gun_part"];
                break;
            case ObjectType.item:
                ConfigItemRecord itemRecord = ConfigManager.configItem.GetRecord(objectID);
                if (amount > 1)
                {
                    txtAmount.text = "+" + amount;
                }
                else
                {
                    txtAmount.text = amount.ToString();
                }
                
                txtPayNum.text = payNum.ToString();
                
                if (string.IsNullOrEmpty(itemRecord.description))
                {
                    txtNameItem.text = itemRecord.item_name;
                }
                else
                {
                    txtNameItem.text = itemRecord.item_name + "-" + itemRecord.description;
                }
                imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[itemRecord.image_name];
                
                break;
            case ObjectType.item_battle:
                ConfigItemBattleRecord itemBattleRecord = ConfigManager.configItemBattle.GetRecord(objectID);
                if (amount > 1)
                {
                    txtAmount.text = "+" + amount;
                }
                else
                {
                    txtAmount.text = amount.ToString();
                }
                
                txtPayNum.text = payNum.ToString();
                
                if (string.IsNullOrEmpty(itemBattleRecord.description))
                {
                    txtNameItem.text = itemBattleRecord.item_name;
                }
                else
                {
                    txtNameItem.text = itemBattleRecord.item_name + "-" + itemBattleRecord.description;
                }
                
                imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[itemBattleRecord.image_name];
                
                
                break;
            case ObjectType.material:
                ConfigMaterialRecord materialRecord = ConfigManager.configMaterial.GetRecord(objectID);
                if (amount > 1)
                {
                    txtAmount.text = "+" + amount;
                }
                else
                {
                    txtAmount.text = amount.ToString();
                }
                txtPayNum.text = payNum.ToString();
                
                
                if (string.IsNullOrEmpty(materialRecord.description))
                {
                    txtNameItem.text = materialRecord.material_name;
                }
                else
                {
                    txtNameItem.text = materialRecord.material_name + "-" + materialRecord.description;
                }
                imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[materialRecord.image_name];
                // The background is shown before SetBgRareMaterial styles it and the star image,
                // using the material's rare value.
                imgBgRareMaterial.gameObject.SetActive(true);
                SingletonMono<SystemUIControl>.instance.SetBgRareMaterial(imgBgRareMaterial, imgNumberStarRareMaterial,materialRecord.rare);
                imgNumberStarRareMaterial.gameObject.SetActive(true);
                break;
            
            case ObjectType.skin:
                ConfigSkinRecord skinRecord = ConfigManager.configSkin.GetRecord(objectID);
                if (amount > 1)
                {
                    txtAmount.text = "+" + amount;
                }
                else
                {
                    txtAmount.text = amount.ToString();
                }
                
                txtPayNum.text = payNum.ToString();
                
                if (string.IsNullOrEmpty(skinRecord.description))
                {
                    txtNameItem.text = skinRecord.skin_name;
                }
                else
                {
                    txtNameItem.text = skinRecord.skin_name + "-" + skinRecord.description;
                }
                
                imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[skinRecord.image_name];
                // Skins use their own star image sized by SetRareSkin instead of the material
                // background.
                imgStarSkin.gameObject.SetActive(true);
                SingletonMono<SystemUIControl>.instance.SetRareSkin(imgStarSkin, skinRecord.rare);
                
        
                break;
                
        }

        // Example: pay_dolla_id "" with payNum 0 shows the ad button; "" with payNum 50 shows the
        // cost and buy button; "gold_pack" shows the store price.
        if (pay_dolla_id == string.Empty)
        {
            if (payNum <= 0) //watch ADS
            {
                goWatchAds.SetActive(true);
                btnWatchADS.SetActive(true);
                goCost.SetActive(false);
                btnBuy.SetActive(false);
            }
            else
            {
                goWatchAds.SetActive(false);
                btnWatchADS.SetActive(false);
                goCost.SetActive(true);
                btnBuy.SetActive(true);
            }
        }
        else //buy with $
        {
            isPayDollaId = true;
            // The pay-item icon is hidden because the price shown is a localized currency string
            // rather than an in-game amount.
            imgPayItem.gameObject.SetActive(false);
            goWatchAds.SetActive(false);
            btnWatchADS.SetActive(false);
            goCost.SetActive(true);
            btnBuy.SetActive(true);
            if (Purchaser.m_StoreController != null)
            {
                if (Purchaser.m_StoreController.products != null)
                {
                    // The loop keeps scanning after a match, so the last product with this id
                    // supplies the metadata.
                    foreach (var item in Purchaser.m_StoreController.products.all)
                    {
                        if (item.definition.id == pay_dolla_id)
                        {
                            pm = item.metadata;
                        }
                    }
                }

                if (pm != null)
                {
                    // If no product matched, pm stays null and txtPayNum keeps the payNum text set
                    // in the switch above.
                    txtPayNum.text = pm.localizedPriceString.ToString();
                }

            }
            else
            {
                // pay_dolla_id is a string, so the numeric format leaves it unchanged and the id
                // is shown followed by "$".
                txtPayNum.text = string.Format("{0:0.00}", pay_dolla_id) + "$";

            }
            
            
        }
    }

    /// <summary>
    /// Handles the buy button for the in-game and store routes; the watch-ads route uses
    /// OnClickWatchADS instead.
    /// </summary>
    public void OnClickBuyItem()
    {
        if (!isPayDollaId)
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            // Charges payNum from the player's ObjectType.item entry with id 2 by passing a
            // negative amount; this call, the grant and the listing save each start without
            // waiting for the others.
            SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(ObjectType.item, 2, -payNum, isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
        
        
        
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(objectType, objectID, amount, isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
        
            var listItemMarketData = SingletonMono<DataAPIManager>.instance.GetListMarketData();
            // Dictionary.Remove returns false when the key is already gone, and the dictionary is
            // saved either way.
            listItemMarketData.Remove(DataKeyUtilites.ToKey(marketData.id));
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.UpdateDicMarketData(listItemMarketData, isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                if (isOk)
                {
                    // The row is destroyed only when the market save succeeds; on failure it stays
                    // on screen.
                    Destroy(gameObject);
                }
            });
        }
        else
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            Purchaser.instance.BuyConsumable(pay_dolla_id, CallBackBuy);

        }
    }

    /// <summary>
    /// Does nothing when no rewarded ad is available.
    /// </summary>
    public void OnClickWatchADS()
    {
        if (ManualSingletonMono<AdsManager>.instance.IsCheckAdsAvailable())
        {
            // The ad callback hides the loading image itself as soon as the ad reports a result.
            SingletonMono<SystemUIControl>.instance.DelayOffLoading(5);
            ManualSingletonMono<AdsManager>.instance.ShowRewardedVideo((result) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                if(result)
                {
                    //Quest
                    var questData = new QuestActionData
                    {
                        questActionType = QuestActionType.OpenShop
                    };
                    // A completed ad counts as an OpenShop quest action before the item is
                    // granted.
                    SingletonMono<QuestController>.instance.LogQuest(questData);
                    
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                    SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(objectType, objectID, amount, isOk =>

                    {
                        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                    });

                    var listItemMarketData = SingletonMono<DataAPIManager>.instance.GetListMarketData();
                    listItemMarketData.Remove(DataKeyUtilites.ToKey(marketData.id));
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                    SingletonMono<DataAPIManager>.instance.UpdateDicMarketData(listItemMarketData, isOk =>
                    {
                        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                        if (isOk)
                        {
                            Destroy(gameObject);
                        }
                    });

                }
                else
                {
                    // A failed or skipped ad only logs, and the listing stays in place.
                    Debug.Log("WatchFail");
                }
            });
        }
    }

    /// <summary>
    /// Store completion callback. On success it follows the same grant, remove and save steps as
    /// the other routes, keyed by marketData.id, which is also logged to Firebase Analytics.
    /// </summary>
    public void CallBackBuy(bool _isSuccess)
    {
        if (_isSuccess)
        {
            //Firebase
            Firebase.Analytics.FirebaseAnalytics.LogEvent("SHOP_MARKET_TIMES_BUY", "id",marketData.id);
            SingletonMono<SoundManager>.instance.BuySuccessSFX();
            // The overlay is hidden and at once shown again, so it stays visible until the grant
            // callback clears it.
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(objectType, objectID, amount, isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
        
            var listItemMarketData = SingletonMono<DataAPIManager>.instance.GetListMarketData();
            listItemMarketData.Remove(DataKeyUtilites.ToKey(marketData.id));
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.UpdateDicMarketData(listItemMarketData, isOk =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                if (isOk)
                {
                    Destroy(gameObject);
                }
            });
        
            Debug.Log("BUy successlly");
        }
        else
        {
            // On failure only the overlay is cleared; the listing and inventory are left as they
            // were.
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
        }
    }
}
