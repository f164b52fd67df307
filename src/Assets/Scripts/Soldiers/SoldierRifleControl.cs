/*
 * Drives a rifle-carrying enemy soldier. At setup it turns its mission data into queues of
 * scripted actions and plays them back, and it also handles explosion and bullet damage, death,
 * and shutdown when the mission ends. Each queue is a list of big steps. A big step holds step
 * lists that start together, and the steps inside one list run one after another, each launched
 * through DoAction with a completion callback that bumps a shared counter. A coroutine per queue
 * waits until that counter reaches the big step's leaf count, then advances. When the main queue
 * runs out, freeFightType picks a repeating loop queue, a one-off melee action, or a randomly
 * generated free-fight queue that also repeats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.AI;
using static DG.Tweening.Ease;

/// <summary>
/// OnSetup fetches both the data binding and the NavMeshAgent with GetComponent, so Unity is told
/// to keep these components on the same GameObject.
/// </summary>
[RequireComponent(typeof(SoldierRifleDataBiding))]
[RequireComponent(typeof(NavMeshAgent))]
public class SoldierRifleControl : SoldierControl
{
    /// <summary>
    /// Receives the grenade damage and blast radius in OnSetup.
    /// </summary>
    public EnemyThrowGrenade enemyThrowGrenade;
    /// <summary>
    /// Animator parameter binding, filled in OnSetup; OnDead and OnStopAction write speed,
    /// velocity, aim and ragdoll flags through it.
    /// </summary>
    [NonSerialized]
    public SoldierRifleDataBiding   dataBiding;
    /// <summary>
    /// Navigation agent, looked up in OnSetup and disabled in OnDead so a dead body stops steering.
    /// </summary>
    [NonSerialized]
    public NavMeshAgent             m_Agent;
    /// <summary>
    /// Hook invoked from OnAnimatorMove while the soldier is alive. Whatever is assigned here
    /// decides how animator root motion is applied.
    /// </summary>
    [NonSerialized]
    public Action                   OnAnimatorMoveDelegate;
    
    /// <summary>
    /// Main queue, played first. It holds the transport exit, then per strategy point a move or
    /// sprint followed by that point's stay, cover and after-stay steps.
    /// </summary>
    private List<SoldierDataBigStep> lsStep = new List<SoldierDataBigStep>(); //default
    /// <summary>
    /// Index of the big step now running in lsStep. It starts at -1 because DoStepBySteplv_1
    /// increments before reading, so the first call plays index 0.
    /// </summary>
    private int indexSteplv_1 = -1;
    /// <summary>
    /// Indices into lsStep of the big steps that contain a Move or Sprint action, filled by
    /// ParseActionMove; ForceStep uses them to jump ahead to the next movement.
    /// </summary>
    private List<int> listIndexStepMove = new List<int>();
    /// <summary>
    /// Leaf steps of the current main big step that have reported completion; reset to 0 each time
    /// a big step starts.
    /// </summary>
    private int countDoneStep = 0;
    
    /// <summary>
    /// Queue replayed over and over after lsStep ends. It is built from the last strategy point's
    /// stay actions, with no cover snap.
    /// </summary>
    private List<SoldierDataBigStep> lsStepLoop = new List<SoldierDataBigStep>(); //default
    /// <summary>
    /// Position in lsStepLoop; DoStepBySteplv_1_LOOP increments it and wraps it back to 0 at the
    /// end.
    /// </summary>
    private int indexSteplv_1_Loop = -1;
    /// <summary>
    /// Completion counter for the current loop big step, compared against its leaf count by
    /// WaitDoneSteplv2_LOOP.
    /// </summary>
    private int countDoneStepLoop = 0;

    /// <summary>
    /// Holds the single MoveAttackMelee step used when freeFightType is attack_melee.
    /// </summary>
    private List<SoldierDataBigStep> lsStepMelee = new List<SoldierDataBigStep>();
    /// <summary>
    /// Completion counter for the free-fight queue, despite sitting next to the melee list;
    /// DoStep_FREEFIGHT increments it and WaitDoneSteplv2_FREEFIGHT reads it.
    /// </summary>
    private int countDoneStepFreeFight = 0;

    /// <summary>
    /// Randomly generated queue built from the scene's free-fight points; it repeats from the start
    /// once finished.
    /// </summary>
    private List<SoldierDataBigStep> lsStepFreeFight = new List<SoldierDataBigStep>();
    /// <summary>
    /// Position in lsStepFreeFight, starting at -1 for the same increment-first reason as
    /// indexSteplv_1.
    /// </summary>
    private int indexSteplv_1_FreeFight = -1;
    /// <summary>
    /// Indices of free-fight big steps holding a Move or Sprint, used by ForceStep while in
    /// free-fight mode.
    /// </summary>
    private List<int> listIndexStepMoveFreeFight = new List<int>();
    /// <summary>
    /// True once play has switched to the free-fight queue. It picks which branch ForceStep takes
    /// and whether the free-fight waiter continues with free fight or falls back to the loop queue.
    /// </summary>
    public bool isModeFreeFight;

    /// <summary>
    /// Health bar spawned for this soldier in SetupHealth; both damage paths push the remaining HP
    /// fraction to it.
    /// </summary>
    private EnemyNormalHub enemyHub;

    /// <summary>
    /// Set by the explosion event handlers just before damage is applied, then read when HP reaches
    /// zero to fill the kill report.
    /// </summary>
    private bool isDieByGreanade;

    /// <summary>
    /// Order matters here. Data and components must be cached before the weapon, grenade and health
    /// setup read them. ParseDataStep must finish before any step plays. Soldiers spawned in a
    /// helicopter or truck return early and wait for OnStartActionInTransporter instead of starting
    /// now.
    /// </summary>
    public override void OnSetup(DataCreateSoldier data)
    {
        base.OnSetup(data);
        trans            = transform;
        dataBiding       = gameObject.GetComponent<SoldierRifleDataBiding>();
        m_Agent          = gameObject.GetComponent<NavMeshAgent>();
        dataCreateSoldier = data;
        
        // Hands the weapon its damage, the separate hit rates for normal, cover and moving fire,
        // and its magazine size, all from the spawn data.
        weaponEnemy.Setup(new DataCreateEnemyWeapon()
        {
            damage               = dataCreateSoldier.damageWeapon,
            hitRate              = dataCreateSoldier.hitRateNormal,
            hitRateCover         = dataCreateSoldier.hitRateCover,
            hitRateMoving        = dataCreateSoldier.hitRateMoving,
            totalMagazineBullet  = dataCreateSoldier.totalMagazineBullet,
        });
        
        enemyThrowGrenade.Setup(new DataEnemyGrenade
        {
            damage = dataCreateSoldier.damageGrenade,
            radius = dataCreateSoldier.radiusGrenadeExplodeEffect
        });
        
        // Must run after dataCreateSoldier is assigned, since it reads maxHealth from it.
        SetupHealth();
        
        // Counts this soldier as a living enemy. OnDead later compares this count against 1 to
        // decide whether the death sound must play.
        MissionManager.instance.currentEnemyNumber++;

        // Subscribes to both explosion broadcasts; OnDead removes these same handlers.
        InGameManager.instance.playerGrenadeExplodeEvent    += OnPlayerGrenadeExplode;
        InGameManager.instance.explosionObjectMapEvent      += OnPlayerExplosionObjectMap;

        // OnStopAction unsubscribes itself when it runs, and OnDead removes it as well.
        MissionManager.instance.endMissionEvent += OnStopAction;
        
        // Builds every queue up front, so later playback only walks prepared lists.
        ParseDataStep();
        
        // Transported soldiers still get their queues built above, but they do not start playing
        // until CheckLeavedTransporter runs.
        if (isInHelicopter)
        {
            return;
        }

        if (isInTruckCar)
        {
            return;
        }
        
        OnStartAction();
    }

    /// <summary>
    /// Starts the main queue by advancing indexSteplv_1 from -1 to 0.
    /// </summary>
    public void OnStartAction()
    {
        DoStepBySteplv_1();
    }

    /// <summary>
    /// Uses the string form of the coroutine calls so StopCoroutine can cancel an earlier pending
    /// exit before a new one starts, leaving at most one running.
    /// </summary>
    public void OnStartActionInTransporter()
    {
        StopCoroutine("CheckLeavedTransporter");
        StartCoroutine("CheckLeavedTransporter");
    }
    
    #region health
    
    /// <summary>
    /// Starts the soldier at full health and spawns its overhead health bar at anchorHub.
    /// </summary>
    private void SetupHealth()
    {
        currentHP  = maxHP = dataCreateSoldier.maxHealth;
        enemyHub   = (EnemyNormalHub)SingletonMono<UIIngame>.instance.SpawnEnemyHub(anchorHub);
    }

    #endregion
    
    #region parser data

    /// <summary>
    /// Wraps a single action in a one-list, one-step big step. Steps added this way run strictly
    /// one after another, because each waits for the previous big step to finish. isDataLoop
    /// chooses the main queue or the loop queue.
    /// </summary>
    private void AddStepInList(SoldierDataStep soldierDataStep, bool isDataLoop)
    {
        List<SoldierDataStep> lsDataStep = new List<SoldierDataStep>();
        lsDataStep.Add(soldierDataStep);
        
        SoldierDataListStep dataListStep = new SoldierDataListStep()
        {
            steps = lsDataStep
        };
                
        List<SoldierDataListStep> lsDataListStep = new List<SoldierDataListStep>();
        lsDataListStep.Add(dataListStep);

        SoldierDataBigStep dataBigStep = new SoldierDataBigStep()
        {
            bigSteps = lsDataListStep
        };

        if (isDataLoop == false)
        {
            lsStep.Add(dataBigStep);
        }
        else
        {
            lsStepLoop.Add(dataBigStep);
        }
    }
    
    /// <summary>
    /// Same wrapping as AddStepInList, but always appends to the free-fight queue.
    /// </summary>
    private void AddStepFreeFightInList(SoldierDataStep soldierDataStep)
    {
        List<SoldierDataStep> lsDataStep = new List<SoldierDataStep>();
        lsDataStep.Add(soldierDataStep);

        SoldierDataListStep dataListStep = new SoldierDataListStep()
        {
            steps = lsDataStep
        };

        List<SoldierDataListStep> lsDataListStep = new List<SoldierDataListStep>();
        lsDataListStep.Add(dataListStep);

        SoldierDataBigStep dataBigStep = new SoldierDataBigStep()
        {
            bigSteps = lsDataListStep
        };

        lsStepFreeFight.Add(dataBigStep);
    }
    
    /// <summary>
    /// Builds the main queue in play order: the transport exit first, then for each strategy point
    /// its movement big step followed by whatever GetData adds for that point. Then, depending on
    /// freeFightType, it builds the loop queue, the melee step or the free-fight queue, and finally
    /// indexes the movement steps of the main and free-fight queues.
    /// </summary>
    private void ParseDataStep()
    {
        // A JumpFallOff step with no point attached becomes the first step, so a helicopter
        // soldier exits before moving.
        if (isInHelicopter)
        {
            SoldierActionJumpFallOffData actionJumpFallOffData = new SoldierActionJumpFallOffData()
            {
                parent = this,
            };

            SoldierDataStep soldierDataToJump = new SoldierDataStep
            {
                keyAction = SoldierActionKey.JumpFallOff,
                data = actionJumpFallOffData,
            };
            
            AddStepInList(soldierDataToJump, isDataLoop: false);
        }
        
        // LeaveCar becomes the first step, or the second if both transport flags are set.
        if (isInTruckCar)
        {
            SoldierActionLeaveCarData leaveCarData = new SoldierActionLeaveCarData()
            {
                parent = this,
            };

            SoldierDataStep soldierDataLeaveCar = new SoldierDataStep
            {
                keyAction = SoldierActionKey.LeaveCar,
                data = leaveCarData,
            };
            
            AddStepInList(soldierDataLeaveCar, isDataLoop: false);
        }
        
        // Each strategy point yields its movement step first and then its stay and after-stay
        // steps through GetData, so the soldier arrives before acting at the point.
        for (int i = 0; i < dataCreateSoldier.listPointStrategy.Count; i++)
        {
            var pointPickup = dataCreateSoldier.listPointStrategy[i];
            
            // A sprint is queued on its own, with no parallel attack list. Any other move type
            // gets a move list that can run alongside fire actions.
            if (pointPickup.typeMove == TypeSoldierMove.SPRINT)
            {
                SoldierActionSprintData actionSprintData = new SoldierActionSprintData()
                {
                    parent = this,
                    pointPickup = pointPickup,
                };

                SoldierDataStep soldierDataSprint = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.Sprint,
                    data = actionSprintData,
                };
                
                AddStepInList(soldierDataSprint, isDataLoop: false);
            }
            else
            {
                // The move type's underlying enum value is passed directly as the movement speed.
                SoldierActionMoveData actionMoveData = new SoldierActionMoveData()
                {
                    parent = this,
                    pointPickup = pointPickup,
                    speedMove = (int)pointPickup.typeMove,
                };
                
                SoldierDataStep soldierDataMove = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.Move,
                    data = actionMoveData,
                };
                
                // Lists inside one big step start together. The move list and the optional attack
                // list below therefore run in parallel, letting the soldier fire while walking.
                List<SoldierDataStep> lsMovePointData_step2 = new List<SoldierDataStep>();
                lsMovePointData_step2.Add(soldierDataMove);
                
                SoldierDataListStep dataListMove = new SoldierDataListStep
                {
                    steps = lsMovePointData_step2
                };

                List<SoldierDataListStep> lsMovePointData_step1 = new List<SoldierDataListStep>();
                lsMovePointData_step1.Add(dataListMove);

                // Only Fire entries of the move action data are turned into steps; other attack
                // types are skipped here. The fires run one after another, each with its own
                // delay.
                if (pointPickup.SoldierMoveActionData != null)
                {
                    List<SoldierDataStep> lsStepAttack = new List<SoldierDataStep>();
                    
                    for (int j = 0; j < pointPickup.SoldierMoveActionData.listAttackActionData.Count; j++)
                    {
                        if (pointPickup.SoldierMoveActionData.listAttackActionData[j].attackAction == TypePointAttackAction.Fire)
                        {
                            SoldierActionFireData actionFire = new SoldierActionFireData()
                            {
                                parent = this,
                                timeDelay = pointPickup.SoldierMoveActionData.listAttackActionData[j].delayTime,
                            };
                            
                            SoldierDataStep soldierDataFire = new SoldierDataStep
                            {
                                keyAction = SoldierActionKey.Fire,
                                data      = actionFire,
                            };
                            
                            lsStepAttack.Add(soldierDataFire);
                        }
                    }
                    
                    SoldierDataListStep steps = new SoldierDataListStep()
                    {
                        steps = lsStepAttack
                    };
                    
                    // Added as a second list, so the fires start at the same moment as the move.
                    lsMovePointData_step1.Add(steps);
                }
                
                SoldierDataBigStep dataBigStepMove = new SoldierDataBigStep()
                {
                    bigSteps = lsMovePointData_step1
                };
                
                lsStep.Add(dataBigStepMove);
            }
            
            // Called for sprint points too, so every point's stay and after-stay steps follow its
            // movement.
            GetData(pointPickup, isDataLoop: false);
        }

        // The final strategy point supplies the stay actions that the loop queue repeats.
        PointPickup lastPointPickup = dataCreateSoldier.listPointStrategy[dataCreateSoldier.listPointStrategy.Count - 1];
        
        switch (dataCreateSoldier.freeFightType)
        {
            // The loop queue gets the last point's stay actions. The free-fight queue is also
            // generated here, although attack_loop plays the loop queue; the free-fight queue is
            // only reached through ForceStep.
            case FreeFightType.attack_loop:
            {
                GetData(lastPointPickup, isDataLoop: true);
                
                ParseDataFreeFight();
                
                break;
            }
            
            // Melee uses a separate one-step list. TargetPosition is read now, at parse time, so
            // the step carries that snapshot.
            case FreeFightType.attack_melee:
            {
                SoldierActionMoveAttackMeleeData actionMoveMelee = new SoldierActionMoveAttackMeleeData()
                {
                    parent = this,
                    posTarget = TargetPosition,
                    speedMove = 2,
                };
                
                SoldierDataStep soldierMoveMelee = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MoveAttackMelee,
                    data = actionMoveMelee,
                };
                
                // This local lsStep hides the field of the same name only inside this case block.
                // The field is what ParseActionMove receives further down.
                List<SoldierDataStep> lsStep = new List<SoldierDataStep>();
                lsStep.Add(soldierMoveMelee);
                
                SoldierDataListStep dataListStep = new SoldierDataListStep
                {
                    steps = lsStep
                };

                List<SoldierDataListStep> lsStep2 = new List<SoldierDataListStep>();
                lsStep2.Add(dataListStep);

                SoldierDataBigStep dataBigStep = new SoldierDataBigStep()
                {
                    bigSteps = lsStep2
                };
                
                lsStepMelee.Add(dataBigStep);
                
                break;
            }
            
            // ParseDataFreeFight and GetData write to different lists (lsStepFreeFight and
            // lsStepLoop), so both queues end up filled.
            case FreeFightType.tactic:
            {
                ParseDataFreeFight();
                
                GetData(lastPointPickup, isDataLoop: true);
                
                break;
            }
        }
        
        // Only the main and free-fight queues are indexed; the loop queue keeps no movement
        // indices, and ForceStep never touches it.
        ParseActionMove(lsStep, isModeFreeFight_ : false);
        ParseActionMove(lsStepFreeFight, isModeFreeFight_ : true);
    }

    /// <summary>
    /// For every leaf step that is a Move or Sprint, records the index of its big step in the
    /// chosen index list. Because big steps are built one action set at a time, a queue [Sprint,
    /// Fire, Move+Fire] gives indices [0, 2].
    /// </summary>
    private void ParseActionMove(List<SoldierDataBigStep> listBigStep, bool isModeFreeFight_)
    {
        foreach (var val in listBigStep)
        {
            foreach (var val1 in val.bigSteps)
            {
                foreach (var val2 in val1.steps)
                {
                    if (val2.keyAction == SoldierActionKey.Move || val2.keyAction == SoldierActionKey.Sprint)
                    {
                        if (isModeFreeFight_ == false)
                        {
                            // IndexOf finds this big step by reference, which gives its own
                            // position because each big step is a separate object.
                            listIndexStepMove.Add(listBigStep.IndexOf(val));
                        }
                        else
                        {
                            listIndexStepMoveFreeFight.Add(listBigStep.IndexOf(val));
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Appends one point's actions in this order: an optional JumpFallOff, a stay big step
    /// (move-around running alongside attacks), a cover snap, the cover or open attack steps, then
    /// ClimbToStand or Vault. With isDataLoop set, everything goes to the loop queue, and the cover
    /// snap is left out.
    /// </summary>
    private void GetData(PointPickup pointPickupLoop, bool isDataLoop)
    {
        var pointPickup = pointPickupLoop;
        
        // A JumpFallOff after-stay is queued before the stay actions and is skipped for a point
        // whose id is 0. The after-stay switch at the end has no JumpFallOff case.
        if (pointPickup.id != 0)
        {
            //add data jump 
            if (pointPickup.typePointAfterStayAction == TypePointAfterStayAction.JumpFallOff)
            {
                SoldierActionJumpFallOffData actionJumpFallOffData = new SoldierActionJumpFallOffData()
                {
                    parent = this,
                    currentPointPickUp = pointPickup,
                };

                SoldierDataStep soldierDataToJump = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.JumpFallOff,
                    data = actionJumpFallOffData,
                };
                
                AddStepInList(soldierDataToJump, isDataLoop);
            }
        }
        
        // Stay actions other than None become one big step. Its first list is the move-around and
        // its second is the attack list, so both start together.
        if (pointPickup.typePointStayAction != TypePointStayAction.None)
        {
            List<SoldierDataStep> lsDataStep = new List<SoldierDataStep>();
            
            // Walking around the point uses speed 2; the crouched variant below uses speed 1. Any
            // other stay type leaves this list empty, which adds no steps.
            if (pointPickup.typePointStayAction == TypePointStayAction.MoveAroundPoint)
            {
                SoldierActionMoveAroundPointData actionMoveAroundPoint = new SoldierActionMoveAroundPointData()
                {
                    parent = this,
                    pointPickup = pointPickup,
                    speedMove = 2,
                };
                
                SoldierDataStep soldierDataMoveAroundPoint = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MoveAroundPoint,
                    data      = actionMoveAroundPoint,
                };
                
                lsDataStep.Add(soldierDataMoveAroundPoint);
            }
            else if (pointPickup.typePointStayAction == TypePointStayAction.CrouchMoveArroundPoint)
            {
                SoldierActionMoveAroundPointData actionMoveAroundPoint = new SoldierActionMoveAroundPointData()
                {
                    parent = this,
                    pointPickup = pointPickup,
                    speedMove = 1,
                };

                SoldierDataStep soldierDataMoveAroundPoint = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MoveAroundPoint,
                    data = actionMoveAroundPoint,
                };
                lsDataStep.Add(soldierDataMoveAroundPoint);
            }
            
            //making a list animation and fire to do together
            SoldierDataListStep dataListStep = new SoldierDataListStep
            {
                steps = lsDataStep
            };

            // If there is no stay action data, the big step holds only the move-around list.
            List<SoldierDataListStep> lsDataListStep = new List<SoldierDataListStep>();
            lsDataListStep.Add(dataListStep);

            // Attack entries here run in sequence within one list, so a point with [Fire, Grenade]
            // fires, then throws.
            if (pointPickup.SoldierStayActionData != null)
            {
                List<SoldierDataStep> lsStepAttack = new List<SoldierDataStep>();

                //loop stay actions to create fire and grenade data
                for (int i = 0; i < pointPickup.SoldierStayActionData.listAttackActionData.Count; i++)
                {
                    // Entries that are neither Fire nor Grenade produce nothing.
                    switch (pointPickup.SoldierStayActionData.listAttackActionData[i].attackAction)
                    {
                        case TypePointAttackAction.Fire:
                        {
                            SoldierActionFireData actionFire = new SoldierActionFireData()
                            {
                                parent = this,
                                timeDelay = pointPickup.SoldierStayActionData.listAttackActionData[i].delayTime,
                            };

                            SoldierDataStep soldierDataFire = new SoldierDataStep
                            {
                                keyAction = SoldierActionKey.Fire,
                                data = actionFire,
                            };
                            lsStepAttack.Add(soldierDataFire);
                            break;
                        }
                        
                        case TypePointAttackAction.Grenade:
                        {
                            // With isFireOnly set, a Grenade entry becomes a Fire that keeps the
                            // entry's delay.
                            if (dataCreateSoldier.isFireOnly == false)
                            {
                                SoldierActionGrenadeData actionGrenade = new SoldierActionGrenadeData()
                                {
                                    parent = this,
                                };

                                SoldierDataStep soldierDataGrenade = new SoldierDataStep
                                {
                                    keyAction = SoldierActionKey.Grenade,
                                    data = actionGrenade,
                                };
                                lsStepAttack.Add(soldierDataGrenade);
                            }
                            else
                            {
                                SoldierActionFireData actionFire = new SoldierActionFireData()
                                {
                                    parent = this,
                                    timeDelay = pointPickup.SoldierStayActionData.listAttackActionData[i].delayTime,
                                };

                                SoldierDataStep soldierDataFire = new SoldierDataStep
                                {
                                    keyAction = SoldierActionKey.Fire,
                                    data = actionFire,
                                };
                                
                                lsStepAttack.Add(soldierDataFire);
                            }
                            
                            break;
                        }
                    }
                }

                // Reuses the variable for the attack list; the move-around list already added
                // above stays in lsDataListStep.
                dataListStep = new SoldierDataListStep
                {
                    steps = lsStepAttack
                };
                
                lsDataListStep.Add(dataListStep);
            }
            
            SoldierDataBigStep dataBigStepCliff = new SoldierDataBigStep()
            {
                bigSteps = lsDataListStep
            };

            // The stay big step goes to whichever queue the caller chose.
            if (isDataLoop == false)
            {
                lsStep.Add(dataBigStepCliff);
            }
            else
            {
                lsStepLoop.Add(dataBigStepCliff);
            }
        }

        //add cover action
        if (pointPickup.cover != null && isDataLoop == false)
        {
            // Queued before the aim steps below, so the soldier snaps to cover before any aim-in.
            SoldierActionSnapToCoverData actionSnapToCoverData = new SoldierActionSnapToCoverData()
            {
                parent = this,
                cover = pointPickup.cover,
            };

            SoldierDataStep soldierSnapToCover = new SoldierDataStep
            {
                keyAction = SoldierActionKey.SnapToCover,
                data = actionSnapToCoverData,
            };
            
            AddStepInList(soldierSnapToCover, isDataLoop);
        }
        
        //add StayAction 
        if (pointPickup.SoldierStayActionData != null && pointPickup.typePointStayAction == TypePointStayAction.None)
        {
            // Runs only when there is no move-around stay. Each attack entry becomes separate big
            // steps that play strictly in order: [Fire with isCover] gives AimInCover, Fire,
            // AimOutCover.
            for (int i = 0; i < pointPickup.SoldierStayActionData.listAttackActionData.Count; i++)
            {
                // The cover branch passes pointPickup.cover to AimInCover even in loop mode, where
                // no SnapToCover step was queued.
                if (pointPickup.SoldierStayActionData.listAttackActionData[i].isCover)
                {
                    switch (pointPickup.SoldierStayActionData.listAttackActionData[i].attackAction)
                    {
                        case TypePointAttackAction.Fire:
                        {
                            SoldierActionAimInCoverData actionAimInCoverData = new SoldierActionAimInCoverData()
                            {
                                parent = this,
                                timeDelay = pointPickup.SoldierStayActionData.listAttackActionData[i].delayTime,
                                cover = pointPickup.cover,
                            };

                            SoldierDataStep soldierDataAimInCover = new SoldierDataStep
                            {
                                keyAction = SoldierActionKey.AimInCover,
                                data = actionAimInCoverData,
                            };
                            
                            // The entry's delay goes on the aim-in step, and the Fire that follows
                            // gets delay 0.
                            AddStepInList(soldierDataAimInCover, isDataLoop);

                            SoldierActionFireData actionFire = new SoldierActionFireData()
                            {
                                parent = this,
                                timeDelay = 0,
                            };
                            
                            SoldierDataStep soldierDataFire = new SoldierDataStep
                            {
                                keyAction = SoldierActionKey.Fire,
                                data = actionFire,
                            };
                            AddStepInList(soldierDataFire, isDataLoop);
                            
                            SoldierActionAimOutCoverData actionAimOutCoverData = new SoldierActionAimOutCoverData()
                            {
                                parent = this,
                            };

                            SoldierDataStep soldierDataAimOutCover = new SoldierDataStep
                            {
                                keyAction = SoldierActionKey.AimOutCover,
                                data = actionAimOutCoverData,
                            };
                            
                            AddStepInList(soldierDataAimOutCover, isDataLoop);
                            break;
                        }
                        
                        case TypePointAttackAction.Grenade:
                        {
                            SoldierActionAimInCoverData actionAimInCoverData = new SoldierActionAimInCoverData()
                            {
                                parent = this,
                                timeDelay = pointPickup.SoldierStayActionData.listAttackActionData[i].delayTime,
                                cover = pointPickup.cover,
                            };

                            SoldierDataStep soldierDataAimInCover = new SoldierDataStep
                            {
                                keyAction = SoldierActionKey.AimInCover,
                                data = actionAimInCoverData,
                            };
                            
                            AddStepInList(soldierDataAimInCover, isDataLoop);
                            
                            // With isFireOnly set, the grenade between aim-in and aim-out is
                            // replaced by a Fire with no delay.
                            if (dataCreateSoldier.isFireOnly == false)
                            {
                                SoldierActionGrenadeData actionGrenade = new SoldierActionGrenadeData()
                                {
                                    parent = this,
                                };

                                SoldierDataStep soldierDataGrenade = new SoldierDataStep
                                {
                                    keyAction = SoldierActionKey.Grenade,
                                    data = actionGrenade,
                                };
                                
                                AddStepInList(soldierDataGrenade, isDataLoop);
                            }
                            else
                            {
                                SoldierActionFireData actionFire = new SoldierActionFireData()
                                {
                                    parent = this,
                                    timeDelay = 0,
                                };

                                SoldierDataStep soldierDataFire = new SoldierDataStep
                                {
                                    keyAction = SoldierActionKey.Fire,
                                    data = actionFire,
                                };
                                
                                AddStepInList(soldierDataFire, isDataLoop);
                            }

                            SoldierActionAimOutCoverData actionAimOutCoverData = new SoldierActionAimOutCoverData()
                            {
                                parent = this,
                            };

                            SoldierDataStep soldierDataAimOutCover = new SoldierDataStep
                            {
                                keyAction = SoldierActionKey.AimOutCover,
                                data = actionAimOutCoverData,
                            };
                            
                            AddStepInList(soldierDataAimOutCover, isDataLoop);
                            
                            break;
                        }
                    }
                }
                else
                {
                    // Attacks without cover are queued as single steps with no delay, ignoring the
                    // entry's delayTime.
                    switch (pointPickup.SoldierStayActionData.listAttackActionData[i].attackAction)
                    {
                        case TypePointAttackAction.Fire:
                        {
                            SoldierActionFireData actionFire = new SoldierActionFireData()
                            {
                                parent = this,
                                timeDelay = 0,
                            };

                            SoldierDataStep soldierDataFire = new SoldierDataStep
                            {
                                keyAction = SoldierActionKey.Fire,
                                data = actionFire,
                            };
                            
                            AddStepInList(soldierDataFire, isDataLoop);
                            break;
                        }
                        
                        case TypePointAttackAction.Grenade:
                        {
                            if (dataCreateSoldier.isFireOnly == false)
                            {
                                SoldierActionGrenadeData actionGrenade = new SoldierActionGrenadeData()
                                {
                                    parent = this,
                                };

                                SoldierDataStep soldierDataGrenade = new SoldierDataStep
                                {
                                    keyAction = SoldierActionKey.Grenade,
                                    data = actionGrenade,
                                };
                                
                                AddStepInList(soldierDataGrenade, isDataLoop);
                            }
                            else
                            {
                                SoldierActionFireData actionFire = new SoldierActionFireData()
                                {
                                    parent = this,
                                    timeDelay = 0,
                                };

                                SoldierDataStep soldierDataFire = new SoldierDataStep
                                {
                                    keyAction = SoldierActionKey.Fire,
                                    data = actionFire,
                                };
                                
                                AddStepInList(soldierDataFire, isDataLoop);
                            }
                            
                            break;
                        }
                    }
                }
            }
        }
        
        // Post-stay movement is queued last, after every attack for this point.
        switch (pointPickup.typePointAfterStayAction)
        {
            case TypePointAfterStayAction.ClimbToStand:
            {
                SoldierActionClimbToStandData actionClimbToStandData = new SoldierActionClimbToStandData()
                {
                    parent = this,
                };

                SoldierDataStep soldierDataClimbToStand = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.ClimbToStand,
                    data      = actionClimbToStandData,
                };

                AddStepInList(soldierDataClimbToStand, isDataLoop);
                break;
            }
            
            case TypePointAfterStayAction.Vault:
            {
                SoldierActionVaultData actionVaultData = new SoldierActionVaultData()
                {
                    parent = this,
                };

                SoldierDataStep soldierDataVault = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.Vault,
                    data = actionVaultData,
                };
                
                AddStepInList(soldierDataVault, isDataLoop);
                break;
            }
        }
    }
    
    /// <summary>
    /// Randomises each free-fight point from the scene config, then builds its movement and stay
    /// steps. The writes land on the PointPickup objects held in SceneConfig, so anything else
    /// reading that list later sees the randomised move and stay types.
    /// </summary>
    private void ParseDataFreeFight()
    {
        // Every soldier reads the same scene list, so each call re-rolls the shared points.
        List<PointPickup> lsPoint = SceneConfig.instance.misisonConfig.listPointPickUpsFreeFight;

        for (int i = 0; i < lsPoint.Count; i++)
        {
            System.Array valuesMove = Enum.GetValues(typeof(TypeSoldierMove));
            // Random.Range with ints excludes its max, so the pick is between position 2 and
            // Length-3 of the array Enum.GetValues returns (sorted by underlying value). With 7
            // values, positions 2, 3 or 4 can come up; the first two and last two never do.
            TypeSoldierMove valueRandomMove = (TypeSoldierMove)valuesMove.GetValue(UnityEngine.Random.Range(2, valuesMove.Length - 2));

            lsPoint[i].typeMove = valueRandomMove;
            
            //add random afterstayaction
            List<TypePointAfterStayAction> lsTypePointAfterStayAction = new List<TypePointAfterStayAction>();
            // Candidate after-stay actions: Vault or nothing, chosen with equal odds.
            lsTypePointAfterStayAction.Add(TypePointAfterStayAction.Vault);
            lsTypePointAfterStayAction.Add(TypePointAfterStayAction.None);

            // A crouch cover re-rolls the after-stay; a non-crouch cover keeps whatever value the
            // point already had; no cover clears it to None.
            if (lsPoint[i].cover != null)
            {
                if (lsPoint[i].cover.crouch)
                {
                    lsPoint[i].typePointAfterStayAction = lsTypePointAfterStayAction[UnityEngine.Random.Range(0, lsTypePointAfterStayAction.Count)];
                }
            }
            else
            {
                lsPoint[i].typePointAfterStayAction = TypePointAfterStayAction.None;
            }

            // Index 0 is None; indices 1 and 2 are the two move-around variants.
            List<TypePointStayAction> lsTypePointStayAction = new List<TypePointStayAction>();
            lsTypePointStayAction.Add(TypePointStayAction.None);
            lsTypePointStayAction.Add(TypePointStayAction.CrouchMoveArroundPoint);
            lsTypePointStayAction.Add(TypePointStayAction.MoveAroundPoint);

            // Points with move-around positions always pick one of the two move-around variants
            // (Range(1, 3) gives 1 or 2); points without them get None.
            if (lsPoint[i].listTransPosMoveArround.Count > 0)
            {
                lsPoint[i].typePointStayAction  = lsTypePointStayAction[UnityEngine.Random.Range(1, lsTypePointStayAction.Count)];
            }
            else
            {
                lsPoint[i].typePointStayAction  = lsTypePointStayAction[0];
            }
            
            PointPickup pointPickup = lsPoint[i];
                        
            // As in the main queue, a sprint gets no parallel attack list.
            if (pointPickup.typeMove == TypeSoldierMove.SPRINT)
            {
                SoldierActionSprintData actionSprintData = new SoldierActionSprintData()
                {
                    parent = this,
                    pointPickup = pointPickup,
                };

                SoldierDataStep soldierDataSprint = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.Sprint,
                    data = actionSprintData,
                };
                
                AddStepFreeFightInList(soldierDataSprint);
            }
            else
            {
                SoldierActionMoveData actionMoveData = new SoldierActionMoveData()
                {
                    parent = this,
                    pointPickup = pointPickup,
                    speedMove = (int)pointPickup.typeMove,
                };
                
                SoldierDataStep soldierDataMove = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.Move,
                    data = actionMoveData,
                };
                
                List<SoldierDataStep> lsMovePointData_step2 = new List<SoldierDataStep>();
                lsMovePointData_step2.Add(soldierDataMove);
                
                SoldierDataListStep dataListMove = new SoldierDataListStep
                {
                    steps = lsMovePointData_step2
                };

                List<SoldierDataListStep> lsMovePointData_step1 = new List<SoldierDataListStep>();
                lsMovePointData_step1.Add(dataListMove);

                List<SoldierDataStep> lsStepAttack = new List<SoldierDataStep>();
                // One or two attacks run alongside the move, since the int max of Range(1, 3) is
                // exclusive.
                var loop = UnityEngine.Random.Range(1, 3);
                
                for (int j = 0; j < loop; j++)
                {
                    var value = UnityEngine.Random.Range(0.0f, 1.0f);

                    // Forcing the roll to 0.8 keeps it under the 0.9 threshold, so fire-only
                    // soldiers always fire.
                    if (dataCreateSoldier.isFireOnly)
                    {
                        value = 0.8f;
                    }
                    
                    // A roll below 0.9 fires after a 1 second delay, which is about 90% of the
                    // time; otherwise a grenade is thrown.
                    if (value < 0.9f)
                    {
                        SoldierActionFireData actionFire = new SoldierActionFireData()
                        {
                            parent = this,
                            timeDelay = 1.0f,
                        };
                        
                        SoldierDataStep soldierDataFire = new SoldierDataStep
                        {
                            keyAction = SoldierActionKey.Fire,
                            data      = actionFire,
                        };
                        lsStepAttack.Add(soldierDataFire);
                    }
                    else
                    {
                        SoldierActionGrenadeData actionGrenade = new SoldierActionGrenadeData()
                        {
                            parent = this,
                        };

                        SoldierDataStep soldierDataGrenade = new SoldierDataStep
                        {
                            keyAction = SoldierActionKey.Grenade,
                            data = actionGrenade,
                        };
                        lsStepAttack.Add(soldierDataGrenade);
                    }
                }
                
                SoldierDataListStep steps = new SoldierDataListStep()
                {
                    steps = lsStepAttack
                };
                
                // The attack list starts together with the move, as in the main queue.
                lsMovePointData_step1.Add(steps);
                
                SoldierDataBigStep dataBigStepMove = new SoldierDataBigStep()
                {
                    bigSteps = lsMovePointData_step1
                };
                
                lsStepFreeFight.Add(dataBigStepMove);
            }

            // The stay and after-stay steps for this point follow its movement step in the
            // free-fight queue.
            GetDataFreeFight(pointPickup);
        }
    }

    /// <summary>
    /// Builds free-fight steps for one point. A move-around stay gets a parallel list of 2 to 4
    /// random attacks. No stay gives an optional cover snap plus 2 or 3 attack rounds, each as
    /// separate sequential big steps. A Vault is queued only when the point has cover.
    /// </summary>
    private void GetDataFreeFight(PointPickup pointPickupFreefight)
    {
        var pointPickup = pointPickupFreefight;
        
        // The move-around list and the attack list go into one big step, so the soldier fires
        // while circling the point.
        if (pointPickup.typePointStayAction != TypePointStayAction.None)
        {
            List<SoldierDataStep> lsDataStep = new List<SoldierDataStep>();
            
            if (pointPickup.typePointStayAction == TypePointStayAction.MoveAroundPoint)
            {
                SoldierActionMoveAroundPointData actionMoveAroundPoint = new SoldierActionMoveAroundPointData()
                {
                    parent = this,
                    pointPickup = pointPickup,
                    speedMove = 2,
                };
                
                SoldierDataStep soldierDataMoveAroundPoint = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MoveAroundPoint,
                    data      = actionMoveAroundPoint,
                };
                
                lsDataStep.Add(soldierDataMoveAroundPoint);
            }
            else if (pointPickup.typePointStayAction == TypePointStayAction.CrouchMoveArroundPoint)
            {
                SoldierActionMoveAroundPointData actionMoveAroundPoint = new SoldierActionMoveAroundPointData()
                {
                    parent = this,
                    pointPickup = pointPickup,
                    speedMove = 1,
                };

                SoldierDataStep soldierDataMoveAroundPoint = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MoveAroundPoint,
                    data = actionMoveAroundPoint,
                };
                lsDataStep.Add(soldierDataMoveAroundPoint);
            }

            SoldierDataListStep dataListStep = new SoldierDataListStep
            {
                steps = lsDataStep
            };

            List<SoldierDataListStep> lsDataListStep = new List<SoldierDataListStep>();
            lsDataListStep.Add(dataListStep);
            
            List<SoldierDataStep> lsStepAttack = new List<SoldierDataStep>();
            // Range(2, 5) yields 2, 3 or 4 attacks.
            var loop = UnityEngine.Random.Range(2, 5);

            for (int j = 0; j < loop; j++)
            {
                var value = UnityEngine.Random.Range(0.0f, 1.0f);

                if (dataCreateSoldier.isFireOnly)
                {
                    value = 0.8f;
                }
                
                if (value < 0.9f)
                {
                    SoldierActionFireData actionFire = new SoldierActionFireData()
                    {
                        parent = this,
                        timeDelay = 1.0f,
                    };
                        
                    SoldierDataStep soldierDataFire = new SoldierDataStep
                    {
                        keyAction = SoldierActionKey.Fire,
                        data      = actionFire,
                    };
                    lsStepAttack.Add(soldierDataFire);
                }
                else
                {
                    SoldierActionGrenadeData actionGrenade = new SoldierActionGrenadeData()
                    {
                        parent = this,
                    };

                    SoldierDataStep soldierDataGrenade = new SoldierDataStep
                    {
                        keyAction = SoldierActionKey.Grenade,
                        data      = actionGrenade,
                    };
                        
                    lsStepAttack.Add(soldierDataGrenade);
                }
            }
                
            SoldierDataListStep steps = new SoldierDataListStep()
            {
                steps = lsStepAttack
            };

            lsDataListStep.Add(steps);
            
            SoldierDataBigStep dataBigStepCliff = new SoldierDataBigStep()
            {
                bigSteps = lsDataListStep
            };
            lsStepFreeFight.Add(dataBigStepCliff);
        }

        // When there is no stay action, the cover snap and attack rounds below replace the
        // move-around big step.
        if (pointPickup.typePointStayAction == TypePointStayAction.None)
        {
            //add cover action
            if (pointPickup.cover != null)
            {
                SoldierActionSnapToCoverData actionSnapToCoverData = new SoldierActionSnapToCoverData()
                {
                    parent = this,
                    cover = pointPickup.cover,
                };

                SoldierDataStep soldierSnapToCover = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.SnapToCover,
                    data = actionSnapToCoverData,
                };
                
                AddStepFreeFightInList(soldierSnapToCover);
            }
            
            //add StayAction 
            var looop = UnityEngine.Random.Range(2, 4);

            // Range(2, 4) gives 2 or 3 rounds. With cover, each round is aim-in (2 s delay), an
            // attack, then aim-out, all as separate big steps.
            for (int i = 0; i < looop; i++)
            {
                // In cover, the 90/10 roll is not forced for fire-only soldiers; instead, the
                // grenade branch swaps in a Fire when isFireOnly is set.
                if (pointPickup.cover != null)
                {
                    var value = UnityEngine.Random.Range(0.0f, 1.0f);

                    // About 90% of rounds fire from cover; the rest throw a grenade from cover.
                    if (value < 0.9f)
                    {
                        SoldierActionAimInCoverData actionAimInCoverData = new SoldierActionAimInCoverData()
                        {
                            parent = this,
                            timeDelay = 2.0f,
                            cover = pointPickup.cover,
                        };

                        SoldierDataStep soldierDataAimInCover = new SoldierDataStep
                        {
                            keyAction = SoldierActionKey.AimInCover,
                            data = actionAimInCoverData,
                        };
                            
                        AddStepFreeFightInList(soldierDataAimInCover);

                        SoldierActionFireData actionFire = new SoldierActionFireData()
                        {
                            parent = this,
                            timeDelay = 0,
                        };

                        SoldierDataStep soldierDataFire = new SoldierDataStep
                        {
                            keyAction = SoldierActionKey.Fire,
                            data = actionFire,
                        };
                        AddStepFreeFightInList(soldierDataFire);

                        SoldierActionAimOutCoverData actionAimOutCoverData = new SoldierActionAimOutCoverData()
                        {
                            parent = this,
                        };

                        SoldierDataStep soldierDataAimOutCover = new SoldierDataStep
                        {
                            keyAction = SoldierActionKey.AimOutCover,
                            data = actionAimOutCoverData,
                        };
                            
                        AddStepFreeFightInList(soldierDataAimOutCover);
                    }
                    else
                    {
                        SoldierActionAimInCoverData actionAimInCoverData = new SoldierActionAimInCoverData()
                        {
                            parent = this,
                            timeDelay = 2.0f,
                            cover = pointPickup.cover,
                        };

                        SoldierDataStep soldierDataAimInCover = new SoldierDataStep
                        {
                            keyAction = SoldierActionKey.AimInCover,
                            data = actionAimInCoverData,
                        };
                            
                        AddStepFreeFightInList(soldierDataAimInCover);
                            
                        if (dataCreateSoldier.isFireOnly == false)
                        {
                            SoldierActionGrenadeData actionGrenade = new SoldierActionGrenadeData()
                            {
                                parent = this,
                            };

                            SoldierDataStep soldierDataGrenade = new SoldierDataStep
                            {
                                keyAction = SoldierActionKey.Grenade,
                                data = actionGrenade,
                            };
                                
                            AddStepFreeFightInList(soldierDataGrenade);
                        }
                        else
                        {
                            SoldierActionFireData actionFire = new SoldierActionFireData()
                            {
                                parent = this,
                                timeDelay = 0,
                            };

                            SoldierDataStep soldierDataFire = new SoldierDataStep
                            {
                                keyAction = SoldierActionKey.Fire,
                                data = actionFire,
                            };
                                
                            AddStepFreeFightInList(soldierDataFire);
                        }

                        SoldierActionAimOutCoverData actionAimOutCoverData = new SoldierActionAimOutCoverData()
                        {
                            parent = this,
                        };

                        SoldierDataStep soldierDataAimOutCover = new SoldierDataStep
                        {
                            keyAction = SoldierActionKey.AimOutCover,
                            data = actionAimOutCoverData,
                        };
                            
                        AddStepFreeFightInList(soldierDataAimOutCover);
                    }
                }
                else
                {
                    // In the open, fire-only soldiers are forced onto the Fire branch by fixing
                    // the roll at 0.8.
                    var value = UnityEngine.Random.Range(0.0f, 1.0f);

                    if (dataCreateSoldier.isFireOnly)
                    {
                        value = 0.8f;
                    }
                    
                    if (value < 0.9f)
                    {
                        SoldierActionFireData actionFire = new SoldierActionFireData()
                        {
                            parent = this,
                            timeDelay = 0,
                        };

                        SoldierDataStep soldierDataFire = new SoldierDataStep
                        {
                            keyAction = SoldierActionKey.Fire,
                            data = actionFire,
                        };
                            
                        AddStepFreeFightInList(soldierDataFire);
                    }
                    else
                    {
                        SoldierActionGrenadeData actionGrenade = new SoldierActionGrenadeData()
                        {
                            parent = this,
                        };

                        SoldierDataStep soldierDataGrenade = new SoldierDataStep
                        {
                            keyAction = SoldierActionKey.Grenade,
                            data = actionGrenade,
                        };
                            
                        AddStepFreeFightInList(soldierDataGrenade);
                    }
                }
            }
        }

        // The random after-stay can only be Vault or None here, and a Vault is dropped when the
        // point has no cover.
        switch (pointPickup.typePointAfterStayAction)
        {
            case TypePointAfterStayAction.Vault:
            {
                if (pointPickup.cover != null)
                {
                    SoldierActionVaultData actionVault = new SoldierActionVaultData()
                    {
                        parent = this,
                    };

                    SoldierDataStep soldierDataVault = new SoldierDataStep
                    {
                        keyAction = SoldierActionKey.Vault,
                        data = actionVault,
                    };
                
                    AddStepFreeFightInList(soldierDataVault);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Skips the rest of the current phase and jumps to the next movement big step. In the main
    /// queue, if no later movement exists, it hands off to another queue. In free fight, it wraps
    /// around to the first movement step.
    /// </summary>
    public void ForceStep()
    {
        if (!isModeFreeFight)
        {
            int lg = 0;
            
            // Example: listIndexStepMove [1, 3, 5] with indexSteplv_1 at 3. Indices 1 and 3 are
            // not ahead, 5 is, so the index becomes 4 and DoStepBySteplv_1 advances it to 5.
            for (int i = 0; i < listIndexStepMove.Count; i++)
            {
                lg = listIndexStepMove[i];

                // Setting the index one below the target works because DoStepBySteplv_1 increments
                // before reading.
                if (lg > indexSteplv_1)
                {
                    indexSteplv_1 = lg - 1;
                    DoStepBySteplv_1();
                    break;
                }
                else if (lg <= indexSteplv_1 && i >= listIndexStepMove.Count - 1)
                {
                    // This hand-off only fires on the last entry, when no movement step lies
                    // ahead. Spawn data with id 2 stays on the main queue, and DoStepBySteplv_1
                    // then either plays the next main step or, past the end, picks the
                    // freeFightType branch. Every other id starts the free-fight queue without
                    // setting isModeFreeFight, so that queue's waiter later continues with the
                    // loop queue.
                    if (dataCreateSoldier.id != 2)
                    {
                        DoStepBySteplv_1_FREEFIGHT();
                    }
                    else
                    {
                        DoStepBySteplv_1();
                    }
                }
            }
        }
        else
        {
            int lg = 0;
            
            // If no index lies ahead, the last iteration resets the index to -1, so the call below
            // restarts at the first free-fight big step. With an empty index list the loop does
            // nothing and play just moves to the next big step.
            for (int i = 0; i < listIndexStepMoveFreeFight.Count; i++)
            {
                lg = listIndexStepMoveFreeFight[i];

                if (lg > indexSteplv_1_FreeFight)
                {   
                    indexSteplv_1_FreeFight = lg - 1;
                    break;
                }
                else if (lg <= indexSteplv_1_FreeFight  && i >= listIndexStepMoveFreeFight.Count - 1)
                {   
                    indexSteplv_1_FreeFight = -1;
                }
            }
            
            // Runs in every free-fight case, whether the index was moved, reset or left alone.
            DoStepBySteplv_1_FREEFIGHT();
        }
    }
    
    #region flow parse data

    /// <summary>
    /// Plays the next main big step, or, once the main queue is used up, switches to the phase
    /// chosen by freeFightType.
    /// </summary>
    private void DoStepBySteplv_1() //default
    {
        indexSteplv_1++;

        if (indexSteplv_1 < lsStep.Count)
        {
            // totalStep counts every leaf step across all lists of the big step. A move list
            // [Move] plus an attack list [Fire, Fire] gives 3.
            int totalStep = 0;

            foreach (var val in lsStep[indexSteplv_1].bigSteps)
            {
                foreach (var val1 in val.steps)
                {
                    totalStep++;
                }
            }
            
            // Starts all lists of the big step before the waiter is started. The waiter then
            // advances once the counter reaches totalStep.
            DoStepBySteplv_2(lsStep[indexSteplv_1]);

            // Cancels any earlier waiter so that two waiters cannot both advance the queue.
            StopCoroutine("WaitDoneSteplv2");
            StartCoroutine("WaitDoneSteplv2", totalStep);
        }
        else
        {
            //change mode free fight
            switch (dataCreateSoldier.freeFightType)
            {
                // The loop queue repeats without end, and its own index keeps its value across
                // calls.
                case FreeFightType.attack_loop:
                    DoStepBySteplv_1_LOOP();
                    break;
                
                case FreeFightType.attack_melee:
                    // The melee action is launched once and nothing waits for it to finish.
                    DoStep_MELEE();
                    break;
                
                case FreeFightType.tactic:
                    // The flag is set before the call so that the free-fight waiter keeps cycling
                    // the free-fight queue rather than falling back to the loop queue.
                    isModeFreeFight = true;
                    DoStepBySteplv_1_FREEFIGHT();
                    break;
            }
        }
    }

    /// <summary>
    /// Resets the shared completion counter, then launches every list of the big step in the same
    /// frame; each list then runs its own steps one at a time.
    /// </summary>
    private void DoStepBySteplv_2(SoldierDataBigStep dataBigStep)
    {
        countDoneStep = 0;

        for (int i = 0; i < dataBigStep.bigSteps.Count; i++)
        {
            DoStepBySteplv_3(dataBigStep.bigSteps[i]);
        }
    }

    /// <summary>
    /// Starting at -1 makes DoStep begin with the list's first step.
    /// </summary>
    private void DoStepBySteplv_3(SoldierDataListStep ls)
    {
        int indexSteplv_3 = -1;
        DoStep(indexSteplv_3, ls);
    }

    /// <summary>
    /// Runs one step of a list and, from that step's completion callback, counts it and starts the
    /// next one. The list thus advances only as actions finish, and the counter grows by one per
    /// finished step.
    /// </summary>
    private void DoStep(int indexSteplv_3, SoldierDataListStep ls) //default
    {
        indexSteplv_3++;

        if (indexSteplv_3 < ls.steps.Count)
        {
            SoldierDataStep data = ls.steps[indexSteplv_3];
            // The lambda captures this call's incremented index, so each callback continues from
            // the correct position in the list.
            DoAction(data.keyAction, data.data, x =>
            {
                countDoneStep++;

                DoStep(indexSteplv_3, ls);
            });
        }
    }

    /// <summary>
    /// Holds the main queue on the current big step until every leaf step has called back. A big
    /// step with no leaf steps has a total of 0, so it passes on the first check.
    /// </summary>
    private IEnumerator WaitDoneSteplv2(int totalStep) //default
    {
        yield return new WaitUntil(() => countDoneStep >= totalStep);
        
        DoStepBySteplv_1();
    }
    
    /// <summary>
    /// Plays the next loop big step; past the end, it replays from index 0 so the loop repeats.
    /// </summary>
    private void DoStepBySteplv_1_LOOP() //default
    {
        indexSteplv_1_Loop++;

        if (indexSteplv_1_Loop < lsStepLoop.Count)
        {
            int totalStep = 0;

            foreach (var val in lsStepLoop[indexSteplv_1_Loop].bigSteps)
            {
                foreach (var val1 in val.steps)
                {
                    totalStep++;
                }
            }
            
            DoStepBySteplv_2_LOOP(lsStepLoop[indexSteplv_1_Loop]);

            StopCoroutine("WaitDoneSteplv2_LOOP");
            StartCoroutine("WaitDoneSteplv2_LOOP", totalStep);
        }
        else
        {
            // An empty loop queue just stops; the soldier is left with no scripted action.
            if (lsStepLoop.Count == 0)
            {
                return;
            }
            
            // Jumps straight to 0 instead of -1, because this branch plays the step itself rather
            // than incrementing first.
            indexSteplv_1_Loop = 0;
            
            int totalStep = 0;

            foreach (var val in lsStepLoop[indexSteplv_1_Loop].bigSteps)
            {
                foreach (var val1 in val.steps)
                {
                    totalStep++;
                }
            }
            
            DoStepBySteplv_2_LOOP(lsStepLoop[indexSteplv_1_Loop]);

            StopCoroutine("WaitDoneSteplv2_LOOP");
            StartCoroutine("WaitDoneSteplv2_LOOP", totalStep);
        }
    }

    /// <summary>
    /// Loop counterpart of DoStepBySteplv_2, using countDoneStepLoop.
    /// </summary>
    private void DoStepBySteplv_2_LOOP(SoldierDataBigStep dataBigStep)
    {
        countDoneStepLoop = 0;

        for (int i = 0; i < dataBigStep.bigSteps.Count; i++)
        {
            DoStepBySteplv_3_LOOP(dataBigStep.bigSteps[i]);
        }
    }

    private void DoStepBySteplv_3_LOOP(SoldierDataListStep ls)
    {
        int indexSteplv_3 = -1;
        DoStep_LOOP(indexSteplv_3, ls);
    }

    /// <summary>
    /// Loop counterpart of DoStep; each completed step bumps countDoneStepLoop and starts the next
    /// in its list.
    /// </summary>
    private void DoStep_LOOP(int indexSteplv_3, SoldierDataListStep ls) //default
    {
        indexSteplv_3++;

        if (indexSteplv_3 < ls.steps.Count)
        {
            SoldierDataStep data = ls.steps[indexSteplv_3];
            DoAction(data.keyAction, data.data, x =>
            {
                countDoneStepLoop++;
                DoStep_LOOP(indexSteplv_3, ls);
            });
        }
    }

    /// <summary>
    /// Waits for the loop big step's leaf count, then plays the next loop step, which keeps the
    /// cycle going.
    /// </summary>
    private IEnumerator WaitDoneSteplv2_LOOP(int totalStep) //default
    {
        yield return new WaitUntil(() => countDoneStepLoop >= totalStep);

        DoStepBySteplv_1_LOOP();
    }
    
    //DO MELEE FIRE
    private void DoStep_MELEE() //default
    {
        // Launches every melee step at once with empty callbacks. No counter or waiter is
        // involved, so after this the soldier's scripted queue ends.
        foreach (var val in lsStepMelee)
        {
            foreach (var val1 in val.bigSteps)
            {
                foreach (var val2 in val1.steps)
                {
                    DoAction(val2.keyAction, val2.data, x =>
                    {
                        //do nothing
                    });
                }
            }
        }
    }
    
    //DO FREE FIGHT
    private void DoStepBySteplv_1_FREEFIGHT() //default
    {
        // Plays the next free-fight big step and restarts from 0 after the last one, the same way
        // as the loop queue.
        indexSteplv_1_FreeFight++;

        if (indexSteplv_1_FreeFight < lsStepFreeFight.Count)
        {
            int totalStep = 0;

            foreach (var val in lsStepFreeFight[indexSteplv_1_FreeFight].bigSteps)
            {
                foreach (var val1 in val.steps)
                {
                    totalStep++;
                }
            }
            
            DoStepBySteplv_2_FREEFIGHT(lsStepFreeFight[indexSteplv_1_FreeFight]);

            StopCoroutine("WaitDoneSteplv2_FREEFIGHT");
            StartCoroutine("WaitDoneSteplv2_FREEFIGHT", totalStep);
        }
        else
        {
            // With no free-fight points, nothing runs and no waiter is started.
            if (lsStepFreeFight.Count == 0)
            {
                return;
            }
            
            indexSteplv_1_FreeFight = 0;
            
            int totalStep = 0;

            foreach (var val in lsStepFreeFight[indexSteplv_1_FreeFight].bigSteps)
            {
                foreach (var val1 in val.steps)
                {
                    totalStep++;
                }
            }
            
            DoStepBySteplv_2_FREEFIGHT(lsStepFreeFight[indexSteplv_1_FreeFight]);

            StopCoroutine("WaitDoneSteplv2_FREEFIGHT");
            StartCoroutine("WaitDoneSteplv2_FREEFIGHT", totalStep);
        }
    }

    /// <summary>
    /// Free-fight counterpart of DoStepBySteplv_2, resetting countDoneStepFreeFight before
    /// launching the lists.
    /// </summary>
    private void DoStepBySteplv_2_FREEFIGHT(SoldierDataBigStep dataBigStep)
    {
        countDoneStepFreeFight = 0;

        for (int i = 0; i < dataBigStep.bigSteps.Count; i++)
        {
            DoStepBySteplv_3_FREEFIGHT(dataBigStep.bigSteps[i]);
        }
    }

    private void DoStepBySteplv_3_FREEFIGHT(SoldierDataListStep ls)
    {
        int indexSteplv_3 = -1;
        DoStep_FREEFIGHT(indexSteplv_3, ls);
    }

    private void DoStep_FREEFIGHT(int indexSteplv_3, SoldierDataListStep ls) //default
    {
        indexSteplv_3++;

        if (indexSteplv_3 < ls.steps.Count)
        {
            SoldierDataStep data = ls.steps[indexSteplv_3];
            
            DoAction(data.keyAction, data.data, x =>
            {
                countDoneStepFreeFight++;
                DoStep_FREEFIGHT(indexSteplv_3, ls);
            });
        }
    }

    /// <summary>
    /// After each free-fight big step, continues free fight only when isModeFreeFight is set.
    /// Otherwise, as when ForceStep starts free fight from the main queue, it moves on to the loop
    /// queue.
    /// </summary>
    private IEnumerator WaitDoneSteplv2_FREEFIGHT(int totalStep) //default
    {
        yield return new WaitUntil(() => countDoneStepFreeFight >= totalStep);

        if (isModeFreeFight)
        {
            DoStepBySteplv_1_FREEFIGHT();
        }
        else
        {
            DoStepBySteplv_1_LOOP();
        }
    }

    #endregion
    
    #endregion

    #region event
    
    /// <summary>
    /// Handles a player grenade blast. A soldier exactly at rangeAffect distance is still hit,
    /// since the check uses less-or-equal.
    /// </summary>
    public void OnPlayerGrenadeExplode(Vector3 posExplode, float rangeAffect, int damage)
    {
        if (Vector3.Distance(posExplode, transform.position) <= rangeAffect)
        {
            // Marks the damage as grenade damage so the kill report credits a grenade if this
            // blast kills.
            isDieByGreanade = true;
            OnApplyForceExploseRagdoll(posExplode, range: rangeAffect, force: 1500, upward: 10, damage);
        }
    }

    /// <summary>
    /// Handles a map object explosion. It uses the same range, force and damage path as a grenade
    /// but is not credited as a grenade kill.
    /// </summary>
    public void OnPlayerExplosionObjectMap(Vector3 posExplode, float rangeAffect , int damage)
    {
        if (Vector3.Distance(posExplode, transform.position) <= rangeAffect)
        {
            isDieByGreanade = false;
            OnApplyForceExploseRagdoll(posExplode, range: rangeAffect, force: 1500, upward: 10, damage);
        }
    }
    
    #endregion

    #region damage

    /// <summary>
    /// Subtracts blast damage directly, with no weapon factor, and updates the health bar. On a
    /// lethal hit, it fills the kill report, runs OnDead, and pushes every ragdoll muscle inside
    /// the blast sphere away from the centre.
    /// </summary>
    public override void OnApplyForceExploseRagdoll(Vector3 explosionPos, float range, float force, float upward, int damage)
    {
        if (!isAlive)
        {
            return;
        }
        
        // HP can go below zero; the death check uses less-or-equal.
        currentHP -= damage;
        
        if (enemyHub != null)
        {
            enemyHub.UpdateTarget(anchorHub);
            // The float cast keeps the fraction from collapsing to 0: 30 HP of 100 gives 0.3
            // rather than integer 0.
            enemyHub.UpdateHealth(currentHP / (float) maxHP);
        }
        
        if (currentHP <= 0)
        {
            paramDie.enemyType  = EnemyType;
            paramDie.enemyID    = ID;
            
            paramDie.isHeadShot = false;
            paramDie.isKillByGrenade = isDieByGreanade;

            // The weapon id in the report depends only on whether the last blast came from a
            // player grenade.
            if (!isDieByGreanade)
            {
                paramDie.idWeapon = 0;
            }
            else
            {
                paramDie.idWeapon = 100;
            }

            // OnDead runs before the muscles are hit, so the soldier is already ragdolled and its
            // handlers are removed when the push lands.
            OnDead(3.0f);
            
            // Collects all colliders in the blast sphere, which can include other soldiers'
            // muscles, and hits every one that carries a MuscleCollisionBroadcaster.
            Collider[] collds = Physics.OverlapSphere(explosionPos, range);
            for (int i = 0; i < collds.Length; i++)
            {
                MuscleCollisionBroadcaster muscleColl = collds[i].GetComponent<MuscleCollisionBroadcaster>();
                if (muscleColl != null)
                {
                    Vector3 posistion = collds[i].transform.position - explosionPos;
                    // The direction is normalised, so the push strength does not depend on
                    // distance: with force 1500 it is 450 along the line from the blast centre.
                    muscleColl.Hit(5f, force * posistion.normalized * 0.3f, explosionPos);
                }
            }
        }
        
        // The base handler runs on every hit that passes the alive check, lethal or not.
        base.OnApplyForceExploseRagdoll(explosionPos, range, force, upward, damage);
    }

    /// <summary>
    /// kill enemy ? start delay : nothing 
    /// </summary>
    /// <param name="bone">enemy ragdoll object</param>
    /// <param name="force">player gun force</param>
    /// <param name="point">hit ragdoll position</param>
    /// <param name="damage">damage to take</param>
    /// <param name="typeBody">types various</param>
    /// <param name="idWeapon">types various</param>
    /// <param name="callBack">types various</param>
    public override void OnApplyForceRagdoll(Rigidbody bone, Vector3 force, Vector3 point, int damage, TypeBodyHit typeBody, int idWeapon, Action<object> callBack)
    {
        // Hits on a dead soldier are dropped before any damage or effect.
        if (!isAlive)
        {
            return;
        }
        
        // Runs first so that the lookup below uses the factor for this weapon id.
        CalculateDamageHitFactor(idWeapon);
        
        if (typeBody == TypeBodyHit.HEAD)
        {
            // Head shots are scaled and rounded up: 20 damage with a factor of 2.5 gives 50.
            damage = Mathf.CeilToInt(ConfigManager.configDefault.headShotFactor * damage);
        }

        // The per-weapon factor applies after the head-shot scaling and also rounds up: 50 damage
        // at factor 0.75 removes ceil(37.5) = 38 HP.
        currentHP -= Mathf.CeilToInt(damage * dicDamageFactor[idWeapon]);
        enemyHub.UpdateTarget(anchorHub);
        // The float cast keeps the displayed fraction from being truncated to 0.
        enemyHub.UpdateHealth(currentHP / (float) maxHP);
        
        if (currentHP <= 0)
        {
            //send data kill info
            paramDie.enemyType = EnemyType;
            paramDie.enemyID = ID;
            // The kill report records a head shot and the weapon that scored the lethal hit.
            paramDie.isHeadShot = typeBody == TypeBodyHit.HEAD;
            paramDie.isKillByGrenade = false;
            paramDie.idWeapon = idWeapon;

            OnDead(3.0f);

            // Only the bone actually struck gets the push, at half the incoming force.
            MuscleCollisionBroadcaster muscleColl = bone.GetComponent<MuscleCollisionBroadcaster>();
            if (muscleColl != null)
            {
                muscleColl.Hit(5f, force * 0.5f, point);
            }
        }
        else
        {
            // Non-lethal hits play the hit effect; lethal ones go through OnDead instead.
            OnHitEffect();
        }
        
        // The base receives the head-scaled damage, not the weapon-factor amount subtracted from
        // currentHP above.
        base.OnApplyForceRagdoll(bone, force, point, damage, typeBody, idWeapon, callBack);
    }
    
    #endregion

    #region dead
    
    /// <summary>
    /// Puts the soldier into its dead state: the weapon is dropped, navigation, actions and firing
    /// stop, animation switches to ragdoll, the kill is reported, and every event subscription made
    /// for this soldier is removed before the base handler runs.
    /// </summary>
    public override void OnDead(float timeDead = 0.0f)
    {
        paramDie.enemyType = EnemyType;
        paramDie.enemyID = ID;
        
        // Reparents the weapon to the soldier's own transform before it is set up to self-destroy.
        weaponEnemy.transform.SetParent(trans);
        weaponEnemy.AutoDestroyWepaon();

        // If the weapon has a rigidbody, it becomes a physical object with mass 10 and a solid box
        // collider, so it falls to the ground.
        if (weaponEnemy.rb != null)
        {
            weaponEnemy.rb.isKinematic = false;
            weaponEnemy.rb.mass = 10.0f;
            weaponEnemy.GetComponent<BoxCollider>().enabled = true;
            weaponEnemy.GetComponent<BoxCollider>().isTrigger = false;
        }
        
        // Cleared early so that the damage handlers, OnAnimatorMove and CheckLeavedTransporter all
        // see the soldier as dead from here on.
        isAlive = false;
        
        // Disabling the agent stops it from moving the body that the ragdoll now controls.
        m_Agent.enabled = false;
        
        KillAllAction();
        
        StopShooting();
        
        dataBiding.Speed = 0;
        dataBiding.MoveVelocity = Vector2.zero;
        
        dataBiding.IsAim        = false;
        dataBiding.IsRagdoll    = true;
        
        // Kills any DOTween tweens on the soldier's transform so they do not move the ragdoll.
        trans.DOKill();
        
        //sound
        if (UnityEngine.Random.value > 0.3f || MissionManager.instance.currentEnemyNumber <= 1)
        {
            // The sound plays on roughly 70% of deaths, and always when the enemy count is at most
            // 1.
            soldierAudioSource.PlayOneShot(soldierDieSFX[UnityEngine.Random.Range(0, soldierDieSFX.Length)]);
        }

        paramDie.enemyTran = trans;

        // The report includes the soldier's transform, set just above.
        MissionManager.instance.OnEnemyDie(paramDie);
        
        // Removes the explosion and end-of-mission subscriptions made in OnSetup, so a dead
        // soldier ignores later blasts and the mission end.
        InGameManager.instance.playerGrenadeExplodeEvent -= OnPlayerGrenadeExplode;
        InGameManager.instance.explosionObjectMapEvent -= OnPlayerExplosionObjectMap;
        
        MissionManager.instance.endMissionEvent -= OnStopAction;

        // Detaches from the transporter's events if the soldier dies while still riding.
        CheckSoldierDieInTransporter();
        
        base.OnDead(timeDead);
    }
    
    /// <summary>
    /// Halts the soldier when the mission ends without killing it: the weapon is set to
    /// self-destroy, actions and shooting stop, and movement and aim parameters are cleared. It
    /// unsubscribes itself, so it runs at most once per subscription.
    /// </summary>
    private void OnStopAction()
    {
        weaponEnemy.AutoDestroyWepaon();
        
        KillAllAction();
        
        dataBiding.Speed = 0;
        dataBiding.MoveVelocity = Vector2.zero;
        
        StopShooting();

        dataBiding.IsAim = false;
        
        MissionManager.instance.endMissionEvent -= OnStopAction;
    }

    #region parachute

    /// <summary>
    /// Started by OnStartActionInTransporter. After a random wait, it unhooks the transporter's
    /// events, detaches the soldier and starts the main queue, whose first step is the JumpFallOff
    /// or LeaveCar queued by ParseDataStep. Soldiers in neither transport state do nothing here.
    /// </summary>
    private IEnumerator CheckLeavedTransporter()
    {
        if (isInTruckCar || isInHelicopter)
        {
            // The float overload of Random.Range waits anywhere from 0 to 1 second, staggering
            // soldiers leaving the same transporter.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1f));
            
            // The lookup must happen while the soldier is still parented, since
            // GetComponentInParent searches up the hierarchy and SetParent(null) below would
            // remove the transporter from it.
            TransporterControl transporterControl = GetComponentInParent<TransporterControl>();
            if (transporterControl != null)
            {
                // Unhooks this soldier from the transporter's death and drop events so they no
                // longer reach it after it leaves.
                transporterControl.eventActionDie           -= OnDead;
                transporterControl.eventActionDropSoldier   -= OnStartActionInTransporter;
            }

            // A soldier that died during the wait stays where it is and starts nothing.
            if (isAlive)
            {
                // Detaching makes the soldier move independently of the vehicle from here on.
                trans.SetParent(null);

                //start action
                DoStepBySteplv_1();
            }
        }
    }

    /// <summary>
    /// The death counterpart of the unhooking in CheckLeavedTransporter; it does nothing unless the
    /// soldier is still marked as being in a transporter.
    /// </summary>
    private void CheckSoldierDieInTransporter()
    {
        if (isInTruckCar || isInHelicopter)
        {
            TransporterControl transporterControl = GetComponentInParent<TransporterControl>();
            if (transporterControl != null)
            {
                transporterControl.eventActionDie -= OnDead;
                transporterControl.eventActionDropSoldier -= OnStartActionInTransporter;
            }
        }
    }
    
    #endregion
    
    #endregion

    #region callback

    /// <summary>
    /// Because this Unity callback is defined, the animator's root motion is not applied
    /// automatically. Movement comes only from the assigned delegate, and stops once the soldier is
    /// dead.
    /// </summary>
    void OnAnimatorMove()
    {
        if (!isAlive)
        {
            return;
        }
        
        // With no delegate assigned, root motion is ignored.
        if (OnAnimatorMoveDelegate != null)
        {
            OnAnimatorMoveDelegate.Invoke();
        }
    }
    
    #endregion
}
