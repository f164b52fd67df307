/*
 * Shows one support item in the pre-battle list and lets the player add it from the shop, pick it,
 * or cancel picking it. Setup must run first, because it stores the item and the
 * MissionInfoController that the click handlers use. Each handler hides all three buttons through
 * SetActiveFalseAllObject and then shows the one button that fits the new state, so the row moves
 * from add or use, to cancel, and back to use.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemSupportBattle : MonoBehaviour
{
    public Text txtAmountItem;
    public Image imgItemSupport;
    /// <summary>
    /// Count given to Setup; it is only read to fill the amount label and to choose between the add
    /// and use buttons.
    /// </summary>
    private int amount;
    public Text txtDescription;
    public Image imgSelectedItem;
    public ItemBattleData itemBattleData;

    public Button btnAddItem;
    public Button btnUseItem;
    public Button btnCancle;


    private MissionInfoController missionInfoController;

    public void Setup(ItemBattleData _itemBattleData, int amount_, MissionInfoController missionInfoController)
    {
        this.itemBattleData = _itemBattleData;
        this.amount = amount_;
        this.missionInfoController = missionInfoController;

        // The config record for this item id gives both the description and the key used to find
        // the icon sprite in SystemUIControl's dicSpriteUI.
        ConfigItemBattleRecord record = ConfigManager.configItemBattle.GetRecord(itemBattleData.id);

        txtDescription.text = record.description;
        txtAmountItem.text = amount.ToString();

        imgItemSupport.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[record.image_name];


        // Only one button ends up visible: an amount of 0 or less, for example 0, shows add, while
        // 3 shows use.
        SetActiveFalseAllObject();
        if (amount <= 0)
        {

            btnAddItem.gameObject.SetActive(true);
        }
        else
        {


            btnUseItem.gameObject.SetActive(true);
        }

        // A freshly set up row always starts unselected.
        imgSelectedItem.gameObject.SetActive(false);
    }

    public void OnClickAddItem()
    {
        // Opens the shop on its Support section.
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView, new ShopviewParam() { typeContainInShop = TypeContainInShop.Support });
    }

    public void OnClickUseItem()
    {
        // Picking the item is left to the controller; OnClickCancelUse undoes it by removing the
        // same ItemBattleData from the controller's listItemSupport.
        missionInfoController.ChooseItemSupport(itemBattleData);
        txtAmountItem.text = amount.ToString();
        imgSelectedItem.gameObject.SetActive(true);
        SetActiveFalseAllObject();
        btnCancle.gameObject.SetActive(true);
    }

    public void OnClickCancelUse()
    {
        missionInfoController.listItemSupport.Remove(itemBattleData);
        txtAmountItem.text = amount.ToString();
        imgSelectedItem.gameObject.SetActive(false);
        SetActiveFalseAllObject();
        btnUseItem.gameObject.SetActive(true);
    }

    private void SetActiveFalseAllObject()
    {
        btnCancle.gameObject.SetActive(false);

        btnAddItem.gameObject.SetActive(false);


        btnUseItem.gameObject.SetActive(false);

    }
}
