/*
 * Keeps one main quest in each slot, numbered from 1 to the configured slot count. Init shows the
 * saved record for each slot or, if none is saved, the slot's first config record.
 * CreateNewQuestData moves a slot to its next config record, then wraps into the slot's loop
 * records and cycles within them. The result is written back into the shared player data, which
 * every quest object creation saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MainQuestController : SingletonMono<MainQuestController> {

    PlayerMainQuestData playerMainQuestData;

    public List<QuestData> listQuestData = new List<QuestData>();

    IEnumerator Start()
    {
        yield return new WaitUntil(() => SingletonMono<BootLoaderManager>.instance.isInitDataCompleted);

        yield return new WaitUntil(() => SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel > 0);

        playerMainQuestData = SingletonMono<DataAPIManager>.instance.GetPlayerMainQuestData();

        Init();
    }

    void Init()
    {
        // Slots are numbered from 1, and each slot needs at least one config record, since
        // listConfig[0] is read in both branches.
        for(int i = 1; i <= ConfigManager.configDefault.numberMainQuest; i++)
        {
            QuestData questData = new QuestData();
            List<ConfigMainQuestRecord> listConfig = ConfigManager.configMainQuest.GetListConfigBySlot(i);

            if (playerMainQuestData.listMainQuestData.Exists(x => x.slotId == listConfig[0].slot))
            {
                MainQuestData mainQuestData = playerMainQuestData.listMainQuestData.Find(x => x.slotId == listConfig[0].slot);
                ConfigMainQuestRecord config = ConfigManager.configMainQuest.GetRecord(mainQuestData.id);

                questData.questType = config.quest_type;
                questData.questDetailID = config.quest_detail_id;
                questData.progress = mainQuestData.progress;
                questData.finishPriceData = config.GetFinishPriceData();
                questData.listQuestReward = config.GetListRewardData();
                questData.slotID = config.slot;
            }
            else
            {
                questData.questType = listConfig[0].quest_type;
                questData.questDetailID = listConfig[0].quest_detail_id;
                // Negative progress lets the quest object choose its own starting value.
                questData.progress = -1;
                questData.finishPriceData = listConfig[0].GetFinishPriceData();
                questData.listQuestReward = listConfig[0].GetListRewardData();
                questData.slotID = listConfig[0].slot;
            }
            CreateQuestObject(questData);
        }
    }

    void CreateQuestObject(QuestData questData, System.Action<QuestData> callbackAfterCreateQuest = null)
    {
        GameObject go = Instantiate(Resources.Load("QuestPrefabs/" + questData.questType, typeof(GameObject)), transform) as GameObject;
        QuestObject questObj = go.GetComponent<QuestObject>();
        questObj.SetData(questData);
        questObj.SetupQuestObject(callbackAfterCreateQuest);
        listQuestData.Add(questData);

        // Saves the whole main quest data, including any id, progress or loop flag changed by
        // CreateNewQuestData.
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        SingletonMono<DataAPIManager>.instance.UpdatePlayerMainQuestData(playerMainQuestData, (isOk) =>
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
        });
    }

    /// <summary>
    /// Only raises the reward event and drops the entry; the slot's next quest comes from
    /// CreateNewQuestData.
    /// </summary>
    public void QuestReward(QuestData _questData)
    {
        SingletonMono<QuestController>.instance.QuestReward(_questData);
        listQuestData.Remove(_questData);
    }

    /// <summary>
    /// index is zero-based and its slot is index+1; the slot must already have a saved record, or
    /// mainQuestData is null and the lookups below fail.
    /// </summary>
    public void CreateNewQuestData(int index, System.Action<QuestData> callbackAfterCreateQuest)
    {
        playerMainQuestData = SingletonMono<DataAPIManager>.instance.GetPlayerMainQuestData();
        MainQuestData mainQuestData = playerMainQuestData.listMainQuestData.Find(x => x.slotId == index + 1);

        ConfigMainQuestRecord configMainQuestRecord = ConfigManager.configMainQuest.GetRecord(mainQuestData.id);
        List<ConfigMainQuestRecord> listConfig = ConfigManager.configMainQuest.GetListConfigBySlot(configMainQuestRecord.slot);
        // The loop range is taken by id from the first and last entries of this list, located
        // within listConfig.
        List<ConfigMainQuestRecord> listConfigLoop = ConfigManager.configMainQuest.GetListLoopConfigBySlot(configMainQuestRecord.slot, true);

        int indexConfig = listConfig.IndexOf(configMainQuestRecord);

        indexConfig++;
        if(!mainQuestData.isLoop)
        {
            // The first time the position runs past the end, the slot switches to loop mode and
            // jumps to the first loop record; for example, with 5 records and loop records at
            // positions 2 to 4, position 4 moves to 5, which is at least 5, so it jumps to 2.
            if (indexConfig >= listConfig.Count)
            {
                mainQuestData.isLoop = true;
                indexConfig = listConfig.FindIndex(x => x.id == listConfigLoop[0].id);
            }
        }
        else
        {
            // In loop mode, going past the last loop record wraps back to the first one; with loop
            // records at positions 2 to 4, position 4 moves to 5, which is greater than 4, so it
            // returns to 2.
            int indexEndLoop = listConfig.FindIndex(x => x.id == listConfigLoop[listConfigLoop.Count - 1].id);
            if(indexConfig > indexEndLoop)
            {
                indexConfig = listConfig.FindIndex(x => x.id == listConfigLoop[0].id);
            }
        }

        
        // Each Find returns the same saved record as mainQuestData, so the new id and progress
        // reset land in playerMainQuestData along with the isLoop flag set above.
        playerMainQuestData.listMainQuestData.Find(x => x.slotId == index + 1).id = listConfig[indexConfig].id;
        playerMainQuestData.listMainQuestData.Find(x => x.slotId == index + 1).progress = -1;

        QuestData questData = new QuestData
        {
            progress = -1,
            questDetailID = listConfig[indexConfig].quest_detail_id,
            listQuestReward = listConfig[indexConfig].GetListRewardData(),
            questState = QuestState.InProgress,
            questType = listConfig[indexConfig].quest_type,
            finishPriceData = listConfig[indexConfig].GetFinishPriceData(),
            slotID = listConfig[indexConfig].slot
        };

        // Creating the object also saves playerMainQuestData, which persists the slot's new
        // position.
        CreateQuestObject(questData, callbackAfterCreateQuest);
    }
}
