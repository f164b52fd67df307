/*
 * Loads every static game data table from Resources in a fixed sequence, then checks Firebase and
 * optionally overrides part of the new-user defaults from remote config before signalling
 * completion. Init stores a completion callback and starts the loading coroutine. After the last
 * table is assigned, FetchRemoteConfig runs on a short delay. It invokes the callback once the
 * remote fetch returns, or at once if Firebase dependencies are not available. The static fields
 * are the shared state: other code reads them directly, so they should only be treated as ready
 * after the callback has fired.
 */
using System.Collections.Generic;
using Firebase;
using Firebase.Extensions;
using UnityEngine;
using MyUtils;

/// <summary>
/// Configuration fields are static, so any script can read them through the class name without
/// holding this instance. Loading is driven by Init, which runs coroutines and Invoke on this
/// component.
/// </summary>
public class ConfigManager : SingletonMono<ConfigManager>
{
    /// <summary>
    /// Each static table field stays null until ProgressLoadConfig reaches its load step. Code that
    /// reads one of these during startup must wait for the Init callback, or it may find null.
    /// </summary>
    public static ConfigMission configMission;
    public static ConfigMissionDetail configMissionDetail;
    public static ConfigEnemy configEnemy;
    public static ConfigUserLevel configUserLevel;
    public static ConfigWeapon configWeapon;
    public static ConfigWeaponUnlockLevel configWeaponUnlockLevel;
    public static ConfigMaterial configMaterial;
    public static ConfigReward configReward;
    public static ConfigItem configItem;
    public static ConfigItemBattle configItemBattle;
    public static ConfigMapMission configMapMission;
    public static ConfigBattle configBattle;
    public static ConfigPointFreeMode configPointFreeMode;
    public static ConfigEnemyNormal configEnemyNormal;
    public static ConfigEnemyLevel configEnemyLevel;
    public static ConfigEnemyAI configEnemyAI;
    public static ConfigPurchase configPurchase;
    public static ConfigShop configShop;
    public static ConfigPacket configPacket;
    public static ConfigMarket configMarket;
    public static ConfigSkin configSkin;
    public static ConfigSkinDetail configSkinDetail;
    public static ConfigPath configPath;
    public static ConfigEnemyTransport configEnemyTransport;
    public static ConfigTransport configTransport;
    public static ConfigTransportLevel configTransportLevel;
    public static ConfigTransportPath configTransportPath;
    public static ConfigEnemyBossAround configEnemyBossAround;
    public static ConfigBossAround configBossAround;
    public static ConfigBossAroundLevel configBossAroundLevel;
    public static ConfigBossAroundPath configBossAroundPath;
    public static ConfigDailyLogin configDailyLogin;
    public static ConfigDailyLoginBigReward configDailyLoginBigReward;
    public static ConfigMissionCoop configMissionCoop;
    public static ConfigMissionCoopLoop configMissionCoopLoop;
    public static ConfigPvP configPvP;
    public static ConfigExplosive configExplosive;
    public static ConfigTutorial configTutorial;

    public static ConfigTutorialStep configTutorialStep;
    public static ConfigOneTimeDeal configOneTimeDeal;

    public static ConfigOneTimeDealSchedule configOneTimeDealSchedule;


    public static ConfigMainQuest configMainQuest;
    public static ConfigAchievement configAchievement;
    public static ConfigQuestFreeGoldByAD configQuestFreeGoldByAD;
    public static ConfigQuestKillEnemy configQuestKillEnemy;
    public static ConfigQuestOpenChest configQuestOpenChest;
    public static ConfigQuestWinMission configQuestWinMission;
    public static ConfigDailyQuest configDailyQuest;
    public static ConfigQuestUseItem configQuestUseItem;
    public static ConfigQuestGetItem configQuestGetItem;
    public static ConfigQuestOpenShop configQuestOpenShop;
    public static ConfigQuestInviteFriend configQuestInviteFriend;
    public static ConfigQuestPlayPvPWithFriend configQuestPlayPvPWithFriend;
    public static ConfigQuestPlayCoopWithFriend configQuestPlayCoopWithFriend;
    public static ConfigQuestUnlockUserLevel configQuestUnlockUserLevel;
    public static ConfigQuestUpgradeGun configQuestUpgradeGun;
    public static ConfigQuestHeadshot configQuestHeadshot;
    public static ConfigQuestCampaign configQuestCampaign;
    public static ConfigMainQuestReward configMainQuestReward;
    public static ConfigDailyQuestReward configDailyQuestReward;
    public static ConfigWeaponOpposition configWeaponOpposition;
    public static ConfigChest configChest;
    public static ConfigChestSlot configChestSlot;
    public static ConfigChestGroupReward configChestGroupReward;
    public static ConfigRandomNormal configRandomNormal;
    public static ConfigRandomByUserLV configRandomByUserLV;
    public static ConfigRandomByUserLVColl configRandomByUserLVColl;
    /// <summary>
    /// Loaded second in the sequence, right after the new-user defaults. Nothing in this class
    /// overwrites it after that.
    /// </summary>
    public static ConfigDefault configDefault;
    /// <summary>
    /// Loaded first in the sequence. This is the only table that FetchRemoteConfig changes later:
    /// it copies listItemDefault and versionGame from remote data into this loaded instance. Its
    /// other values keep what the local asset holds.
    /// </summary>
    public static ConfigDefaultNewUser configDefaultNewUser;


