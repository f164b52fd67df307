using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The waves that bring a transporter or a boss, and the end of a won mission: the mission is played from the
/// game's own PlayBattle, whose battle scene is built (as the engine scene holds it) when the engine opens it.</summary>
public class BattleWaveTests : GameTest
{
    // A position, a point of the soldiers' paths (as in BattleEnemyTests) and a scene path (PathMovement + PathManager
    // with a WaypointSpeed on each node), in the prefab format.
    static string At(float x, float y, float z) => FormattableString.Invariant(
        $$"""{"type": "Transform", "fields": {"localPosition": {"x": {{x}}, "y": {{y}}, "z": {{z}} } } }""");

    static string Point(int i, string fields = "", string children = "") =>
        $$"""{"name": "P{{i}}", "components": [{{At(i % 2 == 0 ? -4 * i : 4 * i, 0, 20 - 2 * i)}}, {"type": "PointPickup", "fields": {"id": {{i}}{{fields}} } }], "children": [{{children}}]}""";

    static string ScenePath(string name, int id, params (float x, float y, float z)[] nodes) =>
        $$"""{"name": "{{name}}", "components": [{"type": "PathManager", "fields": {"waypoints": [{{string.Join(", ", nodes.Select((n, i) => $"\"SceneConfig/MissionConfig/{name}/W{i}\""))}}] } },""" +
        $$"""{"type": "PathMovement", "fields": {"id": {{id}}, "pathContainer": "SceneConfig/MissionConfig/{{name}}" } }], "children": [""" +
        string.Join(", ", nodes.Select((n, i) => $$"""{"name": "W{{i}}", "components": [{{At(n.x, n.y, n.z)}}, {"type": "WaypointSpeed"}]}""")) + "]}";

    const string CoverField = ", \"cover\": \"SceneConfig/MissionConfig/P1/Cover\"";
    const string CoverChild = """{"name": "Cover", "components": [{"type": "Cover", "fields": {"crouch": true, "transAnchor": "SceneConfig/MissionConfig/P1/Cover/Anchor"}}], "children": [{"name": "Anchor"}]}""";
    const string MoveAroundField = ", \"listTransPosMoveArround\": [\"SceneConfig/MissionConfig/P3/A\", \"SceneConfig/MissionConfig/P3/B\"]";
    const string MoveAroundChildren = """{"name": "A"}, {"name": "B"}""";

    // The laser boss, as a battle's engine scene holds it (its wave sets it up): its hit box, the laser (which aims down
    // from its head at the ground where it faces), the barrel it holds up (a hit box of its own), the barrel it throws;
    // and a place it throws barrels to when it aims at no one.
    const string BossLaser = """
      {"name": "BossLaser", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 0, "y": 0, "z": 30}}}, {"type": "Animator"}, {"type": "BossLaserDataBinding"},
        {"type": "BossLaserControl", "fields": {"EnemyType": "Boss", "weaponLaser": "BossLaser/Laser", "barrelShield": "BossLaser/Barrel", "goBarrel": "BossLaser/Barrel",
          "parentPosition": "BossLaser", "dataBinding": "BossLaser", "animator": "BossLaser", "transCanvas": "BossLaser/Canvas", "aimIKRightHand": "BossLaser/AimIK",
          "prefabBarrel": "BossLaser/BarrelOnThrow"}}],
       "children": [
        {"name": "HitBox", "components": [{"type": "BoxCollider", "fields": {"center": {"x": 0, "y": 3, "z": 0}, "size": {"x": 3, "y": 6, "z": 3}}}, {"type": "EnemyOfflineOnDamaged"}]},
        {"name": "Laser", "components": [{"type": "BossLaserWeaponLaser", "fields": {"transPosOrigin": "BossLaser/Laser/Origin", "transPosFoward": "BossLaser/Laser/Forward", "mask": 8192, "rateOfFire": 0.5}}],
         "children": [{"name": "Origin", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 0, "y": 4, "z": 0}}}]},
                      {"name": "Forward", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 0, "y": 3.87, "z": 1}}}]}]},
        {"name": "Barrel", "components": [{"type": "BossLaserBarrelBeforeThrow"}],
         "children": [{"name": "HitBox", "components": [{"type": "BoxCollider"}, {"type": "EnemyShieldOnDamaged"}]}]},
        {"name": "BarrelOnThrow", "active": false, "components": [{"type": "BossLaserBarrelOnThrow"}]},
        {"name": "Canvas"}, {"name": "AimIK", "components": [{"type": "AimIK"}]}]},
      {"name": "ThrowBarrel", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 10, "y": 0, "z": 20}}}]},
    """;

