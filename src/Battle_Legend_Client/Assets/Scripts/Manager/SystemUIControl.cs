/*
 * Holds shared UI helpers that other managers reach through the singleton instance. It keeps a
 * sprite table built once from an inspector array, overlays that block touches or show a loading
 * image, and methods that pick an item's icon from config or size a rarity star strip. Sprite
 * lookups only work after Awake has filled the table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SystemUIControl : SingletonMono<SystemUIControl>
{
	private Canvas canvas;
	public TopBarControl topBarControl;
	public BottomBarControl bottomBarControl;
	public Camera viewCamera;

	public GameObject goLoading;
	public Text txtLoadingData;

	public GameObject goBlockTouch;
	public bool isLockTouch;

	/// <summary>
	/// Keyed by sprite asset name. The indexer lookups below throw KeyNotFoundException when a
	/// config names a sprite that is not in spriteUIArray.
	/// </summary>
	public Dictionary<string, Sprite> dicSpriteUI = new Dictionary<string, Sprite>();
	public Sprite[] spriteUIArray;
	public InputField inputField;
	private List<ItemBattleData> lsItemBattleData = new List<ItemBattleData>();

	private void Awake()
	{
		canvas = GetComponent<Canvas>();
		for (int i = 0; i < spriteUIArray.Length; i++)
		{
			// Dictionary.Add throws if two sprites in the array share a name.
			dicSpriteUI.Add(spriteUIArray[i].name, spriteUIArray[i]);
		}
	}

	public void ToggleBlockUITouch(bool isActive)
	{
		// A show request while the blocker is already visible returns early, but hide requests
		// always apply.
		if (isActive && goBlockTouch.activeSelf) { return; }
		isLockTouch = isActive;
		goBlockTouch.SetActive(isActive);
	}

	/// <summary>
	/// Finds the config record for the object type and id, then sets the image to the sprite named
	/// in that record. Types not listed leave the image unchanged.
	/// </summary>
	public void SetObjecTypeReward(ObjectType objectType_, int objectId, Image imgItem)
	{
		switch (objectType_)
		{
			case ObjectType.gun_part:
				var cfGunpart = ConfigManager.configWeapon.GetRecord(objectId);
				imgItem.sprite = dicSpriteUI[cfGunpart.spriteGunPartName];
				break;
			case ObjectType.item:
				var cfItem = ConfigManager.configItem.GetRecord(objectId);
				imgItem.sprite = dicSpriteUI[cfItem.image_name];
				break;
			case ObjectType.item_battle:
				var cfItemBattle = ConfigManager.configItemBattle.GetRecord(objectId);
				imgItem.sprite = dicSpriteUI[cfItemBattle.image_name];
				break;
			case ObjectType.material:
				var cfMaterial = ConfigManager.configMaterial.GetRecord(objectId);
				imgItem.sprite = dicSpriteUI[cfMaterial.image_name];
				break;
			case ObjectType.skin:
				var cfSkin = ConfigManager.configSkin.GetRecord(objectId);
				imgItem.sprite = dicSpriteUI[cfSkin.image_name];
				break;
			default:
				break;
		}
	}

	public void SetBgRareMaterial(Image imgBG, Image imgStar, int rare)
	{
		// The star strip is 50 units wide per rarity level, so rare 3 gives 150. The width is set
		// even when rare is outside 1 to 3, and then the background sprite is left as it was.
		imgStar.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 50 * rare);
		switch (rare)
		{
			case 1:
				imgBG.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["Brozone Line"];
				break;
			case 2:
				imgBG.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["Silver Line"];
				break;
			case 3:
				imgBG.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["Gold Line"];
				break;
			default:
				break;
		}
	}
	public void SetRareSkin(Image imgSkin, int rare)
	{
		imgSkin.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 50 * rare);
	}
	public void ToggleLoadingImage(bool isActive)
	{
		if (isActive && goLoading.activeSelf) { return; }
		isLockTouch = isActive;
		goLoading.SetActive(isActive);
	}

	public void DelayOffLoading(float time)
	{
		// Stopped and started by name so that a repeat call cancels the pending hide and restarts
		// the timer. StopCoroutine with a string only reaches coroutines that were started by
		// string.
		StopCoroutine("WaitOffLoading");
		StartCoroutine("WaitOffLoading", time);
	}

	IEnumerator WaitOffLoading(float time)
	{
		ToggleLoadingImage(true);
		yield return new WaitForSeconds(time);
		ToggleLoadingImage(false);
	}

	/// <summary>
	/// Cycles the text through LOADING., LOADING.. and a plain LOADING, each held 0.5 s. When index
	/// reaches 3 it resets, and the loop appends the first dot again.
	/// </summary>
	IEnumerator LoadDataAnim()
	{
		int index = 0;
		txtLoadingData.text = "LOADING";
		while (true)
		{
			index++;
			if (index >= 3)
			{
				index = 0;
				txtLoadingData.text = "LOADING";
				yield return new WaitForSeconds(0.5f);
				yield return null;
			}
			txtLoadingData.text += ".";

			yield return new WaitForSeconds(0.5f);
		}
	}
	public void OnClickPlay()
	{
		Opencoding.Console.DebugConsole.IsVisible = true;
	}

}
