/*
 * Picks one storage backend when the object wakes and then serves as the single entry point to it.
 * Awake reads dataSaveType, instantiates either the local or the Firebase prefab, parents the copy
 * under this object and keeps the DataController found on it. Every public method then makes one
 * call to that controller with the same arguments and returns its result. Reads, writes, their
 * Action<bool> callbacks and any ordering between calls are therefore decided by the controller.
 * The controller reference is only set in Awake, so a call made before Awake runs finds it null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DataAPIManager : SingletonMono<DataAPIManager>
{
    /// <summary>
    /// Chosen in the Inspector and read once in Awake; changing it later does not swap the backend,
    /// since nothing here runs the switch again.
    /// </summary>
    public DataSaveType dataSaveType;

    /// <summary>
    /// Prefab cloned when dataSaveType is LOCAL; its root must carry a DataController, or
    /// GetComponent returns null and every forwarded call fails.
    /// </summary>
    [SerializeField] private Transform localObject;
    /// <summary>
    /// Prefab cloned when dataSaveType is FIREBASE, with the same need for a DataController on its
    /// root.
    /// </summary>
    [SerializeField] private Transform firebaseObject;

    /// <summary>
    /// The backend every call goes to; for a dataSaveType that matches neither case no clone is
    /// made and this stays null.
    /// </summary>
    private DataController dataController;

    private void Awake()
    {
        // Only one of the two prefabs is instantiated, so each manager has exactly one backend.
        switch (dataSaveType)
        {
            case DataSaveType.LOCAL:
                Transform localClone = Instantiate(localObject);
                // Parenting the clone under this object means it is destroyed along with the
                // manager.
                localClone.SetParent(transform);
                // GetComponent looks only at the clone's root object, not its children.
                dataController = localClone.GetComponent<DataController>();
                break;

            case DataSaveType.FIREBASE:
                Transform firebaseClone = Instantiate(firebaseObject);
                firebaseClone.SetParent(transform);
                dataController = firebaseClone.GetComponent<DataController>();
                break;
        }
    }

    /// <summary>
    /// Forwards to the controller's InitData; this class adds no sign-in check, so callers decide
    /// when it runs.
    /// </summary>
    public void GotoDataWhenSignedIn()
    {
        dataController.InitData();
    }

    /// <summary>
    /// Forwarded unchanged; whether this must come before or after InitData is up to the
    /// controller.
    /// </summary>
    public void InitLinkToData()
    {
        dataController.InitLinkToData();
    }

    /// <summary>
    /// The key string and the listener are handed over as given; this layer keeps no record of the
    /// registrations.
    /// </summary>
    public void RegisterValueChange(string s, UnityAction<string> delegateDataChange)
    {
        dataController.RegisterValueChange(s, delegateDataChange);
    }

    #region StoreMarketData

    /// <summary>
    /// Returns the controller's string as is, with no parsing here.
    /// </summary>
    public string GetTimeResetMarketData()
    {
        return dataController.GetTimeResetMarketData();
    }

    /// <summary>
    /// The callback is passed on untouched, so the meaning of its bool and whether null is accepted
    /// belong to the controller.
    /// </summary>
    public void UpdateTimeResetMarketData(string timeResetMarket, Action<bool> callBack)
    {
        dataController.UpdateTimeResetMarketData(timeResetMarket, callBack);
    }

    public Dictionary<string, MarketData> GetListMarketData()
    {
        return dataController.GetListMarketData();
    }

    /// <summary>
    /// Writes one market entry under id, while UpdateDicMarketData below passes a whole dictionary
    /// in one call.
    /// </summary>
    public void UpdateMarketData(string id, MarketData marketData, Action<bool> callBack)
    {
        dataController.UpdateMarketData(id, marketData, callBack);
    }

    public void UpdateDicMarketData(Dictionary<string, MarketData> dicMarketData, Action<bool> callBack)
    {
        dataController.UpdateDicMarketData(dicMarketData, callBack);
    }

    #endregion StoreMarketData

    #region PlayerData

    public PlayerInfo GetPlayerInfo()
    {
        return dataController.GetPlayerInfo();
    }

    public void UpdatePlayerInfo(PlayerInfo playerInfo, Action<bool> callBack)
    {
        dataController.UpdatePlayerInfo(playerInfo, callBack);
    }

    /// <summary>
    /// The amount is passed on with no clamping or sign check, so a negative value reaches the
    /// controller unchanged.
    /// </summary>
    public void UpdateExp(int amountExp, System.Action<bool> callBack)
    {
        dataController.UpdateExp(amountExp, callBack);
    }

    public void CollectRewardObjectData(List<RewardData> listRewardData, Action<bool> callBack)
    {
        dataController.CollectRewardObjectData(listRewardData, callBack);
    }

    public Dictionary<string, ItemData> GetPlayerItemData()
    {
        return dataController.GetPlayerItemData();
    }

    public void UpdateAmountPlayerItemData(string id, int amount, Action<bool> callBack)
    {
        dataController.UpdateAmountPlayerItemData(id, amount, callBack);
    }

    public Dictionary<string, ItemBattleData> GetPlayerItemBattleData()
    {
        return dataController.GetPlayerItemBattleData();
    }

    public Dictionary<string, MaterialData> GetPlayerMaterialData()
    {
        return dataController.GetPlayerMaterialData();
    }

    /// <summary>
    /// callBack defaults to null, so a caller can omit it and the controller then receives null.
    /// </summary>
    public void UpdatePlayerMaterialData(string id, MaterialData materialData, Action<bool> callBack = null)
    {
        dataController.UpdatePlayerMaterialData(id, materialData, callBack);
    }

    public Dictionary<string, SkinPartData> GetPlayerSkinData()
    {
        return dataController.GetPlayerSkinData();
    }

    public Dictionary<string, WeaponData> GetWeaponAvailableData()
    {
        return dataController.GetWeaponAvailableData();
    }

    public void UpdateWeaponAvailableData(string id, WeaponData weaponData, Action<bool> callBack)
    {
        dataController.UpdateWeaponAvailableData(id, weaponData, callBack);
    }

    public WeaponData GetWeaponDataSlot1()
    {
        return dataController.GetWeaponDataSlot1();
    }

    public WeaponData GetWeaponDataSlot2()
    {
        return dataController.GetWeaponDataSlot2();
    }

    public List<WeaponData> GetAllWeaponEquipped()
    {
        return dataController.GetAllWeaponEquipped();
    }

    /// <summary>
    /// Unlike most writes here this takes no callback, so callers get no success signal from this
    /// layer.
    /// </summary>
    public void UpdateAllWeaponSlot(WeaponData weaponDataSlot)
    {
        dataController.UpdateAllWeaponSlot(weaponDataSlot);
    }

    /// <summary>
    /// callback defaults to null, and the weapon is identified by an int id rather than a string
    /// key.
    /// </summary>
    public void UnlockWeapon(int idWeapon, Action<bool> callback = null)
    {
        dataController.UnlockWeapon(idWeapon, callback);
    }

    /// <summary>
    /// idWeaponReplaced defaults to 0 when omitted, and that 0 is passed on like any other id.
    /// </summary>
    public void EquipWeapon(int idWeapon, int idWeaponReplaced = 0, Action<bool> callback = null)
    {
        dataController.EquipWeapon(idWeapon, idWeaponReplaced, callback);
    }

    /// <summary>
    /// Takes no weapon ids; which weapons change places is left entirely to the controller.
    /// </summary>
    public void SwitchWeapon(Action<bool> callback)
    {
        dataController.SwitchWeapon(callback);
    }

    #endregion PlayerData

    #region ~TimeData

    public Dictionary<string, ChestFreeTimeData> GetDateTimeChest()
    {
        return dataController.GetDateTimeChest();
    }

    public void UpdateDateTimeChest(string id, ChestFreeTimeData chestFreeTimeData, Action<bool> callBack)
    {
        dataController.UpdateDateTimeChest(id, chestFreeTimeData, callBack);
    }

    public void UpdateDicDateTimeChest(Dictionary<string, ChestFreeTimeData> dic, Action<bool> callBack)
    {
        dataController.UpdateDicDateTimeChest(dic, callBack);
    }

    public Dictionary<string, CampaignDateTimeData> GetDateTimeCampaign()
    {
        return dataController.GetDateTimeCampaign();
    }

    public void UpdateDateTimeCampaign(string id, CampaignDateTimeData campaignDateTimeData, Action<bool> callBack)
    {
        dataController.UpdateDateTimeCampaign(id, campaignDateTimeData, callBack);
    }

    public RefreshQuestDateTimeData GetDateTimeRefreshQuest()
    {
        return dataController.GetDateTimeRefreshQuest();
    }

    public void UpdateDateTimeRefreshQuest(RefreshQuestDateTimeData campaignDateTimeData, Action<bool> callBack)
    {
        dataController.UpdateDateTimeRefreshQuest(campaignDateTimeData, callBack);
    }

    #endregion ~TimeData

    #region Quest

    public PlayerDailyLoginData GetPlayerDailyLoginData()
    {
        return dataController.GetPlayerDailyLoginData();
    }

    public void UpdatePlayerDailyLoginData(PlayerDailyLoginData playerDailyLoginData, Action<bool> callBack)
    {
        dataController.UpdatePlayerDailyLoginData(playerDailyLoginData, callBack);
    }

    public PlayerMainQuestData GetPlayerMainQuestData()
    {
        return dataController.GetPlayerMainQuestData();
    }

    public void UpdatePlayerMainQuestData(PlayerMainQuestData playerMainQuestData, Action<bool> callBack)
    {
        dataController.UpdatePlayerMainQuestData(playerMainQuestData, callBack);
    }

    public PlayerDailyQuestData GetPlayerDailyQuestData()
    {
        return dataController.GetPlayerDailyQuestData();
    }

    public void UpdatePlayerDailyQuestData(PlayerDailyQuestData playerDailyQuestData, Action<bool> callBack)
    {
        dataController.UpdatePlayerDailyQuestData(playerDailyQuestData, callBack);
    }

    #endregion Quest

    #region Achievement

    public PlayerAchievementData GetPlayerAchievementData()
    {
        return dataController.GetPlayerAchievementData();
    }

    public void UpdatePlayerAchievementData(PlayerAchievementData playerAchievementData, Action<bool> callBack)
    {
        dataController.UpdatePlayerAchievementData(playerAchievementData, callBack);
    }

    #endregion Achievement

    #region PlayerCampaignData

    public int GetIdCurrentCampaign()
    {
        return dataController.GetIdCurrentCampaign();
    }

    public void UpdateIdCurrentCampaign(int idCurrentCampaign, Action<bool> callback)
    {
        dataController.UpdateIdCurrentCampaign(idCurrentCampaign, callback);
    }

    public Dictionary<string, CampaignData> GetDicCampaignData()
    {
        return dataController.GetDicCampaignData();
    }

    /// <summary>
    /// callBack defaults to null, as in UpdatePlayerMaterialData.
    /// </summary>
    public void UpdatePlayerCampaignData(string id, CampaignData campaignData, Action<bool> callBack = null)
    {
        dataController.UpdatePlayerCampaignData(id, campaignData, callBack);
    }

    /// <summary>
    /// No callback; the campaign id, mission id and star count are passed on with no range check.
    /// </summary>
    public void WinMission(int idCampaign, int idMission, int star)
    {
        dataController.WinMission(idCampaign, idMission, star);
    }

    #endregion PlayerCampaignData

    #region TutorialData

    public PlayerTutorialData GetTutorialData()
    {
        return dataController.GetTutorialData();
    }

    public void UpdateTutorialData(PlayerTutorialData playerTutorialData, Action<bool> callBack)
    {
        dataController.UpdateTutorialData(playerTutorialData, callBack);
    }

    #endregion TutorialData

    #region Store Data

    public Dictionary<string, PacketData> GetPacketData()
    {
        return dataController.GetPacketData();
    }

    public void UpdatePacketData(string id, PacketData packetData, Action<bool> callBack)
    {
        dataController.UpdatePacketData(id, packetData, callBack);
    }

    #endregion Store Data

    #region Basic

    public void CollectReward(RewardData rewardData, Action<bool> callBack)
    {
        dataController.CollectReward(rewardData, callBack);
    }

    /// <summary>
    /// Returns the controller's count for the type and id pair, adding no default or check of its
    /// own.
    /// </summary>
    public int GetObjectAmount(ObjectType objType, int objID)
    {
        return dataController.GetObjectAmount(objType, objID);
    }

    public void ChangeObjectDataAmount(ObjectType objectType, int id, int amount, Action<bool> callBack)
    {
        dataController.ChangeObjectDataAmount(objectType, id, amount, callBack);
    }

    public void ChangeItemAmount(ItemType itemType, int amount, Action<bool> callBack)
    {
        dataController.ChangeItemAmount(itemType, amount, callBack);
    }

    public int GetItemAmount(ItemType itmType)
    {
        return dataController.GetItemAmount(itmType);
    }

    public bool DoneOneMainQuest()
    {
        return dataController.DoneOneMainQuest();
    }

    /// <summary>
    /// Returns the controller's bool right away and also passes the callback on, so the caller has
    /// a result both at once and through the callback.
    /// </summary>
    public bool DoneOneDailyQuest(Action<bool> callBack)
    {
        return dataController.DoneOneDailyQuest(callBack);
    }

    /// <summary>
    /// No callback and no return value, so this layer gives callers no way to learn whether the
    /// claim went through.
    /// </summary>
    public void ClaimSumMainQuestReward()
    {
        dataController.ClaimSumMainQuestReward();
    }

    public void ClaimSumDailyQuestReward()
    {
        dataController.ClaimSumDailyQuestReward();
    }

    /// <summary>
    /// callBack defaults to null.
    /// </summary>
    public void UpdateStateQuest(QuestData questData, Action<bool> callBack = null)
    {
        dataController.UpdateStateQuest(questData, callBack);
    }

    #endregion Basic

    #region TestingData

    /// <summary>
    /// Forwards the full reset to the controller with no check of its own.
    /// </summary>
    public void ResetAllData()
    {
        dataController.ResetAllData();
    }

    #endregion TestingData
}
