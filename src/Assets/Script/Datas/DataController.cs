/*
 * Defines the shape of a Unity data controller and the keys it stores data under. DataController
 * is an abstract MonoBehaviour whose only required member is InitData; every getter returns a
 * default value (null, 0, -1 or false) and every updater does nothing, so a subclass overrides
 * just the operations it supports. DataPath holds slash-separated storage paths in which related
 * entries share a parent segment, and DataKeyUtilites turns any value into a "K_" prefixed string
 * key and reads the integer back. UserData and InfoData are small serializable records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coordinates incoming data and uses the database layer to read and write it. Subclasses must
/// implement InitData; all other members are virtual, and a call that is not overridden falls
/// through to the empty base body.
/// </summary>
public abstract class DataController : MonoBehaviour
{

    //Database controller nay co nhiem vu dieu phoi nhan data 
    //va dung Database Data de thao tac voi database
    #region Abstract methods
    public abstract void InitData();
    #endregion

    /// <summary>
    /// Maps a string to a DataEventTrigger for subclasses to use; the base class creates it empty
    /// and never reads or writes it.
    /// </summary>
    protected Dictionary<string, DataEventTrigger> dicOnValueChange = new Dictionary<string, DataEventTrigger>();

    public virtual void InitLinkToData()
    {
    }
    /// <summary>
    /// The base body ignores both the string and the delegate, so a registration has no effect
    /// unless a subclass overrides this method.
    /// </summary>
    public virtual void RegisterValueChange(string s, UnityEngine.Events.UnityAction<string> delegateDataChange)
    {
    }

    public virtual string GetTimeResetMarketData()
    {
        // Returns null here, so a caller that does not know which subclass it holds must handle a
        // null result.
        return default;
    }
    /// <summary>
    /// In this update-with-callback pattern the base body never calls callBack, so code that waits
    /// for the bool result gets no answer unless a subclass overrides the method.
    /// </summary>
    public virtual void UpdateTimeResetMarketData(string timeResetMarket, Action<bool> callBack)
    {
    }

    public virtual Dictionary<string, MarketData> GetListMarketData()
    {
        return default;

    }
    public virtual void UpdateMarketData(string id, MarketData marketData, Action<bool> callBack)
    {

    }
    public virtual void UpdateDicMarketData(Dictionary<string, MarketData> dic, Action<bool> callBack)
    {

    }

    public virtual PlayerInfo GetPlayerInfo()
    {
        return default;
    }
    public virtual void UpdatePlayerInfo(PlayerInfo playerInfo, Action<bool> callBack)
    {

    }
    public virtual void UpdateExp(int amountExp, Action<bool> callBack)
    {

    }

    public virtual void CollectRewardObjectData(List<RewardData> listRewardData, Action<bool> callBack)
    {

    }

    public virtual Dictionary<string, ItemData> GetPlayerItemData()
    {
        return default;
    }
    public virtual void UpdatePlayerItemData(string id, ItemData itemData, Action<bool> callBack)
    {

    }
    public virtual void UpdateAmountPlayerItemData(string id, int amount, Action<bool> callBack)
    {

    }

    public virtual Dictionary<string, ItemBattleData> GetPlayerItemBattleData()
    {
        return default;
    }
    public virtual void UpdatePlayerItemBattleData(string id, ItemBattleData itemBattleData, Action<bool> callBack)
    {

    }
    public virtual void UpdateAmountPlayerItemBattleData(string id, int amount, Action<bool> callBack)
    {

    }

    public virtual Dictionary<string, MaterialData> GetPlayerMaterialData()
    {
        return default;
    }
    public virtual void UpdatePlayerMaterialData(string id, MaterialData materialData, Action<bool> callBack)
    {

    }
    public virtual void UpdateAmountPlayerMaterialData(string id, int amount, Action<bool> callBack)
    {

    }

    public virtual Dictionary<string, SkinPartData> GetPlayerSkinData()
    {
        return default;
    }
    public virtual void UpdatePlayerSkinData(string id, SkinPartData skinData, Action<bool> callBack)
    {

    }
    public virtual void UpdateAmountPlayerSkinData(string id, int amount, Action<bool> callBack)
    {

    }

    public virtual Dictionary<string, WeaponData> GetWeaponAvailableData()
    {
        return default;
    }
    public virtual void UpdateWeaponAvailableData(string id, WeaponData weaponData, Action<bool> callBack)
    {

    }
    public virtual WeaponData GetWeaponDataSlot1()
    {
        return default;
    }
    public virtual WeaponData GetWeaponDataSlot2()
    {
        return default;
    }
    public virtual void UpdateWeaponDataSlot1(WeaponData weaponData, Action<bool> callBack)
    {

    }
    public virtual void UpdateWeaponDataSlot2(WeaponData weaponData, Action<bool> callBack)
    {

    }
    public virtual List<WeaponData> GetAllWeaponEquipped()
    {
        return default;
    }
    /// <summary>
    /// Unlike the other weapon updaters, this one takes no callback, so a caller gets no completion
    /// signal from it.
    /// </summary>
    public virtual void UpdateAllWeaponSlot(WeaponData weaponDataSlot)
    {


    }
    public virtual void UnlockWeapon(int idWeapon, Action<bool> callback)
    {

    }
    /// <summary>
    /// Takes the weapon to equip and the one it replaces; the base body does nothing with either
    /// id.
    /// </summary>
    public virtual void EquipWeapon(int idWeapon, int idWeaponReplaced, Action<bool> callBack)
    {

    }

    public virtual void SwitchWeapon(Action<bool> callBack)
    {

    }

    public virtual Dictionary<string, ChestFreeTimeData> GetDateTimeChest()
    {
        return default;
    }
    public virtual void UpdateDateTimeChest(string id, ChestFreeTimeData chestFreeTimeData, Action<bool> callBack)
    {

    }

    public virtual void UpdateDicDateTimeChest(Dictionary<string, ChestFreeTimeData> dic, Action<bool> callBack)
    {

    }

    public virtual Dictionary<string, CampaignDateTimeData> GetDateTimeCampaign()
    {
        return default;
    }
    public virtual void UpdateDateTimeCampaign(string id, CampaignDateTimeData campaignDateTimeData, Action<bool> callBack)
    {

    }

    public virtual RefreshQuestDateTimeData GetDateTimeRefreshQuest()
    {
        return default;
    }
    public virtual void UpdateDateTimeRefreshQuest(RefreshQuestDateTimeData campaignDateTimeData, Action<bool> callBack)
    {

    }

    public virtual PlayerDailyLoginData GetPlayerDailyLoginData()
    {
        return default;
    }
    public virtual void UpdatePlayerDailyLoginData(PlayerDailyLoginData playerDailyLoginData, Action<bool> callBack)
    {

    }
    public virtual PlayerMainQuestData GetPlayerMainQuestData()
    {
        return default;
    }

    public virtual void UpdatePlayerMainQuestData(PlayerMainQuestData playerMainQuestData, Action<bool> callBack)
    {
    }

    public virtual PlayerDailyQuestData GetPlayerDailyQuestData()
    {
        return default;
    }
    public virtual void UpdatePlayerDailyQuestData(PlayerDailyQuestData playerDailyQuestData, Action<bool> callBack)
    {

    }
    public virtual PlayerAchievementData GetPlayerAchievementData()
    {
        return default;
    }
    public virtual void UpdatePlayerAchievementData(PlayerAchievementData playerAchievementData, Action<bool> callBack)
    {

    }

    public virtual int GetIdCurrentCampaign()
    {
        // Returns 0 here, which callers cannot tell apart from a stored campaign id of 0.
        return 0;
    }
    public virtual void UpdateIdCurrentCampaign(int idCurrentCampaign, Action<bool> callback)
    {

    }
    public virtual Dictionary<string, CampaignData> GetDicCampaignData()
    {
        return default;

    }
    public virtual void UpdatePlayerCampaignData(string id, CampaignData campaignData, Action<bool> callBack)
    {

    }

    public virtual CampaignData GetCampaignData()
    {
        return default;
    }
    /// <summary>
    /// Takes a campaign id, a mission id and a star count with no callback; the base body is empty.
    /// </summary>
    public virtual void WinMission(int idCampaign, int idMission, int star)
    {

    }
    public virtual PlayerTutorialData GetTutorialData()
    {
        return default;

    }
    public virtual void UpdateTutorialData(PlayerTutorialData playerTutorialData, Action<bool> callBack)
    {

    }
    public virtual Dictionary<string, PacketData> GetPacketData()
    {
        return default;
    }
    public virtual void UpdatePacketData(string id, PacketData packetData, Action<bool> callBack)
    {

    }

    public virtual void CollectReward(RewardData rewardData, Action<bool> callBack)
    {

    }
    /// <summary>
    /// Returns -1 here, a value distinct from a real stored amount of 0, so a result below zero
    /// means no override answered.
    /// </summary>
    public virtual int GetObjectAmount(ObjectType objType, int objID)
    {
        return -1;
    }
    public virtual void ChangeObjectDataAmount(ObjectType objectType, int id, int amount, Action<bool> callBack)
    {
    }
    public virtual void ChangeItemAmount(ItemType itemType, int amount, Action<bool> callBack)
    {
    }
    /// <summary>
    /// Returns -1 here in the same way as GetObjectAmount, so a negative result means no override
    /// supplied the amount.
    /// </summary>
    public virtual int GetItemAmount(ItemType  itmType)
    {
        return -1;
    }
    #region 
    public virtual bool DoneOneMainQuest()
    {
        return false;
    }
    /// <summary>
    /// Returns false and never calls callBack here, so both the immediate result and the callback
    /// report nothing unless overridden.
    /// </summary>
    public virtual bool DoneOneDailyQuest(Action<bool> callBack )
    {
        return false;
    }
    public virtual  void ClaimSumMainQuestReward()
    {
      
    }
    public virtual void ClaimSumDailyQuestReward()
    {
    
    }
    public virtual void UpdateStateQuest(QuestData questData, Action<bool> callBack)
    {
    
    }

    #endregion
    #region Reset Data
    /// <summary>
    /// Empty here; a subclass that keeps its own data must override this method for a reset to
    /// clear anything.
    /// </summary>
    public virtual void ResetAllData()
    {
    }
    #endregion
}
public class DataSchema
{

}
/// <summary>
/// Marked Serializable so Unity's serializer can read and write its public field.
/// </summary>
[Serializable]
public class UserData
{
    public InfoData infoData;
}

[Serializable]
public class InfoData
{
    public string name;
    /// <summary>
    /// A new InfoData starts at level 0, with name left null until it is set.
    /// </summary>
    public int level = 0;
}
/// <summary>
/// The fields are static but not readonly, so any code can reassign a path at runtime. Child paths
/// repeat their parent's text rather than building on it, so a renamed parent segment must also be
/// changed in every path below it.
/// </summary>
public class DataPath
{
    //----------------------------Info
    public static string PLAYER_INFO_DATA = "playerInfoData";
    /// <summary>
    /// Nests under PLAYER_INFO_DATA, so it has to keep the "playerInfoData" prefix to stay inside
    /// that node.
    /// </summary>
    public static string PLAYER_INFO_DATA_DEVICE = "playerInfoData/deviceID";
    public static string PLAYER_INFO_DATA_TIMELOGIN = "playerInfoData/timeLogin";
    //----------------------------Market
    public static string PLAYER_MARKET_DATA = "playerMarketData/listMarketData";
    public static string PLAYER_TIMERESET_MARKET_DATA = "playerMarketData/timeResetMarket";
    //----------------------------OBJECT DATA
    public static string PLAYER_OBJECT_DATA = "playerObjData";

    /// <summary>
    /// This path and the next three sit under PLAYER_OBJECT_DATA; each of the four adds its own
    /// sub-node and dictionary name.
    /// </summary>
    public static string PLAYER_ITEM_DATA = "playerObjData/playerItemData/dicItemData";

    public static string PLAYER_ITEMBATTLE_DATA = "playerObjData/playerItemBattleData/dicItemBattleData";

    public static string PLAYER_MATERIAL_DATA = "playerObjData/playerMaterialData/dicMaterialData";

    public static string PLAYER_SKIN_DATA = "playerObjData/playerSkinData/dicSkinPartData";

    //-----------------------------------Weapon Data
    public static string PLAYER_WEAPON_EQUIPPED_DATA = "playerWeaponData/dicWeaponEquipped";
    public static string PLAYER_WEAPON_AVAILABLE_DATA = "playerWeaponData/dicAvailableWeapon";
    public static string PLAYER_WEAPONSLOT1_DATA = "playerWeaponData/weaponDataSlot1";
    public static string PLAYER_WEAPONSLOT2_DATA = "playerWeaponData/weaponDataSlot2";
    //----------------------------DateTime

    public static string PLAYER_DATETIME_CHEST_DATA = "playerDateTimeData/dicChestFreeTime";

    public static string PLAYER_DATETIME_CAMPAIGN_DATA = "playerDateTimeData/dicCampaignDateTimeData";

    public static string PLAYER_DATETIME_REFRESHQUEST_DATA = "playerDateTimeData/refreshQuestDateTimeData";

    public static string PLAYER_MISSION_DATA = "playerMissionData/missionMapData";
    //--------------------------------Daily Login-------------------
    public static string PLAYER_DAILYLOGIN_DATA = "playerDailyLoginData";
    #region Quest Data
    public static string PLAYER_MAINQUEST_DATA = "playerQuestObjectData/playerMainQuestData";
    public static string PLAYER_DAILYQUEST_DATA = "playerQuestObjectData/playerDailyQuestData";
    public static string PLAYER_ACHIEVEMENT_DATA = "playerQuestObjectData/playerAchievementData";
    #endregion

    public static string PLAYER_CAMPAIGN_DATA = "playerCampaignData/dicCampaignData";
    public static string PLAYER_IDCURRENTCAMPAIGN_DATA = "playerCampaignData/idCurrentCampaign";


    public static string PLAYER_TUTORIAL_DATA = "playerTutorialData";
    public static string PLAYER_PACKET_DATA = "playerPacketData/dicPacket";
}
/// <summary>
/// Extension methods on object, so ToKey and FromKey can be called on a value of any type.
/// </summary>
public static class DataKeyUtilites
{
    /// <summary>
    /// Prefixes the value's ToString text with "K_": for example 5 becomes "K_5". A null key throws
    /// because ToString is called on it.
    /// </summary>
    public static string ToKey(this object key)
    {
        return "K_" + key.ToString();
    }
    public static int FromKey(this object key)
    {
        // Splits on every underscore and reads the second part: "K_12" gives ["K","12"] and
        // returns 12.
        string[] array = key.ToString().Split('_');
        // A key with no underscore throws an index error and a non-numeric second part throws a
        // format error; with extra underscores, as in "K_3_4", only the 3 is read.
        return int.Parse(array[1]);
    }
}
