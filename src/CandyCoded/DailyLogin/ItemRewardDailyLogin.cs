/*
 * Fills one reward slot with its icon and "x" amount. Materials also get a star and a background
 * set from their rarity. Large gold amounts swap in a pack sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRewardDailyLogin : MonoBehaviour
{
	#region public

	public Image imgReward;
	public Text txtRewardAmount;
	public Image imgStar;
	public Image imgBgMaterial;

	#endregion

	#region main function

	public void Setup(RewardData _rewardData)
	{

		imgStar.gameObject.SetActive(false);
		imgBgMaterial.gameObject.SetActive(false);
		if (_rewardData.objectType == ObjectType.material)
		{
			imgStar.gameObject.SetActive(true);
			imgBgMaterial.gameObject.SetActive(true);
			var configMateriaLRecord = ConfigManager.configMaterial.GetRecord(_rewardData.objectID);

			SingletonMono<SystemUIControl>.instance.SetBgRareMaterial(imgBgMaterial, imgStar, configMateriaLRecord.rare);
		}
		imgReward.sprite = _rewardData.spriteReward;
		txtRewardAmount.text = "x" + _rewardData.amountReward;

		// The gold checks: above 3000 uses pack 5, and 901 to 1999 uses pack 4. For example, 1500
		// gets pack 4, but 2500 or 3000 keeps the reward's own sprite.
		if (_rewardData.itemType == ItemType.gold && _rewardData.amountReward > 3000)
		{
			imgReward.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["image_gold_pack_5"];
		}

		if (_rewardData.itemType == ItemType.gold && _rewardData.amountReward > 900 && _rewardData.amountReward < 2000)
		{
			imgReward.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["image_gold_pack_4"];
		}
	}
	#endregion
}
