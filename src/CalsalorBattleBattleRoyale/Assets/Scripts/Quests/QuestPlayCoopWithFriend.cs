/*
 * Counts co-op matches played with a friend toward a target from config. SetupQuestObject must run
 * first: it subscribes to QuestController's events, loads the record by questDetailID and fills
 * questData's name, description, target and starting state. Each PlayCoopWithFriend action adds
 * one to progress, saves questData through DataAPIManager, and calls DoneQuest once the save
 * succeeds and the target is reached.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestPlayCoopWithFriend : QuestObject
{

    ConfigQuestPlayCoopWithFriendRecord configQuestPlayCoopWithFriend;
    [SerializeField]
    QuestPlayCoopWithFriendData currentQuestData;

    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestPlayCoopWithFriend = ConfigManager.configQuestPlayCoopWithFriend.GetRecord(questData.questDetailID);

        // A negative stored progress is raised to 0 so counting starts from zero.
        if (questData.progress < 0)
        {
            questData.progress = 0;
        }
        questData.questCondition = configQuestPlayCoopWithFriend.num_play_friend;
        questData.questDescription = configQuestPlayCoopWithFriend.description;
        questData.questName = configQuestPlayCoopWithFriend.quest_name;

        // With num_play_friend 3, a stored progress of 3 or more starts the quest Done; 2 leaves
        // it InProgress.
        if (questData.progress >= configQuestPlayCoopWithFriend.num_play_friend)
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
        if (data.questActionType == QuestActionType.PlayCoopWithFriend)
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
        // Progress rises before the save, but DoneQuest runs only after a successful save that
        // brings the count to the target, e.g. 2 becomes 3 with target 3.
        questData.progress += 1;
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            if (isOk)
            {
                if (questData.progress >= configQuestPlayCoopWithFriend.num_play_friend)
                {
                    DoneQuest();
                }
            }
        });
    }
}
