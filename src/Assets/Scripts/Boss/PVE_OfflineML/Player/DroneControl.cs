/*
 * Drives an enemy drone along spline paths, shoots at the player and handles its damage and death.
 * Setup turns config into health, a weapon and a list of scene paths, starts the first (entry)
 * path and subscribes to grenade and mission-end events. Each waypoint event runs CheckPointEvent,
 * which applies the waypoint's speed, starts any attack sequence set for that node, and at the
 * last waypoint picks another path. While isStart is true the drone is on its entry path: it
 * ignores damage and does not turn toward the target. After that it yaws toward the camera every
 * frame. Lethal damage or an explosion moves it to the dead state.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using RootMotion.FinalIK;
using SWS;
using UnityEngine;
using UnityEngine.Events;

public class DroneControl : EnemyControl
{
	/// <summary>
	/// Static, so all drones share it: indices into listPathMovement still free to pick.
	/// CheckFinishPath refills it when it is empty, so drones spread over different paths before
	/// any index is reused.
	/// </summary>
	private static List<int> lstBanPath = new List<int>();

	[SerializeField]
	private GameObject goExplosion;

	[SerializeField]
	private GameObject goModel;

	public DroneNormalState normalState;

	public DroneDeadState deadState;

	public DroneAttackState attackState;

	public DroneStartMoveState startMoveState;

	public DroneMoveState moveState;

	public DroneDataBinding dataBinding;

	[SerializeField]
	private Animator animator;

	public DroneWeapon droneWeapon;

	[System.NonSerialized]
	public Transform target;

	public AimIK aimIK;

	/// <summary>
	/// Index into listPathMovement of the current path; stays -1 until the entry path has finished.
	/// </summary>
	private int idPath = -1;

	/// <summary>
	/// One path per config group, resolved in Setup; the entry path is removed right after it
	/// starts.
	/// </summary>
	private List<PathMovement> listPathMovement = new List<PathMovement>();

	/// <summary>
	/// Records of the path now running; CheckHaveAction searches them for attacks at a node.
	/// </summary>
	private List<ConfigBossAroundPathRecord> listConfigBossAroundPathRecord = new List<ConfigBossAroundPathRecord>();

	private List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig = new List<List<ConfigBossAroundPathRecord>>();

	private PathManager pathContainer;

	[HideInInspector]
	public splineMove splineMovement;

	/// <summary>
	/// Ramps from 0 to 1 over about a second, then wraps to 0; it scales the turn speed in
	/// RotateAimTarget.
	/// </summary>
	private float dampRotate;

	private Quaternion rotateDirection;

	private EnemyNormalHub enemyHub;

	private bool isAttack;

	[SerializeField]
	private AudioSource droneAudioSource;

	public AudioClip droneAudioMove;

	public AudioClip droneAudioGaltingGun;

	[HideInInspector]
	public Tween tween;

	protected override void Awake()
	{
		base.Awake();
		droneWeapon.parent = this;
		goExplosion.SetActive(false);
		goModel.SetActive(true);
		trans = base.transform;
		splineMovement = GetComponent<splineMove>();
		isStart = true;
	}

	/// <summary>
	/// The order matters: paths are copied, events subscribed and the enemy count raised, then
	/// health, weapon and states are set, each state getting this as parent. Every inner config
	/// list must be non-empty, because its first record supplies the scene path id. Weapon damage
	/// is floored, e.g. level damage 25 × factor 1.5 = 37.5 gives 37.
	/// </summary>
	public override void Setup(List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig, ConfigBossAroundRecord configBoss, ConfigMissionDetailRecord configMissionDetail, ConfigBossAroundLevelRecord configBossLevel, float enemyHPFactor)
	{
		base.Setup(listConfigBossAroundPathRecordBig, configBoss, configMissionDetail, configBossLevel, enemyHPFactor);
		PlaySound(droneAudioMove);
		GetAllPath(listConfigBossAroundPathRecordBig);
		InGameManager.instance.playerGrenadeExplodeEvent += OnPlayerGrenadeExplode;
		MissionManager.instance.endMissionEvent += OnEndMission;
		MissionManager.instance.currentEnemyNumber++;
		SetupHealth(configBossLevel, enemyHPFactor);
		DataCreateEnemyWeapon dataWeapon = new DataCreateEnemyWeapon
		{
			totalMagazineBullet = configBoss.total_Magazine_Bullet,
			damage = Mathf.FloorToInt((float)configBossLevel.damage * configMissionDetail.damageFactor),
			hitRate = configBoss.damage_rate,
			hitRateCover = configBoss.damge_rate_cover,
			hitRateMoving = configBoss.damge_rate_move
		};
		droneWeapon.Setup(dataWeapon);
		AddState(normalState);
		normalState.parent = this;
		AddState(deadState);
		deadState.parent = this;
		AddState(attackState);
		attackState.parent = this;
		AddState(startMoveState);
		startMoveState.parent = this;
		AddState(moveState);
		moveState.parent = this;
		dataBinding.Setup(animator);
		// The aim target is the object tagged MainCamera; RotateAimTarget needs it every frame.
		target = GameObject.FindGameObjectWithTag("MainCamera").transform;
		trans.LookAt(target);
		if (target != null)
		{
			aimIK.solver.target = target;
		}
		foreach (List<ConfigBossAroundPathRecord> item in listConfigBossAroundPathRecordBig)
		{
			PathMovement pathBoss = MissionManager.instance.GetPathBoss(item[0].scene_path_id);
			listPathMovement.Add(pathBoss);
		}
		RegisterEvent(0);
		// RegisterEvent(0) has already captured the entry path's container and records, so
		// removing index 0 here leaves only the other paths for CheckFinishPath to choose from.
		listPathMovement.RemoveAt(0);
		this.listConfigBossAroundPathRecordBig.RemoveAt(0);
	}

	/// <summary>
	/// Copies the outer list references (the inner lists stay shared), so the RemoveAt(0) in Setup
	/// does not shrink the caller's list.
	/// </summary>
	private void GetAllPath(List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig)
	{
		this.listConfigBossAroundPathRecordBig.Clear();
		foreach (List<ConfigBossAroundPathRecord> item in listConfigBossAroundPathRecordBig)
		{
			this.listConfigBossAroundPathRecordBig.Add(item);
		}
	}

	/// <summary>
	/// Replaces whatever clip is playing and sets a fixed half volume.
	/// </summary>
	public void PlaySound(AudioClip audio)
	{
		droneAudioSource.clip = audio;
		droneAudioSource.volume = 0.5f;
		droneAudioSource.Play();
	}

	/// <summary>
	/// Points both pathContainer and the spline mover at the chosen path, then finds its records by
	/// scene_path_id. moveToPath is off only while on the entry path.
	/// </summary>
	private void RegisterEvent(int indexPath)
	{
		pathContainer = listPathMovement[indexPath].pathContainer;
		splineMovement.pathContainer = pathContainer;
		listConfigBossAroundPathRecord = listConfigBossAroundPathRecordBig.Find((List<ConfigBossAroundPathRecord> cf) => cf[0].scene_path_id == listPathMovement[indexPath].id);
		splineMovement.moveToPath = !isStart;
		splineMovement.StartMove();
		// Clearing first keeps repeated calls from stacking several CheckPointEvent listeners on
		// one waypoint.
		splineMovement.events.ForEach(delegate(UnityEvent e)
		{
			e.RemoveAllListeners();
			e.AddListener(CheckPointEvent);
		});
	}

	/// <summary>
	/// Each waypoint needs a WaypointSpeed component; a speed of 0 or less keeps the current speed.
	/// CheckFinishPath clears isStart, so at the last entry waypoint the start-move state is not
	/// entered. Before that, the next waypoint is handed to DroneStartMoveState so the drone turns
	/// toward it.
	/// </summary>
	private void CheckPointEvent()
	{
		Transform waypoint = pathContainer.GetWaypoint(splineMovement.currentPoint);
		float speed = waypoint.GetComponent<WaypointSpeed>().speed;
		if (speed > 0f)
		{
			splineMovement.ChangeSpeed(speed);
		}
		if (splineMovement.currentPoint >= pathContainer.waypoints.Length - 1)
		{
			CheckFinishPath();
		}
		else
		{
			CheckHaveAction(splineMovement.currentPoint);
		}
		if (isStart && splineMovement.currentPoint + 1 < pathContainer.waypoints.Length)
		{
			Transform userData = pathContainer.GetWaypoint(splineMovement.currentPoint + 1);
			GoToState(startMoveState, userData);
		}
	}

	/// <summary>
	/// First drops indices that are out of range for the current path count, then refills an empty
	/// pool with 0..count-1. If there are still none (no other paths), it only clears isStart and
	/// stays put. Otherwise the previous index goes back into the pool before a random pick, so
	/// each drone holds at most one index. For example, with 3 paths and pool {0,1,2}, picking 1
	/// leaves {0,2}. At the next finish 1 returns, giving {0,2,1}, and picking 0 leaves {2,1}.
	/// </summary>
	public void CheckFinishPath()
	{
		lstBanPath.RemoveAll((int p) => p >= listPathMovement.Count);
		if (lstBanPath.Count <= 0)
		{
			for (int j = 0; j < listPathMovement.Count; j++)
			{
				lstBanPath.Add(j);
			}
		}
		if (lstBanPath.Count <= 0)
		{
			isStart = false;
			return;
		}
		if (idPath == -1)
		{
			idPath = lstBanPath[UnityEngine.Random.Range(0, lstBanPath.Count)];
			lstBanPath.RemoveAll((int p) => p == idPath);
		}
		else
		{
			if (!lstBanPath.Exists((int p) => p == idPath))
			{
				lstBanPath.Add(idPath);
			}
			idPath = lstBanPath[UnityEngine.Random.Range(0, lstBanPath.Count)];
			lstBanPath.RemoveAll((int p) => p == idPath);
		}
		isStart = false;
		GoToState(moveState);
		RegisterEvent(idPath);
	}

	/// <summary>
	/// Stops a running attack sequence by name, since the sequence is started by name. Every record
	/// whose point_attack equals this node and whose attack list is not empty starts
	/// DoActionAttack.
	/// </summary>
	public void CheckHaveAction(int indexNode)
	{
		StopCoroutine("DoActionAttack");
		if (!isAlive)
		{
			return;
		}
		foreach (ConfigBossAroundPathRecord item in listConfigBossAroundPathRecord)
		{
			if (indexNode != item.point_attack)
			{
				continue;
			}
			if (item.attack_in_move_list != string.Empty)
			{
				if (isAlive)
				{
					StartCoroutine("DoActionAttack", item);
				}
			}
		}
	}

	/// <summary>
	/// For each configured attack, waits its delay, then waits until the weapon's current burst
	/// ends before entering the attack state, so bursts never overlap.
	/// </summary>
	private IEnumerator DoActionAttack(ConfigBossAroundPathRecord e)
	{
		int index = 0;
		List<EnemyAttackData> lstEnemyAttack = e.GetListMoveAttackData();
		isAttack = true;
		while (index < lstEnemyAttack.Count)
		{
			yield return new WaitForSeconds(lstEnemyAttack[index].timeDelay);
			yield return new WaitUntil(() => !droneWeapon.isAttacking);
			GoToState(attackState);
			index++;
		}
	}

	public override void UpdateSystem()
	{
		if (!isStart)
		{
			RotateAimTarget();
		}
	}

	/// <summary>
	/// Turns about the up axis only. Atan2(x, z) gives the heading, e.g. direction (1,0,0) gives
	/// 90°. The heading is updated only when a horizontal component exceeds 0.3, so a target almost
	/// straight above or below keeps the last heading. Turn speed is 200 × dampRotate degrees per
	/// second, e.g. 100°/s at 0.5.
	/// </summary>
	private void RotateAimTarget()
	{
		dampRotate += Time.deltaTime;
		if (dampRotate > 1f)
		{
			dampRotate = 0f;
		}
		Vector3 direction = target.position - trans.position;
		direction.Normalize();
		float z = direction.x;
		float x = direction.z;
		if (Mathf.Abs(z) > 0.3f || Mathf.Abs(x) > 0.3f)
		{
			float angle = Mathf.Atan2(z, x) * Mathf.Rad2Deg;
			rotateDirection = Quaternion.AngleAxis(angle, Vector3.up);
		}
		trans.rotation = Quaternion.RotateTowards(trans.rotation, rotateDirection, Time.deltaTime * 200f * dampRotate);
	}

	/// <summary>
	/// Ignored during the entry path or after death. Damage is scaled by the weapon's factor and
	/// rounded up, e.g. 10 × 1.25 = 12.5 gives 13. The hub shows current/max. At zero HP, movement,
	/// tweens and shooting stop and the drone enters the dead state. base.OnDamage still runs
	/// afterward.
	/// </summary>
	public override void OnDamage(int damage, TypeBodyHit typeBody, int idWeapon)
	{
		if (isStart || !isAlive)
		{
			return;
		}
		enemyHub.UpdateTarget(anchorHub);
		CalculateDamageHitFactor(idWeapon);
		currentHP -= Mathf.CeilToInt((float)damage * dicDamageFactor[idWeapon]);
		enemyHub.UpdateHealth((float)currentHP / (float)maxHP);
		if (currentHP <= 0)
		{
			isAlive = false;
			splineMovement.Stop();
			trans.DOKill();
			droneWeapon.StopShooting();
			paramDie.isHeadShot = false;
			paramDie.isKillByGrenade = true;
			paramDie.idWeapon = idWeapon;
			GoToState(deadState);
		}
		base.OnDamage(damage, typeBody, idWeapon);
	}

	/// <summary>
	/// Applies unscaled damage and records a fixed weapon id in the death parameters.
	/// </summary>
	public override void OnDamageByExplosion(int damage, Vector3 posExplode, float range, float force)
	{
		if (!isStart && isAlive)
		{
			currentHP -= damage;
			enemyHub.UpdateTarget(anchorHub);
			if (currentHP <= 0)
			{
				isAlive = false;
				splineMovement.Stop();
				trans.DOKill();
				droneWeapon.StopShooting();
				paramDie.isHeadShot = false;
				paramDie.isKillByGrenade = true;
				paramDie.idWeapon = 100;
				GoToState(deadState);
			}
			base.OnDamageByExplosion(damage, posExplode, range, force);
		}
	}

	/// <summary>
	/// DroneDeadState calls CreateExplosion right before this; both calls only toggle objects and
	/// remove a handler, and removing an absent handler does nothing.
	/// </summary>
	public override void OnDead(float time = 0f)
	{
		droneWeapon.StopShooting();
		MissionManager.instance.endMissionEvent -= OnEndMission;
		CreateExplosion();
		paramDie.enemyType = EnemyType;
		paramDie.enemyID = ID;
		paramDie.enemyTran = trans;
		MissionManager.instance.OnEnemyDie(paramDie);
		enemyHub.gameObject.SetActive(false);
		base.OnDead(time);
	}

	public void CreateExplosion()
	{
		goModel.SetActive(false);
		goExplosion.SetActive(true);
		InGameManager.instance.playerGrenadeExplodeEvent -= OnPlayerGrenadeExplode;
	}

	/// <summary>
	/// The range check is inclusive and measured from the drone's own position.
	/// </summary>
	public void OnPlayerGrenadeExplode(Vector3 posExlode, float rangeAffect, int damage)
	{
		if (Vector3.Distance(posExlode, base.transform.position) <= rangeAffect)
		{
			OnDamageByExplosion(damage, posExlode, rangeAffect, 1f);
		}
	}

	/// <summary>
	/// Stops the weapon and sound and marks the drone dead, so later damage and attack checks
	/// return early.
	/// </summary>
	public void OnEndMission()
	{
		droneWeapon.StopAllCoroutines();
		droneWeapon.StopShooting();
		isAlive = false;
		droneAudioSource.Stop();
	}

	/// <summary>
	/// HP = floor(level hp × factor), e.g. 200 × 1.5 = 300. The hub spawned at anchorHub must be an
	/// EnemyNormalHub, or the cast fails.
	/// </summary>
	private void SetupHealth(ConfigBossAroundLevelRecord configBossLevel, float enemyHPFactor)
	{
		maxHP = (currentHP = Mathf.FloorToInt((float)configBossLevel.hp * enemyHPFactor));
		enemyHub = (EnemyNormalHub)SingletonMono<UIIngame>.instance.SpawnEnemyHub(anchorHub);
	}
}
