/*
 * Tab handlers for the shop screen: each click asks the shared ShopViewShowGoods to load one
 * category and then moves the selection highlight onto the matching child of the button container.
 * The child indices are fixed per tab and do not follow the method order (cash is 1, gold is 2).
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopViewSelection : MonoBehaviour
{
    public ShopView shopView;
    public RectTransform selected;
    public RectTransform containerButton;
    public void OnClickPacket()
    {
        shopView.shopViewShowGoods.LoadComboPacket();
        SetParentImgaeSelected(0);
    }
    public void OnClickGold()
    {
        shopView.shopViewShowGoods.LoadItemGold();
        SetParentImgaeSelected(2);
    }
    public void OnClickCash()
    {
        shopView.shopViewShowGoods.LoadItemCash();
        SetParentImgaeSelected(1);
    }
    public void OnClickEquip()
    {
        shopView.shopViewShowGoods.LoadItemEquip();
        SetParentImgaeSelected(3);
    }
    public void OnClickSupport()
    {
        shopView.shopViewShowGoods.LoadItemSupport();
        SetParentImgaeSelected(4);
    }
    public void OnClickMarket()
    {
        shopView.shopViewShowGoods.SetupMarket();
        SetParentImgaeSelected(5);
    }
    /// <summary>
    /// Re-parenting and then zeroing anchoredPosition places the highlight at its new parent's
    /// anchor point. idButton must be below containerButton's child count, or GetChild throws.
    /// </summary>
    private void SetParentImgaeSelected(int idButton) {
        selected.SetParent(containerButton.GetChild(idButton));
        selected.anchoredPosition = Vector2.zero;
    }
}
