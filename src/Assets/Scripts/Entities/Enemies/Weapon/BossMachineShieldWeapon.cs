/*
 * Runs the boss's minigun. Setup registers pooled prefabs for bullets and impacts, then loads hit
 * rates and magazine size from the weapon data. Shooting and ShootThreaten each drive a DOTween
 * loop whose step callbacks fire one round of pooled bullets, with muzzle flash and sound.
 * Shooting rolls real damage against the player's movement state and, when reloading is on, uses
 * up ammo and reloads when the loop ends. ShootThreaten spawns bullets that do no damage.
 * StopShooting kills the active tween, and EndReload refills the magazine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using DG.Tweening;

public class BossMachineShieldWeapon : WeaponEnemy
{
    [SerializeField] private Transform projectilePrefab;
    [SerializeField] private Transform prefabImpactMetal;
    [SerializeField] private Transform transMuzzleFlash;
    [SerializeField] private Transform transPosSpawnBullet;
    private Tween tween;

    /// <summary>
    /// Length in seconds of one tween loop, which is the gap between rounds.
    /// </summary>
    [SerializeField] private float rateOfFire;
    /// <summary>
    /// Bullets fired in each round; each loop step fires this many.
    /// </summary>
    [SerializeField] private int numberBulletsPerRound;

    [SerializeField]
    private int mangazineCapacity;

    /// <summary>
    /// Rounds left in the magazine. It decreases only when reloading is on and the weapon is not a
    /// shotgun.
    /// </summary>
    [SerializeField] private int currentBulletAmount;
    private Vector3 playerCurrentCoverPos = Vector3.zero;
    private bool isShootPos;
    /// <summary>
    /// Sets the spread size: lower accuracy widens the random offset in ShootAccuracyDirection.
    /// </summary>
    [SerializeField, Range(10, 90)] private int bulletAccuracy = 80;
    /// <summary>
    /// Percent chances to hit the player while aiming, hiding and walking, taken from the weapon
    /// data in Setup.
    /// </summary>
    private int rateHitPlayer;
    private int rateHitPlayerCover;
    private int rateHitPlayerMoving;
    [SerializeField] private bool isWeaponSniper;
    [SerializeField] private bool isWeaponShotgun;


    [SerializeField] private bool isRifle;

    public override void Setup(DataCreateEnemyWeapon dataWeapon)
    {
        base.Setup(dataWeapon);
        // Each pool is created only the first time a prefab name is seen; later weapons using the
        // same prefab share it.
        if (!PoolManager.Pools["PoolBulletEnemy"].prefabPools.ContainsKey(projectilePrefab.name))
        {
            var prefabPool = new PrefabPool(projectilePrefab);

            // Sized from the inspector capacity, because the data value is assigned to
            // mangazineCapacity only at the end of Setup. limitFIFO reuses the oldest instance
            // once the limit of twice capacity is reached.
            prefabPool.preloadAmount = mangazineCapacity;
            prefabPool.limitAmount = mangazineCapacity * 2;
            prefabPool.limitInstances = true;
            prefabPool.limitFIFO = true;
            prefabPool.cullDespawned = false;
            PoolManager.Pools["PoolBulletEnemy"].CreatePrefabPool(prefabPool);
        }

        if (!PoolManager.Pools["PoolBulletEnemy"].prefabPools.ContainsKey(prefabImpactMetal.name))
        {
            var prefabPool = new PrefabPool(prefabImpactMetal);

            prefabPool.preloadAmount = mangazineCapacity;
            prefabPool.limitAmount = mangazineCapacity * 2;
            prefabPool.limitInstances = true;
            prefabPool.limitFIFO = true;
            prefabPool.cullDespawned = false;
            PoolManager.Pools["PoolBulletEnemy"].CreatePrefabPool(prefabPool);
        }


        poolBullet = PoolManager.Pools["PoolBulletEnemy"];
        transMuzzleFlash.gameObject.SetActive(false);
        isAttacking = false;
        rateHitPlayer = dataWeapon.hitRate;
        rateHitPlayerCover = dataWeapon.hitRateCover;
        rateHitPlayerMoving = dataWeapon.hitRateMoving;
        // Magazine size comes from the data and fills the magazine fully at setup.
        currentBulletAmount = mangazineCapacity = dataWeapon.totalMagazineBullet;
    }

    /// <summary>
    /// Offsets the aim by up to 30·(100−accuracy)/1000 on each axis; at accuracy 80 that is ±0.6
    /// units. The offset is centred on the stored cover point when isShootPos is set, and on the
    /// live TargetPosition otherwise.
    /// </summary>
    private Vector3 ShootAccuracyDirection()
    {
        float x = UnityEngine.Random.Range(-30f, 30f) * (100 - bulletAccuracy) / 1000f;
        float y = UnityEngine.Random.Range(-30f, 30f) * (100 - bulletAccuracy) / 1000f;
        Vector3 targerPos = Vector3.zero;
        if (isShootPos)
        {
            targerPos = playerCurrentCoverPos + (Vector3.up * y) + (Vector3.right * x);
        }
        else
        {
            targerPos = TargetPosition + (new Vector3(x, y, 0));
        }

        return (targerPos - transPosSpawnBullet.position).normalized;
    }

    /// <summary>
    /// Fixed small spread: ±10·10/1000, which gives ±0.1 units around the given point whatever the
    /// accuracy.
    /// </summary>
    private Vector3 ShootingThreaten(Vector3 targetPos)
    {
        float x = UnityEngine.Random.Range(-10f, 10f) * 10 / 1000f;
        float y = UnityEngine.Random.Range(-10f, 10f) * 10 / 1000f;
        Vector3 targerPos = targetPos;
        targerPos = targetPos + (Vector3.up * y) + (Vector3.right * x);

        return (targerPos - transPosSpawnBullet.position).normalized;
    }


    public override void ShootThreaten(Vector3 targetPos)
    {
        float timeCount = 0f;
        // Counts whole rounds left when reloading is on, otherwise one loop per magazine slot. For
        // example, 30 bullets at 4 per round gives 7 loops.
        int loopAmount = isReload ? Mathf.FloorToInt((float) currentBulletAmount / (float) numberBulletsPerRound) : mangazineCapacity;
        // The tweened value is never read; the tween serves only as a timer that repeats every
        // rateOfFire seconds.
        tween = DOTween.To(() => timeCount, x => timeCount = x, 0.25f, rateOfFire).SetLoops(loopAmount).OnStepComplete(() =>
        {
            // Stopped by name before restart, so each round replays the sound and flash from the
            // beginning; name-based StopCoroutine matches only coroutines started by name, as
            // these are.
            StopCoroutine("PlayShootFPX");
            StopCoroutine("ShootEffect");
            // Coroutines cannot start on an inactive object, so effects are skipped while bullets
            // still spawn.
            if (gameObject.activeSelf)
            {
                StartCoroutine("PlayShootFPX");
                StartCoroutine("ShootEffect");

            }


            for (var i = 0; i < numberBulletsPerRound; i++)
            {
                ShootNotDamage(ShootingThreaten(targetPos));
            }
        }).OnComplete(() =>
        {
            if (tween != null)
            {
                tween.Kill();
            }
        });
    }

    /// <summary>
    /// Spawns a visual bullet with zero damage and hit set to false; ammo is not used up.
    /// </summary>
    public void ShootNotDamage(Vector3 direction)
    {
        Transform bullet = PoolManager.Pools["PoolBulletEnemy"].Spawn(projectilePrefab.name);
        bullet.transform.SetParent(null);
        bullet.transform.position = transPosSpawnBullet.position;
        bullet.transform.rotation = transPosSpawnBullet.rotation;
        bullet.GetComponent<BulletEnemyNormal>().Setup(0, direction, false, WeaponEnemyType.MiniGun);
    }

    /// <summary>
    /// Plays a random fire clip, then stops the source after 0.36 s, cutting off any clip still
    /// playing on it.
    /// </summary>
    IEnumerator PlayShootFPX()
    {
        if (audioSource != null)
        {
            audioSource.PlayOneShot(fireSound[UnityEngine.Random.Range(0, fireSound.Length)]);
        }

        yield return new WaitForSeconds(0.36f);
        if (audioSource != null)
        {
            audioSource.Stop();
        }
    }


    public override void Shooting(Vector3 targetPos)
    {
        // With reloading on and the magazine empty, the call starts a reload instead of firing.
        if (isReload)
        {
            if (currentBulletAmount <= 0)
            {
                Reload();
                return;
            }
        }

        // Stores the aim point and switches ShootAccuracyDirection and ShootBullet to the
        // cover-point checks.
        this.playerCurrentCoverPos = targetPos;
        isShootPos = true;
        isAttacking = true;
        float timeCount = 0f;
        int loopAmount = isReload ? Mathf.FloorToInt((float) currentBulletAmount / (float) numberBulletsPerRound) : mangazineCapacity;
        tween = DOTween.To(() => timeCount, x => timeCount = x, 0.5f, rateOfFire).SetLoops(loopAmount).OnStepComplete(() =>
        {
            StopCoroutine("PlayShootFPX");
            StopCoroutine("ShootEffect");
            if (gameObject.activeSelf)
            {
                StartCoroutine("PlayShootFPX");
                StartCoroutine("ShootEffect");
            }

            for (var i = 0; i < numberBulletsPerRound; i++)
            {
                ShootBullet(ShootAccuracyDirection());
            }
        }).OnComplete(() =>
        {
            // Runs only when the loop finishes on its own; a Kill from StopShooting skips it, so
            // no reload is triggered.
            isAttacking = false;
            if (isReload)
            {
                Reload();
            }
        });
    }

    private IEnumerator ShootEffect()
    {
        transMuzzleFlash.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.03f);
        transMuzzleFlash.gameObject.SetActive(false);
    }

    public override void StopShooting()
    {
        if (tween != null)
        {
            tween.Kill();
        }

        transMuzzleFlash.gameObject.SetActive(false);
        isAttacking = false;
    }

    /// <summary>
    /// Damage is decided here when the bullet spawns, not on impact; the bullet only gets the
    /// result.
    /// </summary>
    private void ShootBullet(Vector3 direction)
    {
        if (isReload && !isWeaponShotgun)
        {
            currentBulletAmount--;
        }

        Transform bullet = PoolManager.Pools["PoolBulletEnemy"].Spawn(projectilePrefab.name);
        bullet.transform.SetParent(null);
        bullet.transform.position = transPosSpawnBullet.position;
        bullet.transform.rotation = transPosSpawnBullet.rotation;


        bool hit;
        int rate = 0;
        // Any movement state other than these three leaves rate at 0, so the player cannot be hit.
        switch (SingletonMono<PlayerControl>.instance.characterMotor.movementState)
        {
            case CharacterMovementState.Aim:
                rate = rateHitPlayer;
                break;
            case CharacterMovementState.Hiding:
                rate = rateHitPlayerCover;
                break;
            case CharacterMovementState.Moving_Walk:
                rate = rateHitPlayerMoving;
                break;
        }

        if (isShootPos)
        {
            // At cover-point fire, a hit also needs the player within 3 units of that point; for
            // example, with rate 40, a player 5 units away is never hit.
            hit = UnityEngine.Random.value < rate / 100f && Vector3.Distance(playerCurrentCoverPos, TargetPosition) <= 3f;
        }
        else
        {
            hit = UnityEngine.Random.value < rate / 100f;
        }

        if (hit)
        {
            SingletonMono<PlayerControl>.instance.OnTakeDamage(realDamage, transMuzzleFlash, false, null);
        }

        bullet.GetComponent<BulletEnemyNormal>().Setup(realDamage, direction, hit, WeaponEnemyType.MiniGun);
    }

    /// <summary>
    /// Refills to the data-driven capacity set in Setup.
    /// </summary>
    public override void EndReload()
    {
        currentBulletAmount = mangazineCapacity;
    }

    /// <summary>
    /// Kills tweens so that step callbacks do not run against a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        transform.DOKill();
        if (tween != null)
        {
            tween.Kill();
        }
    }
}
