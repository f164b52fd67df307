/*
 * Counts PvP games played with a friend. Setup subscribes to the quest controller and loads the
 * config record, but sets no target, name or state on questData. Each PlayPvPWithFriend action
 * raises a separate serialized process counter, and DoneQuest is called directly, without a prior
 * save, once num_play_friend is reached.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
public class QuestPlayPvPWithFriend : QuestObject
{

    /// <summary>
    /// Config row whose num_play_friend is the target.
    /// </summary>
    ConfigQuestPlayPvPWithFriendRecord configQuestPlayPvPWithFriend;
    /// <summary>
    /// Serialized record holding the process counter. It is not assigned in this class and is
    /// separate from questData.progress.
    /// </summary>
    [SerializeField]
    QuestPlayPvPWithFriendData currentQuestData;

    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestPlayPvPWithFriend = ConfigManager.configQuestPlayPvPWithFriend.GetRecord(questData.questDetailID);

        callbackAfterCreateQuest?.Invoke(questData);
    }

    protected override void QuestCollectDataHandle(QuestActionData data)
    {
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
        // This counter is not saved; only the Done state on questData is saved by DoneQuest.
        currentQuestData.process += 1;
        if (currentQuestData.process >= configQuestPlayPvPWithFriend.num_play_friend)
        {
            DoneQuest();
        }
    }
}
