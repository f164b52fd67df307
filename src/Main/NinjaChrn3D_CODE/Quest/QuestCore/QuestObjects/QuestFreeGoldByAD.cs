/// <summary>
/// Counts ads watched for free gold, starting from 0 with a target set by the config's num_ad.
/// Every WatchAdsGetFreeGold action adds one and saves, and the quest completes once a successful
/// save shows the target reached.
/// </summary>
public class QuestFreeGoldByAD : QuestObject
{
    ConfigQuestFreeGoldByADRecord configQuestFreeGoldByAD;

    public override void SetupQuestObject(System.Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestFreeGoldByAD = ConfigManager.configQuestFreeGoldByAD.GetRecord(questData.questDetailID);

        // Turns the not-started marker -1 into 0.
        if (questData.progress < 0)
        {
            questData.progress = 0;
        }
        questData.questCondition = configQuestFreeGoldByAD.num_ad;
        questData.questDescription = configQuestFreeGoldByAD.description;
        questData.questName = configQuestFreeGoldByAD.quest_name;

        // For example, with num_ad 3, a saved progress of 3 starts the quest in the Done state,
        // and 2 starts it in progress.
        if (questData.progress >= configQuestFreeGoldByAD.num_ad)
        {
            questData.questState = QuestState.Done;
        }
        else
        {
            questData.questState = QuestState.InProgress;
        }
        if (callbackAfterCreateQuest != null)
        {
            callbackAfterCreateQuest(questData);

        }
    }

    /// <summary>
    /// The action carries no payload, so its type alone counts as one view.
    /// </summary>
    protected override void QuestCollectDataHandle(QuestActionData data)
    {
        if(data.questActionType == QuestActionType.WatchAdsGetFreeGold)
        {
            UpdateProgress(1);
        }
    }

    protected override void TriggerQuest(QuestTriggerType triggerType)
    {

    }

    /// <summary>
    /// For example, progress 2 plus 1 becomes 3, and with num_ad 3 DoneQuest runs once the save
    /// callback reports success.
    /// </summary>
    void UpdateProgress(int number)
    {
        questData.progress += number;

        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (isOk) =>
        {
            if (isOk)
            {
                if (questData.progress >= configQuestFreeGoldByAD.num_ad)
                {
                    DoneQuest();
                }
            }
        });
    }
}
