/*
 * Runs the boss enemy as a state machine that walks spline paths, attacks at set waypoints and
 * heals itself when its HP runs low. Setup reads config values, builds both weapons, registers
 * seven states and resolves one path per record group, then starts the opening path. The spline
 * mover calls EventPoint at each waypoint. During the opening walk EventPoint steers
 * startMoveState; afterwards it adjusts speed and hands off to DoAction, which runs the waypoint's
 * attack list and then Move. The damage handlers lower HP and either enter deadState or, below a
 * percentage threshold once the cooldown has run, healingState. UpdateSystem advances the HP-bar
 * timer and healing cooldown by Time.deltaTime.
 */
using UnityEngine;
using RootMotion.FinalIK;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SWS;

public class BossMachineShieldControl : EnemyControl
{
    /// <summary>
    /// Percentage of maxHP that IncreaseHP restores in one heal.
    /// </summary>
    private int percentRecoverHp;
    private int timeHealing;
    /// <summary>
    /// Percentage of maxHP below which healing becomes eligible, e.g. 30 with maxHP 1500 means
    /// below 450.
    /// </summary>
    private float remainHp;
    private int timeCooldown;

    /// <summary>
    /// Seconds accumulated while isTimeCoolDown is true; healing may start only once this reaches
    /// timeCooldown.
    /// </summary>
    public float cooldown;
    public bool isTimeCoolDown;

    [SerializeField] private Transform transCanvas;
    [SerializeField] private UnityEngine.UI.Image processHub;
    public Transform target;
    [SerializeField] private Transform transSpawnRPG;
    [SerializeField] GameObject goHub;
    [SerializeField] Transform transSpawnBullet;
    public Transform directThreaten;
    public Vector3 playerCurrentCoverPos;
    /// <summary>
    /// 1 or 2 from GetTypeMove (2 when the next waypoint lies to the boss's right), passed to
    /// moveState.
    /// </summary>
    [HideInInspector] public int typeMove;
    [HideInInspector] public Transform currPointOnStartWay;

    /// <summary>
    /// True once the mover has reached the last waypoint of the current path; Move then switches to
    /// another path.
    /// </summary>
    public bool isFinishPath;

    public bool shield;
    public bool isThreaten;
    public BossMachineShieldDeadState deadState;
    public BossMachineShieldFireState fireState;
    public BossMachineShieldFireRPGState fireRPGState;
    public BossMachineShieldHealingState healingState;
    public BossMachineShieldMoveState moveState;
    public BossMachineShieldStartMoveState startMoveState;
    public BossMachineShieldThreatenState threatenState;
    public AudioSource bossMachineAudioSource;

    [SerializeField] private AudioClip startClip;
    [SerializeField] private AudioClip moveClip;
    [SerializeField] private AudioClip deadClip;
    [SerializeField] private AudioClip shieldUpClip;
    [SerializeField] private AudioClip shieldDropClip;
    [SerializeField] private AudioClip fireRPGClip;
    [SerializeField] private AudioClip fireNormalClip;

    [SerializeField] Animator animator;
    public WeaponEnemyRPG weaponEnemyRPG;
    public splineMove splineMovement;

    [SerializeField] public AnimationShield animationShield;

    public BossMachineShieldDataBinding dataBinding;
    public BossMachineShieldWeapon weaponEnemyNormal;
    private PathManager pathContainer;
    /// <summary>
    /// Seconds the HP canvas stays visible; UpdateHPBar sets 0.6 and UpdateHeathBar sets 1.
    /// </summary>
    private float timerHpActive;

    protected override void Awake()
    {
        base.Awake();

        trans = transform;
        splineMovement = GetComponent<splineMove>();
        // The main camera is both the aim target and the point the HP canvas turns toward.
        target = GameObject.FindGameObjectWithTag("MainCamera").transform;
        isAlive = true;
    }

    /// <summary>
    /// Setting this also plays the shield On or Off animation; writing the shield field directly
    /// does not.
    /// </summary>
    public bool Shield
    {
        get { return shield; }
        set
        {
            shield = value;

            if (value)
            {
                animationShield.StatusOfShield(StatusShield.On);
            }
            else
            {
                animationShield.StatusOfShield(StatusShield.Off);
            }
        }
    }