    /// <summary>
    /// Holds the completion callback between Init and the end of FetchRemoteConfig, which Invoke
    /// reaches by name and which therefore cannot take it as a parameter. A second Init call
    /// replaces it, and the value is read only when the fetch finishes, not when Init runs.
    /// </summary>
    System.Action callBack;

    /// <summary>
    /// Returns at once; the work continues across frames in ProgressLoadConfig and then in
    /// FetchRemoteConfig. The caller learns that loading is done only through callBack, which may
    /// be null and is then skipped.
    /// </summary>
    public void Init(System.Action callBack)
    {
        this.callBack = callBack;
        StartCoroutine(ProgressLoadConfig());
    }

    /// <summary>
    /// Loads each table synchronously with Resources.Load, casts it with "as", then waits on
    /// WaitUntil until the field is non-null. A missing asset, or one that is not of the expected
    /// type, leaves the field null. The wait then never ends, so later tables, the remote fetch and
    /// the callback are never reached. The steps run strictly in sequence, and every field is
    /// assigned before FetchRemoteConfig is scheduled.
    /// </summary>
    System.Collections.IEnumerator ProgressLoadConfig()
    {
        // The new-user defaults must exist before FetchRemoteConfig runs, because the remote step
        // writes into this object rather than replacing it.
        configDefaultNewUser = Resources.Load("DataTable/ConfigDefaultNewUser", typeof(ScriptableObject)) as ConfigDefaultNewUser;
        // Resources.Load has already returned here, so this wait only moves on once the loaded,
        // cast asset is non-null.
        yield return new WaitUntil(()=>configDefaultNewUser!=null);
        configDefault = Resources.Load("DataTable/ConfigDefault", typeof(ScriptableObject)) as ConfigDefault;
        yield return new WaitUntil(()=>configDefault!=null);
        configPurchase = Resources.Load("DataTable/ConfigPurchase", typeof(ScriptableObject)) as ConfigPurchase;
        yield return new WaitUntil(()=>configPurchase!=null);
        configShop = Resources.Load("DataTable/ConfigShop", typeof(ScriptableObject)) as ConfigShop;
        yield return new WaitUntil(()=>configShop!=null);
        configMarket = Resources.Load("DataTable/ConfigMarket", typeof(ScriptableObject)) as ConfigMarket;
        yield return new WaitUntil(()=>configMarket!=null);
        // The enemy level, AI and normal-enemy tables load as a group before the battle and
        // mission tables.
        configEnemyLevel = Resources.Load("DataTable/ConfigEnemyLevel", typeof(ScriptableObject)) as ConfigEnemyLevel;
        yield return new WaitUntil(()=>configEnemyLevel!=null);
        configEnemyAI = Resources.Load("DataTable/ConfigEnemyAI", typeof(ScriptableObject)) as ConfigEnemyAI;
        yield return new WaitUntil(()=>configEnemyAI!=null);
        configEnemyNormal = Resources.Load("DataTable/ConfigEnemyNormal", typeof(ScriptableObject)) as ConfigEnemyNormal;
        yield return new WaitUntil(()=>configEnemyNormal!=null);
        configBattle = Resources.Load("DataTable/ConfigBattle", typeof(ScriptableObject)) as ConfigBattle;
        yield return new WaitUntil(()=>configBattle!=null);
        configPointFreeMode = Resources.Load("DataTable/ConfigPointFreeMode", typeof(ScriptableObject)) as ConfigPointFreeMode;
        yield return new WaitUntil(()=>configPointFreeMode!=null);
        configMapMission = Resources.Load("DataTable/ConfigMapMission", typeof(ScriptableObject)) as ConfigMapMission;
        yield return new WaitUntil(()=>configMapMission!=null);
        // The map mission, mission and mission detail tables load one after another, with a wait
        // after each.
        configMission = Resources.Load("DataTable/ConfigMission", typeof(ScriptableObject)) as ConfigMission;
        yield return new WaitUntil(()=>configMission!=null);
        configMissionDetail = Resources.Load("DataTable/ConfigMissionDetail", typeof(ScriptableObject)) as ConfigMissionDetail;
        yield return new WaitUntil(()=>configMissionDetail!=null);
        configEnemy = Resources.Load("DataTable/ConfigEnemy", typeof(ScriptableObject)) as ConfigEnemy;
        yield return new WaitUntil(()=>configEnemy!=null);
        configUserLevel = Resources.Load("DataTable/ConfigUserLevel", typeof(ScriptableObject)) as ConfigUserLevel;
        yield return new WaitUntil(()=>configUserLevel!=null);
        configWeapon = Resources.Load("DataTable/ConfigWeapon", typeof(ScriptableObject)) as ConfigWeapon;
        yield return new WaitUntil(()=>configWeapon!=null);
        configWeaponUnlockLevel = Resources.Load("DataTable/ConfigWeaponUnlockLevel", typeof(ScriptableObject)) as ConfigWeaponUnlockLevel;
        yield return new WaitUntil(()=>configWeaponUnlockLevel!=null);
        configPacket = Resources.Load("DataTable/ConfigPacket", typeof(ScriptableObject)) as ConfigPacket;
        yield return new WaitUntil(()=>configPacket!=null);
        configMaterial = Resources.Load("DataTable/ConfigMaterial", typeof(ScriptableObject)) as ConfigMaterial;
        yield return new WaitUntil(()=>configMaterial!=null);
        configReward = Resources.Load("DataTable/ConfigReward", typeof(ScriptableObject)) as ConfigReward;
        yield return new WaitUntil(()=>configReward!=null);
        configItem = Resources.Load("DataTable/ConfigItem", typeof(ScriptableObject)) as ConfigItem;
        yield return new WaitUntil(()=>configItem!=null);
        configItemBattle = Resources.Load("DataTable/ConfigItemBattle", typeof(ScriptableObject)) as ConfigItemBattle;
        yield return new WaitUntil(()=>configItemBattle!=null);
        configSkin = Resources.Load("DataTable/ConfigSkin", typeof(ScriptableObject)) as ConfigSkin;
        yield return new WaitUntil(()=>configSkin!=null);
        configSkinDetail = Resources.Load("DataTable/ConfigSkinDetail", typeof(ScriptableObject)) as ConfigSkinDetail;
        yield return new WaitUntil(()=>configSkinDetail!=null);
        configPath = Resources.Load("DataTable/ConfigPath", typeof(ScriptableObject)) as ConfigPath;
        yield return new WaitUntil(()=>configPath!=null);
        // The transport and boss-around groups each load an enemy table first, then their own
        // table, level table and path table.
        configEnemyTransport = Resources.Load("DataTable/ConfigEnemyTransport", typeof(ScriptableObject)) as ConfigEnemyTransport;
        yield return new WaitUntil(()=>configEnemyTransport!=null);
        configTransport = Resources.Load("DataTable/ConfigTransport", typeof(ScriptableObject)) as ConfigTransport;
        yield return new WaitUntil(()=>configTransport!=null);
        configTransportLevel = Resources.Load("DataTable/ConfigTransportLevel", typeof(ScriptableObject)) as ConfigTransportLevel;
        yield return new WaitUntil(()=>configTransportLevel!=null);
        configTransportPath = Resources.Load("DataTable/ConfigTransportPath", typeof(ScriptableObject)) as ConfigTransportPath;
        yield return new WaitUntil(()=>configTransportPath!=null);
        configEnemyBossAround = Resources.Load("DataTable/ConfigEnemyBossAround", typeof(ScriptableObject)) as ConfigEnemyBossAround;
        yield return new WaitUntil(()=>configEnemyBossAround!=null);
        configBossAround = Resources.Load("DataTable/ConfigBossAround", typeof(ScriptableObject)) as ConfigBossAround;
        yield return new WaitUntil(()=>configBossAround!=null);
        configBossAroundLevel = Resources.Load("DataTable/ConfigBossAroundLevel", typeof(ScriptableObject)) as ConfigBossAroundLevel;
        yield return new WaitUntil(()=>configBossAroundLevel!=null);
        configBossAroundPath = Resources.Load("DataTable/ConfigBossAroundPath", typeof(ScriptableObject)) as ConfigBossAroundPath;
        yield return new WaitUntil(()=>configBossAroundPath!=null);
        // The daily login, coop mission, PvP and explosive tables follow. Each keeps the same
        // load-then-wait pattern.
        configDailyLogin = Resources.Load("DataTable/ConfigDailyLogin", typeof(ScriptableObject)) as ConfigDailyLogin;
        yield return new WaitUntil(()=>configDailyLogin!=null);
        configDailyLoginBigReward = Resources.Load("DataTable/ConfigDailyLoginBigReward", typeof(ScriptableObject)) as ConfigDailyLoginBigReward;
        yield return new WaitUntil(()=>configDailyLoginBigReward!=null);
        configMissionCoop = Resources.Load("DataTable/ConfigMissionCoop", typeof(ScriptableObject)) as ConfigMissionCoop;
        yield return new WaitUntil(()=>configMissionCoop!=null);
        configMissionCoopLoop = Resources.Load("DataTable/ConfigMissionCoopLoop", typeof(ScriptableObject)) as ConfigMissionCoopLoop;
        yield return new WaitUntil(()=>configMissionCoopLoop!=null);
        configPvP = Resources.Load("DataTable/ConfigPvP", typeof(ScriptableObject)) as ConfigPvP;
        yield return new WaitUntil(()=>configPvP!=null);
        configExplosive = Resources.Load("DataTable/ConfigExplosive", typeof(ScriptableObject)) as ConfigExplosive;
        yield return new WaitUntil(()=>configExplosive!=null);

        // The achievement table loads before the main quest and the individual quest-type tables
        // below.
        configAchievement = Resources.Load("DataTable/ConfigAchievement", typeof(ScriptableObject)) as ConfigAchievement;
        yield return new WaitUntil(()=>configAchievement!=null);

        configMainQuest = Resources.Load("DataTable/ConfigMainQuest", typeof(ScriptableObject)) as ConfigMainQuest;
        yield return new WaitUntil(()=>configMainQuest!=null);
        // Each quest-type table in this run is separate. All of them must load before the reward
        // tables that follow.
        configQuestFreeGoldByAD = Resources.Load("DataTable/ConfigQuestFreeGoldByAD", typeof(ScriptableObject)) as ConfigQuestFreeGoldByAD;
        yield return new WaitUntil(()=>configQuestFreeGoldByAD!=null);
        configQuestKillEnemy = Resources.Load("DataTable/ConfigQuestKillEnemy", typeof(ScriptableObject)) as ConfigQuestKillEnemy;
        yield return new WaitUntil(()=>configQuestKillEnemy!=null);
        configQuestOpenChest = Resources.Load("DataTable/ConfigQuestOpenChest", typeof(ScriptableObject)) as ConfigQuestOpenChest;
        yield return new WaitUntil(()=>configQuestOpenChest!=null);
        configQuestWinMission = Resources.Load("DataTable/ConfigQuestWinMission", typeof(ScriptableObject)) as ConfigQuestWinMission;
        yield return new WaitUntil(()=>configQuestWinMission!=null);
        configDailyQuest = Resources.Load("DataTable/ConfigDailyQuest", typeof(ScriptableObject)) as ConfigDailyQuest;
        yield return new WaitUntil(()=>configDailyQuest!=null);
        configQuestUseItem = Resources.Load("DataTable/ConfigQuestUseItem", typeof(ScriptableObject)) as ConfigQuestUseItem;
        yield return new WaitUntil(()=>configQuestUseItem!=null);
        configQuestGetItem = Resources.Load("DataTable/ConfigQuestGetItem", typeof(ScriptableObject)) as ConfigQuestGetItem;
        yield return new WaitUntil(()=>configQuestGetItem!=null);
        configQuestOpenShop = Resources.Load("DataTable/ConfigQuestOpenShop", typeof(ScriptableObject)) as ConfigQuestOpenShop;
        yield return new WaitUntil(()=>configQuestOpenShop!=null);
        configQuestInviteFriend = Resources.Load("DataTable/ConfigQuestInviteFriend", typeof(ScriptableObject)) as ConfigQuestInviteFriend;
        yield return new WaitUntil(()=>configQuestInviteFriend!=null);
        configQuestPlayPvPWithFriend = Resources.Load("DataTable/ConfigQuestPlayPvPWithFriend", typeof(ScriptableObject)) as ConfigQuestPlayPvPWithFriend;
        yield return new WaitUntil(()=>configQuestPlayPvPWithFriend!=null);
        configQuestPlayCoopWithFriend = Resources.Load("DataTable/ConfigQuestPlayCoopWithFriend", typeof(ScriptableObject)) as ConfigQuestPlayCoopWithFriend;
        yield return new WaitUntil(()=>configQuestPlayCoopWithFriend!=null);
        configQuestUnlockUserLevel = Resources.Load("DataTable/ConfigQuestUnlockUserLevel", typeof(ScriptableObject)) as ConfigQuestUnlockUserLevel;
        yield return new WaitUntil(()=>configQuestUnlockUserLevel!=null);
        configQuestUpgradeGun = Resources.Load("DataTable/ConfigQuestUpgradeGun", typeof(ScriptableObject)) as ConfigQuestUpgradeGun;
        yield return new WaitUntil(()=>configQuestUpgradeGun!=null);
        configQuestHeadshot= Resources.Load("DataTable/ConfigQuestHeadshot", typeof(ScriptableObject)) as ConfigQuestHeadshot;
        yield return new WaitUntil(()=>configQuestHeadshot!=null);
        configQuestCampaign= Resources.Load("DataTable/ConfigQuestCampaign", typeof(ScriptableObject)) as ConfigQuestCampaign;
        yield return new WaitUntil(()=>configQuestCampaign!=null);
        // The main and daily quest reward tables load after every quest-type table.
        configMainQuestReward = Resources.Load("DataTable/ConfigMainQuestReward", typeof(ScriptableObject)) as ConfigMainQuestReward;
        yield return new WaitUntil(()=>configMainQuestReward!=null);
        configDailyQuestReward = Resources.Load("DataTable/ConfigDailyQuestReward", typeof(ScriptableObject)) as ConfigDailyQuestReward;
        yield return new WaitUntil(()=>configDailyQuestReward!=null);
        configWeaponOpposition = Resources.Load("DataTable/ConfigWeaponOpposition", typeof(ScriptableObject)) as ConfigWeaponOpposition;
        yield return new WaitUntil(()=>configWeaponOpposition!=null);
        // The chest, chest slot and chest group reward tables load together, followed by the three
        // random tables.
        configChest = Resources.Load("DataTable/ConfigChest", typeof(ScriptableObject)) as ConfigChest;
        yield return new WaitUntil(()=>configChest!=null);
        configChestSlot = Resources.Load("DataTable/ConfigChestSlot", typeof(ScriptableObject)) as ConfigChestSlot;
        yield return new WaitUntil(()=>configChestSlot!=null);
        configChestGroupReward = Resources.Load("DataTable/ConfigChestGroupReward", typeof(ScriptableObject)) as ConfigChestGroupReward;
        yield return new WaitUntil(()=>configChestGroupReward!=null);
        configRandomNormal= Resources.Load("DataTable/ConfigRandomNormal", typeof(ScriptableObject)) as ConfigRandomNormal;
        yield return new WaitUntil(()=>configRandomNormal!=null);
        configRandomByUserLV= Resources.Load("DataTable/ConfigRandomByUserLV", typeof(ScriptableObject)) as ConfigRandomByUserLV;
        yield return new WaitUntil(()=>configRandomByUserLV!=null);
        configRandomByUserLVColl= Resources.Load("DataTable/ConfigRandomByUserLVColl", typeof(ScriptableObject)) as ConfigRandomByUserLVColl;
        yield return new WaitUntil(()=>configRandomByUserLVColl!=null);
        // The tutorial and tutorial step tables load just before the one-time deal tables that end
        // the sequence.
        configTutorial = Resources.Load("DataTable/ConfigTutorial", typeof(ScriptableObject)) as ConfigTutorial;
        yield return new WaitUntil(()=>configTutorial!=null);
        configTutorialStep = Resources.Load("DataTable/ConfigTutorialStep", typeof(ScriptableObject)) as ConfigTutorialStep;
        yield return new WaitUntil(()=>configTutorialStep!=null);

        // The one-time deal table and its schedule table are the last local loads. After these,
        // every static field declared above has been assigned.
        configOneTimeDeal= Resources.Load("DataTable/ConfigOneTimeDeal", typeof(ScriptableObject)) as ConfigOneTimeDeal;
        yield return new WaitUntil(()=>configOneTimeDeal!=null);
        configOneTimeDealSchedule= Resources.Load("DataTable/ConfigOneTimeDealSchedule", typeof(ScriptableObject)) as ConfigOneTimeDealSchedule;
        yield return new WaitUntil(()=>configOneTimeDealSchedule!=null);

        // Waits one more frame after the last table is assigned, before scheduling the Firebase
        // step.
        yield return null;
        // Invoke calls the method by its string name. nameof keeps that string matched to
        // FetchRemoteConfig if the method is renamed. The 0.1 second delay runs in scaled game
        // time.
        Invoke(nameof(FetchRemoteConfig),0.1f);
    }

