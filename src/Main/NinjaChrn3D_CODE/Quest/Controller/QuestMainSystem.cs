/*
 * Serializable player save data for the three quest systems: main quest slots, a daily quest list
 * with its creation day, and achievement progress for each group.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bundles all three kinds of quest save data in one serializable object.
/// </summary>
[System.Serializable]
public class PlayerQuestObjectData
{
    public PlayerMainQuestData playerMainQuestData;

    public PlayerDailyQuestData playerDailyQuestData;

    public PlayerAchievementData playerAchievementData;
}

#region Main Quest

[System.Serializable]
public class PlayerMainQuestData
{
    public int currentMainQuestRewardID;

    public int currentNumberQuestDone;

    /// <summary>
    /// Holds one entry per slot; the controllers find entries by slotId.
    /// </summary>
    public List<MainQuestData> listMainQuestData = new List<MainQuestData>();
}

[System.Serializable]
public class MainQuestData
{
    /// <summary>
    /// The id of a main quest config record, replaced when CreateNewQuestData advances the slot.
    /// </summary>
    public int id;
    public int progress;
    public int slotId;
    /// <summary>
    /// Set once the slot runs past its config list; after that, advancing wraps within the loop
    /// records.
    /// </summary>
    public bool isLoop = false;
}

#endregion

#region Daily Quest
[System.Serializable]
public class PlayerDailyQuestData
{
    public int currentDailyQuestRewardID;

    public int currentNumberDailyQuestDone;

    /// <summary>
    /// Written with DateTime.ToString and parsed again to decide whether the day has ended.
    /// </summary>
    public string currentDateCreateQuest;
	
	public bool isClaimSumQuest = false;

    /// <summary>
    /// Cleared and refilled from config whenever a new day begins.
    /// </summary>
    public List<DailyQuestData> listDailyQuestData = new List<DailyQuestData>();
}

[System.Serializable]
public class DailyQuestData
{
    public int id;
    public int progress;
    /// <summary>
    /// Entries in the Rewarded state are not shown.
    /// </summary>
    public QuestState questState;
}
#endregion

#region Achievement System
[System.Serializable]
public class PlayerAchievementData
{
    public List<AchievementData> listAchievementData = new List<AchievementData>();
}

[System.Serializable]
public class AchievementData
{
    /// <summary>
    /// The config record id for the group's current tier.
    /// </summary>
    public int id;
    public int progress;
    public int achievementGroupDetailID;
    /// <summary>
    /// The tier position in the group: compared to the group size to pick the next record, and
    /// against difficultStars to mark completion.
    /// </summary>
    public int currentIndexDifficult;
}
#endregion
