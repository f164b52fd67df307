using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SharedTypesTests : GameTest
{
    [Fact]
    public void SwitchViewSetsUpAndShowsTheNewViewHidesTheOldAndRaisesTheEvent()
    {
        BootToHome();
        var views = ViewManager.instance;
        var home = views.CurrentView;
        var changes = new List<ViewIndex>();
        views.ChangeViewEvent += changes.Add;
        var param = new GachaViewParam { idWeapon = 2, idMaterialType = 1 };

        views.SwitchView(ViewIndex.GachaView, param);
        EngineLoop.Run(0.5f);

        var gacha = Assert.IsType<GachaView>(views.CurrentView);
        Assert.Same(param, gacha.gachaViewParam);
        Assert.True(gacha.isActive && gacha.gameObject.activeSelf);
        Assert.False(home.isActive || home.gameObject.activeSelf);
        Assert.Equal(new[] { ViewIndex.GachaView }, changes);

        bool shown = false;
        views.SwitchView(ViewIndex.HomeView, () => shown = home.isActive);
        EngineLoop.Run(0.5f);
        Assert.True(shown);
        Assert.False(gacha.gameObject.activeSelf);
    }
}
