/*
 * Counts PvP matches played with a friend toward a target from config. SetupQuestObject has to run
 * before any action arrives: it hooks QuestController's data, trigger and reward events, fetches
 * the record for questDetailID, and copies its target, name and description into questData along
 * with a starting state. Each PlayPvPWithFriend action then adds one to progress, sends questData
 * to DataAPIManager, and completes the quest when the save succeeds and the count reaches
 * num_play_friend.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
public class QuestPlayPvPWithFriend : QuestObject
{

    ConfigQuestPlayPvPWithFriendRecord configQuestPlayPvPWithFriend;
    [SerializeField]
    QuestPlayPvPWithFriendData currentQuestData;

    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestPlayPvPWithFriend = ConfigManager.configQuestPlayPvPWithFriend.GetRecord(questData.questDetailID);

        // Negative saved progress is reset to 0 before it is compared with the target.
        if (questData.progress < 0)
        {
            questData.progress = 0;
        }
        questData.questCondition = configQuestPlayPvPWithFriend.num_play_friend;
        questData.questDescription = configQuestPlayPvPWithFriend.description;
        questData.questName = configQuestPlayPvPWithFriend.quest_name;

        // For num_play_friend 5, progress 5 or above starts Done; 4 starts InProgress.
        if (questData.progress >= configQuestPlayPvPWithFriend.num_play_friend)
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
        // Every other action type is ignored, so only friend PvP matches move this quest.
        if (data.questActionType == QuestActionType.PlayPvPWithFriend)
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
        questData.progress += 1;
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            if (isOk)
            {
                // Completion is checked only when isOk is true, against the count already raised
                // above.
                if (questData.progress >= configQuestPlayPvPWithFriend.num_play_friend)
                {
                    DoneQuest();
                }
            }
        });
    }
}
