/*
 * Drives a boss enemy that alternates between firing a laser and throwing barrels, using state
 * objects registered in Setup and switched with GoToState. FindNewTarget picks the next attack and
 * its target at random, and then the states run timed sequences. Those sequences call back into
 * this class for animation triggers, sounds, the throw arc and the next FindNewTarget.
 * UpdateSystem and LateUpdateSystem handle HP bar visibility, audio pausing, turning and aim IK
 * blending. Damage is scaled by per-weapon factors except for the hit that breaks the barrel
 * shield, and the mission's end event sends a living boss to idle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RootMotion.FinalIK;

public class BossLaserControl : EnemyControl
{
    /// <summary>
    /// State objects; Setup sets each one's parent to this before any is entered, since their
    /// OnEnter and OnUpdate dereference parent.
    /// </summary>
    public BossLaserIdleState idleState;
    public BossLaserShootState shootState;
    public BossLaserPrepareThrowState prepareThrowState;
    public BossLaserThrowState throwState;
    public BossLaserDeadState deadState;
    public BossLaserThrowBeHitState throwBeHitState;
    public BossLaserPrepareShootState prepareShootState;

    [SerializeField]
    AudioSource bossLaserAudioSource;
    [SerializeField]
    AudioClip throwClip;
    [SerializeField]
    AudioClip callClip;
    [SerializeField]
    AudioClip deadClip;
    [SerializeField]
    AudioClip getBarrelClip;

    /// <summary>
    /// Setup gives it its damage, and FindNewTarget sets its targetShootLaser.
    /// </summary>
    public BossLaserWeaponLaser weaponLaser;
    /// <summary>
    /// While true, UpdateSystem turns parentPosition toward currentTargetPosRotate; FindNewTarget
    /// sets it and RotateToTarget clears it.
    /// </summary>
    public bool isRotate = false;

    /// <summary>
    /// Read from the default config in Awake; the prepare-throw state adds it to its 6.7 s wait
    /// before throwing.
    /// </summary>
    public float timeWaitToThrow;
    /// <summary>
    /// Setup subscribes BarrelExplodedByShot to its barrelBreakEvent.
    /// </summary>
    public BossLaserBarrelBeforeThrow barrelShield;
    /// <summary>
    /// Barrel held in the hand; its pose is the spawn point for thrown barrels and for the shield
    /// explosion.
    /// </summary>
    public GameObject goBarrel;

    /// <summary>
    /// The transform that is actually turned, by RotateToTarget and by the prepare-throw state.
    /// </summary>
    public Transform parentPosition;

    public BossLaserDataBinding dataBinding;

    public Transform barrelPickPosition;

    [System.NonSerialized]
    public Transform target;

    [System.NonSerialized]
    public bool isShootAim = false;

    [SerializeField]
    float aimWeightBlendTime = 0.1f;

    [SerializeField]
    float aimWeightVel;

    Vector3 pAim;

    [SerializeField]
    Transform transGunPos;
    /// <summary>
    /// Instantiated by ThrowBarrel, which expects a BossLaserBarrelOnThrow component on it.
    /// </summary>
    [SerializeField]
    GameObject prefabBarrel;

    
    /// <summary>
    /// HP bar canvas, shown for 2 s after each hit by UpdateHPBar and hidden by UpdateSystem
    /// afterwards.
    /// </summary>
    public Transform transCanvas;
    [SerializeField]
    Image hpBarImg;
    [SerializeField]
    Animator animator;

    /// <summary>
    /// Spawned at the hand barrel's pose when the barrel shield breaks.
    /// </summary>
    [SerializeField]
    Transform barrelExplosion;

    bool isFoundPlayer = false;

    /// <summary>
    /// Set only in the shot branch of FindNewTarget; while false, shots go to enemy covers and
    /// throws to throw points, never to the player.
    /// </summary>
    bool isFindPlayer = false;
    float randomContinueAttack;

    /// <summary>
    /// Set when the mission ends, after which FindNewTarget does nothing.
    /// </summary>
    bool isPlayerDead = false;
    float rateAttackPlayerCover;

    [SerializeField]
    float lerpValue = 1000f;
    [SerializeField]
    float speedRotation = 800f;

    /// <summary>
    /// Grows with time and wraps to 0 after passing 1, scaling each rotation step so turning speeds
    /// up and then restarts slowly.
    /// </summary>
    private float dampRotate;
    private ConfigBossAroundLevelRecord configBossLevel;

    /// <summary>
    /// Full target position, used as the throw landing point.
    /// </summary>
    Vector3 currentTargetPos;
    /// <summary>
    /// Copy of currentTargetPos with y replaced, used only for turning.
    /// </summary>
    Vector3 currentTargetPosRotate;

    Quaternion rotationCanvasHP;
    /// <summary>
    /// Last computed heading, kept when the target direction is too steep to recompute.
    /// </summary>
    Quaternion rotateDirection;

    /// <summary>
    /// Filled from MissionManager in Setup; FindNewTarget picks random entries from these when the
    /// player is not the target.
    /// </summary>
    List<Cover> listEnemyCover;
    List<Transform> listThrowBarrel;

    /// <summary>
    /// Counts up every UpdateSystem; once it reaches 6 s the info dialog is shown one time.
    /// </summary>
    float timeCountShowDialog = 0f;
    bool showDialog = false;

    Transform transPlayerCover;

    float timerHpActive = 0f;

    public List<ParticleSystem> listParticleDead;

    /// <summary>
    /// Set just before the shield-break damage, so that hit skips weapon factors and starts the
    /// hit-reaction state, which clears it again.
    /// </summary>
    public bool isBarrelExploded = false;

    public AimIK aimIKRightHand;

    

    
    float aimWeight;

    public void Awake()
    {
        // trans is used by RotateToTarget and FindNewTarget.
        trans = transform;
        isBarrelExploded = false;
        goBarrel.SetActive(false);
        timeWaitToThrow = ConfigManager.configDefault.timeWaitToThrow;
    }

    void Start()
    {
        isStart = false;
        showDialog = false;
        timeCountShowDialog = 0f;
        // The call sound plays once when the object starts.
        PlayCallSFX();
    }

    /// <summary>
    /// Handler for endMissionEvent: blocks further target choices, silences sounds, plays the laser
    /// end sound, parks a living boss in idle and unsubscribes, so it runs only once.
    /// </summary>
    void OnStopAction()
    {
        isPlayerDead = true;
        StopAllSFX();
        OnPlaySoundEndShoot();
        if (isAlive)
        {
            GoToState(idleState);
        }

        MissionManager.instance.endMissionEvent -= OnStopAction;
    }

    void SetupHealth(ConfigBossAroundLevelRecord configBossLevel, float enemyHPFactor)
    {
        // Floors the scaled HP; e.g. hp 1001 with factor 0.5 gives 500.5, stored as 500 in both
        // maxHP and currentHP.
        maxHP = currentHP = Mathf.FloorToInt(configBossLevel.hp * enemyHPFactor);
    }

    public override void Setup(ConfigBossAroundRecord configBoss, ConfigBossAroundLevelRecord configBossLevel, ConfigMissionDetailRecord configMissionDetail, float enemyHPFactor)
    {
        base.Setup(configBoss, configBossLevel, configMissionDetail, enemyHPFactor);
        foreach (var particle in listParticleDead)
        {
            particle.gameObject.SetActive(false); 
        }
        isFindPlayer = false;
        MissionManager.instance.endMissionEvent += OnStopAction;
        this.configBossLevel = configBossLevel;
        // FindNewTarget reads this count to decide whether this boss is the last enemy and may aim
        // at the player.
        MissionManager.instance.currentEnemyNumber++;

        SetupHealth(configBossLevel, enemyHPFactor);

        barrelShield.barrelBreakEvent += BarrelExplodedByShot;

        weaponLaser.Setup(new DataCreateEnemyWeapon
        {
            damage = Mathf.CeilToInt(configBossLevel.damage * configMissionDetail.damageFactor),
        });

        dataBinding.Setup(animator);
        listEnemyCover = MissionManager.instance.GetListEnemyCover();
        // Once the player has been found, half of the shot choices aim at the player's cover.
        rateAttackPlayerCover = 50 / 100f;

        listThrowBarrel = MissionManager.instance.GetListPosBossLaserThrowBarrel();
        goBarrel.SetActive(false);

        isAlive = true;

        isRotate = false;
        isShootAim = false;

        AddState(idleState);
        idleState.parent = this;

        AddState(shootState);
        shootState.parent = this;

        AddState(prepareThrowState);
        prepareThrowState.parent = this;

        AddState(throwState);
        throwState.parent = this;

        AddState(deadState);
        deadState.parent = this;

        AddState(throwBeHitState);
        throwBeHitState.parent = this;

        AddState(prepareShootState);
        prepareShootState.parent = this;

        // Must come after the states are registered, since it enters prepareShootState or
        // prepareThrowState right away.
        FindNewTarget();
    }

    private void UpdateHPBar()
    {
        // The float cast avoids integer division; e.g. 750 of 1000 HP fills 0.75.
        hpBarImg.fillAmount = (float) currentHP / maxHP;
        transCanvas.gameObject.SetActive(true);
        timerHpActive = 2f;
    }

    public override void UpdateSystem()
    {
        timeCountShowDialog += Time.deltaTime;
        // The timer keeps running below zero, so the canvas stays hidden until the next hit resets
        // it to 2 s.
        timerHpActive -= Time.deltaTime;
        if (timerHpActive <= 0)
        {
            transCanvas.gameObject.SetActive(false);
        }

        // Boss and laser audio are paused every frame while time is stopped and resumed otherwise.
        if (Time.timeScale == 0)
        {
            bossLaserAudioSource.Pause();
            weaponLaser.PauseShootSFX();
        }
        else
        {
            weaponLaser.UnPauseShootSFX();
            bossLaserAudioSource.UnPause();
        }
        if (timeCountShowDialog >= 6 && !showDialog)
        {
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.BossLaserInfoDialog);
            showDialog = true;
        }

        if (isStart && target == null)
        {
            target = GameObject.FindGameObjectWithTag("MainCamera").transform;
        }
        else if (isStart && target != null)
        {
            // Turns the HP canvas toward the camera and zeroes the x and z quaternion components
            // to drop tilt.
            rotationCanvasHP = Quaternion.LookRotation((target.position - transCanvas.position).normalized, Vector3.up);
            rotationCanvasHP.x = 0f;
            rotationCanvasHP.z = 0f;
            transCanvas.rotation = rotationCanvasHP;
        }
        
        if (isRotate)
        {
            RotateToTarget();
        } 
    }

    public override void LateUpdateSystem()
    {
        if (isShootAim)
        {
            UpdateShootAimIK();
        }
        else
        {
            // Eases the weight toward 0 by deltaTime of the remaining gap; at 60 fps a weight of 1
            // falls by about 0.017 per frame at first.
            aimIKRightHand.solver.IKPositionWeight = Mathf.Lerp(aimIKRightHand.solver.IKPositionWeight, 0f, 1f * Time.deltaTime);
        }
    }

    /// <summary>
    /// Resets every bone that has a rotation limit to its default local rotation, then eases the
    /// weight toward 1 at twice the release rate.
    /// </summary>
    void UpdateShootAimIK()
    {
        for (int i = 0; i < aimIKRightHand.solver.bones.Length; i++)
        {
            if (aimIKRightHand.solver.bones[i].rotationLimit != null)
            {
                aimIKRightHand.solver.bones[i].rotationLimit.SetDefaultLocalRotation();
            }
        }

        aimIKRightHand.solver.IKPositionWeight = Mathf.Lerp(aimIKRightHand.solver.IKPositionWeight, 1f, 2f * Time.deltaTime);
    }

    public float GetTimeIdle()
    {
        // Float Random.Range, so any value from 2 to 4 seconds.
        return Random.Range(2f, 4f);
    }

    public float GetRateContinueAttack()
    {
        return Random.Range(0f, 1f);
    }

    /// <summary>
    /// A Random.value below 0.5 picks a laser shot, otherwise a barrel throw. E.g. a value of 0.3
    /// with a second roll of 0.4, once the player has been found, aims at the player's cover. It
    /// does nothing after the mission has ended.
    /// </summary>
    public void FindNewTarget()
    {
        if (!isPlayerDead)
        {
            float value = Random.value;

            isRotate = true;
            if (value < 50 / 100f)
            {
                float valueAttackPlayerCover = Random.value;
                
                // Shot target: the player's cover if the roll passes and the player was found;
                // else an enemy cover while other enemies remain or the player is unfound; else
                // the player's cover.
                if (valueAttackPlayerCover <= rateAttackPlayerCover && isFindPlayer)
                {
                    SingletonMono<UIIngame>.instance.WarningSniper();
                    Vector3 targetShoot = SingletonMono<PlayerControl>.instance.characterMotor.GetCurrentCoverPosition().position;
                    transPlayerCover = SingletonMono<PlayerControl>.instance.characterMotor.GetCurrentCoverPosition();
                    currentTargetPos = targetShoot;
                    currentTargetPosRotate = currentTargetPos;
                    // Shot turning uses y 0, whereas throw turning uses the boss's own height.
                    currentTargetPosRotate.y = 0f;
                    weaponLaser.targetShootLaser = transPlayerCover;
                } else if (MissionManager.instance.currentEnemyNumber > 1 || !isFindPlayer)
                {
                    Cover cover = HelperMethods.GetRandomObjectInList<Cover>(listEnemyCover);

                    currentTargetPos = cover.transform.position;
                    currentTargetPosRotate = currentTargetPos;
                    currentTargetPosRotate.y = 0f;
                    weaponLaser.targetShootLaser = cover.transform;
                }else
                {
                    SingletonMono<UIIngame>.instance.WarningSniper();
                    Vector3 targetShoot = SingletonMono<PlayerControl>.instance.characterMotor.GetCurrentCoverPosition().position;
                    transPlayerCover = SingletonMono<PlayerControl>.instance.characterMotor.GetCurrentCoverPosition();
                    currentTargetPos = targetShoot;
                    currentTargetPosRotate = currentTargetPos;
                    currentTargetPosRotate.y = 0f;
                    weaponLaser.targetShootLaser = transPlayerCover;
                }
                pAim = currentTargetPos;
                // Any shot choice marks the player as found, enabling player targets from the next
                // choice on; aim IK follows the laser's target transform.
                isFindPlayer = true;
                aimIKRightHand.solver.target = weaponLaser.targetShootLaser;
                GoToState(prepareShootState);
            }
            else
            {
                // The two conditions are complements, so exactly one applies: the player's cover
                // only when this boss is the last counted enemy and the player was found,
                // otherwise a random throw point.
                if (MissionManager.instance.currentEnemyNumber <= 1 && isFindPlayer)
                {
                    currentTargetPos = SingletonMono<PlayerControl>.instance.characterMotor.GetCurrentCoverPosition().position;
                    currentTargetPosRotate = currentTargetPos;
                    currentTargetPosRotate.y = trans.position.y;
                }else if(MissionManager.instance.currentEnemyNumber > 1 || !isFindPlayer)
                {
                    currentTargetPos = HelperMethods.GetRandomObjectInList<Transform>(listThrowBarrel).position;
                    currentTargetPosRotate = currentTargetPos;
                    currentTargetPosRotate.y = trans.position.y;
                }
                GoToState(prepareThrowState);
            }

            // Lets UpdateSystem start the camera lookup and canvas facing.
            isStart = true;
        }
        
    }

    /// <summary>
    /// Yaw comes from Atan2(x, z), with 0 along +z. It is recomputed only when the x or z part of
    /// the normalized direction exceeds 0.3 in size. Each frame turns at most deltaTime *
    /// speedRotation * dampRotate degrees; e.g. 0.02 * 800 * 0.5 is 8 degrees. isRotate clears only
    /// once trans.forward's dot with dir reaches 1.
    /// </summary>
    void RotateToTarget()
    {
        dampRotate += Time.deltaTime;
        if (dampRotate > 1f)
        {
            dampRotate = 0f;
        }
        Vector3 dir = Vector3.zero;
        dir = currentTargetPosRotate - trans.position;
        dir.Normalize();
        float xVal = dir.x;
        float zVal = dir.z;
        if (Mathf.Abs(xVal) > 0.3f || Mathf.Abs(zVal) > 0.3f)
        {
            float angle = Mathf.Atan2(xVal, zVal) * Mathf.Rad2Deg;
            rotateDirection = Quaternion.AngleAxis(angle, Vector3.up);
        }

        parentPosition.rotation = Quaternion.RotateTowards(parentPosition.rotation, rotateDirection, Time.deltaTime * speedRotation * dampRotate);
        if (Vector3.Dot(trans.forward, dir) >= 1f)
        {
            isRotate = false;
        }
    }

    /// <summary>
    /// Ignored once dead. In normal hits the weapon factor from dicDamageFactor is applied and the
    /// result rounded up, e.g. 41 at factor 0.25 removes 11 HP. At 0 HP or below the boss is marked
    /// dead and deadState is entered; the HP bar and base handling then run as well.
    /// </summary>
    public override void OnDamage(int damage, TypeBodyHit typeBody, int idWeapon)
    {
        if (!isAlive)
        {
            return;
        }

        // Shield-break damage is applied unscaled, and a surviving boss enters the hit-reaction
        // state.
        if (isBarrelExploded)
        {
            currentHP -= Mathf.CeilToInt(damage);
            if (currentHP > 0)
            {
                GoToState(throwBeHitState);
            }
        }
        else
        {
            CalculateDamageHitFactor(idWeapon);
            currentHP -= Mathf.CeilToInt(damage * dicDamageFactor[idWeapon]);
        }
        
        if (currentHP <= 0)
        {
            paramDie.isHeadShot = false;
            paramDie.isKillByGrenade = false;
            paramDie.idWeapon = idWeapon;
            isAlive = false;
            isBarrelExploded = false;
            transCanvas.gameObject.SetActive(false);
            GoToState(deadState);
        }

        UpdateHPBar();
        base.OnDamage(damage, typeBody, idWeapon);
    }

    /// <summary>
    /// Called by the dead state at the end of its sequence; reports the kill to MissionManager and
    /// drops the end-of-mission subscription.
    /// </summary>
    public override void OnDead(float time = 0)
    {
        paramDie.enemyType = EnemyType;
        paramDie.enemyID = ID;
        paramDie.enemyTran = trans;
        MissionManager.instance.OnEnemyDie(paramDie);
        MissionManager.instance.endMissionEvent -= OnStopAction;
        base.OnDead(time);
    }

    /// <summary>
    /// The flag must be set before OnDamage so the configured damage_rpg skips weapon factors and
    /// triggers the hit-reaction state.
    /// </summary>
    void BarrelExplodedByShot() //When the player shot the barrel shield
    {
        isBarrelExploded = true;
        Instantiate(barrelExplosion, goBarrel.transform.position, goBarrel.transform.rotation);
        OnDamage(configBossLevel.damage_rpg, TypeBodyHit.NORMAL, 1);
    }

    /// <summary>
    /// Spawns a thrown barrel at the hand barrel's pose and jump-tweens it to currentTargetPos. On
    /// landing it stops the spin and calls Explode. The arc height is 2 within 8 units, otherwise a
    /// random 2 to 5, plus any upward height to the target. Duration is sqrt(2 * 9.8 * h) / 9.8 /
    /// 3; e.g. h 2 gives about 0.21 s.
    /// </summary>
    public void ThrowBarrel()
    {
        GameObject goBarrelOnThrow = Instantiate(prefabBarrel, goBarrel.transform.position, goBarrel.transform.rotation);
        goBarrelOnThrow.GetComponent<BossLaserBarrelOnThrow>().Setup(configBossLevel.damage_rpg);
        Transform transBarrel = goBarrelOnThrow.transform;
        Vector3 endJumpPos = currentTargetPos;
        // Incremental loops add 180 degrees about x every second until the tween is killed on
        // landing.
        var rotateTw = transBarrel.DORotate(new Vector3(180f, 0f, 0f), 1f).SetLoops(-1, LoopType.Incremental);
        Vector3 direction = (endJumpPos - transBarrel.position).normalized;
        transBarrel.forward = direction;
        float pHeight = endJumpPos.y - transBarrel.position.y;

        // A target lower than the barrel adds no height, so the arc never drops below its base
        // height.
        if (pHeight <= 0f)
        {
            pHeight = 0;
        }

        float distance = Vector3.Distance(endJumpPos, transBarrel.position);

        float mHeight;
        if (distance <= 8f)
        {
            mHeight = 2f;
        }
        else
        {
            mHeight = Random.Range(2f, 5f);
        }

        mHeight += pHeight;
        float numJump = 3f;
        float timeMove = Mathf.Sqrt(mHeight * 2f * 9.8f) / 9.8f / numJump;
        transBarrel.DOJump(endJumpPos, mHeight, 1, timeMove).SetEase(Ease.Linear).OnComplete(() =>
        {
            rotateTw.Kill();
            transBarrel.GetComponent<BossLaserBarrelOnThrow>().Explode();
        });
    }

    /// <summary>
    /// Called by the dead state every frame from 4.25 s.
    /// </summary>
    public void PlayDeadParticlesFX()
    {
        foreach (var particle in listParticleDead)
        {
            particle.gameObject.SetActive(true);
        }
    }

    public void OffDeadParticlesFX()
    {
        foreach (var particle in listParticleDead)
        {
            particle.gameObject.SetActive(false);
        }
    }

    public void OnPlaySoundShootLoop()
    {
        weaponLaser.PlayShootLoopSFX();
    }

    public void OnPlaySoundEndShoot()
    {
        weaponLaser.PlayEndShootSFX();
    }

    public void OnPlaySoundStartShoot()
    {
        weaponLaser.PlayStartShootSFX();
    }

    public void PlayCallSFX()
    {
        bossLaserAudioSource.PlayOneShot(callClip);
    }

    public void PlayGetBarrelClip()
    {
        bossLaserAudioSource.PlayOneShot(getBarrelClip);
    }

    public void PlayDeadSFX()
    {
        bossLaserAudioSource.PlayOneShot(deadClip);
    }

    public void PlayThrowClip()
    {
        bossLaserAudioSource.PlayOneShot(throwClip);
    }

    public void PlayDyingSFX()
    {
    }

    /// <summary>
    /// Stops only the boss's own source; the laser sounds are handled through weaponLaser.
    /// </summary>
    public void StopAllSFX()
    {
        bossLaserAudioSource.Stop();
    }
}