    // The battle scene: the ground (layer 13), the player rig on its two covers, the HUD and the pools, and the
    // MissionConfig with the soldiers' points 0-6, the free-fight points, the transporter paths 1-3 and the boss paths 1-3.
    internal static readonly string Scene = SceneWith("", "");

    // Battle 3's scene also holds the laser boss, and its MissionConfig points at it and at its barrels' throw places.
    static readonly string BossLaserScene = SceneWith(BossLaser, """, "bossLaserControl": "BossLaser", "listPosThrowBarrel": ["ThrowBarrel"]""");

    static string SceneWith(string roots, string missionConfigFields) => $$$"""
    [ {{{roots}}}{"name": "Ground", "layer": 13, "components": [{"type": "BoxCollider", "fields": {"center": {"x": 0, "y": -0.1, "z": 0}, "size": {"x": 400, "y": 0.2, "z": 400} } }]},
      {"name": "SceneConfig", "components": [{"type": "SceneConfig", "fields": {"transStart": "Start", "misisonConfig": "SceneConfig/MissionConfig",
          "listPlayerMovementData": [{"listPlayerMovement": ["Covers/Cover1", "Covers/Cover2"], "startCover": 1}]}}],
       "children": [{"name": "MissionConfig", "components": [{"type": "MissionConfig", "fields": {
          "listPointPickUpsPath": [{{{string.Join(", ", Enumerable.Range(0, 7).Select(i => $"\"SceneConfig/MissionConfig/P{i}\""))}}}],
          "listPointPickUpsFreeFight": ["SceneConfig/MissionConfig/F0", "SceneConfig/MissionConfig/F1"],
          "listPathTransporter": ["SceneConfig/MissionConfig/T1", "SceneConfig/MissionConfig/T2", "SceneConfig/MissionConfig/T3"],
          "listPath": ["SceneConfig/MissionConfig/B1", "SceneConfig/MissionConfig/B2", "SceneConfig/MissionConfig/B3"]{{{missionConfigFields}}}}}],
        "children": [{{{Point(0)}}}, {{{Point(1, CoverField, CoverChild)}}},
          {{{Point(2)}}}, {{{Point(3, MoveAroundField, MoveAroundChildren)}}},
          {{{Point(4, ", \"transAction\": \"SceneConfig/MissionConfig/P4\"")}}}, {{{Point(5)}}}, {{{Point(6)}}},
          {"name": "F0", "components": [{{{At(-6, 0, 14)}}}, {"type": "PointPickup", "fields": {"id": 20}}]},
          {"name": "F1", "components": [{{{At(6, 0, 12)}}}, {"type": "PointPickup", "fields": {"id": 21}}]},
          {{{ScenePath("T1", 1, (30, 12, 40), (15, 12, 30), (5, 10, 20), (-20, 12, 30), (-40, 12, 50))}}},
          {{{ScenePath("T2", 2, (-40, 12, 50), (0, 12, 40), (40, 12, 50))}}},
          {{{ScenePath("T3", 3, (20, 0, 30), (10, 0, 25), (-20, 0, 30))}}},
          {{{ScenePath("B1", 1, (0, 0, 50), (0, 0, 42), (0, 0, 35))}}},
          {{{ScenePath("B2", 2, (-8, 0, 35), (0, 0, 30), (8, 0, 35))}}},
          {{{ScenePath("B3", 3, (8, 0, 35), (0, 0, 38), (-8, 0, 35))}}} ]}]},
      {{{BattleScene.PlayerSide}}} ]
    """;

