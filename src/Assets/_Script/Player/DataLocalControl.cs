/*
 * Keeps the player's saved data in a serialized DataLocalModel. Each Get method reads one value by
 * its DataPath and casts it to the expected type. Each Update method writes either a whole value
 * (UpdateData) or one entry of a keyed dictionary (UpdateDataDictionary), using string keys made
 * by DataKeyUtilites.ToKey. InitData first forwards the model's change event to the per-path
 * listeners added through RegisterValueChange, then fills in defaults for any missing record, then
 * signals the boot loader. Levelling, item counts, weapon slots, campaign missions, quests and
 * rewards are all built from read-modify-write pairs on top of these accessors, passing
 * Action<bool> callbacks through to the model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Read and write interface over the local model; the abstract surface is inherited from
/// DataController, and every override here routes through dataModel.
/// </summary>
public class DataLocalControl : DataController
{
    /// <summary>
    /// Assigned in the Unity inspector. InitData dereferences it straight away, so it must be set
    /// before InitData runs.
    /// </summary>
    [SerializeField] DataLocalModel dataModel;

    public DataLocalControl()
    {

    }



    /// <summary>
    /// Listeners are grouped per path in dicOnValueChange, so several subscribers on the same path
    /// all fire when TriggerEventData invokes that path's DataEventTrigger.
    /// </summary>
    public override void RegisterValueChange(string s, UnityAction<string> delegateDataChange)
    {
        string stringPath = s;
        // The first registration for a path creates its DataEventTrigger; later registrations only
        // add listeners to it.
        if (dicOnValueChange.ContainsKey(stringPath))
        {
            dicOnValueChange[stringPath].AddListener(delegateDataChange);
        }
        else
        {
            dicOnValueChange.Add(stringPath, new DataEventTrigger());
            dicOnValueChange[stringPath].AddListener(delegateDataChange);
        }
    }

    /// <summary>
    /// Receives the model's change notifications once InitData has subscribed it. A null payload,
    /// or a path nobody registered, is dropped without raising anything.
    /// </summary>
    public void TriggerEventData(string path, string data)
    {
        if (data != null)
            if (dicOnValueChange.ContainsKey(path))
            {
                dicOnValueChange[path].Invoke(data);
            }
    }

    public override void InitData()
    {
        // This subscription comes before CreateData, so any change events the model raises while
        // the defaults are written already reach listeners that were registered earlier.
        dataModel.OnDataEventModelTrigger.AddListener(TriggerEventData);

        // CreateData calls this callback at its very end, after issuing every default write. It
        // does not wait for those writes' own callbacks, so the boot loader is told initialisation
        // is done as soon as the writes are issued.
        CreateData(() =>
        {
            SingletonMono<BootLoaderManager>.instance.InitDataCompleted();
        });


    }

    //write data default
    void CreateData(Action callBack)
    {
        // A level of zero or below counts as "no profile yet". A new player starts at level 1, and
        // expToReachNextLevel comes from the level-2 record, since that is the threshold for the
        // next level. GetPlayerInfo must return a non-null object even before anything has been
        // saved.
        if (GetPlayerInfo().currentUserLevel <= 0)
        {
            PlayerInfo playerInfo = new PlayerInfo()
            {
                playerName = "Renlara Studio",
                currentUserLevel = 1,
                currentTotalExp = 0,
                expToReachNextLevel = ConfigManager.configUserLevel.GetRecord(2).exp_collect
            };
            UpdatePlayerInfo(playerInfo);
        }

        // A null reset time counts as "market never initialised". The market entries are written
        // only inside the callback and only when the time write reports success, so no entry is
        // stored without a reset time.
        if (GetTimeResetMarketData() == null)
        {
            PlayerMarketData playerMarketData = new PlayerMarketData()
            {
                timeResetMarket = DateTime.UtcNow.ToString(),
                listMarketData = new Dictionary<string, MarketData>()
            };
            UpdateTimeResetMarketData(playerMarketData.timeResetMarket, (isOk) =>
            {
                if (isOk)
                {
                    foreach (var item in playerMarketData.listMarketData)
                    {
                        UpdateMarketData(item.Key, item.Value);
                    }
                }
            });
        }
        //Item
        ConfigItemRecord itemCash = ConfigManager.configItem.records.Find(x => x.item_type == ItemType.cash);
        // List.Find returns the first record of the given type, or null. The config must therefore
        // contain an item of each type used here, or reading .id throws. An item already owned
        // keeps its saved amount, because only missing keys are written.
        if (!GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(itemCash.id)))
        {
            ItemData itemDataCash = new ItemData()
            {
                id = itemCash.id,
                amount = ConfigManager.configDefault.cashDefault,
                itemType = ItemType.cash
            };
            // The key is ToKey(id). Every later lookup (UpdateAmountPlayerItemData, GetItemAmount)
            // builds the same key from the config id, so the two forms must match.
            UpdatePlayerItemData(DataKeyUtilites.ToKey(itemCash.id), itemDataCash);
        }
        // Gold follows the same pattern as cash, taking its starting amount from
        // configDefault.goldDefault.
        ConfigItemRecord itemGold = ConfigManager.configItem.records.Find(x => x.item_type == ItemType.gold);
        if (!GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(itemGold.id)))
        {
            ItemData itemDataGold = new ItemData()
            {
                id = itemGold.id,
                amount = ConfigManager.configDefault.goldDefault,
                itemType = ItemType.gold
            };
            UpdatePlayerItemData(DataKeyUtilites.ToKey(itemGold.id), itemDataGold);
        }
        ConfigItemRecord itemExp = ConfigManager.configItem.records.Find(x => x.item_type == ItemType.exp);
        // Experience also exists as an item entry starting at 0. Note that CollectReward sends exp
        // rewards to UpdateExp on PlayerInfo instead of to this entry.
        if (!GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(itemExp.id)))
        {
            ItemData itemDataExp = new ItemData()
            {
                id = itemExp.id,
                amount = 0,
                itemType = ItemType.exp
            };
            UpdatePlayerItemData(DataKeyUtilites.ToKey(itemExp.id), itemDataExp);
        }

        ConfigItemRecord itemChestBronze = ConfigManager.configItem.records.Find(x => x.item_type == ItemType.bronze_chest);
        // The three chest items start at 0 and are seeded only if their key is missing.
        if (!GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(itemChestBronze.id)))
        {
            ItemData itemDataChestBronze = new ItemData()
            {
                id = itemChestBronze.id,
                amount = 0,
                itemType = ItemType.bronze_chest
            };
            UpdatePlayerItemData(DataKeyUtilites.ToKey(itemChestBronze.id), itemDataChestBronze);
        }
        ConfigItemRecord itemChestSilver = ConfigManager.configItem.records.Find(x => x.item_type == ItemType.silver_chest);
        if (!GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(itemChestSilver.id)))
        {
            ItemData itemDataChestSilver = new ItemData()
            {
                id = itemChestSilver.id,
                amount = 0,
                itemType = ItemType.silver_chest
            };
            UpdatePlayerItemData(DataKeyUtilites.ToKey(itemChestSilver.id), itemDataChestSilver);
        }
        ConfigItemRecord itemChestGold = ConfigManager.configItem.records.Find(x => x.item_type == ItemType.gold_chest);
        if (!GetPlayerItemData().ContainsKey(DataKeyUtilites.ToKey(itemChestGold.id)))
        {
            ItemData itemDataChestGold = new ItemData()
            {
                id = itemChestGold.id,
                amount = 0,
                itemType = ItemType.gold_chest
            };
            UpdatePlayerItemData(DataKeyUtilites.ToKey(itemChestGold.id), itemDataChestGold);
        }

        //Item battle
        ConfigItemBattleRecord itemGrenade = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.grenade);
        // Battle items are found by function type, and the battle type is copied from the same
        // config record. Each of the six function types must have a record, or Find returns null
        // and reading .id throws.
        if (!GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(itemGrenade.id)))
        {
            ItemBattleData itemDataGrenade = new ItemBattleData()
            {
                id = itemGrenade.id,
                amount = 0,
                itemBattleType = itemGrenade.item_battle_type,
                itemFunctionType = itemGrenade.item_function_type
            };
            UpdatePlayerItemBattleData(DataKeyUtilites.ToKey(itemGrenade.id), itemDataGrenade);
        }

        ConfigItemBattleRecord itemHPBuff = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.hp_buff);
        // Same seeding rule as the grenade: zero amount, keyed by the config id.
        if (!GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(itemHPBuff.id)))
        {
            ItemBattleData itemDataHPBuff = new ItemBattleData()
            {
                id = itemHPBuff.id,
                amount = 0,
                itemBattleType = itemHPBuff.item_battle_type,
                itemFunctionType = itemHPBuff.item_function_type
            };
            UpdatePlayerItemBattleData(DataKeyUtilites.ToKey(itemHPBuff.id), itemDataHPBuff);
        }

        ConfigItemBattleRecord itemDamageBuff = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.damage_buff);
        if (!GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(itemDamageBuff.id)))
        {
            ItemBattleData itemDataDamageBuff = new ItemBattleData()
            {
                id = itemDamageBuff.id,
                amount = 0,
                itemBattleType = itemDamageBuff.item_battle_type,
                itemFunctionType = itemDamageBuff.item_function_type
            };
            UpdatePlayerItemBattleData(DataKeyUtilites.ToKey(itemDamageBuff.id), itemDataDamageBuff);
        }

        ConfigItemBattleRecord itemDoubleCash = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.double_cash);
        if (!GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(itemDoubleCash.id)))
        {
            ItemBattleData itemDoubleCashData = new ItemBattleData()
            {
                id = itemDoubleCash.id,
                amount = 0,
                itemBattleType = itemDoubleCash.item_battle_type,
                itemFunctionType = itemDoubleCash.item_function_type
            };
            UpdatePlayerItemBattleData(DataKeyUtilites.ToKey(itemDoubleCash.id), itemDoubleCashData);
        }

        ConfigItemBattleRecord itemDoubleCritical = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.double_critical);
        if (!GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(itemDoubleCritical.id)))
        {
            ItemBattleData itemDoubleCriticalData = new ItemBattleData()
            {
                id = itemDoubleCritical.id,
                amount = 0,
                itemBattleType = itemDoubleCritical.item_battle_type,
                itemFunctionType = itemDoubleCritical.item_function_type
            };
            UpdatePlayerItemBattleData(DataKeyUtilites.ToKey(itemDoubleCritical.id), itemDoubleCriticalData);
        }

        ConfigItemBattleRecord itemROF = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.rate_of_fire_buff);
        if (!GetPlayerItemBattleData().ContainsKey(DataKeyUtilites.ToKey(itemROF.id)))
        {
            ItemBattleData itemROFData = new ItemBattleData()
            {
                id = itemROF.id,
                amount = 0,
                itemBattleType = itemROF.item_battle_type,
                itemFunctionType = itemROF.item_function_type
            };
            UpdatePlayerItemBattleData(DataKeyUtilites.ToKey(itemROF.id), itemROFData);
        }

        // weapon available
        List<int> weaponNewUserIDs = ConfigManager.configDefault.GetListNewUserWeaponID();
        // Each starter weapon not yet owned is added at level 1 with skin 1, using the config's UI
        // progress values and power, and is also written into slot 1. With several starter
        // weapons, each one overwrites slot 1, so the last weapon in the list ends up equipped
        // there. Slot 2 is left untouched.
        foreach (var newUserWeaponID in weaponNewUserIDs)
        {
            // GetRecord must find every id that configDefault lists, or configWeapon.id is read
            // from a missing record.
            ConfigWeaponRecord configWeapon = ConfigManager.configWeapon.GetRecord(newUserWeaponID);
            if (!GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(configWeapon.id)))
            {
                WeaponData weaponData = new WeaponData()
                {
                    id = configWeapon.id,
                    level = 1,
                    damageUI = configWeapon.progressDamage,
                    accuracyUI = configWeapon.progressAccuracy,
                    criticalUI = configWeapon.progressCritical,
                    weaponPower = configWeapon.weaponPower,
                    idSkin = 1
                };
                UpdateWeaponAvailableData(DataKeyUtilites.ToKey(configWeapon.id), weaponData);
                UpdateWeaponDataSlot1(weaponData);
            }
        }

        //DateTime
        foreach (ConfigChestRecord chestInfo in ConfigManager.configChest.records)
        {
            // Only chests marked watch_ad get a free-claim timer. For example, time_free = 3600
            // makes the first free claim available one hour after the data is first created.
            if (chestInfo.watch_ad)
            {
                if (!GetDateTimeChest().ContainsKey(DataKeyUtilites.ToKey(chestInfo.id)))
                {
                    ChestFreeTimeData chestFreeTimeData = new ChestFreeTimeData()
                    {
                        idChest = chestInfo.id,
                        nextTimeFree = (DateTime.UtcNow + TimeSpan.FromSeconds(chestInfo.time_free)).ToString()
                    };
                    UpdateDateTimeChest(DataKeyUtilites.ToKey(chestInfo.id), chestFreeTimeData);
                }
            }
        }

        //PlayerDailyLogin
        if (GetPlayerDailyLoginData().numberDayLogin <= 0)
        {
            // A login count of zero or below means no login history. lastDayLogin is set one day
            // before the time GameTimestampManager reports, so the stored last login already lies
            // in the previous day. The shop pack list starts empty rather than null.
            PlayerDailyLoginData playerDailyLoginData = new PlayerDailyLoginData()
            {
                numberDayLogin = 0,
                lastDayLogin = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().AddDays(-1).ToString(),
                isDoneDailyLogin = false
            };
            playerDailyLoginData.listShopPackDaily = new List<ShopPackDailyData>();
            UpdatePlayerDailyLoginData(playerDailyLoginData);
        }

        //PlayerQuest
        if (GetPlayerMainQuestData() == null)
        {
            // Builds the main-quest state from scratch when none is stored. The reward id starts
            // at 1, the count of finished quests at 0, and each slot gets the first quest
            // configured for it.
            PlayerQuestObjectData playerQuestObjectData = new PlayerQuestObjectData();
            playerQuestObjectData.playerMainQuestData = new PlayerMainQuestData()
            {
                currentMainQuestRewardID = 1,
                currentNumberQuestDone = 0
            };
            playerQuestObjectData.playerMainQuestData.listMainQuestData = new List<MainQuestData>();
            // Slots are numbered from 1. For example, numberMainQuest = 3 adds entries for slots
            // 1, 2 and 3. Each slot needs at least one config record, or configPerSlot[0] throws.
            for (int i = 1; i <= ConfigManager.configDefault.numberMainQuest; i++)
            {
                List<ConfigMainQuestRecord> configPerSlot = ConfigManager.configMainQuest.GetListConfigBySlot(i);
                // Progress starts at -1 rather than 0, and isLoop starts false.
                playerQuestObjectData.playerMainQuestData.listMainQuestData.Add(new MainQuestData()
                {
                    id = configPerSlot[0].id,
                    progress = -1,
                    slotId = i,
                    isLoop = false
                });
            }
            UpdatePlayerMainQuestData(playerQuestObjectData.playerMainQuestData);
        }

        if (GetPlayerDailyQuestData() == null)
        {
            // The daily quest set is stamped with the current UTC time as its creation date. It
            // holds one InProgress entry, with progress -1, for each record
            // GetListConfigDailyQuest returns.
            PlayerQuestObjectData playerQuestObjectData = new PlayerQuestObjectData();
            playerQuestObjectData.playerDailyQuestData = new PlayerDailyQuestData()
            {
                currentDailyQuestRewardID = 1,
                currentNumberDailyQuestDone = 0,
                currentDateCreateQuest = DateTime.UtcNow.ToString(),
                isClaimSumQuest = false,
            };
            playerQuestObjectData.playerDailyQuestData.listDailyQuestData = new List<DailyQuestData>();
            List<ConfigDailyQuestRecord> seletectedQuest = ConfigManager.configDailyQuest.GetListConfigDailyQuest();
            foreach (ConfigDailyQuestRecord item in seletectedQuest)
            {
                playerQuestObjectData.playerDailyQuestData.listDailyQuestData.Add(new DailyQuestData()
                {
                    id = item.id,
                    progress = -1,
                    questState = QuestState.InProgress
                });
            }
            UpdatePlayerDailyQuestData(playerQuestObjectData.playerDailyQuestData);
        }

        if (GetPlayerAchievementData() == null)
        {
            PlayerQuestObjectData playerQuestObjectData = new PlayerQuestObjectData();
            playerQuestObjectData.playerAchievementData = new PlayerAchievementData();
            playerQuestObjectData.playerAchievementData.listAchievementData = new List<AchievementData>();

            // One achievement entry is created per achievement group. Each starts at the group's
            // first record with difficulty index 0, so every group needs at least one record.
            List<int> listAchievementGroupID = ConfigManager.configAchievement.GetListAchievementGroupID();
            foreach (var achievementGroupID in listAchievementGroupID)
            {
                List<ConfigAchievementRecord> listQuestGroup = ConfigManager.configAchievement.GetListQuestGroup(achievementGroupID);
                playerQuestObjectData.playerAchievementData.listAchievementData.Add(new AchievementData()
                {
                    id = listQuestGroup[0].id,
                    achievementGroupDetailID = achievementGroupID,
                    progress = -1,
                    currentIndexDifficult = 0
                });
            }
            UpdatePlayerAchievementData(playerQuestObjectData.playerAchievementData);
        }

        //Campaign
        if (GetIdCurrentCampaign() < 1)
        {
            // A current campaign id below 1 means no campaign progress. Campaign 1 becomes
            // current, and an empty CampaignData for id 1 is stored under its key, which
            // WinMission later requires to exist.
            PlayerCampaignData playerCampaignData = new PlayerCampaignData()
            {
                idCurrentCampaign = 1
            };
            UpdateIdCurrentCampaign(playerCampaignData.idCurrentCampaign);
            CampaignData campaignData = new CampaignData()
            {
                id = 1,
                totalStar = 0,
                dicMissionData = new Dictionary<string, MissionData>()
            };
            UpdatePlayerCampaignData(DataKeyUtilites.ToKey(campaignData.id), campaignData);
        }

        //Tutorial
        if (GetTutorialData().indexStep < 0)
        {
            // Tutorial progress below 0 is reset to step 0. GetTutorialData must return a non-null
            // object for this check to run.
            UpdateTutorialData(new PlayerTutorialData() { indexStep = 0 });
        }

        //Setting
        if (!PlayerPrefs.HasKey("Sensitivity"))
        {
            // Input sensitivity lives in Unity PlayerPrefs, not in the data model. It defaults to
            // 0.5 and an existing value is never overwritten.
            PlayerPrefs.SetFloat("Sensitivity", 0.5f);
        }

        // Invoked synchronously. The null-conditional lets CreateData be called without a
        // callback.
        callBack?.Invoke();
    }

    public override string GetTimeResetMarketData()
    {
        // A reference-type cast, so a null stored value comes back as null, which CreateData
        // relies on to detect a missing reset time. A non-string value would throw
        // InvalidCastException.
        return (string)dataModel.ReadData(DataPath.PLAYER_TIMERESET_MARKET_DATA);
    }
    public override void UpdateTimeResetMarketData(string timeResetMarket, Action<bool> callBack)
    {
        dataModel.UpdateData(DataPath.PLAYER_TIMERESET_MARKET_DATA, timeResetMarket, callBack);
    }

    public override Dictionary<string, MarketData> GetListMarketData()
    {
        return (Dictionary<string, MarketData>)dataModel.ReadData(DataPath.PLAYER_MARKET_DATA);
    }

    /// <summary>
    /// Writes a single market entry under its key. UpdateDicMarketData below replaces the whole
    /// dictionary instead.
    /// </summary>
    public override void UpdateMarketData(string id, MarketData marketData, Action<bool> callBack = null)
    {
        dataModel.UpdateDataDictionary(DataPath.PLAYER_MARKET_DATA, id, marketData, callBack);
    }
    public override void UpdateDicMarketData(Dictionary<string, MarketData> dic, Action<bool> callBack)
    {
        dataModel.UpdateData(DataPath.PLAYER_MARKET_DATA, dic, callBack);
    }

    public override PlayerInfo GetPlayerInfo()
    {
        // Cast from the model's object result; the caller receives whatever instance the model
        // returns.
        return (PlayerInfo)dataModel.ReadData(DataPath.PLAYER_INFO_DATA);
    }

    public override void UpdatePlayerInfo(PlayerInfo playerInfo, Action<bool> callBack = null)
    {
        dataModel.UpdateData(DataPath.PLAYER_INFO_DATA, playerInfo, callBack);
    }

    /// <summary>
    /// Adds experience and handles at most one level-up per call. Example: level 3 with 80/100 exp
    /// gaining 50 reaches 130 ≥ 100, so the level becomes 4, exp becomes 30 and the threshold
    /// becomes exp_collect of the level-5 record. If the remainder is still above the new
    /// threshold, the next level waits for a later call.
    /// </summary>
    public override void UpdateExp(int amountExp, Action<bool> callBack = null)
    {
        PlayerInfo playerInfo = GetPlayerInfo();

        // At max level the gained exp is discarded, but the info is still written so the caller's
        // callback fires.
        if (playerInfo.isLevelMax)
        {
            UpdatePlayerInfo(playerInfo, callBack);
            return;
        }

        playerInfo.currentTotalExp += amountExp;
        if (playerInfo.currentTotalExp >= playerInfo.expToReachNextLevel)
        {
            playerInfo.currentUserLevel++;
            // The record for the level after the new one supplies the next threshold. If there is
            // none, the new level is the last. The player is then flagged as max level, the
            // overflowing exp is kept without subtracting the threshold, and no UserLevel quest is
            // logged.
            ConfigUserLevelRecord record = ConfigManager.configUserLevel.GetRecord(playerInfo.currentUserLevel + 1);
            if (record == null)
            {
                playerInfo.isLevelMax = true;
                UpdatePlayerInfo(playerInfo, callBack);
                return;
            }

            // The UserLevel quest action is logged before the updated info is written.
            SingletonMono<QuestController>.instance.LogQuest(new QuestActionData()
            {
                questActionType = QuestActionType.UserLevel
            });

            playerInfo.currentTotalExp -= playerInfo.expToReachNextLevel;
            playerInfo.expToReachNextLevel = record.exp_collect;
        }
        UpdatePlayerInfo(playerInfo, callBack);
    }

    public override Dictionary<string, ItemData> GetPlayerItemData()
    {
        return (Dictionary<string, ItemData>)dataModel.ReadData(DataPath.PLAYER_ITEM_DATA);
    }

    public override void UpdatePlayerItemData(string id, ItemData itemData, Action<bool> callBack = null)
    {
        dataModel.UpdateDataDictionary(DataPath.PLAYER_ITEM_DATA, id, itemData, callBack);
    }

    /// <summary>
    /// Read-modify-write on an existing entry. The indexer throws KeyNotFoundException if the key
    /// was never seeded. A negative amount subtracts, and nothing here clamps at zero.
    /// </summary>
    public override void UpdateAmountPlayerItemData(string id, int amount, Action<bool> callBack = null)
    {
        ItemData oldData = GetPlayerItemData()[id];
        oldData.amount += amount;
        UpdatePlayerItemData(id, oldData, callBack);
    }

    public override Dictionary<string, ItemBattleData> GetPlayerItemBattleData()
    {
        return (Dictionary<string, ItemBattleData>)dataModel.ReadData(DataPath.PLAYER_ITEMBATTLE_DATA);
    }

    public override void UpdatePlayerItemBattleData(string id, ItemBattleData itemBattleData, Action<bool> callBack = null)
    {
        dataModel.UpdateDataDictionary(DataPath.PLAYER_ITEMBATTLE_DATA, id, itemBattleData, callBack);
    }

    /// <summary>
    /// Same contract as the item version: the key must already exist, and the signed amount is
    /// added unclamped.
    /// </summary>
    public override void UpdateAmountPlayerItemBattleData(string id, int amount, Action<bool> callBack = null)
    {
        ItemBattleData oldData = GetPlayerItemBattleData()[id];
        oldData.amount += amount;
        UpdatePlayerItemBattleData(id, oldData, callBack);
    }

    public override Dictionary<string, MaterialData> GetPlayerMaterialData()
    {
        return (Dictionary<string, MaterialData>)dataModel.ReadData(DataPath.PLAYER_MATERIAL_DATA);
    }

    public override void UpdatePlayerMaterialData(string id, MaterialData materialData, Action<bool> callBack)
    {
        dataModel.UpdateDataDictionary(DataPath.PLAYER_MATERIAL_DATA, id, materialData, callBack);
    }

    /// <summary>
    /// Unlike items, a missing material entry is created on demand. It gets a zero amount and type
    /// fields from configMaterial, then the amount is added.
    /// </summary>
    public override void UpdateAmountPlayerMaterialData(string id, int amount, Action<bool> callBack = null)
    {
        if (!GetPlayerMaterialData().ContainsKey(id))
        {
            // The string key is turned back into an id to find the config. The new entry is stored
            // under ToKey(record.id), and the callback then reads it back by the original id, so
            // the two keys must agree.
            ConfigMaterialRecord record = ConfigManager.configMaterial.GetRecord(DataKeyUtilites.FromKey(id));
            MaterialData newData = new MaterialData()
            {
                objectType = ObjectType.material,
                id = record.id,
                materialType = record.materialType,
                weaponType = record.weaponType,
                amount = 0
            };
            // The increment runs inside this write's callback, once the zero entry has been
            // stored, and it runs whatever the isOk value is.
            UpdatePlayerMaterialData(DataKeyUtilites.ToKey(record.id), newData, (isOk) =>
            {
                MaterialData oldData = GetPlayerMaterialData()[id];
                oldData.amount += amount;
                UpdatePlayerMaterialData(id, oldData, callBack);
            });
        }
        else
        {
            MaterialData oldData = GetPlayerMaterialData()[id];
            oldData.amount += amount;
            UpdatePlayerMaterialData(id, oldData, callBack);
        }
    }

    //Skin 
    public override Dictionary<string, SkinPartData> GetPlayerSkinData()
    {
        return (Dictionary<string, SkinPartData>)dataModel.ReadData(DataPath.PLAYER_SKIN_DATA);
    }

    public override void UpdatePlayerSkinData(string id, SkinPartData skinData, Action<bool> callBack)
    {
        dataModel.UpdateDataDictionary(DataPath.PLAYER_SKIN_DATA, id, skinData, callBack);
    }

    public override void UpdateAmountPlayerSkinData(string id, int amount, Action<bool> callBack = null)
    {
        // Skins are created on demand like materials, starting locked with zero amount. Here the
        // increment runs only if the creating write reports success; otherwise the caller's
        // callback is never invoked.
        if (!GetPlayerSkinData().ContainsKey(id))
        {
            ConfigSkinRecord record = ConfigManager.configSkin.GetRecord(DataKeyUtilites.FromKey(id));
            SkinPartData skinData = new SkinPartData()
            {
                objectType = ObjectType.skin,
                id = record.id,
                amount = 0,
                isUnlocked = false
            };
            UpdatePlayerSkinData(DataKeyUtilites.ToKey(record.id), skinData, (isOk) =>
            {
                if (isOk)
                {
                    SkinPartData oldData = GetPlayerSkinData()[id];
                    oldData.amount += amount;
                    UpdatePlayerSkinData(id, oldData, callBack);
                }
            });
        }
        else
        {
            SkinPartData oldData = GetPlayerSkinData()[id];
            oldData.amount += amount;
            UpdatePlayerSkinData(id, oldData, callBack);
        }
    }

    //Weapon
    public override Dictionary<string, WeaponData> GetWeaponAvailableData()
    {
        return (Dictionary<string, WeaponData>)dataModel.ReadData(DataPath.PLAYER_WEAPON_AVAILABLE_DATA);
    }

    public override void UpdateWeaponAvailableData(string id, WeaponData weaponData, Action<bool> callBack = null)
    {
        dataModel.UpdateDataDictionary(DataPath.PLAYER_WEAPON_AVAILABLE_DATA, id, weaponData, callBack);
    }

    //Slot weapon equipped
    public override WeaponData GetWeaponDataSlot1()
    {
        return (WeaponData)dataModel.ReadData(DataPath.PLAYER_WEAPONSLOT1_DATA);
    }

    public override WeaponData GetWeaponDataSlot2()
    {
        return (WeaponData)dataModel.ReadData(DataPath.PLAYER_WEAPONSLOT2_DATA);
    }

    public override void UpdateWeaponDataSlot1(WeaponData weaponData, Action<bool> callBack = null)
    {
        dataModel.UpdateData(DataPath.PLAYER_WEAPONSLOT1_DATA, weaponData, callBack);
    }

    public override void UpdateWeaponDataSlot2(WeaponData weaponData, Action<bool> callBack = null)
    {
        dataModel.UpdateData(DataPath.PLAYER_WEAPONSLOT2_DATA, weaponData, callBack);
    }

    /// <summary>
    /// Returns 0, 1 or 2 weapons in slot order, with slot 1 first and empty slots skipped. The
    /// emptiness check uses this controller, but the values added come from the DataAPIManager
    /// singleton.
    /// </summary>
    public override List<WeaponData> GetAllWeaponEquipped()
    {
        List<WeaponData> list = new List<WeaponData>();
        if (GetWeaponDataSlot1() != null)
            list.Add(SingletonMono<DataAPIManager>.instance.GetWeaponDataSlot1());

        if (GetWeaponDataSlot2() != null)
            list.Add(SingletonMono<DataAPIManager>.instance.GetWeaponDataSlot2());
        return list;
    }

    /// <summary>
    /// Pushes changed weapon data, such as an upgrade, into whichever equipped slot holds the same
    /// weapon id. If both slots hold that id, both are written. Slots holding other weapons are
    /// untouched.
    /// </summary>
    public override void UpdateAllWeaponSlot(WeaponData weaponDataSlot)
    {
        if (GetWeaponDataSlot1() != null)
        {
            if (weaponDataSlot.id == GetWeaponDataSlot1().id)
            {
                UpdateWeaponDataSlot1(weaponDataSlot);
            }
        }

        if (GetWeaponDataSlot2() != null)
        {
            if (weaponDataSlot.id == GetWeaponDataSlot2().id)
            {
                UpdateWeaponDataSlot2(weaponDataSlot);
            }
        }
    }

    /// <summary>
    /// Adds a weapon at level 1 with skin 1, taking its stats from config. If the weapon is already
    /// owned, the method returns early and the callback is not invoked.
    /// </summary>
    public override void UnlockWeapon(int idWeapon, Action<bool> callback = null)
    {
        if (GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(idWeapon))) return;
        ConfigWeaponRecord record = ConfigManager.configWeapon.GetRecord(idWeapon);
        WeaponData weaponData = new WeaponData()
        {
            id = record.id,
            level = 1,
            damageUI = record.progressDamage,
            accuracyUI = record.progressAccuracy,
            criticalUI = record.progressCritical,
            weaponPower = record.weaponPower,
            idSkin = 1
        };
        UpdateWeaponAvailableData(DataKeyUtilites.ToKey(idWeapon), weaponData, callback);
    }

    /// <summary>
    /// A replaced id of zero or below puts the owned weapon into slot 2, and nothing is written if
    /// it is not owned. Otherwise the slot whose weapon id matches idWeaponReplaced is written,
    /// checking slot 1 before slot 2. If neither matches, nothing is written and the callback never
    /// fires.
    /// </summary>
    public override void EquipWeapon(int idWeapon, int idWeaponReplaced, Action<bool> callback = null)
    {
        WeaponData weaponData = new WeaponData();
        WeaponData weaponDataSlotReplaced = new WeaponData();
        if (idWeaponReplaced <= 0)
        {
            if (GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(idWeapon)))
            {
                WeaponData weaponDataNew = GetWeaponAvailableData()[DataKeyUtilites.ToKey(idWeapon)];
                // Only weaponDataNew, the owned weapon's data, ends up in slot 2; the value read
                // from the slot is replaced before the write.
                WeaponData weaponDataSlot2 = GetWeaponDataSlot2();
                weaponDataSlot2 = weaponDataNew;
                UpdateWeaponDataSlot2(weaponDataSlot2, callback);
            }
        }
        else
        {

            if (GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(idWeapon)))
            {
                weaponData = GetWeaponAvailableData()[DataKeyUtilites.ToKey(idWeapon)];
            }
            // Both slots must be non-null here, because .id is read without a null check.
            if (GetWeaponDataSlot1().id == idWeaponReplaced)
            {
                weaponDataSlotReplaced = GetWeaponDataSlot1();
                weaponDataSlotReplaced = weaponData;
                UpdateWeaponDataSlot1(weaponDataSlotReplaced, callback);
            }
            else if (GetWeaponDataSlot2().id == idWeaponReplaced)
            {
                weaponDataSlotReplaced = GetWeaponDataSlot2();
                weaponDataSlotReplaced = weaponData;
                UpdateWeaponDataSlot2(weaponDataSlotReplaced, callback);
            }
        }
    }

    /// <summary>
    /// Swaps the two slots by reading both first and then writing each one with the other's value.
    /// Only the second write carries the callback, so it signals that the swap has been fully
    /// issued.
    /// </summary>
    public override void SwitchWeapon(Action<bool> callback)
    {
        WeaponData weaponDataSlot1 = GetWeaponDataSlot1();
        WeaponData weaponDataSlot2 = GetWeaponDataSlot2();

        UpdateWeaponDataSlot1(weaponDataSlot2);
        UpdateWeaponDataSlot2(weaponDataSlot1, callback);
    }

    //Time Claim Chest   
    public override Dictionary<string, ChestFreeTimeData> GetDateTimeChest()
    {
        return (Dictionary<string, ChestFreeTimeData>)dataModel.ReadData(DataPath.PLAYER_DATETIME_CHEST_DATA);
    }

    /// <summary>
    /// Writes one chest's timer under its key. UpdateDicDateTimeChest below replaces the whole set.
    /// </summary>
    public override void UpdateDateTimeChest(string id, ChestFreeTimeData chestFreeTimeData, Action<bool> callBack = null)
    {
        dataModel.UpdateDataDictionary(DataPath.PLAYER_DATETIME_CHEST_DATA, id, chestFreeTimeData, callBack);
    }

    public override void UpdateDicDateTimeChest(Dictionary<string, ChestFreeTimeData> dic, Action<bool> callBack)
    {
        dataModel.UpdateData(DataPath.PLAYER_DATETIME_CHEST_DATA, dic, callBack);
    }

    //Time Claim Campaign Revive
    public override Dictionary<string, CampaignDateTimeData> GetDateTimeCampaign()
    {
        return (Dictionary<string, CampaignDateTimeData>)dataModel.ReadData(DataPath.PLAYER_DATETIME_CAMPAIGN_DATA);
    }

    /// <summary>
    /// Keyed per entry like the chest timers, but with no default callback, so callers must pass
    /// one, even null.
    /// </summary>
    public override void UpdateDateTimeCampaign(string id, CampaignDateTimeData campaignDateTimeData, Action<bool> callBack)
    {
        dataModel.UpdateDataDictionary(DataPath.PLAYER_DATETIME_CAMPAIGN_DATA, id, campaignDateTimeData, callBack);
    }
    //Campaign
    public override int GetIdCurrentCampaign()
    {
        // Unboxing cast, so the model must return a boxed int here. A null stored value would
        // throw instead of reading as 0, including during the CreateData check.
        return (int)dataModel.ReadData(DataPath.PLAYER_IDCURRENTCAMPAIGN_DATA);
    }

    public override void UpdateIdCurrentCampaign(int idCurrentCampaign, Action<bool> callback = null)
    {
        dataModel.UpdateData(DataPath.PLAYER_IDCURRENTCAMPAIGN_DATA, idCurrentCampaign, callback);
    }

    public override Dictionary<string, CampaignData> GetDicCampaignData()
    {
        return (Dictionary<string, CampaignData>)dataModel.ReadData(DataPath.PLAYER_CAMPAIGN_DATA);
    }

    public override void UpdatePlayerCampaignData(string id, CampaignData campaignData, Action<bool> callBack = null)
    {
        dataModel.UpdateDataDictionary(DataPath.PLAYER_CAMPAIGN_DATA, id, campaignData, callBack);
    }

    /// <summary>
    /// Records a mission win only the first time, and only if the mission belongs to this
    /// campaign's config list. A later win with more stars changes nothing, and totalStar is not
    /// updated here. The campaign entry must already exist, or the dictionary indexer throws.
    /// </summary>
    public override void WinMission(int idCampaign, int idMission, int star)
    {
        ConfigMapMissionRecord record = ConfigManager.configMapMission.GetRecord(idCampaign);

        if (record.GetListMissionID().Contains(idMission) && !GetDicCampaignData()[DataKeyUtilites.ToKey(idCampaign)].dicMissionData.ContainsKey(DataKeyUtilites.ToKey(idMission)))
        {
            CampaignData campaignData = GetDicCampaignData()[DataKeyUtilites.ToKey(idCampaign)];
            MissionData missionData = new MissionData()
            {
                id = idMission,
                star = star
            };
            // The CampaignData read from the model is modified in place and then written back
            // under the same campaign key.
            campaignData.dicMissionData.Add(DataKeyUtilites.ToKey(idMission), missionData);
            UpdatePlayerCampaignData(DataKeyUtilites.ToKey(idCampaign), campaignData);
        }
    }

    //DailyLogin 
    public override PlayerDailyLoginData GetPlayerDailyLoginData()
    {
        return (PlayerDailyLoginData)dataModel.ReadData(DataPath.PLAYER_DAILYLOGIN_DATA);
    }

    public override void UpdatePlayerDailyLoginData(PlayerDailyLoginData playerDailyLoginData, Action<bool> callBack = null)
    {
        dataModel.UpdateData(DataPath.PLAYER_DAILYLOGIN_DATA, playerDailyLoginData, callBack);
    }

    //PlayerQuestData
    public override PlayerMainQuestData GetPlayerMainQuestData()
    {
        return (PlayerMainQuestData)dataModel.ReadData(DataPath.PLAYER_MAINQUEST_DATA);
    }

    public override void UpdatePlayerMainQuestData(PlayerMainQuestData playerMainQuestData, Action<bool> callBack = null)
    {
        dataModel.UpdateData(DataPath.PLAYER_MAINQUEST_DATA, playerMainQuestData, callBack);
    }

    public override PlayerDailyQuestData GetPlayerDailyQuestData()
    {
        return (PlayerDailyQuestData)dataModel.ReadData(DataPath.PLAYER_DAILYQUEST_DATA);
    }

    public override void UpdatePlayerDailyQuestData(PlayerDailyQuestData playerDailyQuestData, Action<bool> callBack = null)
    {
        dataModel.UpdateData(DataPath.PLAYER_DAILYQUEST_DATA, playerDailyQuestData, callBack);
    }

    public override PlayerAchievementData GetPlayerAchievementData()
    {
        return (PlayerAchievementData)dataModel.ReadData(DataPath.PLAYER_ACHIEVEMENT_DATA);
    }

    public override void UpdatePlayerAchievementData(PlayerAchievementData playerAchievementData, Action<bool> callBack = null)
    {
        dataModel.UpdateData(DataPath.PLAYER_ACHIEVEMENT_DATA, playerAchievementData, callBack);
    }

    /// <summary>
    /// Routes a reward by object type. Exp items raise the level through UpdateExp, other items are
    /// resolved by item type to the first matching config id, battle items, materials and skins add
    /// to their counts, and guns unlock the weapon. Any other object type writes nothing and never
    /// calls the callback.
    /// </summary>
    public override void CollectReward(RewardData rewardData, Action<bool> callBack)
    {
        switch (rewardData.objectType)
        {
            case ObjectType.item:
                if (rewardData.itemType == ItemType.exp)
                {
                    UpdateExp(rewardData.amountReward, callBack);
                }
                else
                {
                    ConfigItemRecord configItemRecord = ConfigManager.configItem.records.Find(x => x.item_type == rewardData.itemType);
                    UpdateAmountPlayerItemData(DataKeyUtilites.ToKey(configItemRecord.id), rewardData.amountReward, callBack);
                }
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
                UnlockWeapon(rewardData.objectID, callBack);
                break;
        }

    }

    /// <summary>
    /// Returns the stored count for item, battle-item, material and skin ids, and -1 for every
    /// other type, including guns. A missing key throws rather than returning 0.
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
    /// Same routing as CollectReward, minus the exp special case. For guns the amount is ignored
    /// and the weapon is unlocked once.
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
                UnlockWeapon(id, callBack);
                break;
        }
    }

    /// <summary>
    /// Maps an item type to its first config record's id, then adds the signed amount. The type
    /// must exist in config and the entry must already be seeded.
    /// </summary>
    public override void ChangeItemAmount(ItemType itemType, int amount, Action<bool> callBack)
    {
        ConfigItemRecord configItemRecord = ConfigManager.configItem.records.Find(x => x.item_type == itemType);
        UpdateAmountPlayerItemData(DataKeyUtilites.ToKey(configItemRecord.id), amount, callBack);
    }

    public override int GetItemAmount(ItemType itmType)
    {
        ConfigItemRecord configItemRecord = ConfigManager.configItem.records.Find(x => x.item_type == itmType);
        return GetPlayerItemData()[DataKeyUtilites.ToKey(configItemRecord.id)].amount;
    }

    /// <summary>
    /// Increments the finished-quest count and returns whether it has reached the current reward
    /// tier's num_quest. Example: num_quest 5 and count 4 gives 5 ≥ 5, so the result is true. The
    /// result is set inside the write callback, so it is true only if the model runs that callback
    /// before UpdatePlayerMainQuestData returns.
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
                    // Caps the count at the tier size on the object read from the model, without
                    // another UpdatePlayerMainQuestData call.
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
    /// Increments the daily count and returns whether it covers every daily quest in the list. For
    /// example, with 3 quests a count going from 2 to 3 returns true. The return value is read back
    /// right after the write is issued.
    /// </summary>
    public override bool DoneOneDailyQuest(Action<bool> callBack)
    {
        PlayerDailyQuestData playerDailyQuestData = GetPlayerDailyQuestData();
        playerDailyQuestData.currentNumberDailyQuestDone += 1;
        UpdatePlayerDailyQuestData(playerDailyQuestData, callBack);

        return GetPlayerDailyQuestData().currentNumberDailyQuestDone >= GetPlayerDailyQuestData().listDailyQuestData.Count;
    }

    /// <summary>
    /// Advances to the next main-quest reward tier and resets the finished count. Example: with 4
    /// reward records and the id at 4, it becomes 5 and is then capped back to 4, so the last tier
    /// repeats.
    /// </summary>
    public override void ClaimSumMainQuestReward()
    {
        PlayerMainQuestData mainQuestData = GetPlayerMainQuestData();
        mainQuestData.currentMainQuestRewardID += 1;
        UpdatePlayerMainQuestData(mainQuestData);
        if (GetPlayerMainQuestData().currentMainQuestRewardID >= ConfigManager.configMainQuestReward.records.Count)
        {
            // This cap and the reset below change the object read back from the model after the
            // write, with no further update call.
            GetPlayerMainQuestData().currentMainQuestRewardID = ConfigManager.configMainQuestReward.records.Count;
        }

        GetPlayerMainQuestData().currentNumberQuestDone = 0;
    }

    /// <summary>
    /// Only sets the claimed flag; granting the reward itself is left to the caller.
    /// </summary>
    public override void ClaimSumDailyQuestReward()
    {
        PlayerDailyQuestData playerDailyQuestData = GetPlayerDailyQuestData();
        playerDailyQuestData.isClaimSumQuest = true;
        UpdatePlayerDailyQuestData(playerDailyQuestData);
    }

    public override PlayerTutorialData GetTutorialData()
    {
        return (PlayerTutorialData)dataModel.ReadData(DataPath.PLAYER_TUTORIAL_DATA);
    }

    public override void UpdateTutorialData(PlayerTutorialData playerTutorialData, Action<bool> callBack = null)
    {
        dataModel.UpdateData(DataPath.PLAYER_TUTORIAL_DATA, playerTutorialData, callBack);
    }

    public override Dictionary<string, PacketData> GetPacketData()
    {
        return (Dictionary<string, PacketData>)dataModel.ReadData(DataPath.PLAYER_PACKET_DATA);
    }

    public override void UpdatePacketData(string id, PacketData packetData, Action<bool> callBack)
    {
        dataModel.UpdateDataDictionary(DataPath.PLAYER_PACKET_DATA, id, packetData, callBack);
    }

    public override RefreshQuestDateTimeData GetDateTimeRefreshQuest()
    {
        return (RefreshQuestDateTimeData)dataModel.ReadData(DataPath.PLAYER_DATETIME_REFRESHQUEST_DATA);
    }

    public override void UpdateDateTimeRefreshQuest(RefreshQuestDateTimeData refreshQuestDateTimeData, Action<bool> callBack)
    {
        dataModel.UpdateData(DataPath.PLAYER_DATETIME_REFRESHQUEST_DATA, refreshQuestDateTimeData, callBack);
    }

    /// <summary>
    /// Collects every reward with a null callback, then reports true at once. The result does not
    /// reflect whether the individual writes succeeded or were even issued.
    /// </summary>
    public override void CollectRewardObjectData(List<RewardData> listRewardData, Action<bool> callBack)
    {
        foreach (RewardData rewardData in listRewardData)
        {
            CollectReward(rewardData, null);
        }
        callBack?.Invoke(true);
    }

    /// <summary>
    /// Applies one quest progress event to all three quest stores. Each main or daily entry whose
    /// config matches the event's detail id and quest type takes the new progress, and daily
    /// entries also take the new state. Each match triggers its own write with the same callback,
    /// so the callback can fire several times or not at all.
    /// </summary>
    public override void UpdateStateQuest(QuestData questData, Action<bool> callBack)
    {
        PlayerMainQuestData playerMainQuestData = GetPlayerMainQuestData();
        for (int i = 0; i < playerMainQuestData.listMainQuestData.Count; i++)
        {
            ConfigMainQuestRecord config = ConfigManager.configMainQuest.GetRecord(playerMainQuestData.listMainQuestData[i].id);
            if (config.quest_detail_id == questData.questDetailID && config.quest_type == questData.questType)
            {
                playerMainQuestData.listMainQuestData[i].progress = questData.progress;
                UpdatePlayerMainQuestData(playerMainQuestData, callBack);
            }
        }

        PlayerDailyQuestData playerDailyQuestData = GetPlayerDailyQuestData();
        for (int i = 0; i < playerDailyQuestData.listDailyQuestData.Count; i++)
        {
            ConfigDailyQuestRecord config = ConfigManager.configDailyQuest.GetRecord(playerDailyQuestData.listDailyQuestData[i].id);
            if (config.quest_detail_id == questData.questDetailID && config.quest_type == questData.questType)
            {
                playerDailyQuestData.listDailyQuestData[i].progress = questData.progress;
                playerDailyQuestData.listDailyQuestData[i].questState = questData.questState;
                UpdatePlayerDailyQuestData(playerDailyQuestData, callBack);
            }
        }

        PlayerAchievementData playerAchievementData = GetPlayerAchievementData();
        for (int i = 0; i < playerAchievementData.listAchievementData.Count; i++)
        {
            // The same config record, the first with this detail id and type, is found on every
            // pass. It updates only the achievement whose group it belongs to, moving that entry's
            // id to the record.
            ConfigAchievementRecord config = ConfigManager.configAchievement.records.Find(x => x.questDetailID == questData.questDetailID && x.questType == questData.questType);
            if (config != null && config.achievementGroupDetail == playerAchievementData.listAchievementData[i].achievementGroupDetailID)
            {
                playerAchievementData.listAchievementData[i].id = config.id;
                playerAchievementData.listAchievementData[i].progress = questData.progress;
                // The difficulty index moves only while the achievement is not finished, so a
                // completed achievement keeps its last index.
                if (!questData.isDoneAchievement)
                {
                    playerAchievementData.listAchievementData[i].currentIndexDifficult = questData.questDifficultLevel;
                }
                UpdatePlayerAchievementData(playerAchievementData, callBack);
            }
        }
    }
}
