/*
 * Stores, reads and updates every part of a player's saved state by passing each request to a
 * serialized database model, and seeds defaults for a new account. Reads cast the model's value
 * for a data path to the expected type. Writes either replace the whole value at a path or set one
 * dictionary entry, and pass an optional completion callback through. On startup InitData loads
 * local data, then runs the OnCreateData coroutine, which fills in each missing section one write
 * at a time. When it finishes, the coroutine tells the boot loader and hooks TriggerEventData to
 * the model's change event, so listeners registered per path by RegisterValueChange receive
 * changed values. Higher-level operations (rewards, experience, quests, weapon slots, campaign
 * progress) read the current object, change it and write it back. Account methods store this
 * device's identifier and a login time that is refreshed every 30 seconds, so a second device on
 * the same account can be detected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Concrete DataController whose only storage is databaseModel; every override below is a read, a
/// write, or a read-modify-write against paths named in DataPath.
/// </summary>
public class DataFireBaseControl : DataController
{
    #region PRIVATE_FIELD

    /// <summary>
    /// Assigned in the Unity inspector. Every method dereferences it, so it must be set before
    /// InitLinkToData, InitData or any read or write is called, or the call throws
    /// NullReferenceException.
    /// </summary>
    [SerializeField] private DataFirebaseModel databaseModel = null;

    private static UnityAction<string> aks;

    #endregion

    #region UNITY_METHOD

    #endregion

    #region PUBLIC_METHOD

    /// <summary>
    /// Keeps one DataEventTrigger per path in dicOnValueChange. Only the first listener for a path
    /// makes the model watch that path, so later listeners for the same key share the one model
    /// subscription. For example, two calls for PLAYER_INFO_DATA_DEVICE add two listeners but call
    /// databaseModel.RegisterValueChange once.
    /// </summary>
    public override void RegisterValueChange(string s, UnityAction<string> delegateDataChange)
    {
        string key = s;
        if (dicOnValueChange.ContainsKey(key))
        {
            dicOnValueChange[key].AddListener(delegateDataChange);
        }
        else
        {
            dicOnValueChange.Add(key, new DataEventTrigger());
            dicOnValueChange[key].AddListener(delegateDataChange);
            // Reached only on the first registration for this key, so the model is never asked to
            // watch the same path twice from here.
            databaseModel.RegisterValueChange(s);
        }
    }

    /// <summary>
    /// Attached to the model's OnDataEventModelTrigger in InitData. It hands the raw data string to
    /// the listeners registered for exactly this path. Null data, and paths that no one registered,
    /// are dropped without notice.
    /// </summary>
    public void TriggerEventData(string path, string data)
    {
        if (data != null)
        {
            if (dicOnValueChange.ContainsKey(path))
            {
                dicOnValueChange[path].Invoke(data);
            }
        }
    }

    /// <summary>
    /// Only makes the model set up its database reference. This class keeps no state of its own for
    /// it.
    /// </summary>
    public override void InitLinkToData()
    {
        databaseModel.InitDataBaseRef();
    }

    /// <summary>
    /// Loads local data through the model. If the load fails, nothing else happens: no defaults are
    /// seeded, the boot loader is never told, and no login is registered. On success, seeding and
    /// login registration start together.
    /// </summary>
    public override void InitData()
    {
        databaseModel.InitDataLocal((isSuccess) =>
        {
            if (isSuccess)
            {
                // The boot loader is told only after every default section has been written. The
                // change-event hookup comes after that too, so model change events raised before
                // this point never reach TriggerEventData.
                StartCoroutine(OnCreateData(() =>
                {
                    SingletonMono<BootLoaderManager>.instance.InitDataCompleted();
                    databaseModel.OnDataEventModelTrigger.AddListener(TriggerEventData);
                }));
                // Starts right away, alongside the seeding coroutine. It does not wait for the
                // defaults to exist.
                RegisterAcountLogin();
            }

            return;
        });
    }

    /// <summary>
    /// Seeds each section only when its stored value is missing or still at an "unset" marker
    /// (null, an empty string, or a number below its starting value). Running it again on an
    /// existing account therefore changes nothing that is already there. After each write it yields
    /// until a fresh read shows the value, so writes go strictly one after another. If a write
    /// never shows up, the coroutine waits forever at that step and callBack is never invoked.
    /// </summary>
    private IEnumerator OnCreateData(Action callBack)
    {
        // A level of zero or less counts as "no player yet". A new player starts at level 1 with
        // no experience.
        if (GetPlayerInfo().currentUserLevel <= 0)
        {
            PlayerInfo playerInfo = new PlayerInfo();
            playerInfo.playerName = "Sample Games";
            playerInfo.currentUserLevel = 1;
            playerInfo.currentTotalExp = 0;
            // The threshold for leaving level 1 comes from the record for level 2. This matches
            // UpdateExp, which loads the record for currentUserLevel + 1 to set the next
            // threshold.
            playerInfo.expToReachNextLevel = ConfigManager.configUserLevel.GetRecord(2).exp_collect;

            UpdatePlayerInfo(playerInfo);

            yield return new WaitUntil(() => GetPlayerInfo().currentUserLevel > 0);
        }

        // A null reset time counts as no market data. The reset time stored is the current game
        // time as DateTime.ToString() text.
        if (GetTimeResetMarketData() == null)
        {
            PlayerMarketData playerMarketData = new PlayerMarketData();
            playerMarketData.timeResetMarket = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().ToString();
            playerMarketData.listMarketData = new Dictionary<string, MarketData>();
            // listMarketData was just created empty, so on success the loop below writes no market
            // entries. Only the reset time is stored by this block.
            UpdateTimeResetMarketData(playerMarketData.timeResetMarket, (isOk) =>
            {
                if (isOk)
                {
                    foreach (var data in playerMarketData.listMarketData)
                    {
                        UpdateMarketData(data.Key, data.Value);
                    }
                }
            });

            yield return new WaitUntil(() => GetTimeResetMarketData() != null);
        }

        #region ITEM

        // The config record is found by item type, and Find returns the first match. The starting
        // amount is the rewardAmount of the default-new-user entry with ObjectType.item and this
        // id, or 0 when no entry matches. For example, a default cash entry of 500 gives 500 cash,
        // and a type with no entry starts at 0.
        ConfigItemRecord configItemCash = ConfigManager.configItem.records.Find(x => x.item_type == ItemType.cash);
        if (!GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(configItemCash.id)))
        {
            ItemData itemData = new ItemData();
            itemData.id = configItemCash.id;
            itemData.amount = ConfigManager.configDefaultNewUser.GetListItemDefault().Find(x => x.rewardObjectType == ObjectType.item && x.rewardObjectID == configItemCash.id)?.rewardAmount ?? 0;
            itemData.itemType = ItemType.cash;

            UpdatePlayerItemData(DataKeyUtilites.ToKey(configItemCash.id), itemData);

            yield return new WaitUntil(() => GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(configItemCash.id))); 
        }

        // Each item type is checked and seeded on its own, so an account missing only gold gets
        // only a gold entry. Entries that already exist keep their amounts.
        ConfigItemRecord configItemGold = ConfigManager.configItem.records.Find(x => x.item_type == ItemType.gold);
        if (!GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(configItemGold.id)))
        {
            ItemData itemData = new ItemData();
            itemData.id = configItemGold.id;
            itemData.amount = ConfigManager.configDefaultNewUser.GetListItemDefault().Find(x => x.rewardObjectType == ObjectType.item && x.rewardObjectID == configItemGold.id)?.rewardAmount ?? 0;
            itemData.itemType = ItemType.gold;

            UpdatePlayerItemData(DataKeyUtilites.ToKey(configItemGold.id), itemData);

            yield return new WaitUntil(() => GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(configItemGold.id)));
        }

        ConfigItemRecord configItemEXP = ConfigManager.configItem.records.Find(x => x.item_type == ItemType.exp);
        if (!GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(configItemEXP.id)))
        {
            ItemData itemData = new ItemData();
            itemData.id = configItemEXP.id;
            itemData.amount = ConfigManager.configDefaultNewUser.GetListItemDefault().Find(x => x.rewardObjectType == ObjectType.item && x.rewardObjectID == configItemEXP.id)?.rewardAmount ?? 0;
            itemData.itemType = ItemType.exp;

            UpdatePlayerItemData(DataKeyUtilites.ToKey(configItemEXP.id), itemData);

            yield return new WaitUntil(() => GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(configItemEXP.id)));
        }

        // Chest items follow the same pattern as currencies: a new entry is written only when the
        // key is missing, and its amount comes from the default-new-user list.
        ConfigItemRecord configItemChestBronze = ConfigManager.configItem.records.Find(x => x.item_type == ItemType.bronze_chest);
        if (!GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(configItemChestBronze.id)))
        {
            ItemData itemData = new ItemData();
            itemData.id = configItemChestBronze.id;
            itemData.amount = ConfigManager.configDefaultNewUser.GetListItemDefault().Find(x => x.rewardObjectType == ObjectType.item && x.rewardObjectID == configItemChestBronze.id)?.rewardAmount ?? 0;
            itemData.itemType = ItemType.bronze_chest;

            UpdatePlayerItemData(DataKeyUtilites.ToKey(configItemChestBronze.id), itemData);

            yield return new WaitUntil(() => GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(configItemChestBronze.id)));
        }

        ConfigItemRecord configItemChestSilver = ConfigManager.configItem.records.Find(x => x.item_type == ItemType.silver_chest);
        if (!GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(configItemChestSilver.id)))
        {
            ItemData itemData = new ItemData();
            itemData.id = configItemChestSilver.id;
            itemData.amount = ConfigManager.configDefaultNewUser.GetListItemDefault().Find(x => x.rewardObjectType == ObjectType.item && x.rewardObjectID == configItemChestSilver.id)?.rewardAmount ?? 0;
            itemData.itemType = ItemType.silver_chest;

            UpdatePlayerItemData(DataKeyUtilites.ToKey(configItemChestSilver.id), itemData);

            yield return new WaitUntil(() => GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(configItemChestSilver.id)));
        }

        ConfigItemRecord configItemChestGold = ConfigManager.configItem.records.Find(x => x.item_type == ItemType.gold_chest);
        if (!GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(configItemChestGold.id)))
        {
            ItemData itemData = new ItemData();
            itemData.id = configItemChestGold.id;
            itemData.amount = ConfigManager.configDefaultNewUser.GetListItemDefault().Find(x => x.rewardObjectType == ObjectType.item && x.rewardObjectID == configItemChestGold.id)?.rewardAmount ?? 0;
            itemData.itemType = ItemType.gold_chest;

            UpdatePlayerItemData(DataKeyUtilites.ToKey(configItemChestGold.id), itemData);

            yield return new WaitUntil(() => GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(configItemChestGold.id)));
        }

        #endregion

        #region ITEM_BATTLE

        // Battle items are matched by item_function_type and by rewardObjectType item_battle. Both
        // type fields on the new entry are copied from the config record, so the saved entry
        // mirrors its configuration.
        ConfigItemBattleRecord configItemBattleGrenade = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.grenade);
        if (!GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(configItemBattleGrenade.id)))
        {
            ItemBattleData itemBattleData = new ItemBattleData();
            itemBattleData.id = configItemBattleGrenade.id;
            itemBattleData.amount = ConfigManager.configDefaultNewUser.GetListItemDefault().Find(x => x.rewardObjectType == ObjectType.item_battle && x.rewardObjectID == configItemBattleGrenade.id)?.rewardAmount ?? 0;
            itemBattleData.itemBattleType = configItemBattleGrenade.item_battle_type;
            itemBattleData.itemFunctionType = configItemBattleGrenade.item_function_type;

            UpdatePlayerItemBattleData(DataKeyUtilites.ToKey(configItemBattleGrenade.id), itemBattleData);

            yield return new WaitUntil(() => GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(configItemBattleGrenade.id)));
        }

        ConfigItemBattleRecord configItemBattleHp = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.hp_buff);
        if (!GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(configItemBattleHp.id)))
        {
            ItemBattleData itemBattleData = new ItemBattleData();
            itemBattleData.id = configItemBattleHp.id;
            itemBattleData.amount = ConfigManager.configDefaultNewUser.GetListItemDefault().Find(x => x.rewardObjectType == ObjectType.item_battle && x.rewardObjectID == configItemBattleHp.id)?.rewardAmount ?? 0;
            itemBattleData.itemBattleType = configItemBattleHp.item_battle_type;
            itemBattleData.itemFunctionType = configItemBattleHp.item_function_type;

            UpdatePlayerItemBattleData(DataKeyUtilites.ToKey(configItemBattleHp.id), itemBattleData);

            yield return new WaitUntil(() => GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(configItemBattleHp.id)));
        }

        // Each function type is looked up separately. If the config holds two records with the
        // same function type, only the first is seeded.
        ConfigItemBattleRecord configItemBattleDamageBuff = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.damage_buff);
        if (!GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(configItemBattleDamageBuff.id)))
        {
            ItemBattleData itemBattleData = new ItemBattleData();
            itemBattleData.id = configItemBattleDamageBuff.id;
            itemBattleData.amount = ConfigManager.configDefaultNewUser.GetListItemDefault().Find(x => x.rewardObjectType == ObjectType.item_battle && x.rewardObjectID == configItemBattleDamageBuff.id)?.rewardAmount ?? 0;
            itemBattleData.itemBattleType = configItemBattleDamageBuff.item_battle_type;
            itemBattleData.itemFunctionType = configItemBattleDamageBuff.item_function_type;

            UpdatePlayerItemBattleData(DataKeyUtilites.ToKey(configItemBattleDamageBuff.id), itemBattleData);

            yield return new WaitUntil(() => GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(configItemBattleDamageBuff.id)));
        }

        ConfigItemBattleRecord configItemBattleDoubleCash = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.double_cash);
        if (!GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(configItemBattleDoubleCash.id)))
        {
            ItemBattleData itemBattleData = new ItemBattleData();
            itemBattleData.id = configItemBattleDoubleCash.id;
            itemBattleData.amount = ConfigManager.configDefaultNewUser.GetListItemDefault().Find(x => x.rewardObjectType == ObjectType.item_battle && x.rewardObjectID == configItemBattleDoubleCash.id)?.rewardAmount ?? 0;
            itemBattleData.itemBattleType = configItemBattleDoubleCash.item_battle_type;
            itemBattleData.itemFunctionType = configItemBattleDoubleCash.item_function_type;

            UpdatePlayerItemBattleData(DataKeyUtilites.ToKey(configItemBattleDoubleCash.id), itemBattleData);

            yield return new WaitUntil(() => GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(configItemBattleDoubleCash.id)));
        }

        ConfigItemBattleRecord configItemBattleDoubleCritical = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.double_critical);
        if (!GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(configItemBattleDoubleCritical.id)))
        {
            ItemBattleData itemBattleData = new ItemBattleData();
            itemBattleData.id = configItemBattleDoubleCritical.id;
            itemBattleData.amount = ConfigManager.configDefaultNewUser.GetListItemDefault().Find(x => x.rewardObjectType == ObjectType.item_battle && x.rewardObjectID == configItemBattleDoubleCritical.id)?.rewardAmount ?? 0;
            itemBattleData.itemBattleType = configItemBattleDoubleCritical.item_battle_type;
            itemBattleData.itemFunctionType = configItemBattleDoubleCritical.item_function_type;

            UpdatePlayerItemBattleData(DataKeyUtilites.ToKey(configItemBattleDoubleCritical.id), itemBattleData);

            yield return new WaitUntil(() => GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(configItemBattleDoubleCritical.id)));
        }

        ConfigItemBattleRecord configItemBattleROFBuff = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.rate_of_fire_buff);
        if (!GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(configItemBattleROFBuff.id)))
        {
            ItemBattleData itemBattleData = new ItemBattleData();
            itemBattleData.id = configItemBattleROFBuff.id;
            itemBattleData.amount = ConfigManager.configDefaultNewUser.GetListItemDefault().Find(x => x.rewardObjectType == ObjectType.item_battle && x.rewardObjectID == configItemBattleROFBuff.id)?.rewardAmount ?? 0;
            itemBattleData.itemBattleType = configItemBattleROFBuff.item_battle_type;
            itemBattleData.itemFunctionType = configItemBattleROFBuff.item_function_type;

            UpdatePlayerItemBattleData(DataKeyUtilites.ToKey(configItemBattleROFBuff.id), itemBattleData);

            yield return new WaitUntil(() => GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(configItemBattleROFBuff.id)));
        }

        #endregion

        #region WEAPON

        // Each starting weapon id from the default config that the player does not yet own gets a
        // level 1 entry. Its stats are copied from the weapon config and it gets skin id 1, the
        // same values UnlockWeapon uses.
        List<int> listNewUserWeapon = ConfigManager.configDefault.GetListNewUserWeaponID();
        foreach (var id in listNewUserWeapon)
        {
            ConfigWeaponRecord configWeapon = ConfigManager.configWeapon.GetRecord(id);
            if (!GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(configWeapon.id)))
            {
                WeaponData wpData = new WeaponData();
                wpData.id = configWeapon.id;
                wpData.level = 1;
                wpData.damageUI = configWeapon.progressDamage;
                wpData.accuracyUI = configWeapon.progressAccuracy;
                wpData.criticalUI = configWeapon.progressCritical;
                wpData.weaponPower = configWeapon.weaponPower;
                wpData.idSkin = 1;

                UpdateWeaponAvailableData(DataKeyUtilites.ToKey(configWeapon.id), wpData);
                // Every newly added weapon also overwrites slot 1, so slot 1 ends up holding the
                // last new weapon in list order. For example, ids [3, 5] both missing leaves
                // weapon 5 in slot 1. Weapons already owned never touch slot 1.
                UpdateWeaponDataSlot1(wpData);

                yield return new WaitUntil(() => GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(configWeapon.id)));
            }
        }

        #endregion

        #region CHEST

        // Only chests flagged watch_ad get a free-time entry. The first free time is now plus
        // time_free seconds, so time_free 3600 at 10:00:00 stores 11:00:00 as DateTime.ToString()
        // text.
        foreach (var configChest in ConfigManager.configChest.records)
        {
            if (configChest.watch_ad && !GetDateTimeChest().ContainsKey(DataKeyUtilites.ToKey(configChest.id)))
            {
                ChestFreeTimeData chestFreeTimeData = new ChestFreeTimeData();
                chestFreeTimeData.idChest = configChest.id;
                chestFreeTimeData.nextTimeFree = (SingletonMono<GameTimestampManager>.instance.GetCurrentTime() + TimeSpan.FromSeconds(configChest.time_free)).ToString();

                UpdateDateTimeChest(DataKeyUtilites.ToKey(configChest.id), chestFreeTimeData);

                yield return new WaitUntil(() => GetDateTimeChest().ContainsKey(DataKeyUtilites.ToKey(configChest.id)));
            }
        }

        #endregion

        #region DAILYLOGIN

        // A negative day count means daily-login data was never set. The last login is stored as
        // one day before now, with no days counted yet and an empty daily shop list.
        if (GetPlayerDailyLoginData().numberDayLogin < 0)
        {
            PlayerDailyLoginData playerDailyLoginData = new PlayerDailyLoginData();
            playerDailyLoginData.numberDayLogin = 0;
            playerDailyLoginData.lastDayLogin = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().AddDays(-1).ToString();
            playerDailyLoginData.isDoneDailyLogin = false;
            playerDailyLoginData.listShopPackDaily = new List<ShopPackDailyData>();

            UpdatePlayerDailyLoginData(playerDailyLoginData);

            yield return new WaitUntil(() => GetPlayerDailyLoginData().numberDayLogin >= 0);
        }

        #endregion

        #region REFRESHQUEST_TIME

        // The first refresh moment is 23:59:59 of the current game day. For example, a current
        // time of 14:15 stores that same day at 23:59:59.
        if (string.IsNullOrEmpty(GetDateTimeRefreshQuest().nextTimeRefresh))
        {
            DateTime now = SingletonMono<GameTimestampManager>.instance.GetCurrentTime();

            RefreshQuestDateTimeData refreshQuestDateTimeData = new RefreshQuestDateTimeData();
            refreshQuestDateTimeData.nextTimeRefresh = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59).ToString();

            UpdateDateTimeRefreshQuest(refreshQuestDateTimeData);

            yield return new WaitUntil(() => !string.IsNullOrEmpty(GetDateTimeRefreshQuest().nextTimeRefresh));
        }

        #endregion

        #region MAINQUEST

        // PlayerQuestObjectData is only a holder here. Just its playerMainQuestData is written,
        // starting at reward id 1 with no quests done.
        if (GetPlayerMainQuestData() == null)
        {
            PlayerQuestObjectData playerQuestData = new PlayerQuestObjectData();
            playerQuestData.playerMainQuestData = new PlayerMainQuestData();
            playerQuestData.playerMainQuestData.currentMainQuestRewardID = 1;
            playerQuestData.playerMainQuestData.currentNumberQuestDone = 0;
            playerQuestData.playerMainQuestData.listMainQuestData = new List<MainQuestData>();

            UpdatePlayerMainQuestData(playerQuestData.playerMainQuestData);

            yield return new WaitUntil(() => GetPlayerMainQuestData() != null);
        }

        #endregion

        #region DAILYQUEST

        // One daily entry is built for every configured daily quest. Each starts with progress -1
        // and state InProgress, and the creation time is stored so the set can be dated.
        if (GetPlayerDailyQuestData() == null)
        {
            PlayerQuestObjectData playerQuestData = new PlayerQuestObjectData();
            playerQuestData.playerDailyQuestData = new PlayerDailyQuestData();
            playerQuestData.playerDailyQuestData.currentDailyQuestRewardID = 1;
            playerQuestData.playerDailyQuestData.currentNumberDailyQuestDone = 0;
            playerQuestData.playerDailyQuestData.currentDateCreateQuest = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().ToString();
            playerQuestData.playerDailyQuestData.isClaimSumQuest = false;
            playerQuestData.playerDailyQuestData.listDailyQuestData = new List<DailyQuestData>();

            List<ConfigDailyQuestRecord> listConfigDailyQuest = ConfigManager.configDailyQuest.GetListConfigDailyQuest();
            foreach (var n in listConfigDailyQuest)
            {
                playerQuestData.playerDailyQuestData.listDailyQuestData.Add(new DailyQuestData()
                {
                    id = n.id,
                    progress = -1,
                    questState = QuestState.InProgress
                });
            }

            UpdatePlayerDailyQuestData(playerQuestData.playerDailyQuestData);

            yield return new WaitUntil(() => GetPlayerDailyQuestData() != null);
        }

        #endregion

        #region ACHIEVEMENT

        // No wait follows this write, so the campaign step can run before the achievement data
        // shows up. UpdateStateQuest separately creates achievement data when it reads null.
        if (GetPlayerAchievementData() == null)
        {
            PlayerQuestObjectData playerQuestData = new PlayerQuestObjectData();
            playerQuestData.playerAchievementData = new PlayerAchievementData();
            playerQuestData.playerAchievementData.listAchievementData = new List<AchievementData>();

            UpdatePlayerAchievementData(playerQuestData.playerAchievementData);
        }

        #endregion

        #region CAMPAIGN

        // A current campaign below 1 means campaign data was never set. Campaign 1 is made
        // current, and its record is created with zero stars and no missions. WinMission indexes
        // the campaign dictionary by id, so that record has to exist.
        if (GetIdCurrentCampaign() < 1)
        {
            PlayerCampaignData playerCampaignData = new PlayerCampaignData();
            playerCampaignData.idCurrentCampaign = 1;
            UpdateIdCurrentCampaign(playerCampaignData.idCurrentCampaign);

            CampaignData campaignData = new CampaignData();
            campaignData.id = 1;
            campaignData.totalStar = 0;
            campaignData.dicMissionData = new Dictionary<string, MissionData>();
            UpdatePlayerCampaignData(DataKeyUtilites.ToKey(campaignData.id), campaignData);

            yield return new WaitUntil(() => GetIdCurrentCampaign() >= 1);
        }

        #endregion

        #region TUTORIAL

        // A negative tutorial step means the tutorial was never started. It begins at step 0.
        if (GetTutorialData().indexStep < 0)
        {
            PlayerTutorialData playerTutorialData = new PlayerTutorialData();
            playerTutorialData.indexStep = 0;

            UpdateTutorialData(playerTutorialData);

            yield return new WaitUntil(() => GetTutorialData().indexStep >= 0);
        }

        #endregion

        #region SETTING

        // Kept in Unity PlayerPrefs on the device, not in the player database. The 0.5 default is
        // written only when the key is absent, so a value the user already chose is kept.
        if (!PlayerPrefs.HasKey("Sensitivity"))
        {
            PlayerPrefs.SetFloat("Sensitivity", 0.5f);
        }

        #endregion

        // Reached only after every section above has been confirmed, apart from achievements,
        // which are not waited on. A null callBack is allowed.
        callBack?.Invoke();
    }

    #region MARKET

    /// <summary>
    /// A null result means no reset time has been stored yet, and OnCreateData depends on that.
    /// </summary>
    public override string GetTimeResetMarketData()
    {
        return (string)databaseModel.ReadData(DataPath.PLAYER_TIMERESET_MARKET_DATA);
    }

    public override void UpdateTimeResetMarketData(string timeResetMarket, Action<bool> callBack)
    {
        databaseModel.UpdateData<string>(DataPath.PLAYER_TIMERESET_MARKET_DATA, timeResetMarket, callBack);
    }

    public override Dictionary<string, MarketData> GetListMarketData()
    {
        return (Dictionary<string, MarketData>)databaseModel.ReadData(DataPath.PLAYER_MARKET_DATA);
    }

    /// <summary>
    /// Sets one market entry by key. UpdateDicMarketData below replaces the whole dictionary at the
    /// same path.
    /// </summary>
    public override void UpdateMarketData(string id, MarketData marketData, Action<bool> callBack = null)
    {
        databaseModel.UpdateDataDictionary<string, MarketData>(DataPath.PLAYER_MARKET_DATA, id, marketData, callBack);
    }

    public override void UpdateDicMarketData(Dictionary<string, MarketData> dic, Action<bool> callBack)
    {
        databaseModel.UpdateData<Dictionary<string, MarketData>>(DataPath.PLAYER_MARKET_DATA, dic, callBack);
    }

    #endregion

    #region INFO

    public override PlayerInfo GetPlayerInfo()
    {
        return (PlayerInfo)databaseModel.ReadData(DataPath.PLAYER_INFO_DATA);
    }

    public override void UpdatePlayerInfo(PlayerInfo playerInfo, Action<bool> callBack = null)
    {
        databaseModel.UpdateData<PlayerInfo>(DataPath.PLAYER_INFO_DATA, playerInfo, callBack);
    }

    /// <summary>
    /// Adds experience and allows at most one level-up per call. For example, at level 3 with 80 of
    /// 100 experience, adding 50 gives 130, which reaches 100. The level becomes 4, the record for
    /// level 5 is loaded, the total becomes 30, and the new threshold is level 5's exp_collect. A
    /// large gain can leave the total above the new threshold until the next call.
    /// </summary>
    public override void UpdateExp(int amountExp, Action<bool> callBack)
    {
        PlayerInfo player = GetPlayerInfo();

        // At max level the experience is discarded. The info is still rewritten unchanged, so
        // callBack is still invoked through the write.
        if (player.isLevelMax)
        {
            UpdatePlayerInfo(player, callBack);
            return;
        }

        player.currentTotalExp += amountExp;

        if (player.currentTotalExp >= player.expToReachNextLevel)
        {
            player.currentUserLevel += 1;
            // The threshold for the new level comes from the record one level higher, the same
            // convention OnCreateData uses with record 2.
            ConfigUserLevelRecord configUserLevel = ConfigManager.configUserLevel.GetRecord(player.currentUserLevel + 1);

            // No record for the next level means the new level is the last one. The player is
            // flagged at max, the quest log is skipped, and the leftover experience is not
            // subtracted.
            if (configUserLevel == null)
            {
                player.isLevelMax = true;
                UpdatePlayerInfo(player, callBack);
                return;
            }

            // Tells the quest system about a real level gain only. This point is not reached when
            // the player has just hit max level.
            SingletonMono<QuestController>.instance.LogQuest(new QuestActionData()
            {
                questActionType = QuestActionType.UserLevel
            });
            player.currentTotalExp -= player.expToReachNextLevel;
            player.expToReachNextLevel = configUserLevel.exp_collect;
        }

        UpdatePlayerInfo(player, callBack);
    }

    #endregion

    #region ITEM

    public override Dictionary<string, ItemData> GetPlayerItemData()
    {
        return (Dictionary<string, ItemData>)databaseModel.ReadData(DataPath.PLAYER_ITEM_DATA);
    }

    public override void UpdatePlayerItemData(string id, ItemData itemData, Action<bool> callBack = null)
    {
        databaseModel.UpdateDataDictionary<string, ItemData>(DataPath.PLAYER_ITEM_DATA, id, itemData, callBack);
    }

    /// <summary>
    /// The amount is a signed change added to the stored count, with no lower bound check. The
    /// indexer throws KeyNotFoundException when the item key is missing, because, unlike materials
    /// and skins, items are not created here.
    /// </summary>
    public override void UpdateAmountPlayerItemData(string id, int amount, Action<bool> callBack)
    {
        ItemData itemData = GetPlayerItemData()[id];
        itemData.amount += amount;

        UpdatePlayerItemData(id, itemData, callBack);
    }

    #endregion

    #region ITEM BATTLE

    public override Dictionary<string, ItemBattleData> GetPlayerItemBattleData()
    {
        return (Dictionary<string, ItemBattleData>)databaseModel.ReadData(DataPath.PLAYER_ITEMBATTLE_DATA);
    }

    public override void UpdatePlayerItemBattleData(string id, ItemBattleData itemBattleData, Action<bool> callBack = null)
    {
        databaseModel.UpdateDataDictionary<string, ItemBattleData>(DataPath.PLAYER_ITEMBATTLE_DATA, id, itemBattleData, callBack);
    }

    /// <summary>
    /// Same signed-change rule as items. The battle item must already exist under this key, or the
    /// indexer throws.
    /// </summary>
    public override void UpdateAmountPlayerItemBattleData(string id, int amount, Action<bool> callBack)
    {
        ItemBattleData itemBattleData = GetPlayerItemBattleData()[id];
        itemBattleData.amount += amount;

        UpdatePlayerItemBattleData(id, itemBattleData, callBack);
    }

    #endregion

    #region MATERIAL

    public override Dictionary<string, MaterialData> GetPlayerMaterialData()
    {
        return (Dictionary<string, MaterialData>)databaseModel.ReadData(DataPath.PLAYER_MATERIAL_DATA);
    }

    public override void UpdatePlayerMaterialData(string id, MaterialData materialData, Action<bool> callBack)
    {
        databaseModel.UpdateDataDictionary<string, MaterialData>(DataPath.PLAYER_MATERIAL_DATA, id, materialData, callBack);
    }

    /// <summary>
    /// Creates a missing material before adding to it. The key is turned back into a config id with
    /// FromKey, and the zero-amount entry is written under ToKey(config id). The callback then
    /// reads it back under the original id, so ToKey(FromKey(id)) must equal id for the follow-up
    /// lookup to find the entry. callBack is invoked by the second write.
    /// </summary>
    public override void UpdateAmountPlayerMaterialData(string id, int amount, Action<bool> callBack)
    {
        if (!GetPlayerMaterialData().ContainsKey(id))
        {
            ConfigMaterialRecord configMaterial = ConfigManager.configMaterial.GetRecord(DataKeyUtilites.FromKey(id));

            MaterialData data = new MaterialData();
            data.objectType = ObjectType.material;
            data.id = configMaterial.id;
            data.materialType = configMaterial.materialType;
            data.weaponType = configMaterial.weaponType;
            data.amount = 0;

            // The addition runs in this completion callback, so the new entry is in the dictionary
            // before its amount is read and increased.
            UpdatePlayerMaterialData(DataKeyUtilites.ToKey(configMaterial.id), data, (isOk) =>
            {
                MaterialData materialData = GetPlayerMaterialData()[id];
                materialData.amount += amount;

                UpdatePlayerMaterialData(id, materialData, callBack);
            });
        }
        else
        {
            MaterialData materialData = GetPlayerMaterialData()[id];
            materialData.amount += amount;

            UpdatePlayerMaterialData(id, materialData, callBack);
        }
        
    }

    #endregion

    #region SKIN

    public override Dictionary<string, SkinPartData> GetPlayerSkinData()
    {
        return (Dictionary<string, SkinPartData>)databaseModel.ReadData(DataPath.PLAYER_SKIN_DATA);
    }

    public override void UpdatePlayerSkinData(string id, SkinPartData skinData, Action<bool> callBack)
    {
        databaseModel.UpdateDataDictionary<string, SkinPartData>(DataPath.PLAYER_SKIN_DATA, id, skinData, callBack);
    }

    /// <summary>
    /// Same two-step create-then-add flow as materials. A new skin part starts locked with amount
    /// 0, and the original id must survive the FromKey and ToKey round trip.
    /// </summary>
    public override void UpdateAmountPlayerSkinData(string id, int amount, Action<bool> callBack)
    {
        if (!GetPlayerSkinData().ContainsKey(id))
        {
            ConfigSkinRecord configSkin = ConfigManager.configSkin.GetRecord(DataKeyUtilites.FromKey(id));

            SkinPartData data = new SkinPartData();
            data.objectType = ObjectType.skin;
            data.id = configSkin.id;
            data.amount = 0;
            data.isUnlocked = false;

            UpdatePlayerSkinData(DataKeyUtilites.ToKey(configSkin.id), data, (isOk) =>
            {
                // The addition runs only if the creation write succeeded. On failure neither the
                // addition nor callBack happens.
                if (isOk)
                {
                    SkinPartData materialData = GetPlayerSkinData()[id];
                    materialData.amount += amount;
                    UpdatePlayerSkinData(id, materialData, callBack);
                }
            });
        }
        else
        {
            SkinPartData skinPartData = GetPlayerSkinData()[id];
            skinPartData.amount += amount;

            UpdatePlayerSkinData(id, skinPartData, callBack);
        }

    }

    #endregion

    #region WEAPON

    public override Dictionary<string, WeaponData> GetWeaponAvailableData()
    {
        return (Dictionary<string, WeaponData>)databaseModel.ReadData(DataPath.PLAYER_WEAPON_AVAILABLE_DATA);
    }

    public override void UpdateWeaponAvailableData(string id, WeaponData weaponData, Action<bool> callBack = null)
    {
        databaseModel.UpdateDataDictionary<string, WeaponData>(DataPath.PLAYER_WEAPON_AVAILABLE_DATA, id, weaponData, callBack);
    }

    public override WeaponData GetWeaponDataSlot1()
    {
        return (WeaponData)databaseModel.ReadData(DataPath.PLAYER_WEAPONSLOT1_DATA);
    }

    public override WeaponData GetWeaponDataSlot2()
    {
        return (WeaponData)databaseModel.ReadData(DataPath.PLAYER_WEAPONSLOT2_DATA);
    }

    public override void UpdateWeaponDataSlot1(WeaponData weaponData, Action<bool> callBack = null)
    {
        databaseModel.UpdateData<WeaponData>(DataPath.PLAYER_WEAPONSLOT1_DATA, weaponData, callBack);
    }

    public override void UpdateWeaponDataSlot2(WeaponData weaponData, Action<bool> callBack = null)
    {
        databaseModel.UpdateData<WeaponData>(DataPath.PLAYER_WEAPONSLOT2_DATA, weaponData, callBack);
    }

    /// <summary>
    /// Returns zero, one or two weapons, slot 1 first, and skips empty slots. The null checks use
    /// this instance's getters, while the added objects come from DataAPIManager's getters.
    /// </summary>
    public override List<WeaponData> GetAllWeaponEquipped()
    {
        List<WeaponData> weaponEquippeds = new List<WeaponData>();
        if (GetWeaponDataSlot1() != null)
        {
            weaponEquippeds.Add(SingletonMono<DataAPIManager>.instance.GetWeaponDataSlot1());
        }
        if (GetWeaponDataSlot2() != null)
        {
            weaponEquippeds.Add(SingletonMono<DataAPIManager>.instance.GetWeaponDataSlot2());
        }
        return weaponEquippeds;
    }

    /// <summary>
    /// Copies updated weapon data into whichever equipped slot holds the same weapon id. If both
    /// slots hold that id, both are written, and if neither does, nothing is. These writes take no
    /// callback.
    /// </summary>
    public override void UpdateAllWeaponSlot(WeaponData weaponDataSlot)
    {
        if (GetWeaponDataSlot1() != null && weaponDataSlot.id == GetWeaponDataSlot1().id)
        {
            UpdateWeaponDataSlot1(weaponDataSlot);
        }
        if (GetWeaponDataSlot2() != null && weaponDataSlot.id == GetWeaponDataSlot2().id)
        {
            UpdateWeaponDataSlot2(weaponDataSlot);
        }
    }
    

    /// <summary>
    /// Does nothing to owned weapons: an id already in the dictionary reports true without writing.
    /// A new weapon gets level 1, stats copied from config and skin 1, matching the starting
    /// weapons in OnCreateData. It is not equipped.
    /// </summary>
    public override void UnlockWeapon(int idWeapon, Action<bool> callback = null)
    {
        if (GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(idWeapon)))
        {
            callback?.Invoke(true);
            return;
        }

        ConfigWeaponRecord configWp = ConfigManager.configWeapon.GetRecord(idWeapon);

        WeaponData wpData = new WeaponData();
        wpData.id = configWp.id;
        wpData.level = 1;
        wpData.damageUI = configWp.progressDamage;
        wpData.accuracyUI = configWp.progressAccuracy;
        wpData.criticalUI = configWp.progressCritical;
        wpData.weaponPower = configWp.weaponPower;
        wpData.idSkin = 1;
        UpdateWeaponAvailableData(DataKeyUtilites.ToKey(idWeapon), wpData, callback);
    }

    /// <summary>
    /// An idWeaponReplaced of zero or less means there is no weapon to replace, and an owned
    /// idWeapon is written into slot 2. Otherwise the weapon goes into whichever slot currently
    /// holds idWeaponReplaced, checking slot 1 first. If neither slot matches, nothing is written
    /// and callback is not invoked.
    /// </summary>
    public override void EquipWeapon(int idWeapon, int idWeaponReplaced, Action<bool> callback = null)
    {
        WeaponData wpDataAvailable = new WeaponData();
        WeaponData wpDataReplace = new WeaponData();
        if (idWeaponReplaced <= 0)
        {
            if (GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(idWeapon)))
            {
                WeaponData wpData = GetWeaponAvailableData()[DataKeyUtilites.ToKey(idWeapon)];
                WeaponData wpDataSlot2 = GetWeaponDataSlot2();
                wpDataSlot2 = wpData;
                UpdateWeaponDataSlot2(wpDataSlot2, callback);
            }
        }
        else
        {
            if (GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(idWeapon)))
            {
                wpDataAvailable = GetWeaponAvailableData()[DataKeyUtilites.ToKey(idWeapon)];
            }

            if (GetWeaponDataSlot1().id == idWeaponReplaced)
            {
                wpDataReplace = GetWeaponDataSlot1();
                wpDataReplace = wpDataAvailable;
                UpdateWeaponDataSlot1(wpDataReplace, callback);
            }
            else if (GetWeaponDataSlot2().id == idWeaponReplaced)
            {
                wpDataReplace = GetWeaponDataSlot2();
                wpDataReplace = wpDataAvailable;
                UpdateWeaponDataSlot2(wpDataReplace, callback);
            }
        }
        
    }

    /// <summary>
    /// Swaps the slots by writing each one with the other's earlier value. Both writes receive
    /// callBack, so it can be invoked once per write.
    /// </summary>
    public override void SwitchWeapon(Action<bool> callBack)
    {
        WeaponData weaponDataSlot1 = GetWeaponDataSlot1();
        WeaponData weaponDataSlot2 = GetWeaponDataSlot2();

        UpdateWeaponDataSlot1(weaponDataSlot2, callBack);
        UpdateWeaponDataSlot2(weaponDataSlot1, callBack);
    }

    #endregion

    #region CHEST

    public override Dictionary<string, ChestFreeTimeData> GetDateTimeChest()
    {
        return (Dictionary<string, ChestFreeTimeData>)databaseModel.ReadData(DataPath.PLAYER_DATETIME_CHEST_DATA);
    }

    public override void UpdateDateTimeChest(string id, ChestFreeTimeData chestFreeTimeData, Action<bool> callBack = null)
    {
        databaseModel.UpdateDataDictionary<string, ChestFreeTimeData>(DataPath.PLAYER_DATETIME_CHEST_DATA, id, chestFreeTimeData, callBack);
    }

    /// <summary>
    /// Replaces the whole chest timer dictionary, unlike UpdateDateTimeChest, which sets one entry.
    /// </summary>
    public override void UpdateDicDateTimeChest(Dictionary<string, ChestFreeTimeData> dic, Action<bool> callBack)
    {
        databaseModel.UpdateData<Dictionary<string, ChestFreeTimeData>>(DataPath.PLAYER_DATETIME_CHEST_DATA, dic, callBack);
    }

    #endregion

    #region CAMPAIGN

    public override Dictionary<string, CampaignDateTimeData> GetDateTimeCampaign()
    {
        return (Dictionary<string, CampaignDateTimeData>)databaseModel.ReadData(DataPath.PLAYER_DATETIME_CAMPAIGN_DATA);
    }

    public override void UpdateDateTimeCampaign(string id, CampaignDateTimeData campaignDateTimeData, Action<bool> callBack)
    {
        databaseModel.UpdateDataDictionary<string, CampaignDateTimeData>(DataPath.PLAYER_DATETIME_CAMPAIGN_DATA, id, campaignDateTimeData, callBack);
    }

    #endregion

    #region REFRESHQUEST_TIME

    public override RefreshQuestDateTimeData GetDateTimeRefreshQuest()
    {
        return (RefreshQuestDateTimeData)databaseModel.ReadData(DataPath.PLAYER_DATETIME_REFRESHQUEST_DATA);
    }

    public override void UpdateDateTimeRefreshQuest(RefreshQuestDateTimeData campaignDateTimeData, Action<bool> callBack = null)
    {
        databaseModel.UpdateData<RefreshQuestDateTimeData>(DataPath.PLAYER_DATETIME_REFRESHQUEST_DATA, campaignDateTimeData, callBack);
    }

    #endregion

    #region CAMPAIGN

    public override int GetIdCurrentCampaign()
    {
        // Unboxing needs a boxed int at this path. A null value from the model throws instead of
        // returning 0.
        return (int)databaseModel.ReadData(DataPath.PLAYER_IDCURRENTCAMPAIGN_DATA);

    }

    public override void UpdateIdCurrentCampaign(int idCurrentCampaign, Action<bool> callback = null)
    {
        databaseModel.UpdateData<int>(DataPath.PLAYER_IDCURRENTCAMPAIGN_DATA, idCurrentCampaign, callback);
    }

    public override Dictionary<string, CampaignData> GetDicCampaignData()
    {
        return (Dictionary<string, CampaignData>)databaseModel.ReadData(DataPath.PLAYER_CAMPAIGN_DATA);
    }

    public override void UpdatePlayerCampaignData(string id, CampaignData campaignData, Action<bool> callBack = null)
    {
        databaseModel.UpdateDataDictionary<string, CampaignData>(DataPath.PLAYER_CAMPAIGN_DATA, id, campaignData, callBack);
    }

    /// <summary>
    /// Records only the first win of a mission. Replaying a recorded mission, even with more stars,
    /// changes nothing. After the new win it counts recorded missions that appear in the campaign's
    /// configured list. The campaign key must already exist in the campaign dictionary, or the
    /// first indexer throws.
    /// </summary>
    public override void WinMission(int idCampaign, int idMission, int star)
    {
        ConfigMapMissionRecord configCampaign = ConfigManager.configMapMission.GetRecord(idCampaign);
        if (!GetDicCampaignData()[DataKeyUtilites.ToKey(idCampaign)].dicMissionData.ContainsKey(DataKeyUtilites.ToKey(idMission)))
        {
            CampaignData campaignData = GetDicCampaignData()[DataKeyUtilites.ToKey(idCampaign)];
            MissionData missionData = new MissionData() { id = idMission, star = star};
            campaignData.dicMissionData.Add(DataKeyUtilites.ToKey(idMission), missionData);
            UpdatePlayerCampaignData(DataKeyUtilites.ToKey(idCampaign), campaignData);

            List<int> listMissionIdWin = new List<int>();
            foreach (var d in GetDicCampaignData()[DataKeyUtilites.ToKey(idCampaign)].dicMissionData)
            {
                if (configCampaign.GetListMissionID().Exists(x => x == d.Value.id))
                {
                    listMissionIdWin.Add(d.Value.id);
                }
            }

            // The next campaign unlocks only when every configured mission has been won and the
            // campaign played is at least the current one. For example, with campaign 2 listing
            // missions [4, 5, 6], winning 6 after 4 and 5 gives 3 ≥ 3. If the current id is 2, it
            // becomes 3. Finishing an older campaign while the current id is 3 unlocks nothing.
            if (listMissionIdWin.Count >= configCampaign.GetListMissionID().Count && GetIdCurrentCampaign() <= idCampaign)
            {
                idCampaign += 1;
                SingletonMono<DataAPIManager>.instance.UpdateIdCurrentCampaign(idCampaign, (isOk) =>
                {
                    // The new campaign record is created only after the current-campaign id write
                    // succeeds. It has no missions, and totalStar keeps its default.
                    if (isOk)
                    {
                        CampaignData campaignData = new CampaignData();
                        campaignData.id = idCampaign;
                        campaignData.dicMissionData = new Dictionary<string, MissionData>();

                        SingletonMono<DataAPIManager>.instance.UpdatePlayerCampaignData(DataKeyUtilites.ToKey(idCampaign), campaignData);
                    }
                });
            }
        }
    }

    #endregion

    #region DAILYLOGIN

    public override PlayerDailyLoginData GetPlayerDailyLoginData()
    {
        return (PlayerDailyLoginData)databaseModel.ReadData(DataPath.PLAYER_DAILYLOGIN_DATA);
    }

    public override void UpdatePlayerDailyLoginData(PlayerDailyLoginData playerDailyLoginData, Action<bool> callBack = null)
    {
        databaseModel.UpdateData<PlayerDailyLoginData>(DataPath.PLAYER_DAILYLOGIN_DATA, playerDailyLoginData, callBack);
    }

    #endregion

    #region MAINQUEST

    public override PlayerMainQuestData GetPlayerMainQuestData()
    {
        return (PlayerMainQuestData)databaseModel.ReadData(DataPath.PLAYER_MAINQUEST_DATA);
    }

    public override void UpdatePlayerMainQuestData(PlayerMainQuestData playerMainQuestData, Action<bool> callBack = null)
    {
        databaseModel.UpdateData<PlayerMainQuestData>(DataPath.PLAYER_MAINQUEST_DATA, playerMainQuestData, callBack);

    }

    #endregion

    #region DAILYQUEST

    public override PlayerDailyQuestData GetPlayerDailyQuestData()
    {
        return (PlayerDailyQuestData)databaseModel.ReadData(DataPath.PLAYER_DAILYQUEST_DATA);
    }

    public override void UpdatePlayerDailyQuestData(PlayerDailyQuestData playerDailyQuestData, Action<bool> callBack = null)
    {
        databaseModel.UpdateData<PlayerDailyQuestData>(DataPath.PLAYER_DAILYQUEST_DATA, playerDailyQuestData, callBack);
    }

    #endregion

    #region ACHIEVEMENT

    public override PlayerAchievementData GetPlayerAchievementData()
    {
        return (PlayerAchievementData)databaseModel.ReadData(DataPath.PLAYER_ACHIEVEMENT_DATA);
    }

    public override void UpdatePlayerAchievementData(PlayerAchievementData playerAchievementData, Action<bool> callBack = null)
    {
        databaseModel.UpdateData<PlayerAchievementData>(DataPath.PLAYER_ACHIEVEMENT_DATA, playerAchievementData, callBack);
    }

    #endregion

    #region TUTORIAL

    public override PlayerTutorialData GetTutorialData()
    {
        return (PlayerTutorialData)databaseModel.ReadData(DataPath.PLAYER_TUTORIAL_DATA);
    }

    public override void UpdateTutorialData(PlayerTutorialData playerTutorialData, Action<bool> callBack = null)
    {
        databaseModel.UpdateData<PlayerTutorialData>(DataPath.PLAYER_TUTORIAL_DATA, playerTutorialData, callBack);
    }

    #endregion

    #region PACKET

    public override Dictionary<string, PacketData> GetPacketData()
    {
        return (Dictionary<string, PacketData>)databaseModel.ReadData(DataPath.PLAYER_PACKET_DATA);
    }

    public override void UpdatePacketData(string id, PacketData packetData, Action<bool> callBack)
    {
        databaseModel.UpdateDataDictionary<string, PacketData>(DataPath.PLAYER_PACKET_DATA, id, packetData, callBack);
    }

    #endregion

    #region OBJECT

    /// <summary>
    /// Applies a batch to one in-memory PlayerObjectData snapshot and writes it back once at the
    /// end. Items need existing entries because the indexer throws otherwise, while missing
    /// materials and skins are created at 0 first. Experience and weapons go through separate
    /// writes that also receive callBack, so callBack can be invoked more than once. Example: gold
    /// 100 plus three of a new material 7 adds 100 gold, creates material 7 at 0 and raises it to
    /// 3, all in one write.
    /// </summary>
    public override void CollectRewardObjectData(List<RewardData> listRewardData, Action<bool> callBack)
    {
        PlayerObjectData playerObjectData = (PlayerObjectData)databaseModel.ReadData(DataPath.PLAYER_OBJECT_DATA);

        foreach (var rewardData in listRewardData)
        {
            switch (rewardData.objectType)
            {
                case ObjectType.item:
                    if (rewardData.itemType == ItemType.exp)
                    {
                        UpdateExp(rewardData.amountReward, callBack);
                        // continue moves to the next reward in the foreach. Experience is stored
                        // through UpdateExp's own write, not in the snapshot.
                        continue;
                    }

                    // Items are resolved by itemType through the config, not by objectID.
                    ConfigItemRecord configItem = ConfigManager.configItem.records.Find(x => x.item_type == rewardData.itemType);
                    playerObjectData.playerItemData.dicItemData[DataKeyUtilites.ToKey(configItem.id)].amount += rewardData.amountReward;
                    break;

                case ObjectType.item_battle:
                    playerObjectData.playerItemBattleData.dicItemBattleData[DataKeyUtilites.ToKey(rewardData.objectID)].amount += rewardData.amountReward;
                    break; 

                case ObjectType.material:
                    if (!playerObjectData.playerMaterialData.dicMaterialData.ContainsKey(DataKeyUtilites.ToKey(rewardData.objectID)))
                    {
                        ConfigMaterialRecord configMaterial = ConfigManager.configMaterial.GetRecord(rewardData.objectID);
                        playerObjectData.playerMaterialData.dicMaterialData[DataKeyUtilites.ToKey(rewardData.objectID)] = new MaterialData() { objectType = ObjectType.material, id = configMaterial.id, materialType = configMaterial.materialType, weaponType = configMaterial.weaponType, amount = 0 };
                    }
                    playerObjectData.playerMaterialData.dicMaterialData[DataKeyUtilites.ToKey(rewardData.objectID)].amount += rewardData.amountReward;
                    break;

                case ObjectType.skin:
                    if (!playerObjectData.playerSkinData.dicSkinPartData.ContainsKey(DataKeyUtilites.ToKey(rewardData.objectID)))
                    {
                        ConfigSkinRecord configSkin = ConfigManager.configSkin.GetRecord(rewardData.objectID);
                        playerObjectData.playerSkinData.dicSkinPartData[DataKeyUtilites.ToKey(rewardData.objectID)] = new SkinPartData() { objectType = ObjectType.skin, id = configSkin.id, amount = 0, isUnlocked = false };
                    }
                    playerObjectData.playerSkinData.dicSkinPartData[DataKeyUtilites.ToKey(rewardData.objectID)].amount += rewardData.amountReward;
                    break;
                case ObjectType.gun:
                    // The analytics event is logged for every gun reward, including ones already
                    // owned, where UnlockWeapon just reports true.
                    FirebaseAnalytics.LogEvent("WEAPON_BUY_PACK");
                    UnlockWeapon(rewardData.objectID, callBack);
                    break;
            }
        }

        databaseModel.UpdateData<PlayerObjectData>(DataPath.PLAYER_OBJECT_DATA, playerObjectData, callBack);
    }

    /// <summary>
    /// Applies a single reward with one per-type update. Experience goes to UpdateExp. Items are
    /// resolved by itemType, and the other types use objectID. For object types with no case here,
    /// nothing is written and callBack is never invoked.
    /// </summary>
    public override void CollectReward(RewardData rewardData, Action<bool> callBack)
    {
        switch (rewardData.objectType)
        {
            case ObjectType.item:
                if (rewardData.itemType == ItemType.exp)
                {
                    UpdateExp(rewardData.amountReward, callBack);
                    return;
                }

                ConfigItemRecord configItem = ConfigManager.configItem.records.Find(x => x.item_type == rewardData.itemType);
                UpdateAmountPlayerItemData(DataKeyUtilites.ToKey(configItem.id), rewardData.amountReward, callBack);
                break;

            case ObjectType.item_battle:
                UpdateAmountPlayerItemBattleData(DataKeyUtilites.ToKey(rewardData.objectID), rewardData.amountReward, callBack);
                break;

            case ObjectType.material:
                UpdateAmountPlayerMaterialData(DataKeyUtilites.ToKey(rewardData.objectID), rewardData.amountReward, callBack);
                break;

            case ObjectType.skin:
                UpdateAmountPlayerSkinData(DataKeyUtilites.ToKey(rewardData.objectID), rewardData.amountReward, callBack);
                break;
            case ObjectType.gun:
                FirebaseAnalytics.LogEvent("WEAPON_BUY_PACK");
                UnlockWeapon(rewardData.objectID, callBack);
                break;
        }
    }

    /// <summary>
    /// Returns -1 for types that have no stored count, such as guns. For the four counted types, an
    /// id the player does not hold throws KeyNotFoundException rather than returning 0.
    /// </summary>
    public override int GetObjectAmount(ObjectType objType, int objID)
    {
        switch (objType)
        {
            case ObjectType.item:
                return GetPlayerItemData()[DataKeyUtilites.ToKey(objID)].amount;
            case ObjectType.item_battle:
                return GetPlayerItemBattleData()[DataKeyUtilites.ToKey(objID)].amount;
            case ObjectType.material:
                return GetPlayerMaterialData()[DataKeyUtilites.ToKey(objID)].amount;
            case ObjectType.skin:
                return GetPlayerSkinData()[DataKeyUtilites.ToKey(objID)].amount;

            default:
                return -1;
        }
    }

    /// <summary>
    /// The amount is a signed change for counted types. For guns the amount is ignored, and
    /// UnlockWeapon is called without a callback, so callBack is never invoked in that case.
    /// </summary>
    public override void ChangeObjectDataAmount(ObjectType objectType, int id, int amount, Action<bool> callBack)
    {
        switch (objectType)
        {
            case ObjectType.item:
                UpdateAmountPlayerItemData(DataKeyUtilites.ToKey(id), amount, callBack);
                break;
            case ObjectType.item_battle:
                UpdateAmountPlayerItemBattleData(DataKeyUtilites.ToKey(id), amount, callBack);
                break;
            case ObjectType.material:
                UpdateAmountPlayerMaterialData(DataKeyUtilites.ToKey(id), amount, callBack);
                break;
            case ObjectType.skin:
                UpdateAmountPlayerSkinData(DataKeyUtilites.ToKey(id), amount, callBack);
                break;
            case ObjectType.gun:
                UnlockWeapon(id);
                break;
        }
    }

    /// <summary>
    /// Turns an item type into its config id, the key for the player's item dictionary, and then
    /// applies a signed change to that item's count.
    /// </summary>
    public override void ChangeItemAmount(ItemType itemType, int amount, Action<bool> callBack)
    {
        ConfigItemRecord configItem = ConfigManager.configItem.records.Find(x => x.item_type == itemType);
        UpdateAmountPlayerItemData(DataKeyUtilites.ToKey(configItem.id), amount, callBack);
    }

    /// <summary>
    /// Throws if the config has no record of this type, or if the player has no entry for that
    /// item.
    /// </summary>
    public override int GetItemAmount(ItemType itmType)
    {
        ConfigItemRecord configItem = ConfigManager.configItem.records.Find(x => x.item_type == itmType);
        return GetPlayerItemData()[DataKeyUtilites.ToKey(configItem.id)].amount;
    }

    #endregion

    #region QUEST

    /// <summary>
    /// Adds one completed main quest toward the current reward tier. When the count reaches that
    /// tier's num_quest, it is held at num_quest and the flag is set. For example, with num_quest
    /// 5, a count going from 4 to 5 sets the flag true, and 2 to 3 leaves it false.
    /// </summary>
    public override bool DoneOneMainQuest()
    {
        bool isDoneOneMainQuest = false;

        PlayerMainQuestData playerMainQuestData = GetPlayerMainQuestData();

        playerMainQuestData.currentNumberQuestDone += 1;

        UpdatePlayerMainQuestData(playerMainQuestData, (isOk) =>
        {
            if (isOk)
            {
                ConfigMainQuestRewardRecord configMainQuestReward = ConfigManager.configMainQuestReward.GetRecord(GetPlayerMainQuestData().currentMainQuestRewardID);

                if (GetPlayerMainQuestData().currentNumberQuestDone >= configMainQuestReward.num_quest)
                {
                    GetPlayerMainQuestData().currentNumberQuestDone = configMainQuestReward.num_quest;

                    isDoneOneMainQuest = true;
                }
                else
                {
                    isDoneOneMainQuest = false;
                }
            }
        });

        return isDoneOneMainQuest;
    }

    /// <summary>
    /// Adds one completed daily quest, then reports whether the done count has reached the number
    /// of daily quests in the list. For example, with 5 daily quests, a count going from 4 to 5
    /// returns true.
    /// </summary>
    public override bool DoneOneDailyQuest(Action<bool> callBack)
    {
        PlayerDailyQuestData playerDailyQuestData = GetPlayerDailyQuestData();

        playerDailyQuestData.currentNumberDailyQuestDone += 1;

        UpdatePlayerDailyQuestData(playerDailyQuestData, callBack);

        return GetPlayerDailyQuestData().currentNumberDailyQuestDone >= GetPlayerDailyQuestData().listDailyQuestData.Count;
    }

    /// <summary>
    /// Moves to the next main-quest reward tier and resets the done count to 0. The tier id never
    /// goes above the number of reward records. For example, with 10 records, id 10 becomes 11 and
    /// is set back to 10.
    /// </summary>
    public override void ClaimSumMainQuestReward()
    {
        PlayerMainQuestData playerMainQuestData = GetPlayerMainQuestData();
        playerMainQuestData.currentMainQuestRewardID += 1;

        UpdatePlayerMainQuestData(playerMainQuestData);

        if (GetPlayerMainQuestData().currentMainQuestRewardID >= ConfigManager.configMainQuestReward.records.Count)
        {
            GetPlayerMainQuestData().currentMainQuestRewardID = ConfigManager.configMainQuestReward.records.Count;
        }
        GetPlayerMainQuestData().currentNumberQuestDone = 0;
    }

    /// <summary>
    /// Marks the day's overall daily-quest reward as claimed. The flag starts false when
    /// OnCreateData creates the daily quest set.
    /// </summary>
    public override void ClaimSumDailyQuestReward()
    {
        PlayerDailyQuestData playerDailyQuestData = GetPlayerDailyQuestData();
        playerDailyQuestData.isClaimSumQuest = true;

        UpdatePlayerDailyQuestData(playerDailyQuestData);
    }

    /// <summary>
    /// Sends one quest progress event to three trackers. Main quests keep one entry per config
    /// slot, daily quests update every matching entry, and achievements keep one entry per group
    /// detail. Each tracker writes on its own with callBack, so callBack can be invoked zero times
    /// when nothing matches, or several times.
    /// </summary>
    public override void UpdateStateQuest(QuestData questData, Action<bool> callBack)
    {
        #region MAINQUEST
        PlayerMainQuestData playerMainQuestData = GetPlayerMainQuestData();

        // Matches on both quest detail id and quest type, and takes the first matching record.
        ConfigMainQuestRecord configMainQuest = ConfigManager.configMainQuest.records.Find(x => x.quest_detail_id == questData.questDetailID && x.quest_type == questData.questType);

        if (configMainQuest != null)
        {
            // A slot seen for the first time gets a new entry with the config's id and loop flag.
            // An occupied slot only has its progress replaced, so it keeps its earlier id and loop
            // flag.
            if (!playerMainQuestData.listMainQuestData.Exists(x => x.slotId == configMainQuest.slot))
            {
                playerMainQuestData.listMainQuestData.Add(new MainQuestData()
                {
                    id = configMainQuest.id,
                    progress = questData.progress,
                    isLoop = configMainQuest.is_loop,
                    slotId = configMainQuest.slot
                });
            }
            else
            {
                playerMainQuestData.listMainQuestData.Find(x => x.slotId == configMainQuest.slot).progress = questData.progress;
            }

            UpdatePlayerMainQuestData(playerMainQuestData, callBack);
        }
        #endregion

        #region DAILYQUEST
        PlayerDailyQuestData playerDailyQuestData = GetPlayerDailyQuestData();

        // Each daily entry is resolved through its config record. The whole daily object is
        // written once for every match, not once in total.
        for (int i = 0; i < playerDailyQuestData.listDailyQuestData.Count; i++)
        {
            ConfigDailyQuestRecord configDailyQuest = ConfigManager.configDailyQuest.GetRecord(playerDailyQuestData.listDailyQuestData[i].id);

            if (configDailyQuest.quest_detail_id == questData.questDetailID && configDailyQuest.quest_type == questData.questType)
            {
                playerDailyQuestData.listDailyQuestData[i].progress = questData.progress;
                playerDailyQuestData.listDailyQuestData[i].questState = questData.questState;

                UpdatePlayerDailyQuestData(playerDailyQuestData, callBack);
            }

        }
        #endregion

        #region ACHIEVEMENT

        PlayerAchievementData playerAchievementData = GetPlayerAchievementData();

        ConfigAchievementRecord configAchievement = ConfigManager.configAchievement.records.Find(x => x.questDetailID == questData.questDetailID && x.questType == questData.questType);

        if (configAchievement != null)
        {
            // Covers achievement data never having been stored, since OnCreateData does not wait
            // for that write.
            if (playerAchievementData == null)
            {
                playerAchievementData = new PlayerAchievementData();
                playerAchievementData.listAchievementData = new List<AchievementData>();
            }

            if (!playerAchievementData.listAchievementData.Exists(x => x.achievementGroupDetailID == configAchievement.achievementGroupDetail))
            {
                playerAchievementData.listAchievementData.Add(new AchievementData()
                {
                    id = configAchievement.id,
                    progress = questData.progress,
                    achievementGroupDetailID = configAchievement.achievementGroupDetail,
                    currentIndexDifficult = questData.questDifficultLevel
                });
            }
            else
            {
                // The new AchievementData is immediately replaced by the existing group entry,
                // which is then changed in place before the write below.
                var d = new AchievementData();

                d = playerAchievementData.listAchievementData.Find(x => x.achievementGroupDetailID == configAchievement.achievementGroupDetail);

                d.id = configAchievement.id;
                d.progress = questData.progress;
                // While the achievement is not done, its difficulty index follows the event. Once
                // it is done, only the id and progress change.
                if (!questData.isDoneAchievement)
                {
                    d.currentIndexDifficult = questData.questDifficultLevel; 
                }
            }

            UpdatePlayerAchievementData(playerAchievementData, callBack);
        }

        #endregion
    }

    #endregion

    #region ACCOUNT

    /// <summary>
    /// Clearing is left entirely to the model. No seeding is run again here.
    /// </summary>
    public override void ResetAllData()
    {
        databaseModel.ClearAllData();
    }

    /// <summary>
    /// Allows login when the stored device id is this device, is missing, or is one character or
    /// shorter. Otherwise it allows login only when the stored login time is more than 65 seconds
    /// older than server time. For example, another device seen 40 seconds ago refuses this login,
    /// while 70 seconds ago lets this device take over the device id. DateTime.Parse throws if the
    /// stored time is missing or unreadable.
    /// </summary>
    public bool CheckAcountLogin()
    {
        bool isLoginAllowed = false;
        string deviceId = (string)databaseModel.ReadData(DataPath.PLAYER_INFO_DATA_DEVICE);

        if (SystemInfo.deviceUniqueIdentifier == deviceId || deviceId == null || deviceId.Length <= 1)
        {
            databaseModel.UpdateData<string>(DataPath.PLAYER_INFO_DATA_DEVICE, SystemInfo.deviceUniqueIdentifier, null);
            isLoginAllowed = true;
        }
        else
        {
            string timeLogin = (string)databaseModel.ReadData(DataPath.PLAYER_INFO_DATA_TIMELOGIN);
            DateTime lastTimeLogin = DateTime.Parse(timeLogin);

            if ((SingletonMono<GameTimestampManager>.instance.GetServerTime() - lastTimeLogin).TotalSeconds > 65)
            {
                databaseModel.UpdateData<string>(DataPath.PLAYER_INFO_DATA_DEVICE, SystemInfo.deviceUniqueIdentifier, null);
                isLoginAllowed = true;
            }
            else
            {
                isLoginAllowed = false;
            }
        }

        if (isLoginAllowed)
        {
            // Starting and stopping by name lets StopCoroutine end a heartbeat started earlier
            // under the same name, so repeated logins do not run two loops.
            StopCoroutine("PushOnlineTime");
            StartCoroutine("PushOnlineTime");
        }

        return isLoginAllowed;
    }

    /// <summary>
    /// Writes the server time right away, then every 30 seconds writes the start time plus a
    /// multiple of 30 seconds, without asking the server again. For example, a start of 12:00:00
    /// writes 12:00:30, then 12:01:00. WaitForSeconds uses scaled time. The loop ends only when
    /// stopped, or when Unity ends it because the GameObject is disabled or destroyed.
    /// </summary>
    private IEnumerator PushOnlineTime()
    {
        databaseModel.UpdateData<string>(DataPath.PLAYER_INFO_DATA_TIMELOGIN, SingletonMono<GameTimestampManager>.instance.GetServerTime().ToString(), null);
        DateTime dateTime = SingletonMono<GameTimestampManager>.instance.GetServerTime();

        while (true)
        {
            yield return new WaitForSeconds(30f);
            dateTime = dateTime.AddSeconds(30);
            databaseModel.UpdateData<string>(DataPath.PLAYER_INFO_DATA_TIMELOGIN, dateTime.ToString(), null);
        }
    }

    /// <summary>
    /// Claims the account for this device, then on success stores the login time and watches the
    /// device path. This method does not start the PushOnlineTime heartbeat.
    /// </summary>
    public void RegisterAcountLogin()
    {
        databaseModel.UpdateData<string>(DataPath.PLAYER_INFO_DATA_DEVICE, SystemInfo.deviceUniqueIdentifier, (isOk) =>
        {
            if (isOk)
            {
                databaseModel.UpdateData<string>(DataPath.PLAYER_INFO_DATA_TIMELOGIN, SingletonMono<GameTimestampManager>.instance.GetServerTime().ToString(), null);
                RegisterValueChange(DataPath.PLAYER_INFO_DATA_DEVICE, (data) =>
                {
                    // The change payload is JSON, so a string value arrives quoted and has to be
                    // deserialized. A different id longer than 10 characters means another device
                    // took over, and the notify dialog is shown.
                    string deviceId = JsonConvert.DeserializeObject<string>(data);
                    if (deviceId != null && deviceId.Length > 10 && deviceId != SystemInfo.deviceUniqueIdentifier)
                    {
                        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyAccountLoginDialog);
                    }
                });
            }
        });
    }

    #endregion

    #endregion
}
