using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The start through the Loading scene and the device's part: the back key and the app's pause.</summary>
public class ScenePlayerTests : GameTest
{
    [Fact]
    public void AfterFiveMinutesAwayTheGameRestartsAndReachesTheHomeViewAgainWithTheSameSave()
    {
        BootToHome();
        var gold = SingletonMono<DataAPIManager>.instance.GetPlayerItemData()["K_2"].amount;
        var loaded = new List<string>();
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);

        Application.SendPause(true);
        PlayerPrefs.SetString("TimePause", GameTimestampManager.instance.GetCurrentTime().AddMinutes(-5).ToString());
        Application.SendPause(false);

        Assert.True(EngineLoop.RunUntil(() => loaded.Count == 2 && ViewManager.instance.CurrentView is HomeView home && home.isActive, 60f));
        Assert.Equal(new[] { "BootScene", "Buffer" }, loaded);
        Assert.Equal(gold, SingletonMono<DataAPIManager>.instance.GetPlayerItemData()["K_2"].amount);
    }

    [Fact]
    public void TheBackKeyOnTheHomeViewOpensQuitDialog()
    {
        BootToHome();
        DialogManager.instance.HideAllDialog();
        EngineLoop.Run(1f);

        Input.PressBack();
        EngineLoop.Run(1f);

        Assert.True(DialogManager.instance.GetCurrentDialog(DialogIndex.QuitDialog, out _));
    }

    [Fact]
    public void WhenADialogOverAnotherIsHiddenTheBackKeyClosesTheOneBeneath()
    {
        BootToHome();
        DialogManager.instance.HideAllDialog();
        DialogManager.instance.ShowDialog(DialogIndex.SettingDialog);
        DialogManager.instance.ShowDialog(DialogIndex.NotAvailableAdsDialog);
        EngineLoop.Run(1f);
        DialogManager.instance.HideDialog(DialogIndex.NotAvailableAdsDialog);
        EngineLoop.Run(1f);

        Input.PressBack();
        EngineLoop.Run(1f);

        Assert.False(DialogManager.instance.GetCurrentDialog(DialogIndex.SettingDialog, out _));
        Assert.False(DialogManager.instance.GetCurrentDialog(DialogIndex.QuitDialog, out _));
    }
}

/// <summary>A second battle after the first: retry after a loss, replay after a win.</summary>
public class SecondBattleTests : GameTest
{
    // Boots to the home screen and plays mission 1 of campaign 1 as its Play button does; the engine builds the tests'
    // battle scene each time it opens it.
    MissionManager PlayMissionOne()
    {
        BootToHome();
        // a player past the tutorial, whose mission 1 can't be lost
        SingletonMono<DataAPIManager>.instance.UpdateTutorialData(new PlayerTutorialData { indexStep = 99 }, null);
        BootToHome();
        string file = Path.Combine(dataDir, "BattleScene.json");
        File.WriteAllText(file, BattleWaveTests.Scene);
        SceneManager.sceneFiles["Battle_1"] = file;
        SingletonMono<GameManager>.instance.PlayBattle(1, 1, new List<ItemBattleData>());
        return NextBattle(null);
    }

    // The mission manager of a battle other than that one, once its first wave is out
    static MissionManager NextBattle(MissionManager former)
    {
        Assert.True(EngineLoop.RunUntil(() => MissionManager.instance != former && MissionManager.instance.currentEnemyNumber > 0, 20f));
        return MissionManager.instance;
    }

    static void SoldiersComeOut(int soldiers) => Assert.True(EngineLoop.RunUntil(() => BattleWaveTests.LivingSoldiers().Count == soldiers, 20f));

    // The player shoots down both waves of mission 1 (three soldiers, then the helicopter and two soldiers): WinDialog
    static WinDialog WinMissionOne()
    {
        SoldiersComeOut(3);
        BattleWaveTests.LivingSoldiers().ForEach(s => BattleWaveTests.Shoot(s));
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TransporterHelicopterControl>() != null, 10f));
        BattleWaveTests.Shoot(Object.FindObjectOfType<TransporterHelicopterControl>());
        SoldiersComeOut(2);
        BattleWaveTests.LivingSoldiers().ForEach(s => BattleWaveTests.Shoot(s));
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<WinDialog>() != null, 30f));
        return Object.FindObjectOfType<WinDialog>();
    }

    [Fact]
    public void ABattleLostThenRetriedSetsUpItsSoldiersAndCanBeWon()
    {
        var first = PlayMissionOne();
        SoldiersComeOut(3);
        var firstPlayer = SingletonMono<PlayerControl>.instance;
        firstPlayer.playerHealth.OnTakeDamage(100000);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<LoseDialog>() != null, 10f));

        Object.FindObjectOfType<LoseDialog>().OnClickTryAgain();

        NextBattle(first);
        Assert.False(firstPlayer);
        WinMissionOne();
    }

    [Fact]
    public void AWonMissionReplayedStartsAFreshBattle()
    {
        var first = PlayMissionOne();
        var firstPlayer = SingletonMono<PlayerControl>.instance;
        WinMissionOne().OnClickReplay();

        NextBattle(first);
        Assert.False(firstPlayer);
        SoldiersComeOut(3);
    }
}
