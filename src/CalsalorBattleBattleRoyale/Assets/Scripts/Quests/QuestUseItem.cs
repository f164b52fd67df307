/*
 * Runs an item-use quest in two modes chosen by the config's one_time flag. In the repeated mode,
 * each use of the configured item adds one. In the one-time mode, item uses of any ID are gathered
 * in a list, and progress rises by one once the list reaches questCondition. A latch then stops
 * further credit until the list and latch are reset by setup or by loading the Buffer or BootScene
 * scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestUseItem : QuestObject
{
    /// <summary>
    /// Config row giving the item, the target num_item and the one_time mode.
    /// </summary>
    ConfigQuestUseItemRecord configQuestUseItem;
    /// <summary>
    /// Item IDs used since the last reset; filled only in one-time mode.
    /// </summary>
    List<int> listItemUseInBattle = new List<int>();
    /// <summary>
    /// Latch set after one-time mode credits progress, so later uses add nothing until a reset.
    /// </summary>
    bool isCollect;

    void Start()
    {
        // Subscribes to scene loads so the per-battle list and latch can be reset.
        SceneManager.sceneLoaded += OnScenceLoaded;
    }

    private void OnScenceLoaded(Scene s, LoadSceneMode mode)
    {
        // Only these two scene names reset the tracking; loading any other scene keeps the list
        // and latch.
        if (s.name == "Buffer" || s.name == "BootScene")
        {
            listItemUseInBattle.Clear();
            isCollect = false;
        }
    }

    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        // Setup clears the per-battle state as well, so a newly set-up quest starts counting from
        // zero uses.
        listItemUseInBattle.Clear();
        isCollect = false;
        configQuestUseItem = ConfigManager.configQuestUseItem.GetRecord(questData.questDetailID);

        if (questData.progress < 0)
        {
            questData.progress = 0;
        }
        questData.questCondition = configQuestUseItem.num_item;
        questData.questDescription = configQuestUseItem.description;
        questData.questName = configQuestUseItem.quest_name;


        if (questData.progress >= configQuestUseItem.num_item)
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
        // The item config is fetched on every action, including non-UseItem ones; only its id is
        // compared, and only in repeated mode.
        ConfigItemBattleRecord _itemID = ConfigManager.configItemBattle.GetRecord(configQuestUseItem.item_id);
        if (data.questActionType == QuestActionType.UseItem)
        {
            // UseItem actions must carry QuestActionUseItemData or the cast throws.
            QuestActionUseItemData questActionUseItemData = (QuestActionUseItemData)data;
            if (configQuestUseItem.one_time == false)
            {
                // Repeated mode counts only uses of the configured item.
                if (_itemID.id == questActionUseItemData.idItem)
                {
                    UpdateProgress();
                }
            }
            else
            {
                // One-time mode records every item ID without filtering. Example: with
                // questCondition 3, the third use adds one to progress, sets the latch and empties
                // the list.
                listItemUseInBattle.Add(questActionUseItemData.idItem);

                if (listItemUseInBattle.Count >= questData.questCondition && isCollect == false)
                {                   
                    UpdateProgress();
                    isCollect = true;
                    listItemUseInBattle.Clear();
                }
            }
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
        // Adds one and saves; completion is checked in the callback.
        questData.progress += 1;
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            if (isOk)
            {
                // Compares with questCondition, which setup copied from num_item.
                if (questData.progress >= questData.questCondition)
                {
                    DoneQuest();
                }
            }
        });
    }
}
