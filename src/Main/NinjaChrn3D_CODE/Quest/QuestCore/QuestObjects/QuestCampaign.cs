/// <summary>
/// Tracks how many missions of one campaign map the player has finished. The start value is the
/// number of missions already saved for the campaign, and the target is the map's main missions
/// plus their vice missions. Each Campaign action for a mission not yet saved adds one and saves
/// the quest. The quest is completed once a successful save shows the target has been reached.
/// </summary>
public class QuestCampaign : QuestObject
{
    ConfigQuestCampaignRecord configQuestCampaignRecord;
    ConfigMapMissionRecord configMapMission;

    int process;

    /// <summary>
    /// Subscribes to all three QuestController events each time it runs; the config lookups that
    /// follow depend on questDetailID set by the controller.
    /// </summary>
    public override void SetupQuestObject(System.Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestCampaignRecord = ConfigManager.configQuestCampaign.GetRecord(questData.questDetailID);
        configMapMission = ConfigManager.configMapMission.GetRecord(configQuestCampaignRecord.campaign_id);
        
        // A campaign with no saved data counts as 0 finished missions.
        if(SingletonMono<DataAPIManager>.instance.GetDicCampaignData().ContainsKey(DataKeyUtilites.ToKey(configQuestCampaignRecord.campaign_id)))
        {
            process = SingletonMono<DataAPIManager>.instance.GetDicCampaignData()[DataKeyUtilites.ToKey(configQuestCampaignRecord.campaign_id)].dicMissionData.Count;
        }
        else
        {
            process = 0;
        }

        // Saved progress is kept; only a negative value is replaced by the finished-mission count.
        if (questData.progress < 0)
        {
            questData.progress = process;
        }

        System.Collections.Generic.List<int> listMissionVices = new System.Collections.Generic.List<int>();

        foreach(int i in configMapMission.GetListMissionID())
        {
            foreach(int j in configMapMission.GetListMissionVicesByID(i))
            {
                listMissionVices.Add(j);
            }
        }

        // For example, 3 main missions each with 2 vice missions give a target of 3 + 6 = 9.
        questData.questCondition = configMapMission.GetListMissionID().Count + listMissionVices.Count;
        questData.questDescription = configQuestCampaignRecord.description;
        questData.questName = configQuestCampaignRecord.quest_name;

        if (questData.progress >= questData.questCondition)
        {
            questData.questState = QuestState.Done;
        }
        else
        {
            questData.questState = QuestState.InProgress;
        }
        // Runs after the state is decided, so the callback sees the final name, target and state.
        if (callbackAfterCreateQuest != null)
        {
            callbackAfterCreateQuest(questData);
            
        }
    }

    protected override void QuestCollectDataHandle(QuestActionData data)
    {
        if(data.questActionType == QuestActionType.Campaign){
            QuestActionCampaignData questActionData = (QuestActionCampaignData) data;
            // Counts only missions not yet in the campaign's saved mission dictionary, so
            // replaying a finished mission adds nothing; the campaign entry must already be in the
            // dictionary for the lookup.
            if (
                    questActionData.idCampaign == configMapMission.id &&
                    !SingletonMono<DataAPIManager>.instance.GetDicCampaignData()[
                                            DataKeyUtilites.ToKey(configQuestCampaignRecord.campaign_id)].dicMissionData.ContainsKey(DataKeyUtilites.ToKey(questActionData.idMission)))
            {
                UpdateProgress();
            }
        }
    }

    /// <summary>
    /// Does no work for any trigger type.
    /// </summary>
    protected override void TriggerQuest(QuestTriggerType triggerType)
    {
        if (triggerType != QuestTriggerType.InGameTrigger)
        {
            return;
        }

    }

    /// <summary>
    /// Progress goes up before the save, and DoneQuest runs only when the save succeeds and the
    /// target is met; a failed save keeps the higher local count.
    /// </summary>
    void UpdateProgress()
    {
        questData.progress++;

        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (isOk) =>
        {
            if (isOk)
            {
                if (questData.progress >= questData.questCondition)
                {
                    DoneQuest();
                }
            }
        });
    }
}
