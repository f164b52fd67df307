/*
 * Fills one rewarded-item card from a RewardData. It hides the optional star, rarity-background
 * and notify widgets, writes the amount, then looks up the name, description and sprite in the
 * config table for the reward's object type. Material cards show rarity art and turn on a notify
 * marker when the material fits the weapon and material type passed to the gacha view. Battle
 * items also log a GetItem quest action. The card starts transparent and fades in once it has been
 * filled.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GachaViewPrefabItemRewarded : MonoBehaviour {

	[SerializeField]
	private Text txtRewardAmount;
	[SerializeField]
	private Text txtRewardName;
	[SerializeField]
	private Text txtRewardDescription;
	[SerializeField]
	private Image imgNumberStar; //ảnh ngôi sao item material
	[SerializeField]
	private Image imgItemReward;//ảnh item
	[SerializeField]
	private Image imgStarSkin;// ảnh ngôi sao của skin
	[SerializeField]
	private Image imgBgMaterial;//cái viên bg của material
    [SerializeField]
    private GameObject goNotify;
    private CanvasGroup canvasGroup;

	/// <summary>
	/// Optional widgets are hidden first so that each case turns on only its own. The amount reads
	/// like "x5" for an amountReward of 5. A gun_part reward sets only the name and leaves the
	/// description and sprite as they were.
	/// </summary>
	public void SetInfoReward(RewardData currentRewardData, OpenChestControl parent){
		// Alpha 0 keeps the card invisible while it is filled. ScaleItem fades it back in and
		// needs the canvasGroup assigned here.
		canvasGroup = GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;
		imgStarSkin.gameObject.SetActive (false);
		imgBgMaterial.gameObject.SetActive (false);
		imgNumberStar.gameObject.SetActive (false);
        goNotify.SetActive(false);
        txtRewardAmount.text = "x" + currentRewardData.amountReward.ToString();
		switch (currentRewardData.objectType) {
		    case ObjectType.gun_part:
			    txtRewardName.text = "Gun Part";
			    break;
		    case ObjectType.item:
			    ConfigItemRecord _itemRecord = ConfigManager.configItem.GetRecord (currentRewardData.objectID);
			    txtRewardName.text = _itemRecord.item_name;
			    txtRewardDescription.text = _itemRecord.description;
			    imgItemReward.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI [_itemRecord.image_name];
			    break;
		    case ObjectType.item_battle:
			    ConfigItemBattleRecord _itemBattleRecord = ConfigManager.configItemBattle.GetRecord (currentRewardData.objectID);
			    txtRewardName.text = _itemBattleRecord.item_name;
			    txtRewardDescription.text = _itemBattleRecord.description;
			    imgItemReward.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI [_itemBattleRecord.image_name];
                // Collecting a battle item counts toward GetItem quests, keyed by the battle
                // item's id.
                SingletonMono<QuestController>.instance.LogQuest(new QuestActionGetItemData(){
                    questActionType = QuestActionType.GetItem,
                    idItem = _itemBattleRecord.id
                });
                break;
		    case ObjectType.material:
			    ConfigMaterialRecord _materialRecord = ConfigManager.configMaterial.GetRecord (currentRewardData.objectID);
			    txtRewardName.text = _materialRecord.material_name;
			    txtRewardDescription.text = _materialRecord.description;
			    imgItemReward.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI [_materialRecord.image_name];
			    imgBgMaterial.gameObject.SetActive (true);
			    imgNumberStar.gameObject.SetActive (true);
			    SingletonMono<SystemUIControl>.instance.SetBgRareMaterial (imgBgMaterial, imgNumberStar, _materialRecord.rare);

                    // The notify marker needs three things: a gacha param, a weapon record for its
                    // idWeapon, and a material with the same weaponType whose materialType, as an
                    // int, equals idMaterialType. If any check fails, the marker stays hidden.
                    if (parent.gachaView.gachaViewParam != null)
                    {
                        ConfigWeaponRecord _matchItemWeapon = ConfigManager.configWeapon.GetRecord(parent.gachaView.gachaViewParam.idWeapon);
                        if (_matchItemWeapon != null)
                        {
                            if (_materialRecord.weaponType == _matchItemWeapon.weaponType && (int)_materialRecord.materialType == parent.gachaView.gachaViewParam.idMaterialType)
                            {
                                goNotify.SetActive(true);
                            }

                        }
                    }
                break;
		    case ObjectType.skin:
			    ConfigSkinRecord _skinRecord = ConfigManager.configSkin.GetRecord (currentRewardData.objectID);
			    txtRewardName.text = _skinRecord.skin_name;
			    txtRewardDescription.text = _skinRecord.description;
			    imgItemReward.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI [_skinRecord.image_name];
			    imgStarSkin.gameObject.SetActive (true);
			    SingletonMono<SystemUIControl>.instance.SetRareSkin (imgStarSkin, _skinRecord.rare);
			    break;
		}

		ScaleItem ();
	}

	public void ScaleItem(){
		// Fades alpha from its current value to 1 over 0.25 seconds.
		canvasGroup.DOFade (1, 0.25f);
	}
}
