/*
 * Fires the boss minigun in timed rounds driven by a looping DOTween tween, spawning pooled
 * projectiles each loop. Shooting deals damage through a per-bullet hit roll that depends on the
 * player's movement state, while ShootThreaten sprays zero-damage bullets near a point.
 * isAttacking stays true until the tween completes or StopShooting kills it, and the fire state
 * waits on it. In reload mode each damaging bullet uses ammo and an empty magazine leads to
 * Reload.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using DG.Tweening;

public class BossMachineNormalWeapon : WeaponEnemy
{
	[SerializeField]
	private Transform projectilePrefab;

	[SerializeField]
	private Transform prefabImpactMetal;

	[SerializeField]
	private Transform transMuzzleFlash;

	[SerializeField]
	private Transform transPosSpawnBullet;

    /// <summary>
    /// The running fire tween; StopShooting and OnDestroy kill it.
    /// </summary>
    private Tween tween;

	[SerializeField]
	private float rateOfFire;

	[SerializeField]
	private int numberBulletsPerRound;

	[SerializeField]
	private int mangazineCapacity;

	[SerializeField]
	private int currentBulletAmount;

	/// <summary>
	/// Higher values shrink the random spread in ShootAccuracyDirection.
	/// </summary>
	[SerializeField]
	[Range(10f, 90f)]
	private int bulletAccuracy = 80;

	/// <summary>
	/// Point captured by Shooting; while isShootPos is set, bullets aim here and hits also require
	/// the player to still be near it.
	/// </summary>
	private Vector3 playerCurrentCoverPos;

	private bool isShootPos;

	private int rateHitPlayer;

	private int rateHitPlayerCover;

	private int rateHitPlayerMoving;

	[SerializeField]
	private bool isWeaponSniper;

	[SerializeField]
	private bool isWeaponShotgun;

	/// <summary>
	/// Creates pool entries for the projectile and impact prefabs only if the pool lacks them,
	/// sized from the inspector capacity before that capacity is replaced by the configured
	/// magazine size. FIFO limiting recycles the oldest instance once twice that capacity is alive.
	/// </summary>
	public override void Setup(DataCreateEnemyWeapon dataWeapon)
	{
		base.Setup(dataWeapon);

		if (!PoolManager.Pools["PoolBulletEnemy"].prefabPools.ContainsKey(projectilePrefab.name))
		{
			PrefabPool pool = new PrefabPool(projectilePrefab);
			pool.preloadAmount = mangazineCapacity;
			pool.limitAmount = mangazineCapacity * 2;
			pool.limitInstances = true;
			pool.limitFIFO = true;
			pool.cullDespawned = false;
			PoolManager.Pools["PoolBulletEnemy"].CreatePrefabPool(pool);
		}
		if (!PoolManager.Pools["PoolBulletEnemy"].prefabPools.ContainsKey(prefabImpactMetal.name))
		{
			PrefabPool pool2 = new PrefabPool(prefabImpactMetal);
			pool2.preloadAmount = mangazineCapacity;
			pool2.limitAmount = mangazineCapacity * 2;
			pool2.limitInstances = true;
			pool2.limitFIFO = true;
			pool2.cullDespawned = false;
			PoolManager.Pools["PoolBulletEnemy"].CreatePrefabPool(pool2);
		}

		poolBullet = PoolManager.Pools["PoolBulletEnemy"];
		transMuzzleFlash.gameObject.SetActive(false);
		isAttacking = false;
		rateHitPlayer = dataWeapon.hitRate;
		rateHitPlayerCover = dataWeapon.hitRateCover;
		rateHitPlayerMoving = dataWeapon.hitRateMoving;
		mangazineCapacity = dataWeapon.totalMagazineBullet;
		currentBulletAmount = mangazineCapacity;
	}

	/// <summary>
	/// Spread per axis is Random(-30, 30) times (100 - accuracy) / 1000, so at accuracy 80 it is up
	/// to 0.6 units. The offset goes along world up and right around the stored point, or along x
	/// and y around TargetPosition, and the result is a unit direction from the muzzle.
	/// </summary>
	private Vector3 ShootAccuracyDirection()
	{
		float x = UnityEngine.Random.Range(-30f, 30f) * (100f - bulletAccuracy) / 1000f;
		float y = UnityEngine.Random.Range(-30f, 30f) * (100f - bulletAccuracy) / 1000f;

		Vector3 pos = Vector3.zero;
		if (isShootPos)
		{
			pos = playerCurrentCoverPos + Vector3.up * y + Vector3.right * x;
		}
		else
		{
			pos = TargetPosition + new Vector3(x, y, 0f);
		}
		return (pos - transPosSpawnBullet.position).normalized;
	}

	/// <summary>
	/// Fixed small spread of up to 0.1 units per axis around targetPos.
	/// </summary>
	private Vector3 ShootingThreaten(Vector3 targetPos)
	{
		float x = UnityEngine.Random.Range(-10f, 10f) * 10f / 1000f;
		float y = UnityEngine.Random.Range(-10f, 10f) * 10f / 1000f;

		Vector3 pos = targetPos;
		pos = targetPos + Vector3.up * y + Vector3.right * x;
		return (pos - transPosSpawnBullet.position).normalized;
	}

	/// <summary>
	/// Fires the magazine's number of rounds outside reload mode, or floor(ammo / bullets per
	/// round) in it, e.g. 30 ammo at 3 per round gives 10. Each loop lasts rateOfFire and spawns
	/// zero-damage bullets that use no ammo; isAttacking is left untouched.
	/// </summary>
	public override void ShootThreaten(Vector3 targetPos)
	{
		float timeCount = 0f;
		int numberShoot = (!isReload) ? mangazineCapacity : Mathf.FloorToInt((float)currentBulletAmount / (float)numberBulletsPerRound);
		tween = DOTween.To(() => timeCount, delegate(float x)
		{
			timeCount = x;
		}, 0.25f, rateOfFire).SetLoops(numberShoot).OnStepComplete(delegate
		{
			// Restarting by name resets the sound and muzzle-flash timers each round.
			StopCoroutine("PlayShootFPX");
			StartCoroutine("PlayShootFPX");
			if (gameObject.activeSelf)
			{
				StopCoroutine("ShootEffect");
				StartCoroutine("ShootEffect");
			}
			for (int i = 0; i < numberBulletsPerRound; i++)
			{
				ShootNotDamage(ShootingThreaten(targetPos));
			}
		}).OnComplete(delegate
		{
			if (tween != null)
			{
				tween.Kill();
			}
		});
	}

	public void ShootNotDamage(Vector3 direction)
	{
		Transform _trans = PoolManager.Pools["PoolBulletEnemy"].Spawn(projectilePrefab.name);
		_trans.transform.SetParent(null);
		_trans.transform.position = transPosSpawnBullet.position;
		_trans.transform.rotation = transPosSpawnBullet.rotation;
		_trans.GetComponent<BulletEnemyNormal>().Setup(0, direction, false, WeaponEnemyType.MiniGun);
	}

	/// <summary>
	/// Plays a random fire clip and stops the source after 0.36 seconds, so each round's sound is
	/// cut short.
	/// </summary>
	private IEnumerator PlayShootFPX()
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

	/// <summary>
	/// With reload mode on and the magazine empty it only reloads. Otherwise it records targetPos,
	/// switches aiming to that point and runs rounds like ShootThreaten but with damaging bullets;
	/// completion clears isAttacking and reloads in reload mode.
	/// </summary>
	public override void Shooting(Vector3 targetPos)
	{
		if (isReload && currentBulletAmount <= 0)
		{
			Reload();
			return;
		}
		playerCurrentCoverPos = targetPos;
		isShootPos = true;
		isAttacking = true;

		float timeCount = 0f;
		int numberShoot = (!isReload) ? mangazineCapacity : Mathf.FloorToInt((float)currentBulletAmount / (float)numberBulletsPerRound);
		tween = DOTween.To(() => timeCount, delegate(float x)
		{
			timeCount = x;
		}, 0.5f, rateOfFire).SetLoops(numberShoot).OnStepComplete(delegate
		{
			StopCoroutine("PlayShootFPX");
			StartCoroutine("PlayShootFPX");
			if (gameObject.activeSelf)
			{
				StopCoroutine("ShootEffect");
				StartCoroutine("ShootEffect");
			}
			for (int i = 0; i < numberBulletsPerRound; i++)
			{
				ShootBullet(ShootAccuracyDirection());
			}
		}).OnComplete(delegate
		{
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

	/// <summary>
	/// Killing a tween does not run its OnComplete, so isAttacking is cleared here instead.
	/// </summary>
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
	/// Shotguns never spend ammo here. The hit roll uses the rate for the player's state, aiming,
	/// hiding or walking; any other state leaves the rate at 0, so no hit. Example: a cover rate of
	/// 40 hits when Random.value is below 0.4. Damage reaches the player at once, and the
	/// projectile gets the same damage and hit flag.
	/// </summary>
	private void ShootBullet(Vector3 direction)
	{
		if (isReload && !isWeaponShotgun)
		{
			currentBulletAmount--;
		}
		Transform _trans = PoolManager.Pools["PoolBulletEnemy"].Spawn(projectilePrefab.name);
		_trans.transform.SetParent(null);
		_trans.transform.position = transPosSpawnBullet.position;
		_trans.transform.rotation = transPosSpawnBullet.rotation;
		bool isHit = false;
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
		if (isShootPos)
		{
			// Shooting at a stored point also needs the player within 3 units of it, so moving
			// away from that spot avoids hits.
			isHit = (UnityEngine.Random.value < (float)rateHitPlayerTemp / 100f && Vector3.Distance(playerCurrentCoverPos, TargetPosition) <= 3f);
		}
		else
		{
			isHit = (UnityEngine.Random.value < (float)rateHitPlayerTemp / 100f);
		}
		if (isHit)
		{
			SingletonMono<PlayerControl>.instance.OnTakeDamage(realDamage, transMuzzleFlash, false, null);
		}
		_trans.GetComponent<BulletEnemyNormal>().Setup(realDamage, direction, isHit, WeaponEnemyType.MiniGun);
	}

	public override void EndReload()
	{
		currentBulletAmount = mangazineCapacity;
	}

	/// <summary>
	/// Kills tweens on this transform and the fire tween so none keep running against a destroyed
	/// object.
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
