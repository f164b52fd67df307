using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The player's side of a battle: after the boot, the battle scene's player objects wake and PlayerControl.Setup
/// walks the player into the first cover, as InGameManager.Setup starts it.</summary>
public class BattlePlayerTests : GameTest
{
    // The battle scene: its SceneConfig and the player's half.
    static readonly string Scene = $$$$"""
    [ {"name": "SceneConfig", "components": [{"type": "SceneConfig", "fields": {"transStart": "Start",
        "listPlayerMovementData": [{"listPlayerMovement": ["Covers/Cover1", "Covers/Cover2"], "startCover": 1}]}}]},
      {{{{BattleScene.PlayerSide}}}} ]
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
        File.WriteAllText(scene, Scene);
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
    public void AShotAtASoldierLowersTheHealthOfThePartItHits()
    {
        StartBattle();
        SoldierRifleControl soldier = ((GameObject)Object.Instantiate(Resources.Load("InGame/EnemyHighDevice/SoldierRifle", typeof(GameObject)))).GetComponent<SoldierRifleControl>();
        soldier.isInHelicopter = true;
        PointPickup point = new GameObject("Point").AddComponent<PointPickup>();
        soldier.OnSetup(new DataCreateSoldier { id = 1, maxHealth = 1000, listPointStrategy = new List<PointPickup> { point }, freeFightType = FreeFightType.attack_melee });
        Transform body = soldier.GetComponentsInChildren<EnemyOnDamage>().First(bone => bone.typeBodyHit != TypeBodyHit.HEAD).transform;
        body.localPosition = new Vector3(0f, 1f, 0f);  // the prefab's bones carry no layout
        Vector3 aim = player.thirdCameraControl.transform.position + player.thirdCameraControl.transform.forward * 10f;

        // the soldier stands 10 m ahead with that bone on the line of sight; one shot
        soldier.transform.position += aim - body.position;
        int hp = soldier.currentHP;
        SingletonMono<UIIngame>.instance.OnFire(true);
        EngineLoop.Run(0.1f);
        SingletonMono<UIIngame>.instance.OnFire(false);
        EngineLoop.Run(1f);

        Assert.True(soldier.currentHP < hp);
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

    [Fact]
    public void TheChosenSupportItemsRaiseTheGunsDamageFireRateAndCriticalRateByTheirValues()
    {
        // the loadout's Damage Buff (+20%), Double Critical (x2) and Rapid Fire (+20%), taken into this match
        StartBattle(() => SingletonMono<GameManager>.instance.currentMatchData.listItemSupport = new[] { 3, 5, 6 }
            .Select(id => SingletonMono<DataAPIManager>.instance.GetPlayerItemBattleData()[DataKeyUtilites.ToKey(id)]).ToList());
        WeaponAbstract gun = player.weaponControl.currentWeapon;
        ConfigWeaponRecord pistol = ConfigManager.configWeapon.GetRecord(gun.idWeapon); // a new player's pistol, first level

        Assert.Equal(Mathf.CeilToInt(pistol.damage * 1.2f), gun.damage);
        Assert.Equal(pistol.rateOfFire / 1.2f, gun.actualROF, 4);
        Assert.Equal(pistol.criticalRate * 2f, gun.criticalRate);
    }

    [Fact]
    public void TheGunButtonSwitchesToTheSecondGunAndTheSnipersZoomShowsItsScope()
    {
        // the player has the sniper (weapon 5) in the second slot
        StartBattle(() =>
        {
            SingletonMono<DataAPIManager>.instance.UnlockWeapon(5);
            SingletonMono<DataAPIManager>.instance.EquipWeapon(5);
        });
        UIIngame ui = SingletonMono<UIIngame>.instance;
        WeaponAbstract pistol = player.weaponControl.currentWeapon;

        ui.OnChangeGun();
        WeaponAbstract sniper = player.weaponControl.currentWeapon;
        Assert.Equal(5, sniper.idWeapon);
        Assert.False(pistol.gameObject.activeSelf);
        Assert.True(sniper.gameObject.activeSelf);
        GameObject crossHair = GameObject.Find("UIIngame/CrossHairs/Sniper");
        Assert.True(crossHair.activeSelf);

        ui.OnZoom();
        Assert.True(sniper.isZoom);
        Assert.True(player.thirdCameraControl.state.isZoom);
        Assert.True(ui.sniperCrossHair.gameObject.activeSelf);
        Assert.False(crossHair.activeSelf);
    }

    [Fact]
    public void TheCoverButtonsCrouchThePlayerAndWalkItToTheNextCover()
    {
        StartBattle();
        UIIngame ui = SingletonMono<UIIngame>.instance;
        Transform cover2 = GameObject.Find("Covers/Cover2").transform;

        ui.OnToggleCover();
        Assert.Equal(CharacterMovementState.Hiding, player.characterMotor.MovementState);
        ui.OnToggleCover();
        Assert.Equal(CharacterMovementState.Aim, player.characterMotor.MovementState);

        ui.OnChangePlayerCover(true);
        Assert.Equal(CharacterMovementState.Moving_Walk, player.characterMotor.MovementState);
        Assert.True(EngineLoop.RunUntil(() => player.characterMotor.MovementState == CharacterMovementState.Aim, 10f));
        Assert.Same(cover2, player.characterMotor.GetCurrentCoverPosition());
        Assert.True(Vector3.Distance(cover2.Find("Stand").position, player.transform.position) < 0.01f);
    }

    [Fact]
    public void PauseStopsTheGameTimeAndResumeRestartsIt()
    {
        StartBattle();
        SingletonMono<UIIngame>.instance.OnPauseDialog();
        float time = Time.time;
        EngineLoop.Run(2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(time, Time.time);

        Assert.True(GamePlayer.Click("BtnResume"));
        EngineLoop.Run(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Time.time > time + 0.5f);
    }
}
