/*
 * Fills one possible-reward icon for a chest. It hides the optional amount, rarity and star
 * widgets, then, by object type, looks up the config record, writes the amount text and sets the
 * sprite. Materials and skins also show their rarity art.
 */
using UnityEngine;
using UnityEngine.UI;
public class PrefabPossibleReward : MonoBehaviour {

	public Image imgItem;
	public Text txtAmount;
	public Image imgStar;
	public Image imgBgRareMaterial;
	public Image imgStarSkin;

	public void Setup(int idChest, ObjectType objectType, int objectID, int amount){
		// The chest record is used only for the cash-item check below.
		ConfigChestRecord _chestRecord = ConfigManager.configChest.GetRecord (idChest);
		txtAmount.gameObject.SetActive (false);
		imgBgRareMaterial.gameObject.SetActive (false);
		imgStar.gameObject.SetActive (false);
		imgStarSkin.gameObject.SetActive (false);
		// Object types without a case, such as gun_part, keep imgItem's previous sprite and leave
		// all optional widgets hidden.
		switch (objectType) {
		case ObjectType.item:
			ConfigItemRecord _itemRecord = ConfigManager.configItem.GetRecord (objectID);
			// Amounts above one get a plus sign, so 3 shows "+3" while 1 shows "1".
			if (amount > 1)
			    txtAmount.text = "+" + amount.ToString();
			else
			    txtAmount.text = amount.ToString();
			imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI [_itemRecord.image_name];
			// Cash items in chests without watch_ad show a fixed cash-pack sprite instead of the
			// item's own image.
			if (_itemRecord.item_type == ItemType.cash && !_chestRecord.watch_ad) {
				imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI ["image_cash_pack_3"];
			}
			break;
		case ObjectType.item_battle:
			ConfigItemBattleRecord _itemBattleRecord = ConfigManager.configItemBattle.GetRecord (objectID);
                if (amount > 1)
                    txtAmount.text = "+" + amount.ToString();
                else
                    txtAmount.text = amount.ToString();
                imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI [_itemBattleRecord.image_name];
			break;
		case ObjectType.material:
			ConfigMaterialRecord _materialRecord = ConfigManager.configMaterial.GetRecord (objectID);
                if (amount > 1)
                    txtAmount.text = "+" + amount.ToString();
                else
                    txtAmount.text = amount.ToString();
                imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI [_materialRecord.image_name];
			imgBgRareMaterial.gameObject.SetActive (true);
			imgStar.gameObject.SetActive (true);
			SingletonMono<SystemUIControl>.instance.SetBgRareMaterial (imgBgRareMaterial, imgStar, _materialRecord.rare);
			break;
        case ObjectType.skin:
			ConfigSkinRecord _skinRecord = ConfigManager.configSkin.GetRecord (objectID);
                if (amount > 1)
                    txtAmount.text = "+" + amount.ToString();
                else
                    txtAmount.text = amount.ToString();
                imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI [_skinRecord.image_name];
			imgStarSkin.gameObject.SetActive (true);
			SingletonMono<SystemUIControl>.instance.SetRareSkin (imgStarSkin, _skinRecord.rare);
			break;
		}
	}
}
