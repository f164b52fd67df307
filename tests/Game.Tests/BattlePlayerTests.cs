using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The player's side of a battle: after the boot, the battle scene's player objects wake and PlayerControl.Setup
/// walks the player into the first cover, as InGameManager.Setup starts it.</summary>
public class BattlePlayerTests : GameTest
{
    // The player side of a battle scene as the engine scene holds it: the start point and two covers, the player rig
    // (motor, health, guns, camera with the hands), the HUD, the input and the pools (with the enemies' hub).
    const string BattleScene = """
    [ {"name": "SceneConfig", "components": [{"type": "SceneConfig", "fields": {"transStart": "Start",
        "listPlayerMovementData": [{"listPlayerMovement": ["Covers/Cover1", "Covers/Cover2"], "startCover": 1}]}}]},
      {"name": "Start", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 0, "y": 0, "z": -10}}}]},
      {"name": "Covers", "children": [
        {"name": "Cover1", "components": [{"type": "PlayerCover", "fields": {"isPlayerCover": true, "hideState": "CROUCH", "aimState": "NORMAL", "transForward": "Covers/Cover1/Stand"}}],
         "children": [{"name": "Stand", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 0, "y": 0, "z": -1}}}]}]},
        {"name": "Cover2", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 5, "y": 0, "z": 0}}},
          {"type": "PlayerCover", "fields": {"isPlayerCover": true, "hideState": "CROUCH", "aimState": "NORMAL", "transForward": "Covers/Cover2/Stand"}}],
         "children": [{"name": "Stand", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 0, "y": 0, "z": -1}}}]}]} ]},
      {"name": "Player", "components": [{"type": "NavMeshAgent"}, {"type": "PlayerHealth"},
        {"type": "CharacterMotor", "fields": {"thirdPersonCamera": "Player/Camera"}},
        {"type": "WeaponControl", "fields": {"weaponRoot": "Player/Camera/Hands/Tilt/Breath/Sway/Weapons"}},
        {"type": "PlayerControl", "fields": {"playerHealth": "Player", "characterMotor": "Player", "thirdCameraControl": "Player/Camera", "weaponControl": "Player", "anchorPosShootEnemy": "Player/Head"}},
        {"type": "PlayerStartAction", "fields": {"m_Agent": "Player", "thirdPersonCamera": "Player/Camera"}}],
       "children": [
        {"name": "Head", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 0, "y": 1.7, "z": 0}}}]},
        {"name": "Camera", "tag": "MainCamera", "components": [{"type": "Camera"}, {"type": "PostProcessLayer"},
          {"type": "ThirdPersonCamera", "fields": {"characterMotor": "Player", "Target": "Player", "_camera": "Player/Camera", "weaponControl": "Player"}}],
         "children": [{"name": "Hands", "components": [{"type": "PlayerStateAnimControl", "fields": {"weaponControl": "Player", "characterMotor": "Player"}}],
           "children": [{"name": "Tilt", "components": [{"type": "WeaponTilt"}], "children": [{"name": "Breath", "components": [{"type": "WeaponBreathEffect"}],
             "children": [{"name": "Sway", "components": [{"type": "Animation"}, {"type": "WeaponMoveAnim", "fields": {"weaponRoot": "Player/Camera/Hands/Tilt/Breath/Sway/Weapons"}}],
               "children": [{"name": "Weapons"}]}]}]}]}]} ]},
      {"name": "InputManager", "components": [{"type": "InputManager"}]},
      {"name": "InGameManager", "components": [{"type": "InGameManager"}]},
      {"name": "PoolBulletPlayer", "components": [{"type": "SpawnPool", "fields": {"poolName": "PoolBulletPlayer"}}]},
      {"name": "PoolBulletEnemy", "components": [{"type": "SpawnPool", "fields": {"poolName": "PoolBulletEnemy"}}]},
      {"name": "PoolInGameUI", "components": [{"type": "SpawnPool", "fields": {"poolName": "PoolInGameUI", "_perPrefabPoolOptions": [{"prefab": "PoolInGameUI/prefabEnemyHub"}]}}],
       "children": [{"name": "prefabEnemyHub", "active": false, "components": [{"type": "EnemyNormalHub", "fields": {"groupHub": "PoolInGameUI/prefabEnemyHub/Group"}}], "children": [{"name": "Group"}]}]},
      {"name": "UIIngame", "components": [{"type": "Canvas"}, {"type": "UIIngame", "fields": {
          "crossHairs": ["UIIngame/CrossHairs/Auto", "UIIngame/CrossHairs/Hand", "UIIngame/CrossHairs/Shotgun", "UIIngame/CrossHairs/Machine", "UIIngame/CrossHairs/Sniper"],
          "sniperCrossHair": "UIIngame/SniperCrossHair", "imgCover": "UIIngame/BtnCover", "goNormalUIContainer": "UIIngame/Normal",
          "rectContainEquippedItemButton": "UIIngame/Normal/Items", "txtCurrentAmo": "UIIngame/Normal/TxtAmmo", "lbHealth": "UIIngame/Normal/TxtHealth"}}],
       "children": [
        {"name": "CrossHairs", "children": [{"name": "Auto", "components": [{"type": "CrossHairControl"}]}, {"name": "Hand", "components": [{"type": "CrossHairControl"}]},
          {"name": "Shotgun", "components": [{"type": "CrossHairControl"}]}, {"name": "Machine", "components": [{"type": "CrossHairControl"}]},
          {"name": "Sniper", "components": [{"type": "CrossHairControl"}]}]},
        {"name": "SniperCrossHair", "components": [{"type": "CrossHairSniperControl"}]},
        {"name": "BtnCover", "components": [{"type": "Image"}, {"type": "Button", "fields": {"onClick": "UIIngame.OnToggleCover"}}]},
        {"name": "Normal", "children": [{"name": "Items"}, {"name": "TxtAmmo", "components": [{"type": "Text"}]}, {"name": "TxtHealth", "components": [{"type": "Text"}]}]} ]} ]
    """;

