using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopView : BaseView
{
    public ShopViewShowGoods shopViewShowGoods;

    /// <summary>
    /// Image under the selected tab button
    /// </summary>
    public RectTransform rectImgSelected;

    public Button btnPacks;
    public Button btnCash;
    public Button btnGold;
    public Button btnEquip;
    public Button btnSupport;
    public Button btnMarket;

    public override void Setup(ViewParam param)
    {
        base.Setup(param);
        ShopviewParam shopviewParam = param as ShopviewParam;
        // the market keeps its offers until the saved reset time: set up before its Update counts down
        shopViewShowGoods.SetupMarket();
        switch (shopviewParam != null ? shopviewParam.typeContainInShop : TypeContainInShop.Packs)
        {
            case TypeContainInShop.Packs:
                shopViewShowGoods.LoadComboPacket();
                break;
            case TypeContainInShop.Cash:
                shopViewShowGoods.LoadItemCash();
                break;
            case TypeContainInShop.Gold:
                shopViewShowGoods.LoadItemGold();
                break;
            case TypeContainInShop.Equip:
                shopViewShowGoods.LoadItemEquip();
                break;
            case TypeContainInShop.Support:
                shopViewShowGoods.LoadItemSupport();
                break;
            case TypeContainInShop.Market:
                shopViewShowGoods.SetupMarket();
                break;
        }
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        if (SingletonMono<TutorialManager>.instance.isDoneTutorial)
        {
            SingletonMono<SoundManager>.instance.ButtonSFX();
            List<ViewIndex> lsViewToBack = SingletonMono<SystemUIControl>.instance.topBarControl.listViewToBack;
            ViewIndex viewIndex = lsViewToBack[lsViewToBack.Count - 1];
            if (lsViewToBack.Count > 1)
            {
                SingletonMono<ViewManager>.instance.SwitchView(lsViewToBack[lsViewToBack.Count - 2]);
            }
            lsViewToBack.Remove(viewIndex);
        }
    }
}
