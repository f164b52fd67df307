/*
 * Defines the QuestData state shared by the controllers and quest objects, the action payloads
 * sent through QuestController.LogQuest, and a serializable progress record with subclasses that
 * add no fields of their own.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controllers fill the ids, progress and rewards; quest objects then fill the condition, name,
/// description and state during setup.
/// </summary>
[System.Serializable]
public class QuestData
{
    public int questDetailID;
    /// <summary>
    /// -1 means not yet started; each quest object swaps a negative value for its own start value.
    /// </summary>
    public int progress;
    public List<RewardConfigData> listQuestReward;
    /// <summary>
    /// Set only for achievements, as tier index+1 for a new tier, and matched against
    /// difficultStars when rewarding.
    /// </summary>
    public int questDifficultLevel;

    public QuestType questType;
    public QuestState questState;
    /// <summary>
    /// Filled only by the main quest controller, from the config's finish price.
    /// </summary>
    public RewardConfigData finishPriceData;
    public string questName;
    public string questDescription;
    /// <summary>
    /// The target count; progress at or above it puts the quest in the Done state.
    /// </summary>
    public int questCondition;

    public int slotID;
    /// <summary>
    /// Set only when the saved achievement index passes the tier's star count.
    /// </summary>
    public bool isDoneAchievement = false;
}

#region QUEST SYSTEM WATCH ACTION DATA
/// <summary>
/// Handlers check questActionType before casting to a subclass, so the type sent must match the
/// payload class or the cast throws.
/// </summary>
public class QuestActionData
{
    public QuestActionType questActionType;
}

public class QuestActionUseItemData : QuestActionData
{
    public int idItem;
}

public class QuestActionGetItemData : QuestActionData
{
    public int idItem;
}

public class QuestActionKillEnemyData : QuestActionData
{
    public int idEnemy;
    public EnemyTypeEnum enemyType;
    public bool isHeadshot = false;
    public bool isGrenade = false;
    /// <summary>
    /// Defaults to 1, so a plain kill is counted as a single kill.
    /// </summary>
    public int multipleKill = 1;
}

public class QuestActionOpenChestData : QuestActionData
{
    public ChestType chestType;
}

public class QuestActionWinMissionData : QuestActionData
{
    public int idMission;
    /// <summary>
    /// Filled from playerHealth.CurrentHealth when a mission win is logged.
    /// </summary>
    public int percentRemainHealth;
    public bool isGrenade = false;
    /// <summary>
    /// Left at 0 unless the win used exactly one gun.
    /// </summary>
    public int idWeapon = 0;
}

public class QuestActionUpgradeGunData : QuestActionData
{
    public int idWeapon;
    public int levelUpgrade;
}

public class QuestActionCampaignData : QuestActionData{
    public int idCampaign;
    public int idMission;
}
#endregion

#region QUEST PROCESS DATA
/// <summary>
/// Subclasses extend this without adding fields.
/// </summary>
[System.Serializable]
public class QuestProcessData
{
    public string questName;
    public string questDescription;
    public int process;
    public int questCondition;
}

[System.Serializable]
public class QuestCampaignData : QuestProcessData
{

}

[System.Serializable]
public class QuestFreeGoldByADData : QuestProcessData
{

}

[System.Serializable]
public class QuestGetItemData : QuestProcessData
{

}

[System.Serializable]
public class QuestHeadshotData : QuestProcessData
{

}

[System.Serializable]
public class QuestInviteFriendData : QuestProcessData
{

}

[System.Serializable]
public class QuestKillEnemyData : QuestProcessData
{

}

[System.Serializable]
public class QuestOpenChestData : QuestProcessData
{

}

[System.Serializable]
public class QuestOpenShopData : QuestProcessData
{

}

[System.Serializable]
public class QuestPlayCoopWithFriendData : QuestProcessData
{

}

[System.Serializable]
public class QuestPlayPvPWithFriendData : QuestProcessData
{

}

[System.Serializable]
public class QuestUnlockUserLevelData : QuestProcessData
{

}

[System.Serializable]
public class QuestUpgradeGunData : QuestProcessData
{

}

[System.Serializable]
public class QuestUseItemData : QuestProcessData
{

}

[System.Serializable]
public class QuestWinMissionData : QuestProcessData
{

}
#endregion