    // Boots to the home screen and plays that mission of that campaign as its Play button does (with one of each of those
    // support items bought and chosen, and that campaign reached, as claiming the former one's chest makes it); the engine
    // opens the battle scene, and the game sets up the mission, walks the player to the first cover and starts the first wave.
    MissionCampaignManager PlayMission(int idCampaign, int idMission, params int[] supportItems)
    {
        BootToHome();
        var data = SingletonMono<DataAPIManager>.instance;
        if (!data.GetDicCampaignData().ContainsKey(DataKeyUtilites.ToKey(idCampaign)))
        {
            data.UpdatePlayerCampaignData(DataKeyUtilites.ToKey(idCampaign), new CampaignData { id = idCampaign, dicMissionData = new Dictionary<string, MissionData>() });
        }
        var support = supportItems.Select(id =>
        {
            data.ChangeObjectDataAmount(ObjectType.item_battle, id, 1, isOk => { });
            return data.GetPlayerItemBattleData()[DataKeyUtilites.ToKey(id)];
        }).ToList();
        Directory.CreateDirectory(dataDir);
        string file = Path.Combine(dataDir, "BattleScene.json"), bossLaserFile = Path.Combine(dataDir, "BossLaserScene.json");
        File.WriteAllText(file, Scene);
        File.WriteAllText(bossLaserFile, BossLaserScene);
        SceneManager.sceneFiles["Battle_1"] = SceneManager.sceneFiles["Battle_2"] = file;
        SceneManager.sceneFiles["Battle_3"] = bossLaserFile;
        SingletonMono<GameManager>.instance.PlayBattle(idCampaign, idMission, support);
        Assert.True(EngineLoop.RunUntil(() => MissionManager.instance != null && MissionManager.instance.currentEnemyNumber > 0, 10f));
        return (MissionCampaignManager)MissionManager.instance;
    }

    // A deadly shot on the body hit box of that enemy (what the player's bullet does to the box it meets).
    internal static void Shoot(EnemyControl enemy, int damage = 5000)
    {
        EnemyOnDamage box = enemy.GetComponentsInChildren<EnemyOnDamage>().First(b => b.typeBodyHit == TypeBodyHit.NORMAL);
        box.ApplyDamage(Vector3.forward, box.transform.position, damage, 2);
    }

    internal static List<SoldierControl> LivingSoldiers() => Object.FindObjectsOfType<SoldierControl>().Where(s => s.isAlive).ToList();

    // The first wave's soldiers come out, and the player shoots them all down: the next wave starts.
    static void ClearFirstWave(int soldiers)
    {
        Assert.True(EngineLoop.RunUntil(() => LivingSoldiers().Count == soldiers, 10f));
        LivingSoldiers().ForEach(s => Shoot(s));
    }

