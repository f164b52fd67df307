/*
 * Shows a battle item's icon and count from its config. The add button hides all dialogs and then
 * opens the shop on the Equip tab.
 */
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.UI;

public class ItemEquipBattle : MonoBehaviour
{
    public Text txtAmountItem;
    public Image imgItemEquip;

    public void Setup(int idItem, int amount)
    {
        var config = ConfigManager.configItemBattle.GetRecord(idItem);
        txtAmountItem.text = amount.ToString();
        // The sprite is looked up in dicSpriteUI by the config's image_name.
        imgItemEquip.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[config.image_name];
    }

    public void OnClickAddItem()
    {
        SingletonMono<DialogManager>.instance.HideAllDialog();
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView, new ShopviewParam()
        {
            typeContainInShop = TypeContainInShop.Equip
        });
    }
}