    private PlayerControl player;

    // Boots to the home screen, opens the battle scene and starts the player's side: the walk-in ends in the first cover.
    private void StartBattle(System.Action beforeBattle = null)
    {
        BootToHome();
        beforeBattle?.Invoke();
        SceneManager.LoadScene("Battle_1");
        EngineLoop.Step();
        string scene = Path.Combine(dataDir, "BattleScene.json");
        File.WriteAllText(scene, BattleScene);
        PrefabLoader.BuildScene(scene);
        EngineLoop.Step();
        Object.Instantiate(Resources.Load("InGame/MissionManager/MissionManagerCampaign", typeof(GameObject)));
        player = SingletonMono<PlayerControl>.instance;
        player.Setup();
        EngineLoop.Run(5f);
        Assert.Equal(CharacterMovementState.Aim, player.characterMotor.MovementState);
    }

    [Fact]
    public void FiringSpendsTheClipAndAReloadRefillsItFromTheReserve()
    {
        StartBattle();
        WeaponAbstract gun = player.weaponControl.currentWeapon;
        int clip = gun.countBulletCurent, reserve = gun.totalBullet;

        SingletonMono<UIIngame>.instance.OnFire(true);
        EngineLoop.Run(0.5f);
        SingletonMono<UIIngame>.instance.OnFire(false);
        int fired = clip - gun.countBulletCurent;
        Assert.True(fired > 0);
        Assert.Equal(reserve, gun.totalBullet);

        SingletonMono<UIIngame>.instance.OnReload();
        EngineLoop.Run(gun.reloadTimeUI + 0.5f);
        Assert.Equal(clip, gun.countBulletCurent);
        Assert.Equal(reserve - fired, gun.totalBullet);
    }

    [Fact]
    public void AShotAtASoldiersHeadHitsHarderThanOneAtItsBody()
    {
        StartBattle();
        SoldierRifleControl soldier = ((GameObject)Object.Instantiate(Resources.Load("InGame/EnemyHighDevice/SoldierRifle", typeof(GameObject)))).GetComponent<SoldierRifleControl>();
        soldier.isInHelicopter = true;
        PointPickup point = new GameObject("Point").AddComponent<PointPickup>();
        soldier.OnSetup(new DataCreateSoldier { id = 1, maxHealth = 1000, listPointStrategy = new List<PointPickup> { point }, freeFightType = FreeFightType.attack_melee });
        Transform head = null, body = null;
        foreach (EnemyOnDamage bone in soldier.GetComponentsInChildren<EnemyOnDamage>())
        {
            if (bone.typeBodyHit == TypeBodyHit.HEAD) head = bone.transform; else body = bone.transform;
        }
        // the prefab's bones carry no layout: the head above the spine
        head.localPosition = new Vector3(0f, 2.1f, 0f);
        body.localPosition = new Vector3(0f, 1f, 0f);
        Vector3 aim = player.thirdCameraControl.transform.position + player.thirdCameraControl.transform.forward * 10f;

        // the soldier stands 10 m ahead with that bone on the line of sight; one shot
        int Shoot(Transform bone)
        {
            soldier.transform.position += aim - bone.position;
            int hp = soldier.currentHP;
            SingletonMono<UIIngame>.instance.OnFire(true);
            EngineLoop.Run(0.1f);
            SingletonMono<UIIngame>.instance.OnFire(false);
            EngineLoop.Run(1f);
            return hp - soldier.currentHP;
        }
        int bodyShot = Shoot(body);
        int headShot = Shoot(head);

        Assert.True(bodyShot > 0);
        Assert.True(headShot > bodyShot);
    }

    [Fact]
    public void DamageLowersHealthAndThePlayerDiesOnceAtZero()
    {
        StartBattle();
        int missionsLost = 0;
        MissionManager.instance.endMissionEvent += () => missionsLost++;
        PlayerHealth health = player.playerHealth;

        player.OnTakeDamage(100);
        Assert.Equal(health.TotalHealth - 100, health.CurrentHealth);

        // the killing hit, then one more that finds the player dead
        player.OnTakeDamage(health.CurrentHealth);
        player.OnTakeDamage(50);
        Assert.Equal(0, health.CurrentHealth);
        Assert.False(player.gameObject.activeSelf);
        Assert.Equal(1, missionsLost);
    }

    [Fact]
    public void AGrenadeIsSpentWhenThrownAndBurstsWhereThePlayerAims()
    {
        // the player has bought 3 grenades (item 1)
        StartBattle(() => SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(ObjectType.item_battle, 1, 3, isOk => { }));
        EquippedItemButton grenade = null;
        foreach (EquippedItemButton button in Object.FindObjectsOfType<EquippedItemButton>())
        {
            if (button.imgItem.sprite.name == "icon_grenade") grenade = button;
        }
        int amount = int.Parse(grenade.txtAmount.text);
        Vector3 explosion = Vector3.zero;
        InGameManager.instance.playerGrenadeExplodeEvent += (position, radius, damage) => explosion = position;

        grenade.btnUseItem.onClick.Invoke();

        Assert.Equal((amount - 1).ToString(), grenade.txtAmount.text);
        Assert.Equal(1, MissionManager.instance.collectDataIngame.countUseItemGrenade);
        Assert.True(explosion.z > player.transform.position.z);
    }
}
