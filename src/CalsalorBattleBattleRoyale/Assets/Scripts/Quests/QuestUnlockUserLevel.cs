/*
 * Runs a quest to reach a user level. Progress stands for the player's level, and the config's
 * user_level is the target. When there is no saved progress, setup seeds it from the player's
 * current level, so levels already gained count. Each UserLevel action adds one and saves, and the
 * base class finishes the quest after a successful save at the target.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestUnlockUserLevel : QuestObject
{
    /// <summary>
    /// Config row; user_level is the level to reach.
    /// </summary>
    ConfigQuestUnlockUserLevelRecord configQuestUnlockUserLevel;



    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestUnlockUserLevel = ConfigManager.configQuestUnlockUserLevel.GetRecord(questData.questDetailID);

        // Negative progress means no value was saved yet, so it starts at the current user level
        // rather than zero. Example: user_level 10 and current level 7 give progress 7,
        // InProgress.
        if (questData.progress < 0)
        {
            questData.progress = SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel;
        }

        questData.questCondition = configQuestUnlockUserLevel.user_level;
        questData.questDescription = configQuestUnlockUserLevel.description;
        questData.questName = configQuestUnlockUserLevel.quest_name;


        // A player already at or above the target level starts the quest as Done.
        if (questData.progress >= configQuestUnlockUserLevel.user_level)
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
        if (data.questActionType == QuestActionType.UserLevel)
        {
            UpdateProgress();
        }
    }

    protected override void TriggerQuest(QuestTriggerType triggerType)
    {
        if (triggerType != QuestTriggerType.InGameTrigger)
        {
            return;
        }
    }

    void UpdateProgress()
    {
        // Adds one per UserLevel action, which matches the level only if one action is sent for
        // each level gained.
        questData.progress += 1;
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            if (isOk)
            {
                if (questData.progress >= configQuestUnlockUserLevel.user_level)
                {
                    DoneQuest();
                }
            }
        });
    }
}
