/*
 * Shows a stack of one material the player can sell and sells it one unit per click. Setup caches
 * the count and reads the material config for its name, sprite, rarity and cash_sell value, and it
 * also prebuilds the reward that is shown on each sale. OnClickSell removes one unit through
 * DataAPIManager and, when that change succeeds, lowers the local count. At zero it removes this
 * row from both ShopViewShowGoods lists and hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemMarketSellDetail : MonoBehaviour
{
    public Text txtAmount;
    public Text txtAmountCollect;
    public Text txtNameItem;
    public Image imgItem;
    public Image imgBgRareMaterial;
    public Image imgNumberStarRareMaterial;

    private int idMaterial;
    private int amount;
    private ShopViewShowGoods shopViewShowGoods;
    private ConfigMaterialRecord configMaterial;
    private RewardData rewardData;

    /// <summary>
    /// Copied from the material config in Setup; it is public for other code but hidden from the
    /// inspector.
    /// </summary>
    [HideInInspector ]
    public  WeaponType weaponType;

    public void Setup(int idMaterial_, int amount_, ShopViewShowGoods shopViewShowGoods_)
    {
        idMaterial = idMaterial_;
        amount = amount_;
        shopViewShowGoods = shopViewShowGoods_;
        txtAmount.text = amount.ToString();
        configMaterial = ConfigManager.configMaterial.GetRecord(idMaterial);
        weaponType = configMaterial.weaponType;
        txtAmountCollect.text = "+" + configMaterial.cash_sell.ToString();
        // The hyphen is added even when the description is empty.
        txtNameItem.text = configMaterial.material_name + "-" +  configMaterial.description;
        imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configMaterial.image_name];
        SingletonMono<SystemUIControl>.instance.SetBgRareMaterial(imgBgRareMaterial, imgNumberStarRareMaterial,configMaterial.rare);
        // The sale reward is built as ObjectType.item id 1 with cash_sell as its amount.
        rewardData = SingletonMono<RewardController>.instance.GetRewardData(ObjectType.item, 1, configMaterial.cash_sell, configMaterial.cash_sell);
    }

    public void OnClickSell()
    {
        SingletonMono<SoundManager>.instance.BuySuccessSFX();
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        // Deducts one unit; the local count is updated only in the callback, after the change
        // succeeds.
        SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(ObjectType.material, idMaterial, -1, isOk =>
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            if (isOk)
            {
                amount--;
                txtAmount.text = amount.ToString();
                if (amount <= 0)
                {
                    // This row is still a child of the container, so a childCount of 1 means it is
                    // the last one and the empty-market text appears.
                    if (shopViewShowGoods.containerMarketSell.childCount <= 1)
                    {
                        shopViewShowGoods.txtEmptyMarketSell.gameObject.SetActive(true);
                    }
                    

                    shopViewShowGoods.lsItemMarketSell.Remove(this);
                    shopViewShowGoods.lsItemMarketSellTemp.Remove(this);
                    gameObject.SetActive(false);
                }
            }
        });
        
        // The reward effect spawns right away, before the deduction reports success.
        SingletonMono<RewardController>.instance.SpawnPrefabReward(rewardData, gameObject.transform.position, 0.5f);
        
    }
    
    
}
