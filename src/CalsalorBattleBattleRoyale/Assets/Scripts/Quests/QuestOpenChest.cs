/*
 * Runs a chest-opening quest against the config's num_open_chest target. Setup subscribes to the
 * quest controller, copies the target, name and description into the quest data, and picks Done or
 * InProgress from saved progress. An OpenChest action counts when the config has no chest type, or
 * when the opened chest's type matches it. Each counted action is saved before completion is
 * checked.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestOpenChest : QuestObject
{
    /// <summary>
    /// Config row giving the target and an optional chest type filter.
    /// </summary>
    ConfigQuestOpenChestRecord configQuestOpenChest;

    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestOpenChest = ConfigManager.configQuestOpenChest.GetRecord(questData.questDetailID);

        // Clamps negative saved progress to zero.
        if (questData.progress < 0)
        {
            questData.progress = 0;
        }
        questData.questCondition = configQuestOpenChest.num_open_chest;
        questData.questDescription = configQuestOpenChest.description;
        questData.questName = configQuestOpenChest.quest_name;

        // Example: num_open_chest 3 with saved progress 3 starts Done; with progress 0 it starts
        // InProgress.
        if (questData.progress >= configQuestOpenChest.num_open_chest)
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
        if (data.questActionType == QuestActionType.OpenChest)
        {
            // A chest_type of None accepts every chest; otherwise only the matching type counts.
            if (configQuestOpenChest.chest_type != ConstantData.ChestType.None)
            {
                // Cast only on the filtered path; OpenChest actions must carry
                // QuestActionOpenChestData or this throws.
                QuestActionOpenChestData questActionOpenChestData = (QuestActionOpenChestData)data;
                if (questActionOpenChestData.chestType == configQuestOpenChest.chest_type)
                {
                    UpdateProgress(1);
                }
            }
            else
            {
                UpdateProgress(1);
            }
        }
    }

    protected override void TriggerQuest(QuestTriggerType triggerType)
    {
        
    }

    void UpdateProgress(int number)
    {
        // Adds the given amount. Example: target 3 and progress 2, plus 1, is 3; after a
        // successful save DoneQuest runs.
        questData.progress += number;
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            if (isOk)
            {
                if (questData.progress >= configQuestOpenChest.num_open_chest)
                {
                    DoneQuest();
                }
            }
        });
    }
}
