/*
 * Base class for every quest type. The caller sets the quest data with SetData before
 * SetupQuestObject, because setup reads questData to find the config record. Subclasses subscribe
 * their handlers to the quest controller in setup. DoneQuest saves the Done state. RewardQuest
 * reacts only to its own quest data: it unsubscribes, saves the Rewarded state and destroys the
 * GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class QuestObject : MonoBehaviour
{
    /// <summary>
    /// Quest record shared with the controller and the data API; subclasses change its progress and
    /// state and send it to be saved.
    /// </summary>
    [SerializeField] protected QuestData questData;
    public abstract void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null);

    protected abstract void QuestCollectDataHandle(QuestActionData data);
    protected abstract void TriggerQuest(QuestTriggerType triggerType);

    public void SetData(QuestData questData)
    {
        this.questData = questData;
    }

    //******** Quest ********
    protected virtual void DoneQuest()
    {
        // The state is set before the save, and the loading image stays up until the save callback
        // runs, whether or not it succeeds.
        questData.questState = QuestState.Done;
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
        });
    }

    protected void RewardQuest(QuestData _questData)
    {
        // A reference comparison. The controller sends reward events to every subscribed quest, so
        // only the quest holding this exact QuestData instance goes on.
        if (this.questData != _questData)
        {
            return;
        }

        // The handlers are removed before the object is destroyed, so the controller does not keep
        // calling into a destroyed quest.
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle -= QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent -= TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent -= RewardQuest;

        questData.questState = QuestState.Rewarded;
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
        });
        // The object is destroyed right after the save request is issued, without waiting for its
        // callback; that callback uses only SystemUIControl.
        DestroyQuest();
    }

    public void DestroyQuest()
    {
        // Destroys the whole GameObject that carries this quest.
        Destroy(this.gameObject);
    }
}
