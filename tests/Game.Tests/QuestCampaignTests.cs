using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Quests, achievements and the campaign map in the local save mode, through the views' own handlers.</summary>
public class QuestCampaignTests : GameTest
{
    static DataAPIManager Data => SingletonMono<DataAPIManager>.instance;

    static T[] Rows<T>() where T : Component => ViewManager.instance.CurrentView.GetComponentsInChildren<T>();

    // Boots, opens three chests (the open-chest main quest is done) and opens the quest view; the bronze chests owned.
    int OpenQuestViewWithTheOpenChestQuestDone()
    {
        BootToHome();
        for (int i = 0; i < 3; i++)
            QuestController.instance.LogQuest(new QuestActionOpenChestData { questActionType = QuestActionType.OpenChest });
        int chests = Data.GetItemAmount(ItemType.bronze_chest);
        ViewManager.instance.SwitchView(ViewIndex.QuestView);
        EngineLoop.Run(0.5f);
        return chests;
    }

    [Fact]
    public void AClaimedMainQuestPaysOnceMovesItsSlotOnAndStaysClaimedAfterARestart()
    {
        int chests = OpenQuestViewWithTheOpenChestQuestDone();

        Rows<MainQuestUIObject>().Single(r => r.questData.questType == QuestType.QuestOpenChest).OnRewardQuest();
        EngineLoop.Run(2f);

        Assert.Equal(chests + 1, Data.GetItemAmount(ItemType.bronze_chest));
        Assert.Equal(1, Data.GetPlayerMainQuestData().currentNumberQuestDone);
        Assert.Contains(Rows<MainQuestUIObject>(), r => r.isActiveAndEnabled && r.questData.questType == QuestType.QuestUseItem);
        Assert.DoesNotContain(Rows<MainQuestUIObject>(), r => r.isActiveAndEnabled && r.questData.questType == QuestType.QuestOpenChest);

        BootToHome();

        var slot2 = Assert.Single(MainQuestController.instance.listQuestData, q => q.slotID == 2);
        Assert.Equal(QuestType.QuestUseItem, slot2.questType);
        Assert.Equal(1, Data.GetPlayerMainQuestData().currentNumberQuestDone);
        Assert.Equal(chests + 1, Data.GetItemAmount(ItemType.bronze_chest));
    }

    [Fact]
    public void AMainQuestsRewardTappedTwiceIsClaimedOnce()
    {
        int chests = OpenQuestViewWithTheOpenChestQuestDone();

        var row = Rows<MainQuestUIObject>().Single(r => r.questData.questType == QuestType.QuestOpenChest);
        row.OnRewardQuest();
        EngineLoop.Run(0.05f);
        row.OnRewardQuest();
        EngineLoop.Run(2f);

        Assert.Equal(1, Data.GetPlayerMainQuestData().currentNumberQuestDone);
        Assert.Equal(chests + 1, Data.GetItemAmount(ItemType.bronze_chest));
    }

    [Fact]
    public void TheAchievementViewListsTheAchievementsAndAClaimedTierPaysOnceAndGivesTheNextTier()
    {
        BootToHome();
        for (int i = 0; i < 50; i++)
            QuestController.instance.LogQuest(new QuestActionKillEnemyData { questActionType = QuestActionType.KillEnemy });
        int gold = Data.GetItemAmount(ItemType.gold);
        var home = (HomeView)ViewManager.instance.CurrentView;
        ViewManager.instance.SwitchView(ViewIndex.QuestView);  // QuestView's achievement tab lists the same tiers
        EngineLoop.Run(0.5f);
        var questView = (QuestView)ViewManager.instance.CurrentView;
        questView.OnClickSelectAchievementTab();
        home.OnAchievementDialog();
        EngineLoop.Run(0.5f);
        Assert.IsType<AchievementView>(ViewManager.instance.CurrentView);
        Assert.Equal(ConfigManager.configAchievement.GetListAchievementGroupID().Count, Rows<PrefabAchievementUI>().Length);

        Rows<PrefabAchievementUI>().Single(r => r.questData.questType == QuestType.QuestKillEnemy).OnRewardQuest();
        EngineLoop.Run(2f);

        Assert.Equal(gold + 100, Data.GetItemAmount(ItemType.gold));
        var next = Rows<PrefabAchievementUI>().Single(r => r.questData.questType == QuestType.QuestKillEnemy);
        Assert.Equal(2, next.questData.questDifficultLevel);
        Assert.Equal(QuestState.InProgress, next.questData.questState);
        ViewManager.instance.SwitchView(ViewIndex.QuestView);
        EngineLoop.Run(0.5f);
        questView.OnClickSelectAchievementTab();
        Assert.Same(next.questData, Rows<PrefabAchievementUI>().Single(r => r.questData.questType == QuestType.QuestKillEnemy).questData);

        BootToHome();

        var kill = AchievementController.instance.listQuestData.Single(q => q.questType == QuestType.QuestKillEnemy);
        Assert.Equal(4, kill.questDetailID);
        Assert.Equal(QuestState.InProgress, kill.questState);
        Assert.Equal(gold + 100, Data.GetItemAmount(ItemType.gold));
    }