    public bool isFinishAnimationHeal = true;
    public AimIK aim;
    /// <summary>
    /// Path objects resolved in Setup, one per record group, in the order the groups were passed
    /// in.
    /// </summary>
    List<PathMovement> listPathMovement = new List<PathMovement>();
    List<ConfigBossAroundPathRecord> listConfigBossAroundPathRecord = new List<ConfigBossAroundPathRecord>();
    /// <summary>
    /// Each inner list holds the waypoint attack records of one path, matched to it through its
    /// first record's scene_path_id.
    /// </summary>
    public List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig = new List<List<ConfigBossAroundPathRecord>>();

    public override void Setup(List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig, ConfigBossAroundRecord configBoss,
     ConfigMissionDetailRecord configMissionDetail, ConfigBossAroundLevelRecord configBossLevel, float enemyHPFactor)
    {
        base.Setup(listConfigBossAroundPathRecordBig, configBoss, configMissionDetail, configBossLevel, enemyHPFactor);
        GetAllPath(listConfigBossAroundPathRecordBig);
        // These three subscriptions are removed again in OnDead.
        InGameManager.instance.explosionObjectMapEvent += OnPlayerExplosionObjectMap;
        InGameManager.instance.playerGrenadeExplodeEvent += OnPlayerGrenadeExplode;
        MissionManager.instance.endMissionEvent += OnStopAction;
        MissionManager.instance.currentEnemyNumber++;

        timeHealing = ConfigManager.configDefault.timeHealing;
        percentRecoverHp = ConfigManager.configDefault.percentRecoverHp;
        timeCooldown = ConfigManager.configDefault.timeCooldown;
        remainHp = ConfigManager.configDefault.percentRemainHp;

        // Starting at twice timeCooldown lets the first heal happen as soon as HP drops below the
        // threshold.
        cooldown = timeCooldown * 2;
        isTimeCoolDown = true;
        isStart = true;

        aim.solver.target = target;
        // Each state is registered and given this controller as parent so it can call back into
        // it.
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

        AddState(healingState);
        healingState.parent = this;

        AddState(threatenState);
        threatenState.parent = this;

        dataBinding.Setup(animator);

        // E.g. hp 1000 with factor 1.5 gives maxHP 1500; the result is floored.
        maxHP = currentHP = Mathf.FloorToInt(configBossLevel.hp * enemyHPFactor);

        DataCreateEnemyWeapon dataCreate = new DataCreateEnemyWeapon()
        {
            totalMagazineBullet = configBoss.total_Magazine_Bullet,
            damage = Mathf.FloorToInt(configBossLevel.damage * configMissionDetail.damageFactor),
            hitRate = configBoss.damage_rate,
            hitRateCover = configBoss.damge_rate_cover,
            hitRateMoving = configBoss.damge_rate_move
        };

        weaponEnemyNormal.Setup(dataCreate);

        DataCreateEnemyWeapon dataCreateRPG = new DataCreateEnemyWeapon()
        {
            damageRPG = configBossLevel.damage_rpg,
            radiusRPG = configBoss.radius_rpg
        };

        weaponEnemyRPG.Setup(dataCreateRPG);
        // Every group must have at least one record, since item[0] supplies the path id.
        foreach (var item in listConfigBossAroundPathRecordBig)
        {
            PathMovement pathBoss = MissionManager.instance.GetPathBoss(item[0].scene_path_id);
            listPathMovement.Add(pathBoss);
        }
        // Path 0 is the opening path; its records are looked up before its group is removed, and
        // OnCallEndPath only picks indices from 1 upward.
        RegisterEvent(0);
        this.listConfigBossAroundPathRecordBig.RemoveAt(0);
        GoToState(startMoveState);

        transCanvas.gameObject.SetActive(false);
        // Shows the boss info dialog six seconds after setup.
        StartCoroutine("TurnOnInfoDialog");
    }

    /// <summary>
    /// Replaces the stored groups with the given ones; only the outer list is new, the inner lists
    /// are the same objects.
    /// </summary>
    void GetAllPath(List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig)
    {
        this.listConfigBossAroundPathRecordBig.Clear();
        foreach (var item in listConfigBossAroundPathRecordBig)
        {
            this.listConfigBossAroundPathRecordBig.Add(item);
        }
    }