    static T Comes<T>() where T : Object
    {
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<T>() != null, 10f));
        return Object.FindObjectOfType<T>();
    }

    // The second wave: its boss comes, and the player shoots it down (as soon as it takes damage) with the wave's soldiers.
    static void ClearBossWave<T>(int soldiers) where T : EnemyControl
    {
        var boss = Comes<T>();
        Assert.True(EngineLoop.RunUntil(() => LivingSoldiers().Count == soldiers, 10f));
        Assert.True(EngineLoop.RunUntil(() => { Shoot(boss); return !boss.isAlive; }, 30f));
        LivingSoldiers().ForEach(s => Shoot(s));
    }

    // A boss's info dialog opens after its first seconds and holds the game (the laser boss's once its text is written)
    // until the player closes it.
    static void ReadBossInfo<T>() where T : BaseDialog
    {
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<T>()?.gameObject.activeSelf == true && Time.timeScale == 0f, 10f));
        Assert.True(EngineLoop.RunUntil(() => GamePlayer.Click("BtnOffDialog"), 5f));
        Assert.Equal(1f, Time.timeScale);
    }

    // The boss fights: the player's health drops; then a deadly shot (once the boss takes damage) kills it, and after its
    // death it counts as the mission's kill of that boss.
    static void FightAndKill(MissionCampaignManager mission, EnemyControl boss, int idBoss, float fightSeconds = 40f)
    {
        var health = SingletonMono<PlayerControl>.instance.playerHealth;
        int hp = health.CurrentHealth, enemies = mission.currentEnemyNumber;
        Assert.True(EngineLoop.RunUntil(() => health.CurrentHealth < hp, fightSeconds));
        Assert.True(EngineLoop.RunUntil(() => { Shoot(boss); return !boss.isAlive; }, 30f));
        Assert.True(EngineLoop.RunUntil(() => mission.currentEnemyNumber == enemies - 1, 10f));
        var kill = mission.collectDataIngame.listQuestActionKillEnemyData.Last();
        Assert.Equal((EnemyTypeEnum.Boss, idBoss), (kill.enemyType, kill.idEnemy));
    }

    static Vector3 Node(string path, int index) => GameObject.Find("SceneConfig/MissionConfig/" + path + "/W" + index).transform.position;

    [Fact]
    public void MissionOnesSecondWaveBringsTheHelicopterWhichDropsItsSoldiersAtItsDropNode()
    {
        PlayMission(1, 1);
        ClearFirstWave(3);
        var helicopter = Comes<TransporterHelicopterControl>();
        int errors = Debug.s_Exceptions.Count;

        // its passenger (drop list "3;3": the first round, wave 3 of battle 1) sits in it while it flies path 1
        var passenger = helicopter.GetComponentInChildren<SoldierRifleControl>();
        Assert.True(passenger.isInHelicopter);
        Assert.True(EngineLoop.RunUntil(() => passenger.transform.parent == null, 15f));

        // it stopped on node 2 of path 1 (point_attack 2) and let the soldier jump down onto the ground
        Assert.True(Vector3.Distance(Node("T1", 2), helicopter.transform.position) < 0.5f);
        Assert.True(EngineLoop.RunUntil(() => passenger.currentLocomotionAction.keyAction == SoldierActionKey.Move, 5f));
        Assert.True(passenger.transform.position.y < 0.5f);
        Assert.True(passenger.isAlive);

        // its attack there ("2,Bullet;3,RPG") over, it flies on along path 1
        Assert.True(EngineLoop.RunUntil(() => Vector3.Distance(Node("T1", 3), helicopter.transform.position) < 0.5f, 20f));
        Assert.Equal(errors, Debug.s_Exceptions.Count);
    }

    [Fact]
    public void TheBossMachineOfMissionTwoWalksItsEntryPathThenFiresAtThePlayer()
    {
        PlayMission(1, 2);
        ClearFirstWave(3);
        var boss = Comes<BossMachineNormalControl>();
        int hitsByBoss = 0;
        SingletonMono<PlayerControl>.instance.playerHealth.onHealthChangeEvent += (hp, max, shooter) => hitsByBoss += shooter != null && shooter.IsChildOf(boss.transform) ? 1 : 0;

        // boss path 1 (the entry): it threatens at its end, then takes a loop path (2 or 3) and fires at its attack node
        Assert.True(EngineLoop.RunUntil(() => boss.CurrentState == boss.threatenState, 20f));
        Assert.True(Vector3.Distance(Node("B1", 2), boss.transform.position) < 0.5f);
        Assert.True(EngineLoop.RunUntil(() => !boss.isStart && boss.weaponEnemyNormal.isAttacking, 30f));
        Assert.Same(boss.fireState, boss.CurrentState);
        Assert.True(EngineLoop.RunUntil(() => hitsByBoss > 0, 3f));
    }

    [Fact]
    public void TheDroneOfMissionThreeComesAndIsShotDownForAKill()
    {
        var mission = PlayMission(1, 3);
        ClearFirstWave(2);
        var drone = Comes<DroneControl>();
        int enemies = mission.currentEnemyNumber;

        // on its entry path (boss path 1) no shot hurts it
        Shoot(drone);
        Assert.Equal(drone.maxHP, drone.currentHP);
        Assert.True(EngineLoop.RunUntil(() => !drone.isStart, 20f));

        Shoot(drone);
        Assert.False(drone.isAlive);
        Assert.Equal(enemies - 1, mission.currentEnemyNumber);
        var kill = mission.collectDataIngame.listQuestActionKillEnemyData.Last();
        Assert.Equal((EnemyTypeEnum.Boss, 2), (kill.enemyType, kill.idEnemy));
        EngineLoop.Run(1.5f);
        Assert.False(drone);
    }

    [Fact]
    public void WhenTheLastWavesEnemiesAllDieTheWinDialogRecordsTheWinAndPaysTheFirstWinRewards()
    {
        PlayMission(1, 1);
        var data = SingletonMono<DataAPIManager>.instance;
        int cash = data.GetItemAmount(ItemType.cash);
        ClearFirstWave(3);

        // the last wave: the helicopter (its passenger dies with it) and two soldiers
        Shoot(Comes<TransporterHelicopterControl>());
        Assert.True(EngineLoop.RunUntil(() => LivingSoldiers().Count == 2, 10f));
        LivingSoldiers().ForEach(s => Shoot(s));
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<WinDialog>() != null, 30f));

        Assert.True(data.GetDicCampaignData()[DataKeyUtilites.ToKey(1)].dicMissionData.ContainsKey(DataKeyUtilites.ToKey(1)));
        Assert.Equal(cash + 500, data.GetItemAmount(ItemType.cash)); // mission 1's rewardList: 500 cash, ...
    }

    [Fact]
    public void MissionTwosLastWaveBringsTheHumveeAndTheShieldBossWhichFightsShowsItsInfoAndDiesForAKill()
    {
        var mission = PlayMission(1, 2);
        int errors = Debug.s_Exceptions.Count;
        ClearFirstWave(3);
        ClearBossWave<BossMachineNormalControl>(2);

        // the Humvee (transport 2) on transporter path 3: its wheels get no torque, so it stays at its first node, and
        // fires at the player from there (path 3's "1,Bullet")
        var humvee = Comes<TransporterHumveeControl>();
        int hitsByHumvee = 0;
        SingletonMono<PlayerControl>.instance.playerHealth.onHealthChangeEvent += (hp, max, shooter) => hitsByHumvee += shooter != null && shooter.IsChildOf(humvee.transform) ? 1 : 0;
        Assert.True(EngineLoop.RunUntil(() => hitsByHumvee > 0, 10f));
        Assert.True(Vector3.Distance(Node("T3", 0), humvee.transform.position) < 0.5f);
        Shoot(humvee); // down, so that the player's wounds below come from the boss alone

        var boss = Comes<BossMachineShieldControl>();
        ReadBossInfo<BossMachineShieldInfoDialog>();
        FightAndKill(mission, boss, 3);
        Assert.Equal(errors, Debug.s_Exceptions.Count);
    }

    [Fact]
    public void MissionThreesLastWaveBringsTheSpiderBossWhichFightsShowsItsInfoAndDiesForAKill()
    {
        var mission = PlayMission(1, 3);
        int errors = Debug.s_Exceptions.Count;
        ClearFirstWave(2);
        ClearBossWave<DroneControl>(1);

        var boss = Comes<BossSpiderMachineControl>();
        ReadBossInfo<BossSpiderMachineInfoDialog>();
        FightAndKill(mission, boss, 4);
        Assert.Equal(errors, Debug.s_Exceptions.Count);
    }

    // Mission 6 of campaign 2 plays on battle 3: its first wave's one soldier, then at once its last wave, a soldier and,
    // after its delay, the laser boss that stands in the scene; its info dialog opens after its first seconds.
    BossLaserControl LaserBossComes()
    {
        PlayMission(2, 6);
        var boss = SceneConfig.instance.misisonConfig.bossLaserControl;
        Assert.True(EngineLoop.RunUntil(() => boss.CurrentState != null, 10f));
        Assert.Null(Object.FindObjectOfType<BossLaserInfoDialog>());
        ReadBossInfo<BossLaserInfoDialog>();
        return boss;
    }

    // The laser boss picks its next move again, a coin toss that comes out as asked.
    static void PickAgain(BossLaserControl boss, bool shoot)
    {
        int seed = 0;
        do { UnityEngine.Random.InitState(++seed); } while (UnityEngine.Random.value < 0.5f != shoot);
        UnityEngine.Random.InitState(seed);
        boss.FindNewTarget();
    }

    [Fact]
    public void TheLaserBossInfoClosedByTheBackKeyWhileItsTextIsWrittenLeavesTheGameRunning()
    {
        PlayMission(2, 6);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<BossLaserInfoDialog>()?.gameObject.activeSelf == true, 20f));
        EngineLoop.Run(0.4f);
        Assert.Equal(1f, Time.timeScale);

        Input.PressBack();
        EngineLoop.Run(3f);

        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheLaserBossGoesIntoItsShootOrThrowBranch(bool shoot)
    {
        var boss = LaserBossComes();
        PickAgain(boss, shoot);

        if (shoot)
        {
            Assert.Same(boss.prepareShootState, boss.CurrentState);
            EngineLoop.Run(4.2f);
            Assert.Same(boss.shootState, boss.CurrentState);
            Assert.True(boss.weaponLaser.isAttacking);
        }
        else
        {
            Assert.Same(boss.prepareThrowState, boss.CurrentState);
            EngineLoop.Run(4.5f);
            Assert.True(boss.goBarrel.activeSelf);
        }
    }

    [Fact]
    public void ShootingTheBarrelTheLaserBossHoldsHurtsTheBoss()
    {
        var boss = LaserBossComes();
        PickAgain(boss, shoot: false);
        EngineLoop.Run(5f);
        var barrel = boss.goBarrel.GetComponentInChildren<EnemyOnDamage>();

        barrel.ApplyDamage(Vector3.forward, barrel.transform.position, 60, 2);
        barrel.ApplyDamage(Vector3.forward, barrel.transform.position, 60, 2);

        Assert.Equal(boss.maxHP - ConfigManager.configBossAroundLevel.GetConfigLevel(5, 1).damage_rpg, boss.currentHP);
        Assert.Same(boss.throwBeHitState, boss.CurrentState);
    }

    [Fact]
    public void MissionSixOfCampaignTwoBringsTheLaserBossWhichFightsAndDiesForTheWin()
    {
        var boss = LaserBossComes();
        var mission = (MissionCampaignManager)MissionManager.instance;
        var data = SingletonMono<DataAPIManager>.instance;
        int cash = data.GetItemAmount(ItemType.cash), errors = Debug.s_Exceptions.Count;

        // both waves' soldiers go down; the boss, left alone, turns on the player (its coin tosses may take a while)
        Assert.True(EngineLoop.RunUntil(() => LivingSoldiers().Count == 2, 10f));
        LivingSoldiers().ForEach(s => Shoot(s));
        FightAndKill(mission, boss, 5, fightSeconds: 300f);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<WinDialog>() != null, 30f));

        Assert.True(data.GetDicCampaignData()[DataKeyUtilites.ToKey(2)].dicMissionData.ContainsKey(DataKeyUtilites.ToKey(6)));
        Assert.Equal(cash + 2200, data.GetItemAmount(ItemType.cash)); // mission 6's rewardList: 2200 cash, ...
        Assert.Equal(errors, Debug.s_Exceptions.Count);
    }

    [Fact]
    public void ThePlayersDeathOpensLoseDialogWhichPaysTheHeadshotsDoubledAndChargesTheSupportItem()
    {
        // the player takes a Double Cash (item 4) into mission 2 (in mission 1 the tutorial keeps the player alive)
        var mission = PlayMission(1, 2, 4);
        var data = SingletonMono<DataAPIManager>.instance;
        int cash = data.GetItemAmount(ItemType.cash);
        // a headshot kill with the pistol in hand (weapon 1)
        Assert.True(EngineLoop.RunUntil(() => LivingSoldiers().Count > 0, 10f));
        var head = LivingSoldiers()[0].GetComponentsInChildren<EnemyOnDamage>().First(b => b.typeBodyHit == TypeBodyHit.HEAD);
        head.ApplyDamage(Vector3.forward, head.transform.position, 5000, 1);

        // deadly hits: the first one after the walk-in to the first cover kills the player
        var player = SingletonMono<PlayerControl>.instance;
        Assert.True(EngineLoop.RunUntil(() => { player.OnTakeDamage(100000); return !player.gameObject.activeSelf; }, 10f));
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<LoseDialog>()?.gameObject.activeSelf == true, 5f));

        Assert.Equal(1, mission.GetNumHeadshot);
        Assert.Equal(cash + 2 * ConfigManager.configDefault.headShotReward, data.GetItemAmount(ItemType.cash));
        Assert.Equal(0, data.GetPlayerItemBattleData()[DataKeyUtilites.ToKey(4)].amount);
    }

    [Fact]
    public void TwoSoldiersKilledAtOnceCountAsAMultiKill()
    {
        var mission = PlayMission(1, 2);
        Assert.True(EngineLoop.RunUntil(() => LivingSoldiers().Count >= 2, 10f));
        LivingSoldiers().Take(2).ToList().ForEach(s => Shoot(s));
        Assert.True(EngineLoop.RunUntil(() => mission.GetNumMultiKill == 1, 5f));
    }

    [Fact]
    public void ARifleSoldierThatEndsItsPathInFreeFightGoesOnToTheScenesFreeFightPoints()
    {
        var mission = PlayMission(1, 1);
        int errors = Debug.s_Exceptions.Count;
        var end = new GameObject("End").AddComponent<PointPickup>();

        // a soldier of the tactic kind whose path is the one point where it stands (as a transporter's drop makes it)
        var soldier = (SoldierRifleControl)mission.CreateSoldier(1, 1, 1, FreeFightType.tactic, new List<PointPickup> { end }, 0);

        var freeFight = SceneConfig.instance.misisonConfig.listPointPickUpsFreeFight;
        Assert.True(EngineLoop.RunUntil(() => soldier.isModeFreeFight && freeFight.Contains(soldier.currentPointPickup), 2f));
        Assert.Equal(errors, Debug.s_Exceptions.Count);
    }
}