    [Fact]
    public void ClaimingEveryDailyQuestFillsTheTotalWhoseRewardIsClaimedOnce()
    {
        BootToHome();
        var daily = Data.GetPlayerDailyQuestData();
        daily.listDailyQuestData.ForEach(q => q.progress = 1000);  // save edited: every daily quest done
        Data.UpdatePlayerDailyQuestData(daily, null);
        BootToHome();
        int chests = Data.GetItemAmount(ItemType.bronze_chest);
        ViewManager.instance.SwitchView(ViewIndex.QuestView);
        EngineLoop.Run(0.5f);
        ViewManager.instance.CurrentView.GetComponent<QuestView>().OnClickSelectDailyQuest();
        EngineLoop.Run(0.5f);

        foreach (var row in Rows<DailyQuestUIObject>()) { row.OnRewardQuest(); EngineLoop.Run(1f); }
        var tab = ViewManager.instance.CurrentView.GetComponentInChildren<QuestViewDailyQuestTab>();
        Assert.Equal(3, Data.GetPlayerDailyQuestData().currentNumberDailyQuestDone);
        Assert.True(tab.btnClaimSumQuestYellow.activeSelf);

        tab.OnClaimSumQuest();
        EngineLoop.Run(2f);

        Assert.Equal(chests + 1, Data.GetItemAmount(ItemType.bronze_chest));
        Assert.True(Data.GetPlayerDailyQuestData().isClaimSumQuest);
        Assert.False(tab.btnClaimSumQuestYellow.activeSelf);

        BootToHome();

        Assert.Empty(DailyQuestController.instance.listQuestData.Where(q => q.questState != QuestState.Rewarded));
        Assert.True(Data.GetPlayerDailyQuestData().isClaimSumQuest);
    }

    [Fact]
    public void TheCampaignChestOpensOnlyWhenEveryMissionIsWonPaysOnceAndMovesTheMapToTheNextCampaign()
    {
        BootToHome();
        Data.WinMission(1, 1, 3);
        Data.WinMission(1, 2, 3);
        int cash = Data.GetItemAmount(ItemType.cash);
        ViewManager.instance.SwitchView(ViewIndex.OfflineView);
        EngineLoop.Run(0.5f);
        var view = (OfflineView)ViewManager.instance.CurrentView;
        var page1 = view.listPrefabCampaign[0];
        Assert.False(page1.btnClaim.interactable);

        Data.WinMission(1, 3, 3);
        view.SetCampaign(1);
        Assert.True(page1.btnClaim.interactable);
        page1.btnClaim.Press();
        EngineLoop.Run(2f);

        Assert.Equal(cash + 1000, Data.GetItemAmount(ItemType.cash));
        Assert.Equal(2, Data.GetIdCurrentCampaign());
        var page2 = view.listPrefabCampaign[1];
        Assert.True(page2.isActiveAndEnabled);
        Assert.Equal(2, page2.configMapMission.id);
        Assert.False(page2.btnClaim.interactable);
        view.OnClickPrevious();
        Assert.False(page1.btnClaim.interactable);

        // The next campaign's chest, a day later, restarts each stored campaign's time under its own key.
        GameTimestampManager.instance.hoursWantToReach = 25;
        Data.WinMission(2, 4, 3);
        Data.WinMission(2, 5, 3);
        Data.WinMission(2, 6, 3);
        view.SetCampaign(2);
        page2.btnClaim.Press();
        EngineLoop.Run(2f);
        var times = Data.GetDateTimeCampaign();
        Assert.Equal(new[] { 1, 2 }, new[] { times[DataKeyUtilites.ToKey(1)].idMapMission, times[DataKeyUtilites.ToKey(2)].idMapMission });
        Assert.True(DateTime.Parse(times[DataKeyUtilites.ToKey(1)].timeLeftToOpenChest) > GameTimestampManager.instance.GetCurrentTime().AddHours(-1));
    }

    [Fact]
    public void SwitchingGunsInTheLoadoutSwapsThemWithNoLoadingLeft()
    {
        BootToHome();
        Data.UnlockWeapon(3);
        Data.EquipWeapon(3);
        ViewManager.instance.SwitchView(ViewIndex.OfflineView);
        EngineLoop.Run(0.5f);
        var view = (OfflineView)ViewManager.instance.CurrentView;
        view.listPrefabCampaign[0].GetComponentInChildren<NodeMission>().OnSelectNodeMission();
        EngineLoop.Run(1f);

        view.missionInfoController.btnChangeGun.Press();
        EngineLoop.Run(0.5f);

        Assert.False(SystemUIControl.instance.goLoading.activeSelf);
        Assert.Equal(3, Data.GetWeaponDataSlot1().id);
        Assert.Equal(1, Data.GetWeaponDataSlot2().id);
        var sprites = SystemUIControl.instance.dicSpriteUI;
        Assert.Same(sprites[ConfigManager.configWeapon.GetRecord(3).prefabName], view.missionInfoController.listWeaponBattle[0].imgWeapon.sprite);
        Assert.Same(sprites[ConfigManager.configWeapon.GetRecord(1).prefabName], view.missionInfoController.listWeaponBattle[1].imgWeapon.sprite);
    }
}