    /// <summary>
    /// Puts the spline mover on path indexPath, selects that path's attack records by id, starts
    /// moving and binds every waypoint event to EventPoint.
    /// </summary>
    private void RegisterEvent(int indexPath)
    {
        pathContainer = listPathMovement[indexPath].pathContainer;
        splineMovement.pathContainer = pathContainer;

        // moveToPath is set only after the opening phase.
        if (!isStart)
        {
            splineMovement.moveToPath = true;
        }

        listConfigBossAroundPathRecord = listConfigBossAroundPathRecordBig.Find(cf => cf[0].scene_path_id == listPathMovement[indexPath].id);

        splineMovement.StartMove();
        // Clearing listeners first keeps repeated path switches from stacking several EventPoint
        // calls on one waypoint.
        splineMovement.events.ForEach((e) =>
        {
            e.RemoveAllListeners();
            e.AddListener(EventPoint);
        });
    }

    private void EventPoint()
    {
        // E.g. with 5 waypoints, reaching point 4 marks the path finished.
        isFinishPath = splineMovement.currentPoint >= pathContainer.GetWaypointCount() - 1;

        // In the opening phase the boss is steered toward the following waypoint, or stays on the
        // current one when it is the last.
        if (isStart)
        {
            var nextPoint = pathContainer.GetWaypoint(splineMovement.currentPoint);

            if (splineMovement.currentPoint + 1 < pathContainer.GetWaypointCount())
                nextPoint = pathContainer.GetWaypoint(splineMovement.currentPoint + 1);
            else
                nextPoint = pathContainer.GetWaypoint(splineMovement.currentPoint);

            currPointOnStartWay = nextPoint;

            GoToState(startMoveState, nextPoint);
        }
        else
        {
            var node = pathContainer.GetWaypoint(splineMovement.currentPoint);
            // Each waypoint needs a WaypointSpeed component; a speed of 0 or less keeps the
            // current speed.
            var speed = node.GetComponent<WaypointSpeed>().speed;

            if (speed > 0)
            {
                splineMovement.ChangeSpeed(speed);
            }

            DoAction(splineMovement.currentPoint);
        }
    }

    /// <summary>
    /// Finds the attack record whose point_attack equals the waypoint index; with no record the
    /// boss moves on, while a record with an empty attack list neither attacks nor calls Move.
    /// </summary>
    public void DoAction(int indexNode)
    {
        if (!isAlive)
            return;

        var en = listConfigBossAroundPathRecord.Find(e => e.point_attack == indexNode);

        if (en != null)
        {
            if (en.attack_in_stay_list != string.Empty)
            {
                StartCoroutine(DoActionAttack(en));
            }
        }
        else
        {
            Move();
        }
    }

