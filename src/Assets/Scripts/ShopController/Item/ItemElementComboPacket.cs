/*
 * Fills one cell of a combo packet with an amount and a sprite. The text starts as buy_num. The
 * sprite comes from the record's own image_name when it is set; otherwise it is looked up in the
 * config table that matches buy_object_type, keyed by buy_object_id.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemElementComboPacket : MonoBehaviour
{
    public Image imgElementCombo;
    public Text txtDescription;

    public void Setup(ConfigPurchaseRecord configPurchaseRecord, ItemComboPacketDetail itemComboPacketDetail_)
    {
        txtDescription.text = configPurchaseRecord.buy_num.ToString();

        // An image_name on the purchase record overrides every per-type lookup below.
        if(configPurchaseRecord.image_name != string.Empty)
        {
            imgElementCombo.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configPurchaseRecord.image_name];
        }
        else
        {
            // Object types not listed here leave the sprite as it was.
            switch (configPurchaseRecord.buy_object_type)
            {
                case ObjectType.gun:
                    ConfigWeaponRecord configWeaponRecord = ConfigManager.configWeapon.GetRecord(configPurchaseRecord.buy_object_id);
                    imgElementCombo.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configWeaponRecord.prefabName];
                    // For a gun, the amount text is replaced by the weapon's name.
                    txtDescription.text = configWeaponRecord.weaponName;
                    break;
                // Gun parts also read the weapon config, but use its part sprite name instead of
                // the prefab name.
                case ObjectType.gun_part:
                    ConfigWeaponRecord configWeaponPart = ConfigManager.configWeapon.GetRecord(configPurchaseRecord.buy_object_id);
                    imgElementCombo.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configWeaponPart.spriteGunPartName];
                    break;
                case ObjectType.item:
                    ConfigItemRecord configItemRecord = ConfigManager.configItem.GetRecord(configPurchaseRecord.buy_object_id);
                    imgElementCombo.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configItemRecord.image_name];
                    break;
                case ObjectType.item_battle:
                    ConfigItemBattleRecord configItemBattle = ConfigManager.configItemBattle.GetRecord(configPurchaseRecord.buy_object_id);
                    imgElementCombo.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configItemBattle.image_name];
                    break;
                case ObjectType.material:
                    ConfigMaterialRecord configMaterial = ConfigManager.configMaterial.GetRecord(configPurchaseRecord.buy_object_id);
                    imgElementCombo.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configMaterial.image_name];
                    break;
                case ObjectType.skin:
                    ConfigSkinRecord configSkin = ConfigManager.configSkin.GetRecord(configPurchaseRecord.buy_object_id);
                    imgElementCombo.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configSkin.image_name];
                    break;
            }
        }
    }
}
