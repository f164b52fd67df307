using System;
using System.Collections.Generic;

/// <summary>
/// Root of the save, serialized whole by Newtonsoft. Field names here are path segments and JSON
/// keys, so renaming one breaks stored paths and old saves. Initializers stay in place for fields
/// missing from an older save.
/// </summary>
[Serializable]
public class PlayerData {
    public PlayerInfo playerInfoData = new PlayerInfo();
    public PlayerQuestObjectData playerQuestObjectData = new PlayerQuestObjectData();
    public PlayerDateTimeData playerDateTimeData = new PlayerDateTimeData();
    public PlayerMarketData playerMarketData = new PlayerMarketData();
    public PlayerDailyLoginData playerDailyLoginData = new PlayerDailyLoginData();
    public PlayerCampaignData playerCampaignData = new PlayerCampaignData();
    public PlayerWeaponData playerWeaponData = new PlayerWeaponData();     //data weapon of player
    public PlayerObjectData playerObjData = new PlayerObjectData();
    public PlayerTutorialData playerTutorialData = new PlayerTutorialData();
    public PlayerPacketData playerPacketData = new PlayerPacketData();     //dic player buy
}

[Serializable]
public class PlayerCampaignData {
    public int idCurrentCampaign;      //current id campaign play player

    /// <summary>
    /// Keys are strings, so ids must be converted to text. Newtonsoft writes these maps as JSON
    /// objects.
    /// </summary>
    public Dictionary<string, CampaignData> dicCampaignData = new Dictionary<string, CampaignData>();
}

[Serializable]
public class CampaignData{
    public int id;                    //id campaign
    public int totalStar;             //total star of all mission in campagin
    public Dictionary<string, MissionData> dicMissionData = new Dictionary<string, MissionData>();         //mission data
}

[Serializable]
public class MissionData{
    public int id;       //id map mission
    public int star;     //star for that map
}

[Serializable]
public class PlayerDailyLoginData {
    public string lastDayLogin;        //last that daily login 
    public bool isDoneDailyLogin;      //check if player receive daily login or not
    public int numberDayLogin = -1;    //number day daily login -1 == start game

    public List<ShopPackDailyData> listShopPackDaily = new List<ShopPackDailyData>(); //list reward of player in flat shop

}

[Serializable]
public class ShopPackDailyData {
    public int idPack;
    public ItemType itemType;
    public int amount;
    public int numberDayLogin;         //show if pack done in flat shop -> dk greater numberDayLogin shop config
    public string lastDayLogin;        //last that daily login          -> dk == lastDaily login shop config
    public bool isDoneDailyLogin;      //check if player receive daily login or not -> dk == false && isDoneDailyLogin shop selling
}

[Serializable]
public class PlayerDateTimeData {
    public Dictionary<string, ChestFreeTimeData> dicChestFreeTime = new Dictionary<string, ChestFreeTimeData>();    
    public Dictionary<string, CampaignDateTimeData> dicCampaignDateTimeData = new Dictionary<string, CampaignDateTimeData>();
    public RefreshQuestDateTimeData refreshQuestDateTimeData = new RefreshQuestDateTimeData();
}

[Serializable]
public class ChestFreeTimeData{
    public int idChest;
    public string nextTimeFree;
}

[Serializable]
public class CampaignDateTimeData {
    public int idMapMission;        //id map mission
    public string timeLeftToOpenChest;        //time need to free in this mission

}

[Serializable]
public class RefreshQuestDateTimeData {
    public string nextTimeRefresh;       //next time refresh mission
}

[Serializable]
public class PlayerInfo{
    public string playerName ;          //player name. if null show name random  of config != null show if player type in setting
    public int currentUserLevel ;      //current level player
    public int currentTotalExp ;       //exp current
    public int expToReachNextLevel ;    //exp next to reach new level

    public bool isLevelMax;             //check if is max level
    /// <summary>
    /// Starts as an empty string rather than null, so it is never null on a new save.
    /// </summary>
    public string deviceID = string.Empty;                //deviceID
    public string timeLogin = string.Empty;               //lastTimeLogin
}

[Serializable]
public class PlayerMarketData {
    public string timeResetMarket;    //time out to show market

    [UnityEngine.SerializeField]
    public Dictionary<string, MarketData> listMarketData = new Dictionary<string, MarketData>();
}

/// <summary>
/// Derives from DataObject, so each market entry carries a uuid for matching in list updates.
/// </summary>
[Serializable]
public class MarketData : DataObject {
    public int id;                         //market ID -> Config
    public ObjectType objectType;          //Object Type -> Config
    public int objectID;                   //Object ID -> COnfig
    public int pay_num;                    //number cost pay   ---> DK -1 = ADS
    public int amount;                   //amount buy
    public string pay_dolla_id;            //use for LB
}

/// <summary>
/// Shared base for items, battle items, materials and skin parts. Each of them holds type, id and
/// amount.
/// </summary>
[Serializable]
public class ObjectData {
    public ObjectType objectType;
    public int id;
    public int amount;
}

[Serializable]
public class PlayerObjectData{
    public PlayerItemData playerItemData = new PlayerItemData();
    public PlayerItemBattleData playerItemBattleData = new PlayerItemBattleData();
    public PlayerMaterialData playerMaterialData = new PlayerMaterialData();

    public PlayerSkinPartData playerSkinData = new PlayerSkinPartData();
}

[Serializable]
public class PlayerItemData{
    [UnityEngine.SerializeField]
    public Dictionary<string, ItemData> dicItemData = new Dictionary<string, ItemData>();
}

[Serializable]
public class ItemData : ObjectData {
    public ItemType itemType;
}

[Serializable]
public class PlayerItemBattleData {
    public Dictionary<string, ItemBattleData> dicItemBattleData = new Dictionary<string, ItemBattleData>();
}

[Serializable]
public class ItemBattleData : ObjectData {
    public ItemBattleType itemBattleType;
    public ItemFunctionType itemFunctionType;
}

[Serializable]
public class PlayerMaterialData {
    public Dictionary<string, MaterialData> dicMaterialData = new Dictionary<string, MaterialData>();
}

[Serializable]
public class MaterialData : ObjectData {
    public MaterialType materialType;
    public WeaponType weaponType;
}

[Serializable]
public class PlayerSkinPartData{
    public Dictionary<string, SkinPartData> dicSkinPartData = new Dictionary<string, SkinPartData>();
}

[Serializable]
public class SkinPartData : ObjectData {
    public bool isUnlocked;
}

[Serializable]
public class PlayerPacketData {
    public Dictionary<string, PacketData> dicPacket = new Dictionary<string, PacketData>();
}

[Serializable]
public class PacketData {
    public int idPacket;
}

/// <summary>
/// Has no [Serializable], but Newtonsoft writes public fields anyway, so indexStep is still saved.
/// </summary>
public class PlayerTutorialData {
    public int indexStep = -1;
}

[Serializable]
public class PlayerWeaponData{
    /// <summary>
    /// Both slots start null. A read path that goes past them throws until they are assigned.
    /// </summary>
    public WeaponData weaponDataSlot1;
    public WeaponData weaponDataSlot2;
    public Dictionary<string, WeaponData> dicWeaponEquipped = new Dictionary<string, WeaponData>();         //id weapon. use 3 slot
    public Dictionary<string, WeaponData> dicAvailableWeapon = new Dictionary<string, WeaponData>();        //weapon available
}

[Serializable]
public class WeaponData{
    public int id;
    public int level;
    public int damageUI;
    public float accuracyUI;
    public float criticalUI;
    public int weaponPower;
    public int idSkin;
}
