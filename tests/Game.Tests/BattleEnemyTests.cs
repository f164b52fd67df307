using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The enemy side of a battle: soldiers from the mission's waves, their hit boxes and deaths.</summary>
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
        { ""name"": ""P5"", ""components"": [ { ""type"": ""PointPickup"", ""fields"": { ""id"": 5 } } ] } ] } ] }
]";

    MissionCampaignManager OpenBattle()
    {
        BootToHome();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Battle_1");
        EngineLoop.Step();

        Directory.CreateDirectory(dataDir);
        string file = Path.Combine(dataDir, "Battle_1.json");
        File.WriteAllText(file, BattleScene);
        PrefabLoader.BuildScene(file);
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
}
