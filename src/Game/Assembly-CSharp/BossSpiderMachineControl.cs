/*
 * Runs a spider-machine boss that walks spline paths chosen from mission config. At configured
 * waypoints it stops, turns toward the player, exposes a weak point during a threaten phase and
 * then fires an RPG or a flamethrower. The small FSMState classes act through their public parent
 * reference and share timing with the controller: attack states write timeWaitToShoot and
 * timeAttackEnd, which the shoot tweens and the ActionStayAttack coroutine read, and the threaten
 * state clears isThreaten to release that coroutine. Setup must run first, since it binds the
 * animator, assigns every state's parent and starts the first path. Damage is ignored until the
 * first path is finished, and a hit that takes HP to zero or below stops movement and switches to
 * the dead state, which reports the kill 1.5 seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FXV;
using SWS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Times one flamethrower burst from the moment the state is entered: the fire starts 1.27 s in
/// through ShootFlameThrower's tween, the flame sound starts at that same moment, and all state
/// sounds are stopped from 3 s on.
/// </summary>
[Serializable]
public class BossSpiderMachineAttackFlameThrowerState : FSMState
{
    public BossSpiderMachineControl parent;

    private float timeCount;
    /// <summary>
    /// Per-entry guard so the flame sound starts only once; it is separate from parent.isAttack.
    /// </summary>
    private bool isAttack;

    public override void OnEnter()
    {
        parent.StopAllSFX();
        timeCount = 0;
        isAttack = false;
        parent.isAttack = true;
        parent.dataBinding.AttackIndex = 2;
        // Must be written before ShootFlameThrower, which uses it as its delay; timeAttackEnd is
        // how long ActionStayAttack waits after entering this state.
        parent.timeWaitToShoot = 1.27f;
        parent.timeAttackEnd = 3;
        parent.ShootFlameThrower();
    }

    public override void OnUpdate()
    {
        timeCount += Time.deltaTime;

        if (timeCount >= parent.timeWaitToShoot && !isAttack)
        {
            parent.PlayWeaponFlameSFX();
            isAttack = true;
        }
        // This stays true on every frame after 3 s, so the source is stopped again each frame
        // until another state takes over.
        if (timeCount >= parent.timeAttackEnd)
        {
            parent.StopAllSFX();
        }
    }

    public override void OnExit()
    {
        parent.isAttack = false;
    }
}

/// <summary>
/// Fires one rocket 0.3 s after entry through ShootRPG's tween, plays the launch sound at once
/// rather than at the shot, and gives ActionStayAttack a 1.3 s attack window.
/// </summary>
[Serializable]
public class BossSpiderMachineAttackRPGState : FSMState
{
    public BossSpiderMachineControl parent;

    public override void OnEnter()
    {
        parent.isAttack = true;
        parent.StopAllSFX();
        parent.dataBinding.AttackIndex = 1;
        parent.timeWaitToShoot = 0.3f;
        parent.timeAttackEnd = 1.3f;
        // ShootRPG reads timeWaitToShoot as its delay, so the two timings above have to be set
        // first.
        parent.ShootRPG();
        parent.PlayWeaponRPGSFX();
    }

    public override void OnExit()
    {
        parent.isAttack = false;
    }
}

/// <summary>
/// Triggers the death animation and sounds on entry, then after 1.5 s hands over to parent.OnDead
/// with a 3 s argument.
/// </summary>
[Serializable]
public class BossSpiderMachineDeadState : FSMState
{
    [NonSerialized]
    public BossSpiderMachineControl parent;

    private float timeCountWaitDead;
    /// <summary>
    /// Keeps OnDead to a single call even though OnUpdate keeps running past 1.5 s.
    /// </summary>
    private bool isDead;

    public override void OnEnter()
    {
        parent.StopAllSFX();
        parent.StopIdleSFX();
        parent.PlayDeadSFX();
        parent.dataBinding.Dead = true;
    }

    public override void OnUpdate()
    {
        timeCountWaitDead += Time.deltaTime;
        if (timeCountWaitDead >= 1.5f && !isDead)
        {
            parent.OnDead(3f);
            isDead = true;
        }
    }
}

/// <summary>
/// Entered when the mission ends with the boss still alive; it halts everything the boss is doing.
/// </summary>
[Serializable]
public class BossSpiderMachineIdleState : FSMState
{
    [NonSerialized]
    public BossSpiderMachineControl parent;

    private float timeCount;

    public override void OnEnter()
    {
        timeCount = 0;
        parent.StopAllSFX();
        // Stops the controller's coroutines, which ends any ActionStayAttack sequence and the
        // pending info dialog.
        parent.StopAllCoroutines();
        parent.splineMovement.Pause(0f);
        parent.dataBinding.Velocity = 0;
        parent.weaponShootFire.StopShooting();
    }
}

[Serializable]
public class BossSpiderMachineMoveState : FSMState
{
    [NonSerialized]
    public BossSpiderMachineControl parent;

    private float timeCount;

    public override void OnEnter()
    {
        parent.splineMovement.Resume();
        timeCount = 0;
        parent.PlayMoveSFX();
        parent.dataBinding.Velocity = 1f;
    }

    public override void OnUpdate()
    {
        timeCount += Time.deltaTime;
        // PlayOneShot does not loop, so the moving clip is replayed each time more than 2 s have
        // passed.
        if (timeCount > 2)
        {
            parent.PlayMoveSFX();
            timeCount = 0;
        }
    }

    public override void OnExit()
    {
    }
}

[Serializable]
public class BossSpiderMachineNormalState : FSMState
{
    [NonSerialized]
    public BossSpiderMachineControl parent;

    public override void OnEnter()
    {
    }
}

/// <summary>
/// Runs a 3 s exposure window before each stay attack: at 0.8 s the FXV shields go off and the weak
/// point shows, and at 2.5 s the shields return and the weak point hides.
/// </summary>
[Serializable]
public class BossSpiderMachineThreatenState : FSMState
{
    public BossSpiderMachineControl parent;

    private float timeCountThreaten;
    private bool closeShield;
    private bool doneThreaten;

    public override void OnEnter()
    {
        closeShield = false;
        doneThreaten = false;
        timeCountThreaten = 0;
        parent.StopAllSFX();
        parent.PlayThreatenSFX();
        parent.dataBinding.Threaten = true;
        parent.isThreaten = true;
    }

    public override void OnUpdate()
    {
        timeCountThreaten += Time.deltaTime;

        if (timeCountThreaten >= 0.8f && !closeShield)
        {
            // CloseShield switches the shields off (SetShieldActive false), so the boss is open
            // exactly while goWeakPoint is shown.
            parent.CloseShield();
            parent.goWeakPoint.SetActive(true);
            closeShield = true;
        }
        if (timeCountThreaten >= 2.5f && !doneThreaten)
        {
            parent.OpenShield();
            parent.goWeakPoint.SetActive(false);
            doneThreaten = true;
        }

        // Clearing isThreaten through OnExit is what lets ActionStayAttack leave its WaitUntil and
        // enter an attack state; this state stays current until that GoToState call.
        if (timeCountThreaten >= 3f)
        {
            OnExit();
        }
    }

    public override void OnExit()
    {
        parent.isThreaten = false;
    }
}

public class BossSpiderMachineControl : EnemyControl
{
    public BossSpiderMachineIdleState idleState;
    public BossSpiderMachineDeadState deadState;
    public BossSpiderMachineAttackRPGState attackRPGState;
    public BossSpiderMachineAttackFlameThrowerState attackFlameThrowerState;
    public BossSpiderMachineMoveState moveState;
    public BossSpiderMachineThreatenState threatenState;
    public BossSpiderMachineShieldControl bossSpiderMachineShieldControl;
    public BossSpiderMachineDataBinding dataBinding;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private Transform transCanvas;

    public WeaponEnemyRPG weaponShootRPG;
    public BossSpiderMachineFlameThrowerWeapon weaponShootFire;

    [NonSerialized]
    public Transform target;

    private float dotValue;
    private float timeWaitRotate = 0;

    public bool isAttack; // Để thông báo khi kết thúc attack

    // Time dùng chờ Weapon

    public float timeAttackEnd;
    /// <summary>
    /// Delay before a weapon actually fires. The attack state writes it on entry, and ShootRPG and
    /// ShootFlameThrower use it as their tween duration.
    /// </summary>
    public float timeWaitToShoot;

    /// <summary>
    /// Waypoint container of the path being walked; RegisterEvent sets it and CheckPointEvent reads
    /// it.
    /// </summary>
    private PathManager pathContainer;
    public splineMove splineMovement;

    private Quaternion rotateQuaternion;
    /// <summary>
    /// Index of the last waypoint reached; it starts at -1 so the first waypoint event makes it 0.
    /// </summary>
    int indexNode = -1;
    private bool isDieByGreanade;

    private bool isEndAction;
    public List<ConfigBossAroundPathRecord> listConfigBossAroundPathRecord = new List<ConfigBossAroundPathRecord>();
    /// <summary>
    /// Scene paths that line up by position with the config lists. The first entry is removed once
    /// the boss has started on it, so later random choices exclude the opening path.
    /// </summary>
    List<PathMovement> listPathMovement = new List<PathMovement>();
    List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig = new List<List<ConfigBossAroundPathRecord>>();

    private Vector3 shootDirection;
    /// <summary>
    /// Player position sampled once per stay action; both weapons aim at it.
    /// </summary>
    public Vector3 playerCurrentCoverPos;
    private Quaternion rotationCanvasHP;
    /// <summary>
    /// True while the boss is turning toward playerCurrentCoverPos; ActionStayAttack waits for it
    /// to turn false.
    /// </summary>
    private bool isLookForTarget;

    // Audio
    [SerializeField]
    private AudioSource spiderMachineStateAudioSource;

    [SerializeField]
    private AudioSource spiderMachineIdleAudioSource;

    [SerializeField]
    private AudioClip startClip;

    [SerializeField]
    private AudioClip deadClip;

    [SerializeField]
    private AudioClip weaponFlameThrowerClip;

    [SerializeField]
    private AudioClip weaponRPGClip;

    [SerializeField]
    private AudioClip movingClip;

    [SerializeField]
    private AudioClip idleClip;

    private float shieldTimeCountActive;

    private bool isPlayerDead;

    public bool shield;
    public bool isDebug;
    public bool isThreaten;
    /// <summary>
    /// Seconds left before the HP bar hides; each hit resets it to 0.6.
    /// </summary>
    public float timerHpActive;

    [SerializeField]
    Image hpBarImg;
    EnemyHub enemyHub;
    [SerializeField]FXVShield[] arrayFXVShield;

    public GameObject goWeakPoint;
    private bool isStop;

    protected override void Awake()
    {
        base.Awake();
        trans = transform;

        // The weak point stays hidden until the threaten state shows it.
        goWeakPoint.SetActive(false);

        splineMovement = GetComponent<splineMove>();

        // Replaces whatever array was serialized with the shields found under this object, which
        // OpenShield and CloseShield loop over.
        arrayFXVShield = GetComponentsInChildren<FXVShield>();
    }
    // Shield
    public void OpenShield()
    {
        // Turns all the FXV shields back on; the threaten state calls this at 2.5 s to end the
        // exposure window.
        for(int i = 0; i < arrayFXVShield.Length; i++)
        {
            arrayFXVShield[i].SetShieldActive(true, true);
        }
    }

    public void CloseShield()
    {
        for (int i = 0; i < arrayFXVShield.Length; i++)
        {
            arrayFXVShield[i].SetShieldActive(false, true);
        }
    }

    void SetupHealth(ConfigBossAroundLevelRecord configBossLevel,  float enemyHPFactor)
    {
        // FloorToInt drops the fraction, so hp 1000 with factor 1.333 gives 1333.
        maxHP = currentHP = Mathf.FloorToInt(configBossLevel.hp * enemyHPFactor);
    }

    void UpdateHPBar()
    {
        // Fill is the remaining fraction, so 450 of 1000 HP fills 0.45. The canvas is shown and
        // the 0.6 s timer restarted, so UpdateSystem hides it 0.6 s after the last hit.
        hpBarImg.fillAmount = (float)currentHP / (float)maxHP;
        transCanvas.gameObject.SetActive(true);
        timerHpActive = 0.6f;
    }

    /// <summary>
    /// Mission-end handler. isPlayerDead keeps OnCalculateShootDirection from aiming again, a dead
    /// boss is left in its death state, and the handler unsubscribes itself so it runs once.
    /// </summary>
    void OnStopAction()
    {
        isPlayerDead = true;
        if (isAlive)
        {
            GoToState(idleState);
        }
        MissionManager.instance.endMissionEvent -= OnStopAction;
    }

    /// <summary>
    /// Order matters here: the path lists are copied before RegisterEvent, the animator is bound
    /// before the first state change, and each state gets its parent before any state is entered.
    /// </summary>
    public override void Setup(List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig, ConfigBossAroundRecord configBoss, ConfigMissionDetailRecord configMissionDetail, ConfigBossAroundLevelRecord configBossLevel, float enemyHPFactor)
    {
        base.Setup(listConfigBossAroundPathRecordBig, configBoss, configMissionDetail, configBossLevel,  enemyHPFactor);

        // Counts the boss as a living enemy in the mission.
        MissionManager.instance.currentEnemyNumber++;
        InGameManager.instance.explosionObjectMapEvent += OnPlayerExplosionObjectMap;
        MissionManager.instance.endMissionEvent += OnStopAction;

        PlayStartSFX();
        PlayIdleSFX();

        GetAllPath(listConfigBossAroundPathRecordBig);

        // Keeps the boss immune, since OnDamage and both explosion paths return early, until
        // CheckFinishPath runs for the first time at the end of the opening path.
        isStart = false;

        SetupHealth(configBossLevel, enemyHPFactor);

        splineMovement.moveToPath = false;

        maxHP = currentHP = Mathf.FloorToInt(configBossLevel.hp * enemyHPFactor);

        InGameManager.instance.playerGrenadeExplodeEvent += OnPlayerGrenadeExplode;

        // The binding caches animator parameter hashes here; every state's OnEnter relies on it.
        dataBinding.Setup(animator);

        weaponShootRPG.Setup(new DataCreateEnemyWeapon()
        {
            damageRPG = configBossLevel.damage_rpg,
            radiusRPG = configBoss.radius_rpg
        });
        // Flame damage is scaled by the mission factor and floored, so 45 × 0.7 = 31.5 becomes 31.
        weaponShootFire.Setup(new DataCreateEnemyWeapon()
        {
            damage = Mathf.FloorToInt((float)configBossLevel.damage
                * configMissionDetail.damageFactor)
        });

        // The main camera serves as the player here: the HP canvas faces it every frame, and the
        // boss looks at it once at the start.
        target = GameObject.FindGameObjectWithTag("MainCamera").transform;

        trans.LookAt(target);

        // One scene path per config list, looked up by the first record's scene_path_id, so no
        // inner list may be empty.
        foreach (List<ConfigBossAroundPathRecord> li in listConfigBossAroundPathRecordBig)
        {
            PathMovement pathMovement = MissionManager.instance.GetPathBoss(li[0].scene_path_id);
            listPathMovement.Add(pathMovement);
        }

        trans.position = listPathMovement[0].transform.position;

        //state
        AddState(attackRPGState);
        attackRPGState.parent = this;

        AddState(attackFlameThrowerState);
        attackFlameThrowerState.parent = this;

        AddState(deadState);
        deadState.parent = this;

        AddState(moveState);
        moveState.parent = this;

        AddState(threatenState);
        threatenState.parent = this;

        AddState(idleState);
        idleState.parent = this;

        // Starts walking the first path. Its events already hold the matching config list, so the
        // removals below don't affect it.
        RegisterEvent(0);

        // Both lists drop their first entry together, so their indices still line up and
        // CheckFinishPath never picks the opening path again.
        listPathMovement.RemoveAt(0);
        this.listConfigBossAroundPathRecordBig.RemoveAt(0);

        GoToState(moveState);

        splineMovement.pathMode = PathMode.Full3D;
        splineMovement.waypointRotation = splineMove.RotationType.all;

        transCanvas.gameObject.SetActive(false);

        // Started by name so it can be stopped along with the other coroutines; it shows the info
        // dialog 6 s later.
        StartCoroutine("TurnOnInfoDialog");
    }

    private void GetAllPath(List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig)
    {
        // Copies only the outer list, so removing its first entry leaves the caller's list intact
        // while the inner lists stay shared.
        this.listConfigBossAroundPathRecordBig.Clear();
        foreach (List<ConfigBossAroundPathRecord> configBossAroundPathRecordList in listConfigBossAroundPathRecordBig)
        {
            this.listConfigBossAroundPathRecordBig.Add(configBossAroundPathRecordList);
        }
    }

    private void RegisterEvent(int indexPath)
    {
        // Switches the spline to the chosen path and starts moving on it at once.
        pathContainer = listPathMovement[indexPath].pathContainer;

        splineMovement.pathContainer = pathContainer;
        splineMovement.StartMove();

        // Picks the config list whose first record has this path's id. CheckPointEvent indexes
        // that list, so each path needs a matching one.
        listConfigBossAroundPathRecord = listConfigBossAroundPathRecordBig.Find(cf => cf[0].scene_path_id == listPathMovement[indexPath].id);

        for (int i = 0; i < splineMovement.events.Count; i++)
        {
            // Old listeners are cleared first so that returning to a path doesn't stack extra
            // callbacks, each of which would advance indexNode again.
            splineMovement.events[i].RemoveAllListeners();
            splineMovement.events[i].AddListener(() =>
            {
                // The lambda reads the field when the event fires, not when the listener was
                // added.
                CheckPointEvent(listConfigBossAroundPathRecord);
            });
        }
    }

    private void CheckPointEvent(List<ConfigBossAroundPathRecord> listConfigBossAroundPathRecord)
    {

        // One event fires per reached waypoint, so after the increment indexNode is that
        // waypoint's index.
        indexNode++;

        Transform tranWayPoint = pathContainer.GetWaypoint(indexNode);

        // Every waypoint needs a WaypointSpeed component; a speed of 0 or less keeps the current
        // speed.
        float speed = tranWayPoint.GetComponent<WaypointSpeed>().speed;

        if (speed > 0)
        {
            splineMovement.ChangeSpeed(speed);
        }

        // With 5 waypoints, indices 0 to 3 are checked for actions and index 4 ends the path.
        if (indexNode >= pathContainer.waypoints.Length - 1)
        {
            CheckFinishPath();

        }
        else
        {
            CheckHaveAction(indexNode, listConfigBossAroundPathRecord[0].scene_path_id);
        }
    }

    public void CheckFinishPath()
    {
        // The first finished path is the opening one; finishing it turns on moveToPath and makes
        // the boss damageable.
        if (!isStart)
        {
            splineMovement.moveToPath = true;
            isStart = true;
        }

        indexNode = -1;

        // Random.Range with ints excludes its upper bound, so any remaining path may come next,
        // including a repeat of the last one. At least one path besides the opening one must be
        // configured.
        RegisterEvent(UnityEngine.Random.Range(0, listPathMovement.Count));
    }

    public void CheckHaveAction(int indexNode, int scene_path_id)
    {
        // Loops over the field, matching records whose point_attack is this waypoint and whose
        // path id is the given one.
        foreach (ConfigBossAroundPathRecord configAroundPath in listConfigBossAroundPathRecord)
        {

            if (indexNode == configAroundPath.point_attack && configAroundPath.scene_path_id == scene_path_id)
            {

                // Records with move attacks are passed over, so a stay attack runs only when
                // attack_in_move_list is exactly empty.
                if (configAroundPath.attack_in_move_list != string.Empty)
                {
                    continue;
                }

                if (configAroundPath.attack_in_stay_list != string.Empty)
                {
                    // A new stay attack replaces any that is still running; both calls use the
                    // name, which is what makes this pairing work.
                    StopCoroutine("ActionStayAttack");

                    StartCoroutine("ActionStayAttack", configAroundPath.GetListStayAttackData());
                }
            }

        }
    }

    IEnumerator TurnOnInfoDialog()
    {
        yield return new WaitForSeconds(6.0f);
        DialogManager.instance.ShowDialog(DialogIndex.BossSpiderMachineInfoDialog);
    }

    IEnumerator ActionStayAttack(List<EnemyAttackData> listAttackData)
    {
        isEndAction = false;

        // The boss stays paused until MoveState.OnEnter resumes the spline at the end of this
        // sequence.
        splineMovement.Pause(float.PositiveInfinity);
        dataBinding.Velocity = 0;

        // If the player is already dead, isLookForTarget stays false and the wait below passes at
        // once.
        OnCalculateShootDirection();

        yield return new WaitUntil(() => !isLookForTarget);

        // For example, an RPG entry with delay 1 and a Special entry with delay 0.5 take 1 + 3 +
        // 1.3 and then 0.5 + 3 + 3 seconds, about 11.8 s after the boss has turned.
        for (int i = 0; i < listAttackData.Count; i++)
        {
            yield return new WaitForSeconds(listAttackData[i].timeDelay);

            GoToState(threatenState);

            // Released when the threaten state clears isThreaten after 3 s.
            yield return new WaitUntil(() => !isThreaten);


            if (listAttackData[i].attackType == EnemyShootType.RPG)
            {
                OnAttackRPG();
            }

            if (listAttackData[i].attackType == EnemyShootType.Special)
            {
                OnAttackFlameThrower();
            }

            // timeAttackEnd was written by the attack state just entered: 1.3 s for RPG and 3 s
            // for flame. For any other attack type no attack state is entered, and the last value
            // is reused.
            yield return new WaitForSeconds(timeAttackEnd);
            isAttack = false;

            // Both weapons are stopped after every attack, whichever one fired.
            weaponShootFire.StopShooting();
            weaponShootRPG.StopShooting();
        }

        isEndAction = true;
        yield return new WaitUntil(() => isEndAction);
        // Returning to the move state resumes the spline from where it paused.
        GoToState(moveState);
    }

    void OnCalculateShootDirection()
    {
        if (!isPlayerDead)
        {
            // Sampled once, so later player movement doesn't change the aim of this action.
            playerCurrentCoverPos = PlayerControl.instance.GetPlayerPosHealth();
            shootDirection = playerCurrentCoverPos - trans.position;
            // Flattening keeps the turn to yaw only.
            shootDirection.y = 0;
            dotValue = Vector3.Dot(shootDirection.normalized, trans.forward);
            rotateQuaternion = Quaternion.LookRotation(shootDirection, Vector3.up);

            isLookForTarget = true;
        }
    }

    void OnAttackRPG()
    {
        GoToState(attackRPGState);
    }

    void OnAttackFlameThrower()
    {
        GoToState(attackFlameThrowerState);
    }

    public override void UpdateSystem()
    {
        timerHpActive -= Time.deltaTime;
        if (timerHpActive <= 0)
        {
            transCanvas.gameObject.SetActive(false);
        }

        // The looping idle sound is paused while timeScale is 0 and resumed when time runs again.
        if (Time.timeScale == 0)
        {
            spiderMachineIdleAudioSource.Pause();
        }
        else
        {
            spiderMachineIdleAudioSource.UnPause();
        }

        shieldTimeCountActive += Time.deltaTime;

        // Zeroing the x and z components leaves a rotation about the vertical axis, so the HP bar
        // turns toward the camera without tilting.
        rotationCanvasHP = Quaternion.LookRotation((target.position - transCanvas.position).normalized, Vector3.up);
        rotationCanvasHP.x = 0;
        rotationCanvasHP.z = 0;

        transCanvas.rotation = rotationCanvasHP;

        timeWaitRotate += Time.deltaTime;

        if (isLookForTarget)
        {
            RotateToTarget(playerCurrentCoverPos, dotValue, rotateQuaternion);
        }
    }

    void RotateToTarget(Vector3 targetCoverPos, float dotValue, Quaternion rotateQuaternion)
    {
        // Velocity 1 plays the walk animation while the boss turns on the spot.
        dataBinding.Velocity = 1;

        float lookDot = Vector3.Dot(shootDirection.normalized, trans.forward);

        // Turns at most 120 degrees per second, so a 90 degree turn takes 0.75 s.
        trans.rotation = Quaternion.RotateTowards(trans.rotation, rotateQuaternion, 120 * Time.deltaTime);

        // A dot of 0.9999 is within about 0.8 degrees of facing the target.
        if (lookDot >= 0.9999f)
        {
            isLookForTarget = false;
        }
    }

    public void OnPlayerGrenadeExplode(Vector3 posExlode, float rangeAffect, int damage)
    {
        // The range check is inclusive; the explosion is then handled like any other, with force
        // 1.
        if (Vector3.Distance(posExlode, gameObject.transform.position) <= rangeAffect)
        {
            OnDamageByExplosion(damage, posExlode, rangeAffect, 1.0f);
        }
    }

    public override void OnDamage(int damage, TypeBodyHit typeBody, int idWeapon)
    {
        // Hits are ignored before the opening path ends and after death.
        if (!isAlive || !isStart)
        {
            return;
        }
        CalculateDamageHitFactor(idWeapon);

        // The per-weapon factor is looked up after CalculateDamageHitFactor(idWeapon). CeilToInt
        // rounds up, so 25 × 1.1 = 27.5 costs 28 HP.
        currentHP -= Mathf.CeilToInt(damage * dicDamageFactor[idWeapon]);

        UpdateHPBar();

        if (currentHP <= 0)
        {
            // A killing hit stops the stay-attack coroutine, the spline and the transform tweens
            // before the death state takes over; the base handler still runs afterwards.
            StopAllCoroutines();
            transCanvas.gameObject.SetActive(false);
            isAlive = false;
            splineMovement.Stop();
            trans.DOKill();

            paramDie.isHeadShot = false;
            paramDie.isKillByGrenade = false;
            paramDie.idWeapon = idWeapon;

            GoToState(deadState);
        }

        base.OnDamage(damage, typeBody, idWeapon);
    }

    public override void OnDamageByExplosion(int damage, Vector3 posExplode, float range, float force)
    {
        if (!isAlive || !isStart)
        {
            return;
        }

        // Explosion damage is applied as is, without the per-weapon factor.
        currentHP -= damage;
        UpdateHPBar();

        if (currentHP <= 0)
        {
            StopAllCoroutines();
            isAlive = false;
            splineMovement.Stop();
            trans.DOKill();

            paramDie.isHeadShot = false;
            paramDie.isKillByGrenade = false;
            paramDie.idWeapon = 100;

            GoToState(deadState);
        }

        base.OnDamageByExplosion(damage, posExplode, range, force);
    }

    public void OnPlayerExplosionObjectMap(Vector3 posExplode, float rangeAffect, int damage)
    {
        // Distance is checked before the alive and started checks; unlike the other two damage
        // paths, no base handler runs here.
        if (Vector3.Distance(posExplode, gameObject.transform.position) <= rangeAffect)
        {
            if (!isAlive || !isStart)
            {
                return;
            }

            currentHP -= damage;
            UpdateHPBar();

            if (currentHP <= 0)
            {
                StopAllCoroutines();
                isAlive = false;
                splineMovement.Stop();
                trans.DOKill();

                paramDie.isHeadShot = false;
                paramDie.isKillByGrenade = false;
                paramDie.idWeapon = 0;

                GoToState(deadState);
            }
        }
    }

    public override void OnDead(float time = 0)
    {
        // Drops the three subscriptions made in Setup before reporting the death to
        // MissionManager.
        MissionManager.instance.endMissionEvent -= OnStopAction;
        InGameManager.instance.explosionObjectMapEvent -= OnPlayerExplosionObjectMap;
        InGameManager.instance.playerGrenadeExplodeEvent -= OnPlayerGrenadeExplode;

        paramDie.enemyType = EnemyType;
        paramDie.enemyID = ID;
        paramDie.enemyTran = trans;
        MissionManager.instance.OnEnemyDie(paramDie);

        base.OnDead(time);
    }

    public void ShootRPG()
    {
        // The tween animates a throwaway local from 0 to 5 over timeWaitToShoot and serves only as
        // a delay; its completion fires the rocket.
        float tweenValue = 0f;

        // Copied now, so the rocket goes to the position the boss aimed at when the attack began.
        Vector3 shootTargetRPG = playerCurrentCoverPos;
        isAttack = true;

        DOTween.To(() => tweenValue, x => tweenValue = x, 5, timeWaitToShoot).OnComplete(() =>
        {
            weaponShootRPG.Shooting(shootTargetRPG);
        });


    }

    public void ShootFlameThrower()
    {
        float tweenValue = 0f;
        isAttack = true;
        DOTween.To(() => tweenValue, x => tweenValue = x, 5, timeWaitToShoot).OnComplete(() =>
        {
            // Reads the field when the delay ends, rather than a copy taken at the start.
            weaponShootFire.Shooting(playerCurrentCoverPos);
        });


    }

    // Audio
    public void PlayStartSFX()
    {
        // Uses whatever volume the last call left on the shared source.
        spiderMachineStateAudioSource.PlayOneShot(startClip);
    }

    public void PlayMoveSFX()
    {
        // Every clip shares this source, so each call sets its own volume; 0.5 keeps the moving
        // clip quieter than the attacks.
        spiderMachineStateAudioSource.volume = 0.5f;
        spiderMachineStateAudioSource.PlayOneShot(movingClip);
    }

    public void PlayDeadSFX()
    {
        spiderMachineStateAudioSource.volume = 1.0f;
        spiderMachineStateAudioSource.PlayOneShot(deadClip);
    }

    public void StopAllSFX()
    {
        // Only the state source is stopped; the looping idle sound on its own source carries on
        // until StopIdleSFX.
        spiderMachineStateAudioSource.Stop();
    }

    public void PlayThreatenSFX()
    {
        spiderMachineStateAudioSource.volume = 1.0f;
        // The threaten cue reuses the start clip at full volume.
        spiderMachineStateAudioSource.PlayOneShot(startClip);
    }

    public void PlayWeaponFlameSFX()
    {
        spiderMachineStateAudioSource.volume = 1.0f;
        spiderMachineStateAudioSource.PlayOneShot(weaponFlameThrowerClip);
    }

    public void PlayWeaponRPGSFX()
    {
        spiderMachineStateAudioSource.volume = 1.0f;
        spiderMachineStateAudioSource.PlayOneShot(weaponRPGClip);
    }

    public void PlayIdleSFX()
    {
        // A separate looping source, so StopAllSFX between states doesn't cut the idle loop.
        spiderMachineIdleAudioSource.clip = idleClip;
        spiderMachineIdleAudioSource.loop = true;
        spiderMachineIdleAudioSource.volume = 0.8f;
        spiderMachineIdleAudioSource.Play();
    }

    public void StopIdleSFX()
    {
        // Called only from the dead state.
        spiderMachineIdleAudioSource.Stop();
    }
}
