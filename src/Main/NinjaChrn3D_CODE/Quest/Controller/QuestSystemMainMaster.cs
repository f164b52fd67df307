/// <summary>
/// Acts as a broadcast hub for the quest system: LogQuest passes gameplay actions,
/// TriggerCalculateQuest passes trigger types and QuestReward passes rewarded quests to whoever
/// subscribed to the matching event. Quest objects subscribe in SetupQuestObject, and each method
/// does nothing when its event has no subscribers.
/// </summary>
public class QuestController : SingletonMono<QuestController>
{
    public event QuestCollectDataHandle onQuestCollectDataHandle;
    public event QuestTriggerHandle triggerQuestEvent;
    public event QuestRewardedHandle rewardQuestEvent;

    public void LogQuest(QuestActionData data)
    {
        if(onQuestCollectDataHandle != null)
        {
            onQuestCollectDataHandle(data);
        }
    }

    public void TriggerCalculateQuest(QuestTriggerType triggerType)
    {
        if(triggerQuestEvent != null)
        {
            triggerQuestEvent(triggerType);
        }
    }

    public void QuestReward(QuestData _questData)
    {
        if(rewardQuestEvent != null)
        {
            rewardQuestEvent(_questData);
        }
    }
}
