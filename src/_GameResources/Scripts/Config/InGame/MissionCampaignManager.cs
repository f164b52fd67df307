/*
 * Runs a campaign mission as a series of waves taken from the mission detail list. Each wave may
 * spawn a transporter and a boss group, then spawns its soldiers one at a time on timed delays.
 * The next wave starts once the current one has finished spawning and the live enemy count falls
 * to that wave's remainNumberEnemy. Enemy deaths arrive through OnEnemyDie, which lowers the
 * shared currentEnemyNumber, records kill statistics, and then either advances the wave or, on the
 * last wave with nothing left alive, plays the win sequence. Update groups kills that fall inside
 * a time window into multiple kills, and headshots earn cash scaled by the weapon skin.
 * SetupMisison on the base class must run before StartMission so the wave list, battle id and
 * scene config are in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionCampaignManager : MissionManager
{
    /// <summary>
    /// Seconds after the latest kill during which another kill extends the multi-kill streak;
    /// StartMission replaces the inspector value with the config default.
    /// </summary>
    [SerializeField] private float timeBetweenMultipleKill = 5f;
    /// <summary>
    /// Data from the last kill, which Update reads to tell the UI whether the multi-kill ended on a
    /// headshot.
    /// </summary>
    private EnemyDieParam enemyDieParam;
    private int totalCashHeadShot;
    private int countNumHeadshot;
    private int countNumMultiKill;
    /// <summary>
    /// Kills in the current streak; Update resets it to 0 when the window runs out.
    /// </summary>
    private int countKill;
    /// <summary>
    /// True while a multi-kill window is open; Update returns at once while it is false.
    /// </summary>
    private bool isCounting;
    /// <summary>
    /// Short delay after each kill before the multi-kill UI fires, so kills landing close together
    /// are reported once at their final count.
    /// </summary>
    private float timeUpdateKill;
    private float timerCountMultipleKills;
    /// <summary>
    /// Set by each kill and cleared once a multi-kill is reported, so each kill can trigger at most
    /// one report.
    /// </summary>
    private bool updateKill;

    /// <summary>
    /// Equipped weapons, used to find the skin of the weapon that scored a headshot.
    /// </summary>
    private WeaponData wp_1;
    private WeaponData wp_2;

    public int GetNumHeadshot { get => countNumHeadshot; }
    public int GetNumMultiKill { get => countNumMultiKill; }

    #region Start Game

    /// <summary>
    /// Resets the end flags, starts the music and the mixer blend, and reads the equipped weapons
    /// before opening the first wave; CreateNextWave moves indexWaveConfig from the -1 set by
    /// SetupMisison to 0.
    /// </summary>
    public override void StartMission()
    {
        timeBetweenMultipleKill = ConfigManager.configDefault.timeBetweenMultipleKill;
        isEndMission = false;
        // Both flags start true so CheckNextWave and the end check see no spawning in progress;
        // CreateWaveEnemies clears them while it works.
        isEndCreateWave = true;
        isEndCreateBoss = true;

        //Chỉ chơi nhạc ở campaign thôi
        SingletonMono<SoundManager>.instance.StartMusicInGame();
        StopCoroutine("BlendAudio");
        StartCoroutine("BlendAudio");

        ///Lấy data weapon 
        wp_1 = SingletonMono<DataAPIManager>.instance.GetWeaponDataSlot1();
        wp_2 = SingletonMono<DataAPIManager>.instance.GetWeaponDataSlot2();

        CreateNextWave();
    }

    #endregion

    #region Create Wave + Enemy

    protected override void CreateNextWave()
    {
        // Advancing past the last entry leaves the index at Count and creates nothing more.
        indexWaveConfig++;
        if (indexWaveConfig >= listConfigMissionDetails.Count)
        {
            return;
        }

        currentConfigMissionDetails = listConfigMissionDetails[indexWaveConfig];
        // Each wave sets its own cap on how many enemies may hold attack permission at once.
        numberPermission = currentConfigMissionDetails.permissionAttack;
        OnCreateNewWaveEvent();
        StartCoroutine(CreateWaveEnemies());
    }

    /// <summary>
    /// Spawns one wave over time: the transporter and boss group first, then the soldiers after
    /// each record's delay, then it waits for the boss group before marking the wave as done.
    /// </summary>
    private IEnumerator CreateWaveEnemies()
    {
        isEndCreateWave = false;
        indexEnemyInWave = 0;

        //Create Truck Hight Device If Has
        if (currentConfigMissionDetails.enemyTransportID != 0)
        {
            CreateEnemyTransporter(currentConfigMissionDetails.enemyTransportID, currentConfigMissionDetails.enemyTransportLevel);
        }

        //Create Boss If Has
        if (currentConfigMissionDetails.enemyBossID != 0)
        {
            // Cleared before CreateBoss so the wait below holds the wave open until
            // DelayCreateBoss has spawned every boss in the group.
            isEndCreateBoss = false;
            CreateBoss(currentConfigMissionDetails.enemyBossID, currentConfigMissionDetails.enemyBossLevel);
        }

        List<ConfigEnemyNormalRecord> listConfigEnemyNormal = ConfigManager.configEnemyNormal.GetListWaveConfig(currentConfigMissionDetails.enemySoldierID, battleID);
        for (int i = 0; i < listConfigEnemyNormal.Count; i++)
        {
            // Delays are per record and run back to back, so records with delays 1, 2 and 0.5
            // spawn at about 1, 3 and 3.5 seconds.
            yield return new WaitForSeconds(listConfigEnemyNormal[i].time_delay);
            CreateSoldier(listConfigEnemyNormal[i]);

            yield return null;

            indexEnemyInWave = i;
        }

        if (!isEndCreateBoss)
        {
            yield return new WaitUntil(() => isEndCreateBoss == true);
        }

        isEndCreateWave = true;

        // Deaths during spawning reach CheckNextWave while isEndCreateWave is still false, where
        // it does nothing, so the check is repeated here in case the count has already fallen to
        // the threshold.
        CheckNextWave();
    }

    /// <summary>
    /// Builds a soldier's route from the path config, expands option points, spawns the prefab at
    /// the first point and passes the level, AI and wave factors to its EnemyControl.
    /// </summary>
    protected override void CreateSoldier(ConfigEnemyNormalRecord configEnemyNormal)
    {
        List<ConfigPathRecord> listConfigPath = ConfigManager.configPath.GetListConfigPath(configEnemyNormal.path_id, battleID);
        List<PointPickup> listPoint = missionConfig.GetListPointPickUps(listConfigPath);

        List<PointPickup> listPointHasOption = listPoint.FindAll(point => point.listPointOption.Count > 0);

        // Each point with options gets its options inserted just before it; the first option takes
        // over the point's move type and the point itself becomes a walk point. The points are the
        // scene's own objects from MissionConfig, so these changes stay on them.
        foreach (var point in listPointHasOption)
        {
            TypeSoldierMove tempTypeMove = point.typeMove;
            point.typeMove = TypeSoldierMove.WALK;
            point.listPointOption[0].typeMove = tempTypeMove;

            // Looked up on each pass because earlier insertions shift the index.
            int indexOfPoint = listPoint.IndexOf(point);
            listPoint.InsertRange(indexOfPoint, point.listPointOption);
        }

        ConfigEnemyRecord configEnemy = ConfigManager.configEnemy.GetRecord(configEnemyNormal.enemy_id);
       ConfigEnemyAIRecord configEnemyAI = ConfigManager.configEnemyAI.GetConfig(configEnemyNormal.enemy_id, currentConfigMissionDetails.enemySoldierAIID);
        ConfigEnemyLevelRecord configEnemyLevelConfig = ConfigManager.configEnemyLevel.GetConfig(configEnemyNormal.enemy_id, currentConfigMissionDetails.enemySoldierLevelID);
        GameObject enemy = Instantiate(Resources.Load("InGame/EnemyHighDevice/" + configEnemy.GetPrefabNameEnemyNormal(), typeof(GameObject)), listPoint[0].GetPosition(), listPoint[0].transform.rotation) as GameObject;

        ///Create setup
        DataCreateSoldier dataCreate = new DataCreateSoldier();
        dataCreate.id = configEnemy.id;
        // Health rounds down and damage below rounds up: hp 90 with factor 1.15 gives 103.5,
        // stored as 103, while damage 10 with factor 1.15 gives 11.5, stored as 12.
        dataCreate.maxHealth = Mathf.FloorToInt(configEnemyLevelConfig.hp * currentConfigMissionDetails.soldierHealthFactor);
        dataCreate.stayTimeFactor = currentConfigMissionDetails.enemySoldierSpawnDelayTime;
        dataCreate.fuzzyPriority = PriorityAttack.Hight;
        // With fire min 2 and max 4, the permission-attack time is their mean, 3, and the
        // no-permission time is their sum, 6. The grenade pair below is the other way round: the
        // no-permission time gets the mean and the permission time gets the sum.
        dataCreate.timeAttackPermissionAttack = (configEnemyAI.time_random_fire_min + configEnemyAI.time_random_fire_max) / 2f;
        dataCreate.timeNotAttackPermissionAttack = configEnemyAI.time_random_fire_min + configEnemyAI.time_random_fire_max;
        dataCreate.timeGrenadeNotPermissionAttack = (configEnemyAI.time_random_grenade_min + configEnemyAI.time_random_grenade_max) / 2f;
        dataCreate.timeGrenadePermissionAttack = configEnemyAI.time_random_grenade_min + configEnemyAI.time_random_grenade_max;
        dataCreate.damageWeapon = Mathf.CeilToInt(configEnemyLevelConfig.damage * currentConfigMissionDetails.damageFactor);
        dataCreate.hitRateNormal = configEnemy.damage_rate;
        dataCreate.hitRateCover = configEnemy.damage_rate_cover;
        dataCreate.hitRateMoving = configEnemy.damage_rate_move;
        dataCreate.totalMagazineBullet = configEnemy.total_Magazine_Bullet;
        dataCreate.isFireOnly = currentConfigMissionDetails.isSoldierOnlyFire;
        dataCreate.damageGrenade = configEnemyLevelConfig.damage_grenade;
        dataCreate.radiusGrenadeExplodeEffect = configEnemy.radius_grenade;
        dataCreate.damageMelee = configEnemy.damage_melee;
        dataCreate.listPointStrategy = listPoint;
        dataCreate.freeFightType = configEnemyNormal.free_fight_type;

        enemy.GetComponent<EnemyControl>().OnSetup(dataCreate);
    }

    /// <summary>
    /// Spawns a soldier at the prefab's default pose from explicit ids and a given route rather
    /// than from a wave record, and returns its SoldierControl. idTransport 1 marks it as in a
    /// helicopter and 2 as in a truck; any other value sets neither flag. The current wave's health
    /// and damage factors apply as in the other overload.
    /// </summary>
    public override SoldierControl CreateSoldier(int idEnemy, int enemyLevelID, int enemyAIID, FreeFightType free_fight_type, List<PointPickup> listPointPickUps, int idTransport)
    {
        ConfigEnemyRecord configEnemy = ConfigManager.configEnemy.GetRecord(idEnemy);
        ConfigEnemyAIRecord configEnemyAI = ConfigManager.configEnemyAI.GetConfig(idEnemy, enemyAIID);
        ConfigEnemyLevelRecord configEnemyLevelConfig = ConfigManager.configEnemyLevel.GetConfig(idEnemy, enemyLevelID);
        GameObject soldier = Instantiate(Resources.Load("InGame/EnemyHighDevice/" + configEnemy.GetPrefabNameEnemyNormal(), typeof(GameObject))) as GameObject;
        SoldierControl soldierScr = soldier.GetComponent<SoldierControl>();
        switch (idTransport)
        {
            //in helicopter
            case 1:
                soldierScr.isInHelicopter = true;
                break;
            //in truckcar
            case 2:
                soldierScr.isInTruckCar = true;
                break;
            default:
                break;
        }

        ///Create setup
        DataCreateSoldier dataCreate = new DataCreateSoldier();
        dataCreate.id = configEnemy.id;
        dataCreate.maxHealth = Mathf.FloorToInt(configEnemyLevelConfig.hp * currentConfigMissionDetails.soldierHealthFactor);
        dataCreate.stayTimeFactor = currentConfigMissionDetails.enemySoldierSpawnDelayTime;
        dataCreate.fuzzyPriority = PriorityAttack.Hight;
        dataCreate.timeAttackPermissionAttack = (configEnemyAI.time_random_fire_min + configEnemyAI.time_random_fire_max) / 2f;
        dataCreate.timeNotAttackPermissionAttack = configEnemyAI.time_random_fire_min + configEnemyAI.time_random_fire_max;
        dataCreate.timeGrenadeNotPermissionAttack = (configEnemyAI.time_random_grenade_min + configEnemyAI.time_random_grenade_max) / 2f;
        dataCreate.timeGrenadePermissionAttack = configEnemyAI.time_random_grenade_min + configEnemyAI.time_random_grenade_max;
        dataCreate.damageWeapon = Mathf.CeilToInt(configEnemyLevelConfig.damage * currentConfigMissionDetails.damageFactor);
        dataCreate.hitRateNormal = configEnemy.damage_rate;
        dataCreate.hitRateCover = configEnemy.damage_rate_cover;
        dataCreate.hitRateMoving = configEnemy.damage_rate_move;
        dataCreate.totalMagazineBullet = configEnemy.total_Magazine_Bullet;
        dataCreate.isFireOnly = currentConfigMissionDetails.isSoldierOnlyFire;
        dataCreate.damageGrenade = configEnemyLevelConfig.damage_grenade;
        dataCreate.radiusGrenadeExplodeEffect = configEnemy.radius_grenade;
        dataCreate.damageMelee = configEnemy.damage_melee;
        dataCreate.listPointStrategy = listPointPickUps;
        dataCreate.freeFightType = free_fight_type;

        soldier.GetComponent<EnemyControl>().OnSetup(dataCreate);

        return soldierScr;
    }

    /// <summary>
    /// Spawns the wave's transporter prefab and hands it its paths, level, health and damage
    /// factors, and the soldiers it drops along with their level and AI ids.
    /// </summary>
    protected override void CreateEnemyTransporter(int enemyTransportID, int enemyTransportLevel)
    {
        ConfigEnemyTransportRecord configEnemyTransport = ConfigManager.configEnemyTransport.GetConfig(battleID, enemyTransportID);
        //Prefab
        ConfigTransportRecord configTransport = ConfigManager.configTransport.GetRecord(configEnemyTransport.transport_id);
        GameObject transporter = Instantiate(Resources.Load("InGame/Transporter/" + configTransport.prefab_name, typeof(GameObject))) as GameObject;
        //Create Setup
        DataCreateTransporter dataCreate = new DataCreateTransporter();
        dataCreate.battleId = battleID;
        dataCreate.idTransport = configEnemyTransport.transport_id;
        dataCreate.listPathId = configEnemyTransport.GetListPathId();
        dataCreate.isLoopPath = configEnemyTransport.isLoopPath;
        dataCreate.isRandomPath = configEnemyTransport.isRandom;
        dataCreate.transportLevel = enemyTransportLevel;
        dataCreate.healthFactor = currentConfigMissionDetails.transportHealthFactor;
        dataCreate.damageFactor = currentConfigMissionDetails.damageFactor;
        dataCreate.listSoldier = currentConfigMissionDetails.GetListEnemyDrop();
        dataCreate.isDropRandom = currentConfigMissionDetails.isDropRandomly;
        dataCreate.numberRemainEnemy = currentConfigMissionDetails.transportRemainEnemyDrop;
        dataCreate.soldierLevelId = currentConfigMissionDetails.enemySoldierLevelID;
        dataCreate.soldierAIId = currentConfigMissionDetails.enemySoldierAIID;
        transporter.GetComponent<EnemyControl>().OnSetup(dataCreate);
    }

    /// <summary>
    /// Looks up this battle's boss group and spawns it over time through DelayCreateBoss.
    /// </summary>
    protected override void CreateBoss(int idEnemyBossAround, int levelID)
    {
        List<ConfigEnemyBossAroundRecord> listConfigEnemyBoss = ConfigManager.configEnemyBossAround.GetListConfig(battleID, idEnemyBossAround);

        StopCoroutine("DelayCreateBoss");
        StartCoroutine(DelayCreateBoss(listConfigEnemyBoss, levelID));
    }

    /// <summary>
    /// Spawns each boss after its own delay, counted from the previous one, and sets
    /// isEndCreateBoss once the whole group is out, which releases CreateWaveEnemies.
    /// </summary>
    private IEnumerator DelayCreateBoss(List<ConfigEnemyBossAroundRecord> listConfigEnemyBoss, int levelID)
    {
        foreach (var configEnemyBoss in listConfigEnemyBoss)
        {
            yield return new WaitForSeconds(configEnemyBoss.delay_time);

            ConfigBossAroundRecord configBossAround = ConfigManager.configBossAround.GetRecord(configEnemyBoss.boss_around_id);

            ConfigBossAroundLevelRecord configLevel = ConfigManager.configBossAroundLevel.GetConfigLevel(configBossAround.id, levelID);

            List<int> listPathID = configEnemyBoss.GetListPathID();
            // The start scene path goes first so the boss begins its route there.
            listPathID.Insert(0, configEnemyBoss.scene_path_id_start);

            // Every boss type except the laser boss gets a new prefab with its scene paths; the
            // laser boss reuses the control already placed in the scene's MissionConfig.
            if (configBossAround.boss_type != BossType.BossLaser)
            {
                GameObject boss = Instantiate(Resources.Load("InGame/Boss/" + configBossAround.prefab_name, typeof(GameObject)), null) as GameObject;
                EnemyControl bossControl = boss.GetComponent<EnemyControl>();
                List<List<ConfigBossAroundPathRecord>> listScenePath = ConfigManager.configBossAroundPath.GetListScenePathID(listPathID, battleID, configBossAround.boss_type);
                bossControl.Setup(listScenePath, configBossAround, currentConfigMissionDetails, configLevel, currentConfigMissionDetails.bossHealthFactor);
            }
            else
            {
                missionConfig.bossLaserControl.Setup(configBossAround, configLevel, currentConfigMissionDetails, currentConfigMissionDetails.bossHealthFactor);
            }
        }

        isEndCreateBoss = true;
    }

    #endregion

    #region Callback Events

    /// <summary>
    /// Lowers the live enemy count, records the kill, then either ends the mission or checks
    /// whether the next wave can start. The win path needs the last wave, spawning finished and no
    /// enemies alive; on the last wave with enemies still alive, nothing more happens.
    /// </summary>
    public override void OnEnemyDie(object data)
    {
        //Giảm đi 1 con enemy khi có 1 enemy nào đó die
        currentEnemyNumber--;
        // The cast throws if data is not an EnemyDieParam.
        EnemyDieParam param = (EnemyDieParam)data;
        //Call back event vào các script cần dùng
        OnKillEnemy(param);
        //Defend End Mission Condition
        if (indexWaveConfig >= listConfigMissionDetails.Count - 1 && isEndCreateWave)
        {
            if (currentEnemyNumber <= 0)
            {
                StartCoroutine(DelayShowWinDialog(param.enemyTran));
                return;
            }
        }
        else
        {
            CheckNextWave();
        }
    }

    /// <summary>
    /// Updates the multi-kill streak, pays headshot cash and logs the kill for quest tracking. Each
    /// kill restarts both the multi-kill window and the 0.2 second report delay that Update counts
    /// down.
    /// </summary>
    private void OnKillEnemy(EnemyDieParam param)
    {
        if (!isCounting)
        {
            isCounting = true;
        }

        timerCountMultipleKills = timeBetweenMultipleKill;
        countKill++;
        updateKill = true;
        timeUpdateKill = 0.2f;
        enemyDieParam = param;

        //Kiểm tra enemy die có phải headshot không
        if (enemyDieParam.isHeadShot)
        {
            int numberCash = ConfigManager.configDefault.headShotReward;
            int idSkinSlot = 0;
            int idSkinDetail = 0;

            // Any weapon id other than slot 1's is treated as slot 2's.
            if (param.idWeapon == wp_1.id)
            {
                idSkinSlot = wp_1.idSkin;
            }
            else
            {
                idSkinSlot = wp_2.idSkin;
            }

            //get skin_detail id
            foreach (ConfigSkinRecord item in ConfigManager.configSkin.GetListSkin(param.idWeapon))
            {
                if (item.index == idSkinSlot)
                {
                    idSkinDetail = item.skin_detail_id;
                }
            }

            //check xem có skin_detail không (skin 0 là không có nên ko có trong configskindetail)
            if (idSkinDetail > 0)
            {
                List<ConfigSkinDetailRecord> listSkinDetail = new List<ConfigSkinDetailRecord>();

                //get list skin detail bằng skin detail id
                listSkinDetail = ConfigManager.configSkinDetail.GetListSkinDetail(idSkinDetail);

                //check skin detail type
                foreach (ConfigSkinDetailRecord skinDetail in listSkinDetail)
                {
                    if (skinDetail.property_type == SkinPropertyType.headshot_cash)
                    {
                        // Each headshot_cash entry scales the reward in turn, rounding up: a
                        // reward of 100 with 20 percent gives 120, and a second entry of 10
                        // percent then gives 132.
                        numberCash = Mathf.CeilToInt(numberCash * (1 + skinDetail.value_percent * 0.01f));
                    }
                }
            }

            OnHeadshot(numberCash);
        }

        // multipleKill is the streak length from the second kill on and 0 for a lone kill, so
        // kills 1, 2 and 3 of a streak log 0, 2 and 3.
        QuestActionKillEnemyData questActionKillEnemyData
            = new QuestActionKillEnemyData
            {
                questActionType = QuestActionType.KillEnemy,
                idEnemy = param.enemyID,
                enemyType = param.enemyType,
                isHeadshot = param.isHeadShot,
                isGrenade = param.isKillByGrenade,
                multipleKill = (countKill >= 2) ? countKill : 0
            };

        collectDataIngame.listQuestActionKillEnemyData.Add(questActionKillEnemyData);

        // Keeps listIdWeaponUse free of duplicates.
        if (!collectDataIngame.listIdWeaponUse.Contains(param.idWeapon))
        {
            collectDataIngame.listIdWeaponUse.Add(param.idWeapon);
        }
    }

    #endregion

    #region Update

    /// <summary>
    /// Drives the multi-kill window. With a 5 second window, kills at 0, 1 and 2 seconds report 2
    /// at about 1.2 seconds and 3 at about 2.2 seconds, adding 2 to countNumMultiKill, and the
    /// streak resets at about 7 seconds. Kills less than 0.2 seconds apart keep restarting the
    /// delay and are reported once at their combined count.
    /// </summary>
    private void Update()
    {
        if (!isCounting)
        {
            return;
        }

        timerCountMultipleKills -= Time.deltaTime;
        timeUpdateKill -= Time.deltaTime;

        if (timeUpdateKill <= 0 && updateKill && countKill >= 2)
        {
            // The UI call is skipped while the in-game UI is hidden, but the multi-kill is still
            // counted.
            if (SingletonMono<UIIngame>.instance.gameObject.activeSelf)
            {
                SingletonMono<UIIngame>.instance.OnMultipleKill(countKill, enemyDieParam.isHeadShot);
            }
            countNumMultiKill++;
            updateKill = false;
        }

        if (timerCountMultipleKills <= 0 && isCounting)
        {
            isCounting = false;
            countKill = 0;
        }
    }

    #endregion

    #region Headshot 

    /// <summary>
    /// Shows the headshot cash and adds it to the totals passed to the win dialog.
    /// </summary>
    private void OnHeadshot(int numberCash)
    {
        SingletonMono<UIIngame>.instance.OnHeadShot(numberCash);
        totalCashHeadShot += numberCash;
        countNumHeadshot++;
    }

    #endregion

    #region Show End Ui

    /// <summary>
    /// Plays the final-kill sequence once, then opens the win dialog with the kill totals. The
    /// isEndMission check stops a second call, or a call after the player has died, from running it
    /// again.
    /// </summary>
    private IEnumerator DelayShowWinDialog(Transform transformEnemy)
    {
        if (MissionManager.instance.isEndMission == false)
        {
            OnEndMission();

            SingletonMono<UIIngame>.instance.SetActionFalseAllUIInGame();

            // Runs the final kill at half speed; WaitForSeconds uses scaled time, so the 0.25
            // second wait lasts about half a real second. The camera callback restores normal
            // speed.
            Time.timeScale = 0.5f;
            bool isNextStep = false;

            yield return new WaitForSeconds(0.25f);

            SingletonMono<SoundManager>.instance.ChangeVolumeIngameDown();

            SingletonMono<PlayerControl>.instance.thirdCameraControl.LastHitAction(transformEnemy, () =>
            {
                isNextStep = true;
                Time.timeScale = 1;
            });

            // Nothing continues until the camera action calls back; if it never does, the dialog
            // never opens.
            yield return new WaitUntil(() => (isNextStep == true));

            yield return new WaitForSeconds(2f);

            MissionResultDialogParam param_ = new MissionResultDialogParam();
            param_.totalHeadShoot = GetNumHeadshot;
            param_.totalMultiKill = GetNumMultiKill;
            param_.totalCashHeadShoot = totalCashHeadShot;
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.WinDialog, param_);
        }
    }

    /// <summary>
    /// Starts the next wave only when one remains, the current wave has finished spawning, and the
    /// live count is at or below the wave's remainNumberEnemy; with remainNumberEnemy 3, the next
    /// wave starts on the death that leaves 3 alive.
    /// </summary>
    private void CheckNextWave()
    {
        //Điều kiện để tạo wave mới là số lượng enemy hiện tại phải bằng với remainNumberEnemy của mission trong wave đó
        if (indexWaveConfig < listConfigMissionDetails.Count - 1 && isEndCreateWave && currentEnemyNumber <= currentConfigMissionDetails.remainNumberEnemy && isEndCreateWave)
        {
            CreateNextWave();
        }
    }

    /// <summary>
    /// Ends the mission once and shows the lose dialog after a delay; the isEndMission check stops
    /// this from running once a win has begun.
    /// </summary>
    public override void OnPlayerDie()
    {
        if (MissionManager.instance.isEndMission == false)
        {
            OnEndMission();

            SingletonMono<UIIngame>.instance.SetActionFalseAllUIInGame();
            StartCoroutine(DelayShowLoseDialog());
        }
    }

    private IEnumerator DelayShowLoseDialog()
    {
        yield return new WaitForSeconds(3f);

        // The lose dialog gets the kill counts but no headshot cash total.
        MissionResultDialogParam param_ = new MissionResultDialogParam();
        param_.totalHeadShoot = GetNumHeadshot;
        param_.totalMultiKill = GetNumMultiKill;
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.LoseDialog, param_);
    }
    #endregion
}
