using System.Collections;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

/// <summary>A soldier's or a vehicle's gun: it fires rounds at the player until told to stop, each round rolling to hit
/// by how the player stands, and asks for a reload when its magazine runs dry.</summary>
public class WeaponEnemyNormal : WeaponEnemy
{
    [SerializeField] private WeaponEnemyType weaponEnemyType;

    [SerializeField] private Transform projectilePrefab;

    [SerializeField] private Transform transMuzzleFlash;

    [SerializeField] private Transform transPosSpawnBullet;

    [SerializeField] private float rateOfFire = 0.1f;

    [SerializeField] private int numberBulletsPerRound = 1;

    [SerializeField] [Range(10f, 90f)] private int bulletAccuracy = 80;

    [SerializeField] private float timeAutoDestroy = 3f;

    private int mangazineCapacity;

    private int currentBulletAmount;

    private int rateHitPlayer;

    private int rateHitPlayerCover;

    private int rateHitPlayerMoving;

    private Tween tween;

    public override void Setup(DataCreateEnemyWeapon dataWeapon)
    {
        base.Setup(dataWeapon);
        if (!PoolManager.Pools["PoolBulletEnemy"].prefabPools.ContainsKey(projectilePrefab.name))
        {
            PrefabPool pool = new PrefabPool(projectilePrefab)
            {
                preloadAmount = dataWeapon.totalMagazineBullet,
                limitAmount = dataWeapon.totalMagazineBullet * 2,
                limitInstances = true,
                limitFIFO = true,
                cullDespawned = false
            };
            PoolManager.Pools["PoolBulletEnemy"].CreatePrefabPool(pool);
        }
        poolBullet = PoolManager.Pools["PoolBulletEnemy"];
        transMuzzleFlash.gameObject.SetActive(false);
        isAttacking = false;
        rateHitPlayer = dataWeapon.hitRate;
        rateHitPlayerCover = dataWeapon.hitRateCover;
        rateHitPlayerMoving = dataWeapon.hitRateMoving;
        currentBulletAmount = mangazineCapacity = dataWeapon.totalMagazineBullet;
    }

    public override void Shooting()
    {
        if (isReload && currentBulletAmount <= 0)
        {
            Reload();
            return;
        }
        isAttacking = true;
        float timeCount = 0f;
        int numberShoot = isReload ? Mathf.CeilToInt((float)currentBulletAmount / numberBulletsPerRound) : mangazineCapacity;
        tween?.Kill();
        tween = DOTween.To(() => timeCount, x => timeCount = x, 0.5f, rateOfFire).SetLoops(numberShoot).OnStepComplete(() =>
        {
            if (audioSource != null)
            {
                audioSource.PlayOneShot(fireSound[Random.Range(0, fireSound.Length)]);
            }
            StopCoroutine("ShootEffect");
            StartCoroutine("ShootEffect");
            for (int i = 0; i < numberBulletsPerRound; i++)
            {
                ShootBullet(ShootAccuracyDirection());
            }
        }).OnComplete(() =>
        {
            isAttacking = false;
            if (isReload)
            {
                Reload();
            }
        });
    }

    public override void StopShooting()
    {
        tween?.Kill();
        transMuzzleFlash.gameObject.SetActive(false);
        isAttacking = false;
    }

    public override void EndReload()
    {
        currentBulletAmount = mangazineCapacity;
    }

    /// <summary>The gun stops for good and goes away a moment later (its soldier died or the mission ended).</summary>
    public override void AutoDestroyWepaon()
    {
        StopShooting();
        Destroy(gameObject, timeAutoDestroy);
    }

    private Vector3 ShootAccuracyDirection()
    {
        float x = Random.Range(-30f, 30f) * (100f - bulletAccuracy) / 1000f;
        float y = Random.Range(-30f, 30f) * (100f - bulletAccuracy) / 1000f;
        return (TargetPosition + new Vector3(x, y, 0f) - transPosSpawnBullet.position).normalized;
    }

    private IEnumerator ShootEffect()
    {
        transMuzzleFlash.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.03f);
        transMuzzleFlash.gameObject.SetActive(false);
    }

    private void ShootBullet(Vector3 direction)
    {
        if (isReload)
        {
            currentBulletAmount--;
        }
        Transform bullet = poolBullet.Spawn(projectilePrefab.name);
        bullet.SetParent(null);
        bullet.position = transPosSpawnBullet.position;
        bullet.rotation = transPosSpawnBullet.rotation;
        int rateHitPlayerTemp = 0;
        switch (SingletonMono<PlayerControl>.instance.characterMotor.movementState)
        {
            case CharacterMovementState.Aim:
                rateHitPlayerTemp = rateHitPlayer;
                break;
            case CharacterMovementState.Hiding:
                rateHitPlayerTemp = rateHitPlayerCover;
                break;
            case CharacterMovementState.Moving_Walk:
                rateHitPlayerTemp = rateHitPlayerMoving;
                break;
        }
        bool isHit = Random.value < rateHitPlayerTemp / 100f;
        if (isHit)
        {
            SingletonMono<PlayerControl>.instance.OnTakeDamage(realDamage, transMuzzleFlash, false, null);
        }
        bullet.GetComponent<BulletEnemyNormal>().Setup(realDamage, direction, isHit, weaponEnemyType);
    }

    private void OnDestroy()
    {
        tween?.Kill();
    }
}
