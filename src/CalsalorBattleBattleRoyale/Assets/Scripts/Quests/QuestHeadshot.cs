/*
 * Runs a headshot-count quest. Setup subscribes to the quest controller's three events and copies
 * the target, name and description from the config record for the quest's detail ID into the
 * shared quest data. It then sets Done or InProgress from the saved progress. Each headshot action
 * adds one to progress and saves it through the data API, and the base class marks the quest done
 * only once the save succeeds with progress at the target.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestHeadshot : QuestObject
{
    /// <summary>
    /// Config row loaded in setup; its num_headshot is the target checked both at setup and after
    /// every save.
    /// </summary>
    ConfigQuestHeadshotRecord configQuestHeadshot;
    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestHeadshot = ConfigManager.configQuestHeadshot.GetRecord(questData.questDetailID);

        // A negative saved progress is read as not started and clamped to zero before it is
        // compared with the target.
        if (questData.progress < 0)
        {
            questData.progress = 0;
        }
        questData.questCondition = configQuestHeadshot.num_headshot;
        questData.questDescription = configQuestHeadshot.description;
        questData.questName = configQuestHeadshot.quest_name;


        // Example: with num_headshot 5, a saved progress of 5 or more starts the quest as Done,
        // and 4 starts it InProgress.
        if (questData.progress >= configQuestHeadshot.num_headshot)
        {
            questData.questState = QuestState.Done;
        }
        else
        {
            questData.questState = QuestState.InProgress;
        }

        callbackAfterCreateQuest?.Invoke(questData);
    }

    protected override void QuestCollectDataHandle(QuestActionData data)
    {
        if (data.questActionType == QuestActionType.Headshot)
        {
            UpdateProgress();
        }
    }

    protected override void TriggerQuest(QuestTriggerType triggerType)
    {
        
    }

    void UpdateProgress()
    {
        // Progress is raised before the save, so a failed save keeps the higher value in memory
        // but does not finish the quest.
        questData.progress += 1;
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            if (isOk)
            {
                // Reads questData when the callback runs, so it sees any increments made while the
                // save was pending.
                if (questData.progress >= configQuestHeadshot.num_headshot)
                {
                    DoneQuest();
                }
            }
        });
    }
}
