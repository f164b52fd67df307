using UnityEngine;
using UnityEngine.UI;

/// <summary>A battle item button of the HUD (grenade, medkit): each press uses one of the items the player brought.</summary>
public class EquippedItemButton : MonoBehaviour
{
	public Image imgItem;

	public Text txtAmount;

	public Button btnUseItem;

	[SerializeField]
	private float radiusGrenade = 5f;

	[SerializeField]
	private float distanceThrowGrenade = 15f;

	private ItemBattleData itemBattleData;

	private ConfigItemBattleRecord configItemBattle;

	private int amount;

	public void Setup(ItemBattleData _itemBattleData)
	{
		itemBattleData = _itemBattleData;
		configItemBattle = ConfigManager.configItemBattle.GetRecord(itemBattleData.id);
		amount = itemBattleData.amount;
		imgItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configItemBattle.image_name];
		UpdateAmount();
	}

	// The items used are charged when the mission ends (LoseDialog, WinDialog, PauseDialog).
	public void OnClickUseItem()
	{
		if (amount <= 0)
		{
			return;
		}
		CollectDataIngame collectDataIngame = MissionManager.instance.collectDataIngame;
		switch (itemBattleData.itemFunctionType)
		{
		case ItemFunctionType.grenade:
			ThrowGrenade();
			collectDataIngame.countUseItemGrenade++;
			break;
		case ItemFunctionType.hp_buff:
			SingletonMono<PlayerControl>.instance.OnUseHealthKit();
			collectDataIngame.countUseItemHealthKit++;
			break;
		}
		amount--;
		UpdateAmount();
	}

	// The grenade bursts where the player aims, at most distanceThrowGrenade away, and hurts every enemy around.
	private void ThrowGrenade()
	{
		Transform transDirection = SingletonMono<PlayerControl>.instance.weaponControl.transDirection;
		RaycastHit hit;
		Vector3 posExplode = transDirection.position + transDirection.forward * distanceThrowGrenade;
		if (Physics.Raycast(transDirection.position, transDirection.forward, out hit, distanceThrowGrenade, -1))
		{
			posExplode = hit.point;
		}
		MissionManager.instance.OnPlayerThrowGrenadeEvent(posExplode, radiusGrenade);
		InGameManager.instance.PlayerGrenadeExplode(posExplode, radiusGrenade, configItemBattle.value);
	}

	private void UpdateAmount()
	{
		txtAmount.text = amount.ToString();
		btnUseItem.interactable = amount > 0;
	}
}
