/*
 * Drives a minigun-and-rocket boss along spline paths and runs its attacks at chosen waypoints.
 * Setup wires the weapons, states and event subscriptions, then starts path 0. Each waypoint event
 * calls EventPoint, which either hands the next waypoint to the start-move state or applies the
 * waypoint speed and asks DoAction for an attack list. DoActionAttack plays that list through the
 * fire and RPG states and then calls Move, which loads a random path other than the first at a
 * path's end. Damage lowers HP; at zero the dead state takes over and later calls OnDead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RootMotion.FinalIK;
using SWS;
using UnityEngine;
using UnityEngine.Events;
public class BossMachineNormalControl : EnemyControl
{
	public BossMachineNormalDatabinding dataBinding;

	[SerializeField]
	private Animator animator;

	public BossMachineNormalWeapon weaponEnemyNormal;

	public WeaponEnemyRPG weaponEnemyRPG;

	public splineMove splineMovement;

	public Transform target;

	public AimIK aim;

	[SerializeField]
	private Transform transSpawnRPG;

	[SerializeField]
	private Transform transSpawnBullet;

	public Transform directThreaten;

	public Vector3 playerCurrentCoverPos;

	/// <summary>
	/// Side chosen by GetTypeMove: 2 when the next waypoint lies to the boss's right, otherwise 1;
	/// it is passed to the move state.
	/// </summary>
	[HideInInspector]
	public int typeMove;

	/// <summary>
	/// True once the spline has reached the last waypoint of the current path; Move reads it to
	/// switch paths.
	/// </summary>
	public bool isFinishPath;

	public BossMachineNormalDeadState deadState;

	public BossMachineNormalFireState fireState;

	public BossMachineNormalFireRPGState fireRPGState;

	public BossMachineNormalMoveState moveState;

	public BossMachineNormalStartMoveState startMoveState;

	public BossMachineNormalThreatenState threatenState;

	public AudioSource bossMachineAudioSource;

	[SerializeField]
	private AudioClip startClip;

	[SerializeField]
	private AudioClip moveClip;

	[SerializeField]
	private AudioClip deadClip;

	[SerializeField]
	private AudioClip shieldUpClip;

	[SerializeField]
	private AudioClip shieldDropClip;

	[SerializeField]
	private AudioClip fireRPGClip;

	[SerializeField]
	private AudioClip fireNormalClip;

	private EnemyHub enemyHub;

	public bool isAttack;

	/// <summary>
	/// Waypoint container of the path being followed; RegisterEvent replaces it.
	/// </summary>
	private PathManager pathContainer;

	/// <summary>
	/// Paths in the same order as the path config lists given to Setup, so an index here selects a
	/// spline, and the spline's id selects its attack records.
	/// </summary>
	private List<PathMovement> listPathMovement = new List<PathMovement>();

	/// <summary>
	/// Attack records of the current path, matched by scene path id in RegisterEvent and searched
	/// by waypoint index in DoAction.
	/// </summary>
	private List<ConfigBossAroundPathRecord> listConfigBossAroundPathRecord = new List<ConfigBossAroundPathRecord>();

	/// <summary>
	/// Copy of the outer list passed to Setup; the inner lists are shared with the caller, not
	/// copied.
	/// </summary>
	public List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig = new List<List<ConfigBossAroundPathRecord>>();

	protected override void Awake()
	{
		base.Awake();
		trans = transform;
		splineMovement = GetComponent<splineMove>();
		isAlive = true;
	}

	private void SetupHealth(ConfigBossAroundLevelRecord configBossLevel, float enemyHPFactor)
	{
		// HP is the config value scaled and floored, e.g. hp 1000 with factor 1.5 gives 1500, and
		// hp 1001 with factor 0.5 gives 500.
		maxHP = (currentHP = Mathf.FloorToInt((float)configBossLevel.hp * enemyHPFactor));
		enemyHub = SingletonMono<UIIngame>.instance.SpawnEnemyHub(anchorHub);
	}

	public override void Setup(List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig, ConfigBossAroundRecord configBoss, ConfigMissionDetailRecord configMissionDetail, ConfigBossAroundLevelRecord configBossLevel, float enemyHPFactor)
	{
		base.Setup(listConfigBossAroundPathRecordBig, configBoss, configMissionDetail, configBossLevel, enemyHPFactor);
		PlayMoveSFX();
		GetAllPath(listConfigBossAroundPathRecordBig);
		InGameManager.instance.playerGrenadeExplodeEvent += OnPlayerGrenadeExplode;
		InGameManager.instance.explosionObjectMapEvent += OnPlayerExplosionObjectMap;
		MissionManager.instance.endMissionEvent += OnStopAction;
		// Counts the boss among the mission's current enemies.
		MissionManager.instance.currentEnemyNumber++;
		isStart = true;
		SetupHealth(configBossLevel, enemyHPFactor);
		// AimIK points the gun rig at the object tagged MainCamera.
		target = GameObject.FindGameObjectWithTag("MainCamera").transform;
		aim.solver.target = target;
		// Each state gets this boss as parent so its OnEnter can reach the weapons, animator
		// binding and sound.
		AddState(deadState);
		deadState.parent = this;
		AddState(fireRPGState);
		fireRPGState.parent = this;
		AddState(fireState);
		fireState.parent = this;
		AddState(startMoveState);
		startMoveState.parent = this;
		AddState(moveState);
		moveState.parent = this;
		AddState(threatenState);
		threatenState.parent = this;
		dataBinding.Setup(animator);
		// Recomputes the same HP as SetupHealth, so both assignments agree.
		maxHP = (currentHP = Mathf.FloorToInt((float)configBossLevel.hp * enemyHPFactor));
		DataCreateEnemyWeapon dataWeaponNormal = new DataCreateEnemyWeapon
		{
			totalMagazineBullet = configBoss.total_Magazine_Bullet,
			damage = Mathf.FloorToInt((float)configBossLevel.damage * configMissionDetail.damageFactor),
			hitRate = configBoss.damage_rate,
			hitRateCover = configBoss.damge_rate_cover,
			hitRateMoving = configBoss.damge_rate_move
		};
		weaponEnemyNormal.Setup(dataWeaponNormal);
		DataCreateEnemyWeapon dataWeaponRPG = new DataCreateEnemyWeapon
		{
			damageRPG = configBossLevel.damage_rpg,
			radiusRPG = configBoss.radius_rpg
		};
		weaponEnemyRPG.Setup(dataWeaponRPG);
		// Each inner list must hold at least one record, since its first record's scene path id
		// names the spline.
		foreach(List<ConfigBossAroundPathRecord> pathConfig in listConfigBossAroundPathRecordBig)
		{
			PathMovement path = MissionManager.instance.GetPathBoss(pathConfig[0].scene_path_id);
			listPathMovement.Add(path);
		}

		// Path 0 is the opening path; OnCallEndPath never picks it again.
		RegisterEvent(0);
		// This removes from the caller's list, because the parameter hides the field, so the copy
		// made by GetAllPath still holds every path for the id lookup in RegisterEvent.
		listConfigBossAroundPathRecordBig.RemoveAt(0);
		GoToState(startMoveState);
	}

	private void GetAllPath(List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig)
	{
		this.listConfigBossAroundPathRecordBig.Clear();
		foreach(List<ConfigBossAroundPathRecord> path in listConfigBossAroundPathRecordBig)
		{
			this.listConfigBossAroundPathRecordBig.Add(path);
		}
	}

	/// <summary>
	/// Handler for the mission's end event: marks the boss not alive so DoAction, Move and the
	/// damage handlers stop acting, halts the minigun and its coroutines, freezes the spline
	/// indefinitely, idles the animator and silences the boss.
	/// </summary>
	public void OnStopAction()
	{
		isAlive = false;
		weaponEnemyNormal.StopAllCoroutines();
		weaponEnemyNormal.StopShooting();
		splineMovement.Pause(float.PositiveInfinity);
		dataBinding.Idle = true;
		StopSFX();
	}

	/// <summary>
	/// Switches the spline to the path at indexPath, loads that path's attack records by matching
	/// the first record's scene path id, and restarts movement. It then clears each waypoint
	/// event's listeners before adding EventPoint, so repeated calls do not add it more than once.
	/// </summary>
	private void RegisterEvent(int indexPath)
	{
		pathContainer = listPathMovement[indexPath].pathContainer;
		splineMovement.pathContainer = pathContainer;
		listConfigBossAroundPathRecord = listConfigBossAroundPathRecordBig.Find((List<ConfigBossAroundPathRecord> cf) => cf[0].scene_path_id == listPathMovement[indexPath].id);
		splineMovement.StartMove();
		splineMovement.events.ForEach(delegate(UnityEvent e)
		{
			e.RemoveAllListeners();
			e.AddListener(EventPoint);
		});
	}

	/// <summary>
	/// Called at each waypoint. With isStart set, it passes the next waypoint, or the current one
	/// when already at the last, to the start-move state; otherwise it applies the waypoint's speed
	/// and checks for an attack.
	/// </summary>
	private void EventPoint()
	{
		// Example: with 6 waypoints, reaching index 5 sets this true.
		isFinishPath = splineMovement.currentPoint >= pathContainer.GetWaypointCount() - 1;
		if (isStart)
		{
			Transform cpPointTemp = pathContainer.GetWaypoint(splineMovement.currentPoint);
			if (splineMovement.currentPoint + 1 < pathContainer.GetWaypointCount())
			{
				cpPointTemp = pathContainer.GetWaypoint(splineMovement.currentPoint + 1);
			}
			else
			{
				cpPointTemp = pathContainer.GetWaypoint(splineMovement.currentPoint);
			}
			if (isAlive)
			{
				GoToState(startMoveState, cpPointTemp);
			}
		}
		else
		{
			Transform cpPoint2 = pathContainer.GetWaypoint(splineMovement.currentPoint);
			// Every waypoint needs a WaypointSpeed component; a speed of zero or less keeps the
			// current speed.
			float speedCurrent = cpPoint2.GetComponent<WaypointSpeed>().speed;
			if (speedCurrent > 0f)
			{
				splineMovement.ChangeSpeed(speedCurrent);
			}
			DoAction(splineMovement.currentPoint);
		}
	}

	/// <summary>
	/// Continues travel after an attack or a plain waypoint. A dead boss only stops its sound. At
	/// the end of a path a new random path is loaded before the direction is picked.
	/// </summary>
	public void Move()
	{
		if (isAlive) {
			PlayMoveSFX ();
		} else {
			StopSFX();
			return;
		}
		if (isFinishPath)
		{
			OnCallEndPath();
		}
		typeMove = GetTypeMove();
		GoToState(moveState, typeMove);
	}

	/// <summary>
	/// Picks the animation side from the next waypoint, wrapping to waypoint 0 at the end: a
	/// positive dot with the boss's right axis gives 2, zero or negative gives 1. Example: facing
	/// +z at the origin, a next waypoint at (5,0,3) gives dot 5, so 2; one at (0,0,8) gives dot 0,
	/// so 1.
	/// </summary>
	private int GetTypeMove()
	{
		Transform pointTemp = null;
		if (splineMovement.currentPoint + 1 < pathContainer.GetWaypointCount())
		{
			pointTemp = pathContainer.GetWaypoint(splineMovement.currentPoint + 1);
		}
		else
		{
			pointTemp = pathContainer.GetWaypoint(0);
		}
		Vector3 dir = pointTemp.position - transform.position;
		float dot = Vector3.Dot(dir, trans.right);
		return (dot > 0f) ? 2 : 1;
	}

	/// <summary>
	/// Looks for an attack record whose point_attack equals the waypoint index. A found record with
	/// attacks starts DoActionAttack, which calls Move when done, and no record means Move runs at
	/// once. A found record with an empty attack list calls neither.
	/// </summary>
	public void DoAction(int indexNode)
	{
		if (!isAlive)
		{
			return;
		}
		ConfigBossAroundPathRecord cfPathCurrent = listConfigBossAroundPathRecord.Find((ConfigBossAroundPathRecord e) => e.point_attack == indexNode);
		if (cfPathCurrent != null)
		{
			if (cfPathCurrent.attack_in_stay_list != string.Empty)
			{
				StartCoroutine(DoActionAttack(cfPathCurrent));
			}
		}
		else
		{
			Move();
		}
		
	}

	/// <summary>
	/// Runs the waypoint's attack list in order: each entry waits its delay, then enters the fire
	/// or RPG state and waits until both the state and its weapon report finished. Entries of any
	/// other type are skipped after their delay, and death ends the list between entries.
	/// </summary>
	private IEnumerator DoActionAttack(ConfigBossAroundPathRecord e)
	{
		int index = 0;
		List<EnemyAttackData> lstEnemyAttack = e.GetListStayAttackData();

		if (!isAlive)
		{
			yield break;
		}

		for (; index < lstEnemyAttack.Count; index++)
		{
			if (!isAlive)
			{
				yield break;
			}
			yield return new WaitForSeconds(lstEnemyAttack[index].timeDelay);
			EnemyShootType typeAttack = lstEnemyAttack[index].attackType;
			if (typeAttack != EnemyShootType.Bullet)
			{
				if (typeAttack != EnemyShootType.RPG)
				{
					continue;
				}
				GoToState(fireRPGState);
				yield return new WaitUntil(() => !fireRPGState.isAttack && !weaponEnemyRPG.isAttacking);
			}
			else
			{
				GoToState(fireState);
				yield return new WaitUntil(() => !fireState.isAttack && !weaponEnemyNormal.isAttacking);
			}
		}
		// Waits for isAlive before resuming travel; the dead state stops all of the boss's
		// coroutines, this one included.
		yield return new WaitUntil(() => isAlive == true);
		Move();
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound and starts here at 1, so with 3 paths the
	/// choice is 1 or 2.
	/// </summary>
	public void OnCallEndPath()
	{
		int id = UnityEngine.Random.Range(1, listPathMovement.Count);
		RegisterEvent(id);
	}

	/// <summary>
	/// Keeps the RPG spawn point on the bullet spawn point and pins the boss to y = 0 on every
	/// update.
	/// </summary>
	public override void UpdateSystem()
	{
		transSpawnRPG.position = transSpawnBullet.position;
		transSpawnRPG.rotation = transSpawnBullet.rotation;
		trans.position = new Vector3(trans.position.x, 0f, trans.position.z);
	}

	/// <summary>
	/// Scales damage by the per-weapon factor that CalculateDamageHitFactor fills in, rounding up:
	/// 10 damage at factor 1.25 removes 13 HP. The hub shows the HP fraction, and dropping to zero
	/// or below starts the dead state before the base handler runs.
	/// </summary>
	public override void OnDamage(int damage, TypeBodyHit typeBody, int idWeapon)
	{
		if (!isAlive)
		{
			return;
		}
		CalculateDamageHitFactor(idWeapon);
		currentHP -= Mathf.CeilToInt((float)damage * dicDamageFactor[idWeapon]);
		enemyHub.UpdateHealth((float)currentHP / (float)maxHP);
		isAlive = currentHP > 0;
		if (!isAlive)
		{
			paramDie.isHeadShot = false;
			paramDie.isKillByGrenade = false;
			paramDie.idWeapon = idWeapon;
			GoToState(deadState);
		}
		base.OnDamage(damage, typeBody, idWeapon);
	}

	/// <summary>
	/// Grenade handler: only explosions within rangeAffect of the boss hurt it, through the
	/// explosion path with force 1.
	/// </summary>
	public void OnPlayerGrenadeExplode(Vector3 posExlode, float rangeAffect, int damage)
	{
		if (Vector3.Distance(posExlode, base.transform.position) <= rangeAffect)
		{
			if (isAlive)
			{
				OnDamageByExplosion(damage, posExlode, rangeAffect, 1f);
			}
		}
	}

	/// <summary>
	/// Map-object explosions in range go through the ragdoll path with fixed force 1500 and upward
	/// 10.
	/// </summary>
	public void OnPlayerExplosionObjectMap(Vector3 posExplode, float rangeAffect, int damage)
	{
		if (Vector3.Distance(posExplode, base.transform.position) <= rangeAffect && isAlive)
		{
			OnApplyForceExploseRagdoll(posExplode, rangeAffect, 1500f, 10f, damage);
		}
	}

	/// <summary>
	/// Subtracts the raw damage with no weapon factor; a kill here records weapon id 0.
	/// </summary>
	public override void OnApplyForceExploseRagdoll(Vector3 explosionPos, float range, float force, float upward, int damage)
	{
		if (!isAlive)
		{
			return;
		}
		currentHP -= damage;
		enemyHub.UpdateHealth((float)currentHP / (float)maxHP);
		isAlive = currentHP > 0;
		if (!isAlive)
		{
			paramDie.isHeadShot = false;
			paramDie.isKillByGrenade = false;
			paramDie.idWeapon = 0;
			GoToState(deadState);
		}
		base.OnApplyForceExploseRagdoll(explosionPos, range, force, upward, damage);
	}

	/// <summary>
	/// Also takes raw damage; a kill here is flagged as a grenade kill with weapon id 100.
	/// </summary>
	public override void OnDamageByExplosion(int damage, Vector3 posExplode, float range, float force)
	{
		if (!isAlive)
		{
			return;
		}
		currentHP -= damage;
		enemyHub.UpdateHealth((float)currentHP / (float)maxHP);
		isAlive = currentHP > 0;
		if (!isAlive)
		{
			paramDie.isHeadShot = false;
			paramDie.isKillByGrenade = true;
			paramDie.idWeapon = 100;
			GoToState(deadState);
		}
		base.OnDamageByExplosion(damage, posExplode, range, force);
	}

	/// <summary>
	/// Unsubscribes the three handlers added in Setup, fills the death record with this enemy's
	/// type, id and transform, reports it to the mission and hides the health hub.
	/// </summary>
	public override void OnDead(float time = 0f)
	{
		InGameManager.instance.playerGrenadeExplodeEvent -= OnPlayerGrenadeExplode;
		MissionManager.instance.endMissionEvent -= OnStopAction;
		InGameManager.instance.explosionObjectMapEvent -= OnPlayerExplosionObjectMap;
		paramDie.enemyType = EnemyType;
		paramDie.enemyID = ID;
		paramDie.enemyTran = trans;
		MissionManager.instance.OnEnemyDie(paramDie);
		base.OnDead(time);
		enemyHub.gameObject.SetActive(false);
	}

	/// <summary>
	/// Loops the move clip on the boss's own source; the one-shot clips below play on the same
	/// source, and StopSFX stops it.
	/// </summary>
	public void PlayMoveSFX()
	{
		bossMachineAudioSource.clip = moveClip;
		bossMachineAudioSource.loop = true;
		bossMachineAudioSource.Play();
	}

	public void PlayDeadSFX()
	{
		bossMachineAudioSource.PlayOneShot(deadClip);
	}

	public void PlayFireRPG()
	{
		bossMachineAudioSource.PlayOneShot(fireRPGClip);
	}

	public void PlayFireNormal()
	{
		bossMachineAudioSource.PlayOneShot(fireNormalClip);
	}

	public void StopSFX()
	{
		bossMachineAudioSource.Stop();
	}
}
