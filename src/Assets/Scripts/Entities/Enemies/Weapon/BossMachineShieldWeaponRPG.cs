/*
 * Runs the boss's rocket launcher. Setup creates the shared rocket pool once and takes its damage
 * from the RPG damage field. Both Shooting overloads spawn one pooled rocket at a random launch
 * point and aim it; the one with a target picks the left or right launcher by which side the
 * target is on. StopShooting only starts a reload, and only when reloading is on.
 */
using System;
using PathologicalGames;
using UnityEngine;

public class BossMachineShieldWeaponRPG : WeaponEnemyRPG
{
    [SerializeField] private Transform projectilePrefab;

    public Transform[] arrayTransSpawnRocketLeft;
    public Transform[] arrayTransSpawnRocketRight;


    public override void Setup(DataCreateEnemyWeapon dataWeapon)
    {
        base.Setup(dataWeapon);
        if (!PoolManager.Pools["PoolBulletEnemy"].prefabPools.ContainsKey(projectilePrefab.name))
        {
            var prefabPool = new PrefabPool(projectilePrefab);
            // A fixed pool of 5 preloaded rockets with a limit of 20; past the limit the oldest is
            // reused.
            prefabPool.preloadAmount = 5;
            prefabPool.limitAmount = 20;
            prefabPool.limitInstances = true;
            prefabPool.limitFIFO = true;
            prefabPool.cullDespawned = false;
            PoolManager.Pools["PoolBulletEnemy"].CreatePrefabPool(prefabPool);
        }

        poolBullet = PoolManager.Pools["PoolBulletEnemy"];

        // Both the base and the live damage come from damageRPG, and rockets are passed
        // originDamage.
        originDamage = realDamage = dataWeapon.damageRPG;
    }


    /// <summary>
    /// Always launches from a random left point toward the current TargetPosition.
    /// </summary>
    public override void Shooting()
    {
        Transform bullet = PoolManager.Pools["PoolBulletEnemy"].Spawn(projectilePrefab.name);
        bullet.SetParent(null);
        var transRocket = arrayTransSpawnRocketLeft[UnityEngine.Random.Range(0, arrayTransSpawnRocketLeft.Length)];
        bullet.position = transRocket.position;
        bullet.rotation = transRocket.rotation;
        Vector3 targetPos = Vector3.zero;
        targetPos = TargetPosition;

        bullet.GetComponent<BulletEnemyRocket>().Setup(new Vector3(targetPos.x, TargetPosition.y, targetPos.z), originDamage, 0f);
    }

    public override void Shooting(Vector3 targetPos)
    {
        Transform bullet = PoolManager.Pools["PoolBulletEnemy"].Spawn(projectilePrefab.name);
        bullet.SetParent(null);
        // Local x above zero means the target is on the weapon's right, which selects a left
        // launch point; otherwise a right one is used.
        var direct = transform.InverseTransformPoint(targetPos);
        Transform transRocket = arrayTransSpawnRocketRight[UnityEngine.Random.Range(0, arrayTransSpawnRocketRight.Length)];
        if (direct.x > 0)
        {
            transRocket = arrayTransSpawnRocketLeft[UnityEngine.Random.Range(0, arrayTransSpawnRocketLeft.Length)];
        }

        bullet.position = transRocket.position;
        bullet.rotation = transRocket.rotation;


        bullet.GetComponent<BulletEnemyRocket>().Setup(targetPos, originDamage, 0f);
    }


    public override void StopShooting()
    {
        if (isReload)
        {
            Reload();
        }
    }
}
