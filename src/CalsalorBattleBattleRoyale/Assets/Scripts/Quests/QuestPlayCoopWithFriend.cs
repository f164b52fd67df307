/*
 * Counts co-op games played with a friend. Setup only subscribes to the quest controller and loads
 * the config record, then passes questData to the callback unchanged, with no target, name or
 * state set. Each PlayCoopWithFriend action raises a separate process counter and calls DoneQuest
 * directly once num_play_friend is reached, without saving the count first.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestPlayCoopWithFriend : QuestObject
{

    /// <summary>
    /// Config row whose num_play_friend is the target.
    /// </summary>
    ConfigQuestPlayCoopWithFriendRecord configQuestPlayCoopWithFriend;
    /// <summary>
    /// Serialized record holding the process counter. It is not assigned anywhere in this class and
    /// is kept apart from questData.progress.
    /// </summary>
    [SerializeField]
    QuestPlayCoopWithFriendData currentQuestData;

    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestPlayCoopWithFriend = ConfigManager.configQuestPlayCoopWithFriend.GetRecord(questData.questDetailID);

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
        // The count stays in currentQuestData.process and is never saved; DoneQuest saves only
        // questData with its Done state.
        currentQuestData.process += 1;
        if (currentQuestData.process >= configQuestPlayCoopWithFriend.num_play_friend)
        {
            DoneQuest();
        }
    }
}
