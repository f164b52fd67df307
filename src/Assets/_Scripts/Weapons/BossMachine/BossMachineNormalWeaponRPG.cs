/*
 * Fires single pooled rockets for the boss from spawn transforms picked at random on its left or
 * right side, with damage taken from the configured RPG damage in Setup.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class BossMachineNormalWeaponRPG : WeaponEnemyRPG
{
	[SerializeField]
	private Transform projectilePrefab;

	public Transform[] arrayTransSpawnRocketLeft;

	public Transform[] arrayTransSpawnRocketRight;

	public override void Setup(DataCreateEnemyWeapon dataWeapon)
	{
		base.Setup(dataWeapon);
		// The pool entry is created only if missing, with 5 preloaded and at most 20 rockets, the
		// oldest recycled past that.
		if (!PoolManager.Pools["PoolBulletEnemy"].prefabPools.ContainsKey(projectilePrefab.name))
		{
			PrefabPool pool = new PrefabPool(projectilePrefab);
			pool.preloadAmount = 5;
			pool.limitAmount = 20;
			pool.limitInstances = true;
			pool.limitFIFO = true;
			pool.cullDespawned = false;
			PoolManager.Pools["PoolBulletEnemy"].CreatePrefabPool(pool);
		}
		poolBullet = PoolManager.Pools["PoolBulletEnemy"];
		originDamage = (realDamage = dataWeapon.damageRPG);
	}

	/// <summary>
	/// Without a target it launches from a random left-side spawn point toward TargetPosition.
	/// </summary>
	public override void Shooting()
	{
		Transform _trans = PoolManager.Pools["PoolBulletEnemy"].Spawn(projectilePrefab.name);
		_trans.SetParent(null);
		Transform trans = arrayTransSpawnRocketLeft[UnityEngine.Random.Range(0, arrayTransSpawnRocketLeft.Length)];
		_trans.position = trans.position;
		_trans.rotation = trans.rotation;
        Vector3 vtgTarget  = Vector3.zero;
        vtgTarget = TargetPosition;

        _trans.GetComponent<BulletEnemyRocket>().Setup(new Vector3(vtgTarget.x, TargetPosition.y, vtgTarget.z), originDamage, 0f);
	}

	public override void Shooting(Vector3 targetPos)
	{
		Transform _trans = PoolManager.Pools["PoolBulletEnemy"].Spawn(projectilePrefab.name);
		_trans.SetParent(null);
		// In the weapon's local space a positive x means the target lies to its right, and that
		// case uses the left-side spawns; otherwise the right-side ones.
		Vector3 targetPosTemp = transform.InverseTransformPoint(targetPos);
		Transform trans = arrayTransSpawnRocketRight[UnityEngine.Random.Range(0, arrayTransSpawnRocketRight.Length)];
		if (targetPosTemp.x > 0f)
		{
			trans = arrayTransSpawnRocketLeft[UnityEngine.Random.Range(0, arrayTransSpawnRocketLeft.Length)];
		}
		_trans.position = trans.position;
		_trans.rotation = trans.rotation;
		_trans.GetComponent<BulletEnemyRocket>().Setup(targetPos, originDamage, 0f);
	}

	/// <summary>
	/// Nothing is stopped here; it only triggers Reload in reload mode.
	/// </summary>
	public override void StopShooting()
	{
		if (isReload)
		{
			Reload();
		}
	}
}