    IEnumerator TurnOnInfoDialog()
    {
        yield return new WaitForSeconds(6f);
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.BossMachineShieldInfoDialog);
    }

    /// <summary>
    /// Plays the stay attacks in order: wait timeDelay, switch to the matching fire state unless
    /// healing or already in it, then wait until both the state and its weapon finish.
    /// </summary>
    IEnumerator DoActionAttack(ConfigBossAroundPathRecord e)
    {
        int index = 0;
        List<EnemyAttackData> lstEnemyAttack = e.GetListStayAttackData();
        while (index < lstEnemyAttack.Count)
        {
            if (!isAlive)
            {
                yield break;
            }
            yield return new WaitForSeconds(lstEnemyAttack[index].timeDelay);
            switch (lstEnemyAttack[index].attackType)
            {
                case EnemyShootType.Bullet:
                    {
                        if (CurrentState != healingState &&  CurrentState != fireState)
                        {
                            GoToState(fireState);
                        }
                        yield return new WaitUntil(() => !fireState.isAttack && !weaponEnemyNormal.isAttacking);   // Chờ attack xong thì đi tiếp
                        break;
                    }
                case EnemyShootType.RPG:
                    {
                        if (CurrentState != healingState && CurrentState != fireRPGState)
                        {
                            GoToState(fireRPGState);
                        }
                        yield return new WaitUntil(() => !fireRPGState.isAttack && !weaponEnemyRPG.isAttacking);   // Chờ attack xong thì đi tiếp
                        break;
                    }
            }
            // Neu trong luc tan cong vao trang thai healing
            if (CurrentState == healingState)
            {
                break;
            }
            index++;
        }
        // Movement resumes only if no heal or attack is still running.
        if (CurrentState != healingState &&  !fireRPGState.isAttack && !fireState.isAttack)
        {
            Move();
        }
    }

    /// <summary>
    /// At the end of a path a new path is registered before the direction to the next waypoint is
    /// measured, so typeMove refers to the new path.
    /// </summary>
    public void Move()
    {
        if (!isAlive)
            return;

        if (isFinishPath)
        {
            OnCallEndPath();
        }
        typeMove = GetTypeMove();
        // moveState is not entered while healing or shielded.
        if (!healingState.isHealing && !shield)
            GoToState(moveState, typeMove);
    }

    public void OnCallEndPath()
    {
        var num = Random.Range(1, listPathMovement.Count);
        RegisterEvent(num);
    }

    /// <summary>
    /// Compares the direction to the next waypoint (wrapping to waypoint 0 after the last) with the
    /// boss's right axis; e.g. a node 3 units to the right gives dot 3, so 2.
    /// </summary>
    private int GetTypeMove()
    {
        Transform nextNode = null;

        if (splineMovement.currentPoint + 1 < pathContainer.GetWaypointCount())
            nextNode = pathContainer.GetWaypoint(splineMovement.currentPoint + 1);
        else
            nextNode = pathContainer.GetWaypoint(0);

        var dirToNextNode = nextNode.position - transform.position;
        var dotWithRight = Vector3.Dot(dirToNextNode, trans.right);

        return (dotWithRight > 0) ? 2 : 1;
    }
    #region GETHURT
    /// <summary>
    /// Grenade damage applies only within rangeAffect of the boss.
    /// </summary>
    public void OnPlayerGrenadeExplode(Vector3 posExlode, float rangeAffect, int damage)
    {
        if (isAlive)
        {
            if (Vector3.Distance(posExlode, transform.position) <= rangeAffect)
            {
                OnDamageByExplosion(damage, posExlode, rangeAffect, 1);
            }
        }
    }

    /// <summary>
    /// Runs at mission end: clearing isAlive makes every handler and coroutine here stop acting,
    /// then weapons, spline movement, animation and the tween are halted.
    /// </summary>
    public void OnStopAction()
    {
        isAlive = false;
        weaponEnemyNormal.StopAllCoroutines();
        weaponEnemyNormal.StopShooting();
        weaponEnemyRPG.StopAllCoroutines();
        weaponEnemyRPG.StopShooting();
        splineMovement.Pause(Mathf.Infinity);
        dataBinding.Idle = true;
        splineMovement.tween.Kill();
    }

    public void OnPlayerExplosionObjectMap(Vector3 posExplode, float rangeAffect, int damage)
    {
        if (isAlive)
        {
            if (Vector3.Distance(posExplode, transform.position) <= rangeAffect)
            {
                // Map explosions go through the ragdoll handler with fixed force 1500 and upward
                // 10.
                OnApplyForceExploseRagdoll(posExplode, rangeAffect, 1500, 10, damage);
            }
        }
    }

    /// <summary>
    /// E.g. 750 of 1500 HP fills the bar to 0.5.
    /// </summary>
    private void UpdateHPBar()
    {
        processHub.fillAmount = (float)currentHP / maxHP;
        transCanvas.gameObject.SetActive(true);
        timerHpActive = 0.6f;
    }

    /// <summary>
    /// Bullet damage is scaled by the per-weapon factor from CalculateDamageHitFactor and rounded
    /// up; e.g. 10 × 1.25 = 12.5 becomes 13.
    /// </summary>
    public override void OnDamage(int damage, TypeBodyHit typeBody, int idWeapon)
    {
        if (!isAlive)
            return;

        CalculateDamageHitFactor(idWeapon);

        currentHP -= Mathf.CeilToInt(damage * dicDamageFactor[idWeapon]);
        UpdateHPBar();

        isAlive = currentHP > 0;

        if (!isAlive)
        {
            goHub.SetActive(false);

            paramDie.isHeadShot = false;
            paramDie.isKillByGrenade = false;
            paramDie.idWeapon = idWeapon;
            // The killing hit still reaches base.OnDamage below.
            GoToState(deadState);
        }
        else
        {
            // This second bar update leaves the canvas timer at 1 second rather than 0.6.
            UpdateHeathBar((float)currentHP / (float)maxHP);

            // Healing starts only below the remainHp threshold once the cooldown has run, and not
            // during an attack.
            if (currentHP < remainHp * maxHP / 100 && cooldown >= timeCooldown)
            {
                if (isStart)
                {
                    // Stops the move animation while in the opening phase.
                    dataBinding.Move = 0;
                }

                if (CurrentState != healingState && !healingState.isHealing && !fireState.isAttack && !fireRPGState.isAttack)
                {
                    GoToState(healingState);
                }
            }
        }

        base.OnDamage(damage, typeBody, idWeapon);
    }

    /// <summary>
    /// Explosion damage is applied unscaled; a surviving hit breaks an active shield instead of
    /// checking the heal threshold.
    /// </summary>
    public override void OnDamageByExplosion(int damage, Vector3 posExplode, float range, float force)
    {
        if (!isAlive)
            return;

        currentHP -= damage;
        isAlive = currentHP > 0;

        if (!isAlive)
        {
            goHub.SetActive(false);

            paramDie.isHeadShot = false;
            paramDie.isKillByGrenade = true;
            // Weapon id 100 marks a kill by explosion.
            paramDie.idWeapon = 100;
            GoToState(deadState);
        }
        else
        {
            UpdateHeathBar((float)currentHP / (float)maxHP);

            if (shield)
            {
                ShieldBroken();
            }
            else
            {
                if (currentHP < remainHp * maxHP / 100 && cooldown >= timeCooldown)
                {
                    if (isStart)
                    {
                        dataBinding.Move = 0;
                    }

                    if (CurrentState != healingState && !healingState.isHealing && !fireState.isAttack && !fireRPGState.isAttack)
                    {
                        GoToState(healingState);
                    }
                }
            }
        }
        base.OnDamageByExplosion(damage, posExplode, range, force);
    }

    /// <summary>
    /// Same HP and heal logic as OnDamageByExplosion, with weapon id 0 on death.
    /// </summary>
    public override void OnApplyForceExploseRagdoll(Vector3 explosionPos, float range, float force, float upward, int damage)
    {
        if (!isAlive)
            return;
        currentHP -= damage;

        isAlive = currentHP > 0;
        if (!isAlive)
        {
            goHub.SetActive(false);

            paramDie.isHeadShot = false;
            paramDie.isKillByGrenade = false;
            paramDie.idWeapon = 0;
            GoToState(deadState);
        }
        else
        {
            UpdateHeathBar((float)currentHP / (float)maxHP);
            if (shield)
            {
                ShieldBroken();
            }
            else
            {
                if (currentHP < remainHp * maxHP / 100 && cooldown >= timeCooldown)
                {
                    if (isStart)
                    {
                        dataBinding.Move = 0;
                    }

                    if (CurrentState != healingState && !healingState.isHealing && !fireState.isAttack && !fireRPGState.isAttack)
                    {
                        GoToState(healingState);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops the shield and clears isHealing, which ends a running IncreaseHP at its next loop
    /// check; cooldown counting restarts, and the end-heal flags wait for the shield animation.
    /// </summary>
    private void ShieldBroken()
    {
        Shield = false;
        healingState.isHealing = false;
        isTimeCoolDown = true;
        StopCoroutine(IncreaseHP());
        StopCoroutine(OnEndHealingAnimation());
        StartCoroutine(OnEndHealingAnimation());
    }

    /// <summary>
    /// Sets EndHealing and isFinishAnimationHeal only after the shield animation reports done.
    /// </summary>
    IEnumerator OnEndHealingAnimation()
    {
        yield return new WaitUntil(() =>
        {
            return animationShield.isDone;
        });

        dataBinding.EndHealing = true;
        isFinishAnimationHeal = true;
    }
    #endregion
    public override void UpdateSystem()
    {
        timerHpActive -= Time.deltaTime;
        if (timerHpActive <= 0)
        {
            transCanvas.gameObject.SetActive(false);
        }

        // The RPG spawn point follows the bullet spawn point every frame.
        transSpawnRPG.position = transSpawnBullet.position;
        transSpawnRPG.rotation = transSpawnBullet.rotation;

        // Keeps only the y and w parts of the look rotation so the HP bar turns about the vertical
        // axis only; the boss is then pinned to y = 0.
        var dirRotation = (Quaternion.LookRotation((target.position - transCanvas.position).normalized, -Vector3.up));
        dirRotation.x = 0;
        dirRotation.z = 0;
        transCanvas.rotation = dirRotation;
        trans.position = new Vector3(trans.position.x, 0, trans.position.z);

        if (isTimeCoolDown)
        {
            cooldown += Time.deltaTime;
            // The same heal conditions as the damage handlers, checked every frame so healing can
            // start without a new hit.
            if (currentHP < remainHp * maxHP / 100 && !healingState.isHealing && cooldown >= timeCooldown && isAlive)
            {
                healingState.OnExit();
                if (CurrentState != healingState && !healingState.isHealing && !fireState.isAttack && !fireRPGState.isAttack)
                {
                    GoToState(healingState);
                }
            }
        }

    }

    /// <summary>
    /// Restores percentRecoverHp of maxHP over up to timeHealing one-second ticks that double each
    /// time. E.g. 20% of 1500 = 300 with timeHealing 4: MultipleTime gives 15, functionTime =
    /// ceil(300/15) = 20, ticks add 20, 40, 80, 160.
    /// </summary>
    public IEnumerator IncreaseHP()
    {
        float tempHp = currentHP;
        // percentRecoverHp × maxHP is divided as integers before becoming a float.
        float maxHpHealing = percentRecoverHp * maxHP / 100;
        int temTimeHeal = MultipleTime(timeHealing);
        int functionTime = Mathf.CeilToInt(maxHpHealing / temTimeHeal);
        int count = 0;
        while (count < timeHealing)
        {
            if (!healingState.isHealing) break;
            yield return new WaitForSeconds(1f);
            var numShow = (int)Mathf.Pow(2, count) * functionTime;
            currentHP += numShow;
            UpdateHeathBar((float)currentHP / (float)maxHP);
            SingletonMono<UIIngame>.instance.OnHealingHpForBoss(anchorHub, numShow);
            // Clamps to the planned total or to maxHP, whichever is hit first.
            if (currentHP >= tempHp + maxHpHealing)
            {
                currentHP = Mathf.CeilToInt(tempHp + maxHpHealing);
                break;
            }
            if (currentHP >= maxHP)
            {
                currentHP = maxHP;
                break;
            }
            count++;
        }

        // Cleared on every exit path so heal checks can run again.
        healingState.isHealing = false;
    }

    /// <summary>
    /// Sums 2^i for i below num, i.e. 2^num − 1; e.g. 4 gives 1+2+4+8 = 15.
    /// </summary>
    private int MultipleTime(int num)
    {
        int result = 0;
        for (int i = 0; i < num; ++i)
        {
            result += (int)Mathf.Pow(2, i);
        }
        return result;
    }

    private void UpdateHeathBar(float amount)
    {
        processHub.fillAmount = amount;
        transCanvas.gameObject.SetActive(true);
        timerHpActive = 1f;
    }

    /// <summary>
    /// Ends a heal: lowers a raised shield, restarts cooldown counting and waits for the shield
    /// animation before flagging the end of healing.
    /// </summary>
    public void HealingDone()
    {
        if (Shield)
            Shield = false;

        isTimeCoolDown = true;
        StopCoroutine(IncreaseHP());
        StopCoroutine(OnEndHealingAnimation());
        StartCoroutine(OnEndHealingAnimation());
    }

    /// <summary>
    /// Undoes the three Setup subscriptions and reports the death; isKillByGrenade is set to true
    /// here whatever the killing hit set.
    /// </summary>
    public override void OnDead(float time = 0)
    {
        MissionManager.instance.endMissionEvent -= OnStopAction;
        InGameManager.instance.playerGrenadeExplodeEvent -= OnPlayerGrenadeExplode;
        InGameManager.instance.explosionObjectMapEvent -= OnPlayerExplosionObjectMap;
        paramDie.enemyType = EnemyType;
        paramDie.enemyID = ID;
        paramDie.isHeadShot = false;
        paramDie.isKillByGrenade = true;
        paramDie.enemyTran = trans;
        MissionManager.instance.OnEnemyDie(paramDie);
        base.OnDead(time);
    }

    public void PlayStartSFX()
    {
        bossMachineAudioSource.PlayOneShot(startClip);
    }

    /// <summary>
    /// Loops the move clip on the shared source until StopSFX.
    /// </summary>
    public void PlayMoveSFX()
    {
        bossMachineAudioSource.clip = moveClip;
        bossMachineAudioSource.loop = true;
        bossMachineAudioSource.playOnAwake = true;
        bossMachineAudioSource.Play();
    }

    public void PlayFireRPG()
    {
        bossMachineAudioSource.PlayOneShot(fireRPGClip);
    }

    public void PlayFireNormal()
    {
        bossMachineAudioSource.PlayOneShot(fireNormalClip);
    }

    public void PlayDeadSFX()
    {
        bossMachineAudioSource.PlayOneShot(deadClip);
    }

    public void StopSFX()
    {
        bossMachineAudioSource.Stop();
    }
}
