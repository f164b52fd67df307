using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start: the Player's boot scene boots the game to the home screen.</summary>
public class BootTests : GameTest
{
    [Fact]
    public void ANewPlayerBootsToHomeWithTheDefaultMoneyAndTheDailyLogin()
    {
        BootToHome();

        var data = SingletonMono<DataAPIManager>.instance;
        int cash = ConfigManager.configDefault.cashDefault + 500;  // the first day's login reward is 500 cash
        Assert.Equal(cash, data.GetPlayerItemData()["K_1"].amount);
        Assert.Equal(ConfigManager.configDefault.goldDefault, data.GetPlayerItemData()["K_2"].amount);
        Assert.True(EngineLoop.RunUntil(() => SystemUIControl.instance.topBarControl.txtCurrentCash.text == cash.ToString("N0"), 3f));
        Assert.True(DialogManager.instance.GetCurrentDialog(DialogIndex.DailyLoginDialog, out _));
        Assert.Contains("\"DATA\"", File.ReadAllText(Path.Combine(dataDir, "PlayerPrefs.json")));
    }

    [Fact]
    public void AReturningPlayerBootsWithTheSavedData()
    {
        BootToHome();
        SingletonMono<DataAPIManager>.instance.UpdateAmountPlayerItemData("K_2", 77, null);
        int gold = SingletonMono<DataAPIManager>.instance.GetPlayerItemData()["K_2"].amount;

        BootToHome();

        Assert.Equal(gold, SingletonMono<DataAPIManager>.instance.GetPlayerItemData()["K_2"].amount);
        Assert.Equal(gold.ToString("N0"), SystemUIControl.instance.topBarControl.txtCurrentGold.text);
        Assert.False(DialogManager.instance.GetCurrentDialog(DialogIndex.DailyLoginDialog, out _));
    }

    [Fact]
    public void AnotherGameVersionStopsAtTheForceUpdateDialog()
    {
        GamePlayer.Boot(dataDir);
        Resources.Load<ConfigDefaultNewUser>("DataTable/ConfigDefaultNewUser").versionGame = 0.2f;

        EngineLoop.Run(5f);

        Assert.True(DialogManager.instance.GetCurrentDialog(DialogIndex.ForceUpdateDialog, out _));
        Assert.Null(ViewManager.instance.CurrentView);
        Assert.False(PlayerPrefs.HasKey("DATA"));
    }
}
