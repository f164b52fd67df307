/*
 * Builds the achievement quest list once boot data is ready and the player's level is above zero.
 * Each achievement group from config becomes one quest object, using the player's saved tier for
 * that group or, if none is saved, the group's first record. QuestReward raises the shared reward
 * event and drops the rewarded quest. It then finds the same group's record at the saved tier
 * index, spawns that next tier (unless the group is used up) and saves the new quest state behind
 * a loading image. Quest objects come from Resources prefabs named after the quest type and are
 * parented under this component.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class AchievementController : SingletonMono<AchievementController> {

    /// <summary>
    /// Read from DataAPIManager in Start, replaced by an empty instance in Initialize when null,
    /// and read again in QuestReward so lookups use what the data manager currently holds.
    /// </summary>
    PlayerAchievementData playerAchievementData;

    /// <summary>
    /// Holds every QuestData that got a prefab here; QuestReward removes the rewarded entry.
    /// </summary>
    public List<QuestData> listQuestData = new List<QuestData>();


    /// <summary>
    /// Both waits must pass before Initialize runs, because it reads config tables and player
    /// achievement data.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitUntil(() => SingletonMono<BootLoaderManager>.instance.isInitDataCompleted);

        yield return new WaitUntil(() => SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel > 0);

        playerAchievementData = SingletonMono<DataAPIManager>.instance.GetPlayerAchievementData();

        Initialize();
    }

    /// <summary>
    /// Needs every group to have at least one config record, since both branches read
    /// groupConfigAchievement[0].
    /// </summary>
    void Initialize()
    {
        List<int> achievementGroupID = ConfigManager.configAchievement.GetListAchievementGroupID();

        foreach(int id in achievementGroupID)
        {
            QuestData questData = new QuestData();
            List<ConfigAchievementRecord> groupConfigAchievement = ConfigManager.configAchievement.GetListQuestGroup(id);
            // Only the first loop pass can find it null; from then on the empty instance makes
            // every group take the not-started branch.
            if(playerAchievementData == null)
            {
                playerAchievementData = new PlayerAchievementData
                {
                    listAchievementData = new List<AchievementData>()
                };
            }

            // A group counts as started when a saved record shares the group-detail id of the
            // group's first config record; the saved record's own id then chooses the config tier
            // shown.
            if(playerAchievementData.listAchievementData.Exists(x => x.achievementGroupDetailID == groupConfigAchievement[0].achievementGroupDetail))
            {
                AchievementData achievementData = playerAchievementData.listAchievementData.Find(x => x.achievementGroupDetailID == groupConfigAchievement[0].achievementGroupDetail);
                ConfigAchievementRecord configAchievement = ConfigManager.configAchievement.GetRecord(achievementData.id);

                questData.questType = configAchievement.questType;
                questData.questDetailID = configAchievement.questDetailID;
                questData.progress = achievementData.progress;
                questData.listQuestReward = configAchievement.GetListRewardData();
                questData.questDifficultLevel = configAchievement.difficultStars;

                // The achievement is marked finished only when the saved index passes the record's
                // star count; for example, index 4 against 3 stars is done, while index 3 is not.
                if(achievementData.currentIndexDifficult > configAchievement.difficultStars)
                {
                    questData.isDoneAchievement = true;
                }
            }
            else
            {
                questData.questType = groupConfigAchievement[0].questType;
                questData.questDetailID = groupConfigAchievement[0].questDetailID;
                // Negative progress means not yet started; quest objects replace it with their own
                // starting value during setup.
                questData.progress = -1;
                questData.listQuestReward = groupConfigAchievement[0].GetListRewardData();
                questData.questDifficultLevel = groupConfigAchievement[0].difficultStars;
            }
            CreateQuestObject(questData);
        }
    }

    /// <summary>
    /// Loads the prefab at "QuestPrefabs/" plus the quest type's name. The prefab must carry a
    /// QuestObject component. SetupQuestObject hooks it to the quest events and then passes the
    /// data to the optional callback.
    /// </summary>
    void CreateQuestObject(QuestData questData, System.Action<QuestData> callbackAfterCreateQuest = null)
    {
        GameObject go = Instantiate(Resources.Load("QuestPrefabs/" + questData.questType, typeof(GameObject)), transform) as GameObject;
        QuestObject questObj = go.GetComponent<QuestObject>();
        questObj.SetData(questData);
        questObj.SetupQuestObject(callbackAfterCreateQuest);

        listQuestData.Add(questData);
    }


    public void QuestReward(QuestData _questData, System.Action<QuestData> callbackAfterReward)
    {
        // Raises QuestController.rewardQuestEvent for every subscribed quest object before this
        // list and the saved data are touched.
        SingletonMono<QuestController>.instance.QuestReward(_questData);
        listQuestData.Remove(_questData);

        playerAchievementData = SingletonMono<DataAPIManager>.instance.GetPlayerAchievementData();
        // The finished record is matched by detail id, type and star count against
        // questDifficultLevel; if no record matches, configAchievement is null and the next line
        // throws.
        ConfigAchievementRecord configAchievement = ConfigManager.configAchievement.records.Find(x => x.questDetailID == _questData.questDetailID && x.questType == _questData.questType && x.difficultStars == _questData.questDifficultLevel);
        AchievementData achievementData = playerAchievementData.listAchievementData.Find(x => x.id == configAchievement.id && x.achievementGroupDetailID == configAchievement.achievementGroupDetail);

        List<ConfigAchievementRecord> groupConfigAchievement = ConfigManager.configAchievement.GetListQuestGroup(achievementData.achievementGroupDetailID);

        QuestData newQuestData = new QuestData();
        // Once the saved index reaches the group size, no tier is left. Only the state is saved,
        // built from the last record with the carried progress; for example, 3 records and index 3
        // use record 2, level 4, and spawn no object.
        if (achievementData.currentIndexDifficult >= groupConfigAchievement.Count)
        {
            newQuestData = new QuestData
            {
                questDetailID = groupConfigAchievement[groupConfigAchievement.Count - 1].questDetailID,
                listQuestReward = groupConfigAchievement[groupConfigAchievement.Count - 1].GetListRewardData(),
                questState = QuestState.InProgress,
                questType = groupConfigAchievement[groupConfigAchievement.Count - 1].questType,
                questDifficultLevel = achievementData.currentIndexDifficult + 1,
                progress = achievementData.progress
            };
        }
        else
        {
            // Otherwise the record at the saved index becomes the next tier, shown as level
            // index+1; for example, index 1 picks the second record at level 2 with fresh
            // progress.
            newQuestData = new QuestData
            {
                questDetailID = groupConfigAchievement[achievementData.currentIndexDifficult].questDetailID,
                listQuestReward = groupConfigAchievement[achievementData.currentIndexDifficult].GetListRewardData(),
                questState = QuestState.InProgress,
                questType = groupConfigAchievement[achievementData.currentIndexDifficult].questType,
                questDifficultLevel = achievementData.currentIndexDifficult + 1,
                progress = -1
            };
            // The reward callback reaches SetupQuestObject, so it receives the new tier's data
            // only after that object is set up.
            CreateQuestObject(newQuestData, callbackAfterReward);
        }

        // The loading image stays until the save callback runs, and it is hidden whether or not
        // the save succeeded.
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);

        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(newQuestData, (isOk) =>
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
        });
    }
}
