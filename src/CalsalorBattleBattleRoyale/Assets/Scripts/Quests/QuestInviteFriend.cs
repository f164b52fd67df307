/*
 * Runs an invite-friend quest that counts InviteFriend actions toward the config's num_invite.
 * Setup subscribes to the quest controller, fills the quest data's target, name and description
 * from the config record for the detail ID, and sets the starting state from saved progress. Each
 * invite adds one and saves through the data API. The base class finishes the quest only after a
 * successful save shows the target reached.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestInviteFriend : QuestObject
{
    /// <summary>
    /// Config row for this quest's detail ID; num_invite is the target.
    /// </summary>
    ConfigQuestInviteFriendRecord configQuestInviteFriend;

    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestInviteFriend = ConfigManager.configQuestInviteFriend.GetRecord(questData.questDetailID);

        // Clamps negative saved progress to zero so it counts from a clean start.
        if (questData.progress < 0)
        {
            questData.progress = 0;
        }
        questData.questCondition = configQuestInviteFriend.num_invite;
        questData.questDescription = configQuestInviteFriend.description;
        questData.questName = configQuestInviteFriend.quest_name;


        // Example: num_invite 3 with saved progress 1 starts InProgress; two more invites reach 3
        // and finish it.
        if (questData.progress >= configQuestInviteFriend.num_invite)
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
        if (data.questActionType == QuestActionType.InviteFriend)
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
        // Incremented before the save request; completion waits for the save callback to report
        // success.
        questData.progress += 1;
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            if (isOk)
            {
                if (questData.progress >= configQuestInviteFriend.num_invite)
                {
                    DoneQuest();
                }
            }
        });
    }
}
