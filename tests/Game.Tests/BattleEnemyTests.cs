using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The enemy side of a battle: soldiers from the mission's waves, their hit boxes and deaths, the laser boss.</summary>
public class BattleEnemyTests : GameTest
{
    // What the scene of battle 1 holds (way-points 0-5, a cover on point 1, the HUD, the player); the managers a mission
    // uses come from the boot.
    const string BattleScene = @"[
{ ""name"": ""MainCamera"", ""tag"": ""MainCamera"", ""components"": [ { ""type"": ""Camera"" } ] },
{ ""name"": ""PoolInGameUI"", ""components"": [ { ""type"": ""SpawnPool"", ""fields"": { ""poolName"": ""PoolInGameUI"",
      ""_perPrefabPoolOptions"": [ { ""prefab"": ""PoolInGameUI/prefabEnemyHub"" } ] } } ],
  ""children"": [ { ""name"": ""prefabEnemyHub"", ""active"": false,
      ""components"": [ { ""type"": ""EnemyNormalHub"", ""fields"": { ""groupHub"": ""PoolInGameUI/prefabEnemyHub/Group"" } } ],
      ""children"": [ { ""name"": ""Group"" } ] } ] },
{ ""name"": ""PoolBulletEnemy"", ""components"": [ { ""type"": ""SpawnPool"", ""fields"": { ""poolName"": ""PoolBulletEnemy"" } } ] },
{ ""name"": ""UIIngame"", ""components"": [ { ""type"": ""UIIngame"", ""fields"": { ""crossHairs"": [ ""UIIngame/CrossHair"" ], ""sniperCrossHair"": ""UIIngame/SniperCrossHair"" } } ],
  ""children"": [ { ""name"": ""CrossHair"", ""components"": [ { ""type"": ""CrossHairControl"" } ] },
                  { ""name"": ""SniperCrossHair"", ""components"": [ { ""type"": ""CrossHairSniperControl"" } ] } ] },
{ ""name"": ""Player"", ""components"": [ { ""type"": ""CharacterMotor"" },
      { ""type"": ""PlayerControl"", ""fields"": { ""characterMotor"": ""Player"", ""anchorPosShootEnemy"": ""Player/Head"" } } ],
  ""children"": [ { ""name"": ""Head"" } ] },
{ ""name"": ""InGameManager"", ""components"": [ { ""type"": ""InGameManager"" } ] },
{ ""name"": ""MissionManager"", ""components"": [ { ""type"": ""MissionCampaignManager"" } ] },
{ ""name"": ""SceneConfig"", ""components"": [ { ""type"": ""SceneConfig"", ""fields"": { ""misisonConfig"": ""SceneConfig/MissionConfig"" } } ],
  ""children"": [ { ""name"": ""MissionConfig"", ""components"": [ { ""type"": ""MissionConfig"", ""fields"": {
        ""listPosThrowBarrel"": [ ""SceneConfig/MissionConfig/ThrowBarrel"" ],
        ""listPointPickUpsPath"": [ ""SceneConfig/MissionConfig/P0"", ""SceneConfig/MissionConfig/P1"", ""SceneConfig/MissionConfig/P2"",
                                   ""SceneConfig/MissionConfig/P3"", ""SceneConfig/MissionConfig/P4"", ""SceneConfig/MissionConfig/P5"" ] } } ],
      ""children"": [
        { ""name"": ""P0"", ""components"": [ { ""type"": ""PointPickup"", ""fields"": { ""id"": 0 } } ] },
        { ""name"": ""P1"", ""components"": [ { ""type"": ""PointPickup"", ""fields"": { ""id"": 1, ""cover"": ""SceneConfig/MissionConfig/P1/Cover"" } } ],
          ""children"": [ { ""name"": ""Cover"", ""components"": [ { ""type"": ""Cover"", ""fields"": { ""crouch"": true, ""transAnchor"": ""SceneConfig/MissionConfig/P1/Cover/Anchor"" } } ],
                            ""children"": [ { ""name"": ""Anchor"" } ] } ] },
        { ""name"": ""P2"", ""components"": [ { ""type"": ""PointPickup"", ""fields"": { ""id"": 2 } } ] },
        { ""name"": ""P3"", ""components"": [ { ""type"": ""PointPickup"", ""fields"": { ""id"": 3,
            ""listTransPosMoveArround"": [ ""SceneConfig/MissionConfig/P3/A"", ""SceneConfig/MissionConfig/P3/B"" ] } } ],
          ""children"": [ { ""name"": ""A"" }, { ""name"": ""B"" } ] },
        { ""name"": ""P4"", ""components"": [ { ""type"": ""PointPickup"", ""fields"": { ""id"": 4, ""transAction"": ""SceneConfig/MissionConfig/P4"" } } ] },
        { ""name"": ""P5"", ""components"": [ { ""type"": ""PointPickup"", ""fields"": { ""id"": 5 } } ] },
        { ""name"": ""ThrowBarrel"" } ] } ] }
]";

    // A battle with the laser boss holds it in the scene, and its MissionConfig points at it.
    const string BossLaserScene = @"[
{ ""name"": ""BossLaser"", ""components"": [ { ""type"": ""Animator"" }, { ""type"": ""BossLaserDataBinding"" },
        { ""type"": ""BossLaserControl"", ""fields"": { ""EnemyType"": ""Boss"", ""weaponLaser"": ""BossLaser/Laser"",
            ""barrelShield"": ""BossLaser/Barrel"", ""goBarrel"": ""BossLaser/Barrel"", ""parentPosition"": ""BossLaser"",
            ""dataBinding"": ""BossLaser"", ""animator"": ""BossLaser"", ""transCanvas"": ""BossLaser/Canvas"",
            ""aimIKRightHand"": ""BossLaser/AimIK"", ""prefabBarrel"": ""BossLaser/BarrelOnThrow"" } } ],
      ""children"": [ { ""name"": ""Laser"", ""components"": [ { ""type"": ""BossLaserWeaponLaser"" } ] },
                      { ""name"": ""Barrel"", ""components"": [ { ""type"": ""BossLaserBarrelBeforeThrow"" } ],
                        ""children"": [ { ""name"": ""HitBox"", ""components"": [ { ""type"": ""BoxCollider"" }, { ""type"": ""EnemyShieldOnDamaged"" } ] } ] },
                      { ""name"": ""BarrelOnThrow"", ""active"": false, ""components"": [ { ""type"": ""BossLaserBarrelOnThrow"" } ] },
                      { ""name"": ""Canvas"" }, { ""name"": ""AimIK"", ""components"": [ { ""type"": ""AimIK"" } ] } ] }
]";

    MissionCampaignManager OpenBattle(bool withBossLaser = false)
    {
        BootToHome();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Battle_1");
        EngineLoop.Step();

        Directory.CreateDirectory(dataDir);
        string file = Path.Combine(dataDir, "Battle_1.json");
        File.WriteAllText(file, BattleScene);
        PrefabLoader.BuildScene(file);
        if (withBossLaser)
        {
            File.WriteAllText(file, BossLaserScene);
            SceneConfig.instance.misisonConfig.bossLaserControl = PrefabLoader.BuildScene(file)[0].GetComponent<BossLaserControl>();
        }
        var player = PlayerControl.instance;
        player.anchorPosShootEnemy.position = new Vector3(0f, 1.7f, 0f);
        var points = SceneConfig.instance.misisonConfig.listPointPickUpsPath;
        for (int i = 0; i < points.Count; i++)
        {
            points[i].transform.position = new Vector3(i % 2 == 0 ? -4f * i : 4f * i, 0f, 20f - 2f * i);
        }
        points[1].cover.transAnchor.position = points[1].transform.position + Vector3.back;

        var mission = (MissionCampaignManager)MissionManager.instance;
        mission.SetupMisison(1, 1);
        return mission;
    }

    // Mission 1 starts its first wave: its first soldier (a rifle soldier on path 1) comes out of the wave at once.
    static SoldierRifleControl FirstSoldier(MissionCampaignManager mission)
    {
        mission.StartMission();
        EngineLoop.Step();
        return Object.FindObjectsOfType<SoldierRifleControl>().Single();
    }

    [Fact]
    public void AHeadShotCostsMoreThanABodyShotAndTheWeaponOppositionFactorApplies()
    {
        var soldier = FirstSoldier(OpenBattle());
        var head = soldier.GetComponentsInChildren<EnemyOnDamage>().Single(b => b.typeBodyHit == TypeBodyHit.HEAD);
        var body = soldier.GetComponentsInChildren<EnemyOnDamage>().Single(b => b.typeBodyHit == TypeBodyHit.NORMAL);
        int Hit(EnemyOnDamage bone, int idWeapon)
        {
            int before = soldier.currentHP;
            bone.ApplyDamage(Vector3.forward, bone.transform.position, 10, idWeapon);
            return before - soldier.currentHP;
        }

        // weapon 3 (shotgun) has no bonus on rifle soldiers, weapon 2 (auto_gun) has 1.2
        Assert.Equal(10, Hit(body, 3));
        Assert.Equal(15, Hit(head, 3));
        Assert.Equal(12, Hit(body, 2));
        Assert.True(soldier.isAlive);
    }

    [Fact]
    public void AtZeroHpTheSoldierDiesOnceAndTheMissionCountsOneKill()
    {
        var mission = OpenBattle();
        var soldier = FirstSoldier(mission);
        Assert.Equal(1, mission.currentEnemyNumber);
        var body = soldier.GetComponentsInChildren<EnemyOnDamage>().Single(b => b.typeBodyHit == TypeBodyHit.NORMAL);

        body.ApplyDamage(Vector3.forward, body.transform.position, 60, 3);
        body.ApplyDamage(Vector3.forward, body.transform.position, 60, 3);
        body.ApplyDamage(Vector3.forward, body.transform.position, 60, 3);
        InGameManager.instance.PlayerGrenadeExplode(soldier.transform.position, 5f, 100);

        Assert.False(soldier.isAlive);
        Assert.Equal(0, mission.currentEnemyNumber);
        var kill = Assert.Single(mission.collectDataIngame.listQuestActionKillEnemyData);
        Assert.Equal(1, kill.idEnemy);
        Assert.Equal(EnemyTypeEnum.Soldier, kill.enemyType);
        Assert.False(kill.isHeadshot);
        EngineLoop.Run(3.5f);
        Assert.False(soldier);
    }

    [Fact]
    public void ARifleSoldierMovesToItsCoverThenFiresFromIt()
    {
        var soldier = FirstSoldier(OpenBattle());
        var point1 = SceneConfig.instance.misisonConfig.listPointPickUpsPath[1];

        // path 1: run to point 0 (where the wave placed it), then walk to point 1, which ends at its cover
        Assert.True(EngineLoop.RunUntil(() => soldier.currentPointPickup == point1, 1f));
        Assert.Equal(SoldierActionKey.Move, soldier.currentLocomotionAction.keyAction);
        soldier.transform.position = point1.cover.GetTransAnchorPosition();

        // point 1 stays with "1,Fire,1;2,Grenade,1": a shot and a grenade, each from the cover
        var steps = new List<SoldierActionKey>();
        SoldierActionBase loco = soldier.currentLocomotionAction, attack = null;
        EngineLoop.RunUntil(() =>
        {
            if (soldier.currentLocomotionAction != loco) { loco = soldier.currentLocomotionAction; steps.Add(loco.keyAction); }
            if (soldier.currentAttackAction != attack) { attack = soldier.currentAttackAction; steps.Add(attack.keyAction); }
            return steps.Count >= 7;
        }, 30f);
        Assert.Equal(new[] { SoldierActionKey.SnapToCover, SoldierActionKey.AimInCover, SoldierActionKey.Fire, SoldierActionKey.AimOutCover,
            SoldierActionKey.AimInCover, SoldierActionKey.Grenade, SoldierActionKey.AimOutCover }, steps);
        Assert.True(soldier.isInCover);
    }

    // The mission sets the laser boss up (it has no prefab: it stands in the scene); its first pick is a coin toss that
    // comes out as asked.
    BossLaserControl SetUpBossLaser(bool shoot)
    {
        var boss = SceneConfig.instance.misisonConfig.bossLaserControl;
        int seed = 0;
        do { Random.InitState(++seed); } while (Random.value < 0.5f != shoot);
        Random.InitState(seed);
        boss.Setup(new ConfigBossAroundRecord { id = 3, boss_type = BossType.BossLaser },
            new ConfigBossAroundLevelRecord { hp = 1000, damage = 10, damage_rpg = 200 }, ConfigManager.configMissionDetail.GetRecord(1), 1f);
        return boss;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheLaserBossGoesFromItsStartIntoItsShootOrThrowBranch(bool shoot)
    {
        var mission = OpenBattle(withBossLaser: true);
        var boss = SetUpBossLaser(shoot);

        Assert.Equal(1, mission.currentEnemyNumber);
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
        OpenBattle(withBossLaser: true);
        var boss = SetUpBossLaser(shoot: false);
        EngineLoop.Run(5f);
        var barrel = boss.goBarrel.GetComponentInChildren<EnemyOnDamage>();

        barrel.ApplyDamage(Vector3.forward, barrel.transform.position, 60, 2);
        barrel.ApplyDamage(Vector3.forward, barrel.transform.position, 60, 2);

        Assert.Equal(1000 - 200, boss.currentHP);
        Assert.Same(boss.throwBeHitState, boss.CurrentState);
    }

    [Fact]
    public void TheLaserBossOpensItsInfoDialogAfterItsFirstSecondsAndItHoldsTheGameTillClosed()
    {
        OpenBattle(withBossLaser: true);
        SetUpBossLaser(shoot: true);
        static bool Open() => Object.FindObjectOfType<BossLaserInfoDialog>()?.gameObject.activeSelf == true;

        EngineLoop.Run(5f);
        Assert.False(Open());
        Assert.True(EngineLoop.RunUntil(() => Open() && Object.FindObjectOfType<BossLaserInfoDialog>().btnOffDialog.activeSelf, 5f));
        Assert.Equal(0f, Time.timeScale);

        Assert.True(GamePlayer.Click("BtnOffDialog"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(EngineLoop.RunUntil(() => !Open(), 2f));
    }
}
