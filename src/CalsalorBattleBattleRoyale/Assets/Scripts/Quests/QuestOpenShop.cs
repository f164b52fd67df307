/*
 * Runs a shop-visit quest that counts each OpenShop action toward num_open_shop. Setup subscribes
 * only to the collect and reward events, fills the target, name and description from config, and
 * picks the starting state from saved progress. Each visit adds one and saves, and completion is
 * checked in the save callback.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestOpenShop : QuestObject
{
    ConfigQuestOpenShopRecord configQuestOpenShop;

    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        // There is no trigger subscription here. RewardQuest still removes TriggerQuest, and
        // removing a handler that was never added leaves a C# event unchanged.
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestOpenShop = ConfigManager.configQuestOpenShop.GetRecord(questData.questDetailID);

        // Negative saved progress is treated as zero.
        if (questData.progress < 0)
        {
            questData.progress = 0;
        }
        questData.questCondition = configQuestOpenShop.num_open_shop;
        questData.questDescription = configQuestOpenShop.description;
        questData.questName = configQuestOpenShop.quest_name;


        // Example: num_open_shop 1 with saved progress 0 starts InProgress, and the first shop
        // visit finishes it.
        if (questData.progress >= configQuestOpenShop.num_open_shop)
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
        if (data.questActionType == QuestActionType.OpenShop)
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
        // Incremented before the save; DoneQuest waits for a successful save callback.
        questData.progress += 1;
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            if (isOk)
            {
                if (questData.progress >= configQuestOpenShop.num_open_shop)
                {
                    DoneQuest();
                }
            }
        });
    }
}
