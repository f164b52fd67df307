/*
 * Shows a support item offer paid with an in-game currency and carries out its purchase. Setup
 * reads the purchase record and the item config of the pay object for the cost icon, then fills
 * the name, description, amounts and item sprite. BuyItem compares the player's balance of the pay
 * object with pay_num. With enough, it deducts the cost and adds buy_num_bonus of the bought
 * object; otherwise it asks ShopViewShowGoods to load the gold or cash section.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSupportDetail : MonoBehaviour
{
    public Text txtNum;
    public Text txtCost;
    public Text txtNameItem;
    public Text txtDescription;
    public Text txtNumBonus;

    public Image imgItem;
    public Image imgItemPay;

    /// <summary>
    /// Set by Setup and read by BuyItem for the price, pay object and amount granted.
    /// </summary>
    private ConfigPurchaseRecord configPurchaseRecord;
    
    private ShopViewShowGoods shopViewShowGoods;
    
    public void Setup(int idPurchase, ShopViewShowGoods shopViewShowGoods_)
    {
        configPurchaseRecord = ConfigManager.configPurchase.GetRecord(idPurchase);
        shopViewShowGoods = shopViewShowGoods_;
        ConfigItemRecord configItemRecord =  ConfigManager.configItem.GetRecord(configPurchaseRecord.pay_object_id);

        txtNameItem.text = configPurchaseRecord.purchase_name;
        if (configPurchaseRecord.buy_num_bonus > 1)
        {
            txtNumBonus.text = "+" + configPurchaseRecord.buy_num_bonus.ToString();
        }
        else
        {
            txtNumBonus.text = configPurchaseRecord.buy_num_bonus.ToString();
        }
        
        txtNum.text = configPurchaseRecord.buy_num.ToString();
        
        txtDescription.text = configPurchaseRecord.description.ToString();
        txtCost.text = configPurchaseRecord.pay_num.ToString();
        // When the bonus equals the base amount, txtNum is hidden so the same number is not shown
        // twice.
        if (configPurchaseRecord.buy_num_bonus == configPurchaseRecord.buy_num)
        {
            txtNum.gameObject.SetActive(false);
        }

        
        
        // A bonus of zero or less shows buy_num in the bonus text instead, e.g. bonus 0 and
        // buy_num 3 shows "3" with txtNum hidden.
        if (configPurchaseRecord.buy_num_bonus <= 0)
        {
            txtNum.gameObject.SetActive(false);
            txtNumBonus.text = configPurchaseRecord.buy_num.ToString();
        }
        
        // An empty image_name falls back to the battle item config of buy_object_id for the
        // sprite.
        if (configPurchaseRecord.image_name != string.Empty)
        {
            imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configPurchaseRecord.image_name];
        }
        else
        {
            ConfigItemBattleRecord configItemBattleRecord = ConfigManager.configItemBattle.GetRecord(configPurchaseRecord.buy_object_id);
            imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configItemBattleRecord.image_name];

        }

        imgItemPay.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configItemRecord.image_name];

    }

    public void BuyItem()
    {
        // The comparison is >=, so a balance exactly equal to pay_num is enough.
        if (SingletonMono<DataAPIManager>.instance.GetObjectAmount(configPurchaseRecord.pay_object_type,configPurchaseRecord.pay_object_id) >= configPurchaseRecord.pay_num)
        {
            //Firebase
            Firebase.Analytics.FirebaseAnalytics.LogEvent("SHOP_SUPPORT_ITEM_TIME_BUY", "id",configPurchaseRecord.id);
            SingletonMono<SoundManager>.instance.BuySuccessSFX();
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            // The deduction and the grant start one after the other without waiting for each
            // other, and each callback clears the loading image.
            SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(configPurchaseRecord.pay_object_type,
                configPurchaseRecord.pay_object_id, -configPurchaseRecord.pay_num, 
                isOk =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                });
        
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            // The granted amount is buy_num_bonus, not buy_num.
            SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(configPurchaseRecord.buy_object_type,
                configPurchaseRecord.buy_object_id, configPurchaseRecord.buy_num_bonus,
                isOk =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                });
        }
        else
        {
            // pay_object_id 2 opens the gold section and 1 the cash section; any other id does
            // nothing when the balance is short.
            if (configPurchaseRecord.pay_object_id == 2)
            {
                shopViewShowGoods.LoadItemGold();
            }
            else if(configPurchaseRecord.pay_object_id == 1)
            {
                shopViewShowGoods.LoadItemCash();   
            }
        }
        
        
        
    }
    
}