    /// <summary>
    /// Runs only after all local tables are loaded. It ends with exactly one callback call on each
    /// path through the Firebase continuation: after the remote fetch returns, or at once when
    /// dependencies are not available.
    /// </summary>
    void FetchRemoteConfig(){
        // ContinueWithOnMainThread runs the lambda on Unity's main thread, so it can safely change
        // the loaded ScriptableObject and call the Unity-side callback.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task =>
        {
            // Reading Result on a faulted task would throw. A faulted check is mapped to
            // UnavailableOther instead, so it falls through to the else branch and the callback
            // still runs.
            var dependencyStatus = task.IsFaulted ? DependencyStatus.UnavailableOther : task.Result;
            // Only the Available status continues to remote config. Any other status skips the
            // remote step, and the game runs on the local tables alone.
            if (dependencyStatus == DependencyStatus.Available)
            {
                // Builds the default values that are handed to the remote config manager before
                // fetching.
                Dictionary<string, object> config = new Dictionary<string, object>();

                // Both platforms default to UnityADS. The object is stored as a JSON string from
                // JsonUtility, not as an object, under the key "adsTypeConfig".
                AdsTypeConfig adsConfig = new AdsTypeConfig();
                adsConfig.typeAdsAndroid = TypeAds.UnityADS;
                adsConfig.typeAdsiOS = TypeAds.UnityADS;
                config.Add("adsTypeConfig",JsonUtility.ToJson(adsConfig));

                // The defaults are added before FetchData is called, so they are in place when the
                // fetch starts.
                FirebaseRemoteConfigManager.instance.AddDefaultConfig(config);

                // FetchData reports success through its bool argument. The callback below is
                // called after it whether the fetch succeeded or failed.
                FirebaseRemoteConfigManager.instance.FetchData(result =>
                {
                // On a failed fetch, configDefaultNewUser keeps the values from the local asset.
                if (result)
                {
                   // The lookup key is nameof(ConfigDefaultNewUser), which is the string
                   // "ConfigDefaultNewUser", so renaming that class also changes the remote key
                   // being read.
                   ConfigDefaultNewUserData newUserData = FirebaseRemoteConfigManager.instance.FetchConfig<ConfigDefaultNewUserData>(nameof(ConfigDefaultNewUser));
                   // A null result leaves the local new-user defaults unchanged, the same outcome
                   // as a failed fetch.
                   if (newUserData != null)
                   {
                       // Only these two fields are overwritten, in place, on the loaded asset, so
                       // any code holding configDefaultNewUser sees the remote values. Every other
                       // field keeps its local value.
                       configDefaultNewUser.listItemDefault = newUserData.listItemDefault;
                       configDefaultNewUser.versionGame = newUserData.versionGame;
                   }
                }

                // Reached after both a successful and a failed fetch. This is the completion
                // signal for the Firebase-available path.
                if (callBack != null)
                        callBack();
                });
            }
            else
            {
                // Completion signal for the path where Firebase is unavailable or the dependency
                // check failed. Every local table is already loaded, and only the remote override
                // is skipped.
                if (callBack != null)
                    callBack();
            }
        });
    }
}
