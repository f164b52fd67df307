using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Quests, achievements and the campaign map in the local save mode, through the views' own handlers.</summary>
public class QuestCampaignTests : GameTest
{
    static DataAPIManager Data => SingletonMono<DataAPIManager>.instance;

    static T[] Rows<T>() where T : Component => ViewManager.instance.CurrentView.GetComponentsInChildren<T>();

    [Fact]
    public void AClaimedMainQuestPaysOnceMovesItsSlotOnAndStaysClaimedAfterARestart()
    {
        BootToHome();
        for (int i = 0; i < 3; i++)
            QuestController.instance.LogQuest(new QuestActionOpenChestData { questActionType = QuestActionType.OpenChest });
        int chests = Data.GetItemAmount(ItemType.bronze_chest);
        ViewManager.instance.SwitchView(ViewIndex.QuestView);
        EngineLoop.Run(0.5f);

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
}
