/*
 * Machine gun used by DroneControl. Setup registers the bullet and impact prefabs in the shared
 * enemy bullet pool once, then copies the hit rates and magazine size from config. Shooting runs a
 * looping DOTween where each loop is one round: sound, muzzle flash and numberBulletsPerRound
 * bullets. isAttacking is true during a burst and false when it completes or is stopped;
 * DroneControl waits on it before starting the next attack. Bullets are counted down only when
 * isReload is set.
 */
using System.Collections;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class DroneWeapon : WeaponEnemy
{
	[SerializeField]
	[Range(10f, 90f)]
	private int bulletAccuracy = 80;

	[SerializeField]
	private Transform projectilePrefab;

	[SerializeField]
	private Transform prefabImpactMetal;

	[SerializeField]
	private Transform[] transMuzzleFlashArray;

	[SerializeField]
	private Transform[] transPosSpawnBulletArray;

	private Tween tween;

	[SerializeField]
	private float rateOfFire;

	[SerializeField]
	private int numberBulletsPerRound;

	[SerializeField]
	private int mangazineCapacity;

	[SerializeField]
	private int currentBulletAmount;

	[HideInInspector]
	public DroneControl parent;

	private Vector3 playerCurrentCoverPos;

	private bool isShootPos;

	private int rateHitPlayer;

	private int rateHitPlayerCover;

	private int rateHitPlayerMoving;

	public override void Setup(DataCreateEnemyWeapon dataWeapon)
	{
		base.Setup(dataWeapon);
		// Checked by prefab name so several drones share one pool. The pool's size comes from the
		// inspector magazine value, because config overwrites mangazineCapacity only at the end of
		// Setup. With limit 2× magazine and FIFO, the oldest bullets are reused.
		if (!PoolManager.Pools["PoolBulletEnemy"].prefabPools.ContainsKey(projectilePrefab.name))
		{
			PrefabPool pool = new PrefabPool(projectilePrefab)
			{
				preloadAmount = mangazineCapacity,
				limitAmount = mangazineCapacity * 2,
				limitInstances = true,
				limitFIFO = true,
				cullDespawned = false
			};
			PoolManager.Pools["PoolBulletEnemy"].CreatePrefabPool(pool);
		}
		if (!PoolManager.Pools["PoolBulletEnemy"].prefabPools.ContainsKey(prefabImpactMetal.name))
		{
			PrefabPool pool2 = new PrefabPool(prefabImpactMetal)
			{
				preloadAmount = mangazineCapacity,
				limitAmount = mangazineCapacity * 2,
				limitInstances = true,
				limitFIFO = true,
				cullDespawned = false
			};
			PoolManager.Pools["PoolBulletEnemy"].CreatePrefabPool(pool2);
		}
		poolBullet = PoolManager.Pools["PoolBulletEnemy"];
		for (int i = 0; i < transMuzzleFlashArray.Length; i++)
		{
			transMuzzleFlashArray[i].gameObject.SetActive(false);
		}
		isAttacking = false;
		rateHitPlayer = dataWeapon.hitRate;
		rateHitPlayerCover = dataWeapon.hitRateCover;
		rateHitPlayerMoving = dataWeapon.hitRateMoving;
		currentBulletAmount = (mangazineCapacity = dataWeapon.totalMagazineBullet);
	}

	/// <summary>
	/// Offsets are ±30 × (100 − accuracy) / 1000, so accuracy 80 gives up to ±0.6 units. The aim
	/// point is either the stored cover position or TargetPosition. The direction starts from a
	/// random spawn point, chosen separately from the one ShootBullet uses.
	/// </summary>
	private Vector3 ShootAccuracyDirection()
	{
		float x = Random.Range(-30f, 30f) * (float)(100 - bulletAccuracy) / 1000f;
		float y = Random.Range(-30f, 30f) * (float)(100 - bulletAccuracy) / 1000f;
		Vector3 zero = Vector3.zero;
		if (isShootPos)
		{
			zero = playerCurrentCoverPos + Vector3.up * y + Vector3.right * x;
		}
		else
		{
			zero = TargetPosition + new Vector3(x, y, 0f);
		}
		return (zero - transPosSpawnBulletArray[Random.Range(0, transPosSpawnBulletArray.Length)].position).normalized;
	}

	/// <summary>
	/// If reloading is on and the magazine is empty, it only reloads. The loop count is
	/// floor(bullets / perRound) when reloading, e.g. 30 / 3 = 10 rounds, and the full magazine
	/// count otherwise. Each loop lasts rateOfFire seconds; the tweened value only sets the timing.
	/// Any earlier burst is killed first.
	/// </summary>
	public override void Shooting()
	{
		if (isReload && currentBulletAmount <= 0)
		{
			Reload();
			return;
		}
		isAttacking = true;
		isShootPos = false;
		float timeCount = 0f;
		int numberShoot = (isReload ? Mathf.FloorToInt((float)currentBulletAmount / numberBulletsPerRound) : mangazineCapacity);
		tween?.Kill();
		tween = DOTween.To(() => timeCount, delegate(float x)
		{
			timeCount = x;
		}, 0.5f, rateOfFire).SetLoops(numberShoot).OnStepComplete(delegate
		{
			if (audioSource != null)
			{
				audioSource.PlayOneShot(parent.droneAudioGaltingGun);
			}
			StopCoroutine(ShootEffect());
			StartCoroutine(ShootEffect());
			for (int i = 0; i < numberBulletsPerRound; i++)
			{
				ShootBullet(ShootAccuracyDirection());
			}
			// Out of bullets: the remaining loops are dropped and, in reload mode, a reload
			// starts.
			if (currentBulletAmount <= 0)
			{
				tween.Kill();
				if (isReload)
				{
					Reload();
				}
			}
		})
			.OnComplete(delegate
			{
				isAttacking = false;
				if (isReload)
				{
					Reload();
				}
			});
	}

	/// <summary>
	/// Same burst as Shooting, but aimed at a fixed position. The round count is set when the burst
	/// starts.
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
		int numberShoot = (isReload ? Mathf.FloorToInt((float)currentBulletAmount / numberBulletsPerRound) : mangazineCapacity);
		tween?.Kill();
		tween = DOTween.To(() => timeCount, delegate(float x)
		{
			timeCount = x;
		}, 0.5f, rateOfFire).SetLoops(numberShoot).OnStepComplete(delegate
		{
			if (audioSource != null)
			{
				audioSource.PlayOneShot(parent.droneAudioGaltingGun);
			}
			StopCoroutine(ShootEffect());
			StartCoroutine(ShootEffect());
			for (int i = 0; i < numberBulletsPerRound; i++)
			{
				ShootBullet(ShootAccuracyDirection());
			}
		})
			.OnComplete(delegate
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
		Transform[] array = transMuzzleFlashArray;
		foreach (Transform transform in array)
		{
			transform.gameObject.SetActive(true);
		}
		yield return new WaitForSeconds(0.03f);
		array = transMuzzleFlashArray;
		foreach (Transform transform2 in array)
		{
			transform2.gameObject.SetActive(false);
		}
	}

	public override void StopShooting()
	{
		isAttacking = false;
		tween?.Kill();
	}

	/// <summary>
	/// The hit chance depends on the player's movement state; any state other than aim, hiding or
	/// walking gives 0, so no hit. A rate of 40 means Random.value &lt; 0.4, a 40% chance. When
	/// aiming at a stored position, the player must also be within 3 units of it. On a hit, damage
	/// goes straight to the player, and the bullet is told whether it hit.
	/// </summary>
	private void ShootBullet(Vector3 direction)
	{
		if (isReload)
		{
			currentBulletAmount--;
		}
		Transform bullet = PoolManager.Pools["PoolBulletEnemy"].Spawn(projectilePrefab.name);
		bullet.SetParent(null);
		Transform spawnPoint = transPosSpawnBulletArray[Random.Range(0, transPosSpawnBulletArray.Length)];
		bullet.position = spawnPoint.position;
		bullet.rotation = spawnPoint.rotation;
		int rateHit = 0;
		switch (SingletonMono<PlayerControl>.instance.characterMotor.movementState)
		{
		case CharacterMovementState.Aim:
			rateHit = rateHitPlayer;
			break;
		case CharacterMovementState.Hiding:
			rateHit = rateHitPlayerCover;
			break;
		case CharacterMovementState.Moving_Walk:
			rateHit = rateHitPlayerMoving;
			break;
		}
		bool activeExtraDamage;
		if (isShootPos)
		{
			activeExtraDamage = Random.value < rateHit / 100f && Vector3.Distance(playerCurrentCoverPos, TargetPosition) <= 3f;
		}
		else
		{
			activeExtraDamage = Random.value < rateHit / 100f;
		}
		if (activeExtraDamage)
		{
			SingletonMono<PlayerControl>.instance.OnTakeDamage(realDamage, base.transform, false, null);
		}
		bullet.GetComponent<BulletEnemyNormal>().Setup(realDamage, direction, activeExtraDamage, WeaponEnemyType.Riffile);
	}

	public override void EndReload()
	{
		currentBulletAmount = mangazineCapacity;
	}

	private void OnDestroy()
	{
		base.transform.DOKill();
	}
}
