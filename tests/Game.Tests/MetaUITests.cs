using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The meta screens, opened on the game booted to the home screen.</summary>
public class MetaUITests : GameTest
{
    [Fact]
    public void ShopViewOpensTheAskedTab()
    {
        BootToHome();

        ViewManager.instance.SwitchView(ViewIndex.ShopView, new ShopviewParam { typeContainInShop = TypeContainInShop.Gold });
        EngineLoop.Run(0.1f);

        var shop = Assert.IsType<ShopView>(ViewManager.instance.CurrentView);
        var goods = shop.shopViewShowGoods;
        Assert.True(goods.containerGold.gameObject.activeSelf);
        Assert.False(goods.containerCash.gameObject.activeSelf);
        Assert.False(goods.containerComboPacket.gameObject.activeSelf);
        Assert.Same(shop.btnGold.transform, shop.rectImgSelected.parent);
        var items = goods.containerGold.GetComponentsInChildren<ItemGoldDetail>().Select(x => x.txtNameItem.text);
        Assert.Equal(ConfigManager.configPurchase.GetListPurchaseID(2).Select(x => x.purchase_name), items);
    }

    [Fact]
    public void WeaponViewSelectsTheAskedWeaponAndShowsItInTheDetail()
    {
        BootToHome();

        ViewManager.instance.SwitchView(ViewIndex.WeaponView, new WeaponViewParam { idWeapon = 3 });
        EngineLoop.Run(0.1f);

        var view = Assert.IsType<WeaponView>(ViewManager.instance.CurrentView);
        Assert.Equal(3, view.weaponSelect.idWeapon);
        Assert.Equal(3, view.weaponDetail.configWeapon.id);
        Assert.Equal("Shotgun", view.txtNameWeapon.text);
        Assert.StartsWith("model_Shotgun", view.weaponViewModel.weaponModelElement.name);
        var selected = view.weaponSelect.GetComponentsInChildren<WeaponCellView>().Where(c => c.data.Selected);
        Assert.Equal(3, Assert.Single(selected).data.idWeapon);
        Assert.True(view.weaponDetail.btnBuy.gameObject.activeSelf);
    }

    [Fact]
    public void PressingAWeaponCellShowsThatWeapon()
    {
        BootToHome();
        ViewManager.instance.SwitchView(ViewIndex.WeaponView);
        EngineLoop.Run(0.1f);
        var view = (WeaponView)ViewManager.instance.CurrentView;
        Assert.Equal(1, view.weaponSelect.idWeapon); // the equipped weapon, in the first cell: its jump index wraps round

        // the handler of the cell's button
        view.weaponSelect.GetComponentsInChildren<WeaponCellView>().Single(c => c.data.idWeapon == 5).OnSelectedWeapon();
        EngineLoop.Run(0.3f);

        Assert.Equal(5, view.weaponSelect.idWeapon);
        Assert.Equal("Sniper", view.txtNameWeapon.text);
    }
}
