/*
 * Counts pickups of one configured item, starting from 0 with a target of the config's num_item.
 * Each GetItem action whose item id matches adds one and saves, and DoneQuest runs after a
 * successful save reaches the target.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class QuestGetItem : QuestObject
{
    ConfigQuestGetItemRecord configQuestGetItem;

    public override void SetupQuestObject(System.Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestGetItem = ConfigManager.configQuestGetItem.GetRecord(questData.questDetailID);

        // Turns the not-started marker -1 into 0.
        if (questData.progress < 0)
        {
            questData.progress = 0;
        }
        questData.questCondition = configQuestGetItem.num_item;
        questData.questDescription = configQuestGetItem.description;
        questData.questName = configQuestGetItem.quest_name;

        if (questData.progress >= configQuestGetItem.num_item)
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

    protected override void QuestCollectDataHandle(QuestActionData data)
    {
        // The item record is looked up on every action, before the type is checked, so the
        // configured item_id must exist in the item table.
        ConfigItemBattleRecord item = ConfigManager.configItemBattle.GetRecord(configQuestGetItem.item_id);
        if (data.questActionType == QuestActionType.GetItem)
        {
            QuestActionGetItemData questActionData = (QuestActionGetItemData)data;
            // Compares the table record's id with the picked-up item id.
            if (item.id == questActionData.idItem)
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

    void UpdateProgress()
    {
        // Progress is raised before the save, and DoneQuest needs a successful save and a count at
        // or above num_item.
        questData.progress++;

        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (isOk) =>
        {
            if (isOk)
            {
                if (questData.progress >= configQuestGetItem.num_item)
                {
                    DoneQuest();
                }
            }
        });
    }

    
}
