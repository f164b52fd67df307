/*
 * Drives one machine-type enemy soldier through a scripted plan of actions, and handles its damage
 * and death. At setup, mission data is turned into a main plan and, for the tactic free-fight
 * type, a free-fight plan. Each plan is an ordered list of big steps. A big step holds lists of
 * steps that all start together, and each list runs its own steps one after another through
 * DoAction completion callbacks. A coroutine waits until the count of finished steps reaches the
 * big step's total and then advances. When the main plan runs out, the free-fight plan runs and
 * repeats from its start. Explosion events and ragdoll hits lower health, update the health bar
 * and, on death, report to MissionManager and remove every subscription.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// RequireComponent makes Unity add a NavMeshAgent and the data-binding component, both of which
/// OnSetup fetches with GetComponent and later code uses without null checks.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(SoldierMachineDataBiding))]
public class SoldierMachineControl : SoldierControl
{
    [System.NonSerialized] public SoldierMachineDataBiding dataBiding;

    [System.NonSerialized] public NavMeshAgent m_Agent;

    /// <summary>
    /// Main plan. Each big step finishes before the next one starts. indexSteplv_1 is the big step
    /// now running and starts at -1, so the first DoStepBySteplv_1 call moves it to 0.
    /// </summary>
    List<SoldierDataBigStep> lsStep = new List<SoldierDataBigStep>();
    int indexSteplv_1 = -1;
    /// <summary>
    /// Ascending indexes of the big steps in lsStep that contain a move or sprint step, used by
    /// ForceStep as the places it may jump to.
    /// </summary>
    List<int> listIndexStepMove = new List<int>();

    /// <summary>
    /// The same three pieces for the free-fight plan. They stay empty unless freeFightType is
    /// tactic. Unlike the main plan, this plan wraps back to index 0 after its last big step.
    /// </summary>
    List<SoldierDataBigStep> lsStepFreeFight = new List<SoldierDataBigStep>();
    int indexSteplv_1_FreeFight = -1;
    List<int> listIndexStepMoveFreeFight = new List<int>();

    /// <summary>
    /// Each counter holds how many steps have fired their completion callback since the current big
    /// step of its plan started. DoStepBySteplv_2 and its free-fight twin reset them, and the
    /// WaitDone coroutines compare them to the big step's total.
    /// </summary>
    int countDoneStep = 0;
    int countDoneStepFreeFight = 0;
    /// <summary>
    /// Becomes true once the main plan runs out or ForceStep finds no move step ahead. ForceStep
    /// branches on it.
    /// </summary>
    public bool isModeFreeFight;

    EnemyNormalHub enemyHub;
    /// <summary>
    /// Records whether the latest explosion came from a player grenade or a map object, so the
    /// death report filled in OnApplyForceExploseRagdoll can say which.
    /// </summary>
    bool isDieByGreanade;
    /// <summary>
    /// Invoked from OnAnimatorMove. Whatever code sets it decides how root motion is applied.
    /// </summary>
    [System.NonSerialized] public System.Action OnAnimatorMoveDelegate;

    /// <summary>
    /// isInHelicopter and isInTruckCar must already hold their values when this runs, because
    /// ParseDataStep and the early returns below read them. ParseDataStep also reads trans and
    /// dataCreateSoldier, so both are assigned before it is called.
    /// </summary>
    public override void OnSetup(DataCreateSoldier data)
    {
        base.OnSetup(data);
        trans = transform;
        dataBiding = gameObject.GetComponent<SoldierMachineDataBiding>();
        m_Agent = gameObject.GetComponent<NavMeshAgent>();
        dataCreateSoldier = data;

        DataCreateEnemyWeapon dataWeapon = new DataCreateEnemyWeapon
        {
            damage = dataCreateSoldier.damageWeapon,
            hitRate = dataCreateSoldier.hitRateNormal,
            hitRateCover = dataCreateSoldier.hitRateCover,
            hitRateMoving = dataCreateSoldier.hitRateMoving,
            totalMagazineBullet = dataCreateSoldier.totalMagazineBullet
        };
        weaponEnemy.Setup(dataWeapon);
        SetupHealth();
        // Counts this soldier as a living enemy. OnDead reads this counter to decide whether the
        // death sound must play.
        MissionManager.instance.currentEnemyNumber += 1;
        // OnDead removes all three subscriptions and OnStopAction removes only the end-of-mission
        // one. Without the removal, a dead soldier would keep receiving explosion damage.
        InGameManager.instance.playerGrenadeExplodeEvent += OnPlayerGrenadeExplode;
        InGameManager.instance.explosionObjectMapEvent += OnPlayerExplosionObjectMap;
        MissionManager.instance.endMissionEvent += OnStopAction;
        // Both plans are built now, even for soldiers riding a transporter, so that
        // CheckLeavedTransporter can start the main plan later.
        ParseDataStep();
        // Transporter soldiers don't start here. Their plan starts from CheckLeavedTransporter,
        // which is reached through OnStartActionInTransporter.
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
    /// Starts the main plan at its first big step, which relies on indexSteplv_1 still being -1.
    /// </summary>
    public void OnStartAction()
    {
        DoStepBySteplv_1();
    }

    /// <summary>
    /// Entry point used when a transporter drops its soldiers. The actual start happens in
    /// CheckLeavedTransporter after a short random delay.
    /// </summary>
    public void OnStartActionInTransporter()
    {
        StartCoroutine("CheckLeavedTransporter");
    }

    private void SetupHealth()
    {
        // Health starts full. The spawned hub is cast to EnemyNormalHub because the hit handlers
        // call UpdateHealth on it with the fraction currentHP / maxHP.
        currentHP = maxHP = dataCreateSoldier.maxHealth;

        enemyHub = (EnemyNormalHub)SingletonMono<UIIngame>.instance.SpawnEnemyHub(anchorHub);
    }
    /// <summary>
    /// Wraps one step in a list of one inside a big step of one. The step therefore runs alone, and
    /// the main plan waits for it before going on.
    /// </summary>
    void AddStepInList(SoldierDataStep soldierDataStep)
    {
        List<SoldierDataStep> lsSoldierDataStep = new List<SoldierDataStep>();
        lsSoldierDataStep.Add(soldierDataStep);
        SoldierDataListStep soldierDataListStep = new SoldierDataListStep
        {
            steps = lsSoldierDataStep
        };
        List<SoldierDataListStep> lsSoldierDataListStep = new List<SoldierDataListStep>();
        lsSoldierDataListStep.Add(soldierDataListStep);
        SoldierDataBigStep soldierDataBigStep = new SoldierDataBigStep
        {
            bigSteps = lsSoldierDataListStep
        };
        lsStep.Add(soldierDataBigStep);
    }

    /// <summary>
    /// Same wrapping as AddStepInList, but the result is appended to the free-fight plan.
    /// </summary>
    void AddStepFreeFightInList(SoldierDataStep soldierDataStep)
    {
        List<SoldierDataStep> lsSoldierDataStep = new List<SoldierDataStep>();
        lsSoldierDataStep.Add(soldierDataStep);
        SoldierDataListStep soldierDataListStep = new SoldierDataListStep
        {
            steps = lsSoldierDataStep
        };
        List<SoldierDataListStep> lsSoldierDataListStep = new List<SoldierDataListStep>();
        lsSoldierDataListStep.Add(soldierDataListStep);
        SoldierDataBigStep soldierDataBigStep = new SoldierDataBigStep
        {
            bigSteps = lsSoldierDataListStep
        };
        lsStepFreeFight.Add(soldierDataBigStep);
    }

    /// <summary>
    /// Builds the main plan. It starts with an optional jump out of a helicopter, then adds, for
    /// each strategy point, a move or sprint big step followed by whatever GetData adds for that
    /// point. After both plans exist, ParseActionMove records which big steps hold movement.
    /// </summary>
    void ParseDataStep()
    {
        // The helicopter jump is given no currentPointPickUp, unlike the jump-offs that GetData
        // adds at strategy points.
        if (isInHelicopter)
        {
            SoldierMachineActionJumpFallOffData dataActionMove = new SoldierMachineActionJumpFallOffData
            {
                parent = this,
            };
            SoldierDataStep soldierDataStep = new SoldierDataStep
            {
                keyAction = SoldierActionKey.MachineJumpFallOff,
                data = dataActionMove
            };
            AddStepInList(soldierDataStep);
        }

        for (int i = 0; i < dataCreateSoldier.listPointStrategy.Count; i++)
        {
            PointPickup pointPickup = dataCreateSoldier.listPointStrategy[i];
            if (pointPickup.typeMove == TypeSoldierMove.SPRINT)
            {
                SoldierMachineActionSprintData dataActionMove = new SoldierMachineActionSprintData
                {
                    parent = this,
                    pointPickup = pointPickup
                };
                SoldierDataStep soldierDataStep = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MachineSprint,
                    data = dataActionMove
                };
                AddStepInList(soldierDataStep);
            }
            else
            {
                // For non-sprint points, the enum value of typeMove is used directly as speedMove.
                SoldierMachineActionMoveData dataActionMove = new SoldierMachineActionMoveData
                {
                    parent = this,
                    pointPickup = pointPickup,
                    speedMove = (int)pointPickup.typeMove
                };
                SoldierDataStep soldierDataStep = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MachineMove,
                    data = dataActionMove
                };
                AddStepInList(soldierDataStep);
            }
            GetData(pointPickup, false);
        }
        if (dataCreateSoldier.freeFightType == FreeFightType.tactic)
        {
            ParseDataFreeFight();
        }
        // Must run after both plans are complete, because the recorded indexes are positions in
        // the final lists.
        ParseActionMove(lsStep, false);
        ParseActionMove(lsStepFreeFight, true);

        string testMode = string.Empty;
        foreach (var item in lsStep)
        {
            testMode += "\n" + "------Cap 1:  " + item.bigSteps.Count.ToString();
            foreach (var item2 in item.bigSteps)
            {
                testMode += "\n" + "---------------- cap 2: " + item2.steps.Count.ToString();
                foreach (var item3 in item2.steps)
                {
                    testMode += "\n" + "------------------------------- cap 3: " + item3.keyAction.ToString();
                }
            }
        }

        string freeFight = string.Empty;
        foreach (var item in lsStepFreeFight)
        {
            freeFight += "\n" + "------ Cap 1:  " + item.bigSteps.Count.ToString();
            foreach (var item2 in item.bigSteps)
            {
                freeFight += "\n" + "---------------- cap 2: " + item2.steps.Count.ToString();
                foreach (var item3 in item2.steps)
                {
                    freeFight += "\n" + "------------------------------- cap 3: " + item3.keyAction.ToString();
                }
            }
        }
    }


    /// <summary>
    /// Adds a big step that moves toward TargetPosition as read now, while the plan is being built,
    /// and attacks in melee at speedMove 2.
    /// </summary>
    void CreateActionAttackMelee()
    {
        SoldierMachineActionMoveAttackMeleeData dataActionMove = new SoldierMachineActionMoveAttackMeleeData
        {
            parent = this,
            posTarget = TargetPosition,
            speedMove = 2
        };
        SoldierDataStep soldierDataStep = new SoldierDataStep
        {
            keyAction = SoldierActionKey.MachineMoveAttackMelee,
            data = dataActionMove
        };
        AddStepFreeFightInList(soldierDataStep);
    }

    /// <summary>
    /// Records the index of each big step that contains a MachineMove or MachineSprint step.
    /// Iteration follows list order, so the indexes come out ascending, and IndexOf finds the right
    /// position because each big step is a separate object. Example: a plan of [move, fire, move,
    /// climb] gives [0, 2].
    /// </summary>
    void ParseActionMove(List<SoldierDataBigStep> listBigStep, bool isModeFreeFight_)
    {
        foreach (var item in listBigStep)
        {
            foreach (var item2 in item.bigSteps)
            {
                foreach (var item3 in item2.steps)
                {
                    if (item3.keyAction == SoldierActionKey.MachineMove || item3.keyAction == SoldierActionKey.MachineSprint)
                    {
                        if (isModeFreeFight_ == false)
                        {
                            listIndexStepMove.Add(listBigStep.IndexOf(item));
                        }
                        else
                        {
                            listIndexStepMoveFreeFight.Add(listBigStep.IndexOf(item));

                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Appends the steps that follow arrival at a strategy point, in this order: a jump-off when
    /// the point's id is nonzero and its after-stay action is JumpFallOff, then the stay-action big
    /// step, then long fires when there is attack data but no stay action, and finally a climb when
    /// the after-stay action is ClimbToStand.
    /// </summary>
    void GetData(PointPickup pointPickupLoop, bool isDataLoop)
    {
        PointPickup pointPickup = pointPickupLoop;
        if (pointPickup.id != 0 && pointPickup.typePointAfterStayAction == TypePointAfterStayAction.JumpFallOff)
        {
            SoldierMachineActionJumpFallOffData dataActionMove = new SoldierMachineActionJumpFallOffData
            {
                parent = this,
                currentPointPickUp = pointPickup
            };
            SoldierDataStep soldierDataStep = new SoldierDataStep
            {
                keyAction = SoldierActionKey.MachineJumpFallOff,
                data = dataActionMove
            };
            AddStepInList(soldierDataStep);
        }
        // A stay action yields one big step whose lists start together. The first list holds the
        // move-around step, or nothing for any other stay type, which adds zero steps to the
        // total. The second list holds the fire steps, so the soldier fires while circling.
        if (pointPickup.typePointStayAction != TypePointStayAction.None)
        {
            List<SoldierDataStep> lsSoldierDataStep = new List<SoldierDataStep>();
            if (pointPickup.typePointStayAction == TypePointStayAction.MoveAroundPoint)
            {
                SoldierMachineActionMoveAroundPointData dataActionMove = new SoldierMachineActionMoveAroundPointData
                {
                    parent = this,
                    pointPickup = pointPickup,
                    speedMove = 2
                };
                SoldierDataStep soldierDataStep = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MachineMoveAroundPoint,
                    data = dataActionMove
                };
                lsSoldierDataStep.Add(soldierDataStep);
            }
            SoldierDataListStep dataListStep = new SoldierDataListStep
            {
                steps = lsSoldierDataStep
            };
            List<SoldierDataListStep> lsSoldierDataListStep = new List<SoldierDataListStep>();
            lsSoldierDataListStep.Add(dataListStep);
            if (pointPickup.SoldierStayActionData != null)
            {
                List<SoldierDataStep> lsSoldierDataStep2 = new List<SoldierDataStep>();

                // Only Fire entries produce steps; other attack actions add nothing. Each Fire
                // step keeps its configured delay and uses short fire (isFireLong false), and they
                // run one after another in the same list.
                for (int i = 0; i < pointPickup.SoldierStayActionData.listAttackActionData.Count; i++)
                {
                    TypePointAttackAction typePointAttackAction = pointPickup.SoldierStayActionData.listAttackActionData[i].attackAction;
                    switch (typePointAttackAction)
                    {
                        case TypePointAttackAction.Fire:
                            SoldierMachineActionFireData dataActionMoveFire = new SoldierMachineActionFireData
                            {
                                parent = this,
                                timeDelay = pointPickup.SoldierStayActionData.listAttackActionData[i].delayTime,
                                isFireLong = false,
                            };
                            SoldierDataStep soldierDataStep = new SoldierDataStep
                            {
                                keyAction = SoldierActionKey.MachineFire,
                                data = dataActionMoveFire
                            };
                            lsSoldierDataStep2.Add(soldierDataStep);
                            break;
                    }
                }
                dataListStep = new SoldierDataListStep
                {
                    steps = lsSoldierDataStep2
                };
                lsSoldierDataListStep.Add(dataListStep);
            }

            SoldierDataBigStep soldierDataBigStep = new SoldierDataBigStep
            {
                bigSteps = lsSoldierDataListStep
            };
            lsStep.Add(soldierDataBigStep);
        }
        // With attack data but no stay action, each Fire entry becomes its own big step with no
        // delay and isFireLong true. The fires therefore run one at a time, each waiting for the
        // previous one to finish.
        if (pointPickup.SoldierStayActionData != null && pointPickup.typePointStayAction == TypePointStayAction.None)
        {
            for (int i = 0; i < pointPickup.SoldierStayActionData.listAttackActionData.Count; i++)
            {
                TypePointAttackAction typePointAttackAction = pointPickup.SoldierStayActionData.listAttackActionData[i].attackAction;
                switch (typePointAttackAction)
                {
                    case TypePointAttackAction.Fire:
                        SoldierMachineActionFireData dataActionMoveFire = new SoldierMachineActionFireData
                        {
                            parent = this,
                            timeDelay = 0,
                            isFireLong = true,
                        };
                        SoldierDataStep soldierDataStep = new SoldierDataStep
                        {
                            keyAction = SoldierActionKey.MachineFire,
                            data = dataActionMoveFire
                        };
                        AddStepInList(soldierDataStep);
                        break;
                }
            }
        }
        switch (pointPickup.typePointAfterStayAction)
        {
            case TypePointAfterStayAction.ClimbToStand:
                SoldierMachineActionClimbData dataActionMoveClimb = new SoldierMachineActionClimbData
                {
                    parent = this,
                };
                SoldierDataStep soldierDataStepClimb = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MachineClimbToStand,
                    data = dataActionMoveClimb
                };
                AddStepInList(soldierDataStepClimb);
                break;
        }
    }

    /// <summary>
    /// Builds the free-fight plan from the mission's machine points, thinned out at random to
    /// ConfigManager's numberPointSoldierMachine points.
    /// </summary>
    void ParseDataFreeFight()
    {
        List<PointPickup> lsPointPickUpMission = new List<PointPickup>();
        // Number of points to drop. A value of zero or less drops none.
        int totalLoop = SceneConfig.instance.misisonConfig.listPointPickUpsForMachine.Count - ConfigManager.configDefault.numberPointSoldierMachine;
        foreach (var item in SceneConfig.instance.misisonConfig.listPointPickUpsForMachine)
        {
            lsPointPickUpMission.Add(item);
        }

        for (int i = 0; i < totalLoop; i++)
        {
            // The int overload of Random.Range excludes its max, so indexes run from 1 to Count -
            // 2 and the first and last points are never removed. Example: 6 points and
            // numberPointSoldierMachine 3 give 3 removals, and the first removal picks among
            // indexes 1 to 4.
            lsPointPickUpMission.RemoveAt(UnityEngine.Random.Range(1, lsPointPickUpMission.Count - 1));
        }


        // PointPickup is a class, so these writes change the objects held in the mission config
        // rather than copies, and the changes stay on those objects afterwards.
        for (int i = 0; i < lsPointPickUpMission.Count; i++)
        {
            // The move type depends on the distance from where the soldier stands at setup. A
            // point farther than distanceRunForMachine gets a sprint, otherwise a walk. Example:
            // with a limit of 10, a point 12 away gets SPRINT.
            if (Vector3.Distance(trans.position, lsPointPickUpMission[i].transform.position) > ConfigManager.configDefault.distanceRunForMachine)
            {
                lsPointPickUpMission[i].typeMove = TypeSoldierMove.SPRINT;
            }
            else
            {
                lsPointPickUpMission[i].typeMove = TypeSoldierMove.WALK;

            }

            if (lsPointPickUpMission[i].isClimToStand)
            {
                lsPointPickUpMission[i].typePointAfterStayAction = TypePointAfterStayAction.ClimbToStand;
            }
            else
            {
                lsPointPickUpMission[i].typePointAfterStayAction = TypePointAfterStayAction.None;
            }


            if (lsPointPickUpMission[i].listTransPosMoveArround.Count > 0)
            {
                lsPointPickUpMission[i].typePointStayAction = TypePointStayAction.MoveAroundPoint;
            }
            else
            {
                lsPointPickUpMission[i].typePointStayAction = TypePointStayAction.None;
            }

            PointPickup pointPickup = lsPointPickUpMission[i];
            // A sprint is a big step by itself. A walk gets a second list of
            // numberAttackSoldierMachine short fires, each with delay 1, running alongside the
            // move. At the first point (i == 0) the soldier only walks.
            if (pointPickup.typeMove == TypeSoldierMove.SPRINT)
            {
                SoldierMachineActionSprintData dataActionMove = new SoldierMachineActionSprintData
                {
                    parent = this,
                    pointPickup = pointPickup
                };
                SoldierDataStep soldierDataStep = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MachineSprint,
                    data = dataActionMove
                };
                AddStepFreeFightInList(soldierDataStep);
            }
            else
            {
                SoldierMachineActionMoveData dataActionMove = new SoldierMachineActionMoveData
                {
                    parent = this,
                    pointPickup = pointPickup,
                    speedMove = (int)pointPickup.typeMove
                };
                SoldierDataStep soldierDataStep = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MachineMove,
                    data = dataActionMove
                };
                List<SoldierDataStep> lsSoldierDataStep = new List<SoldierDataStep>();
                lsSoldierDataStep.Add(soldierDataStep);
                SoldierDataListStep dataListStep = new SoldierDataListStep
                {
                    steps = lsSoldierDataStep
                };
                List<SoldierDataListStep> lsSoldierDataListStep = new List<SoldierDataListStep>();
                lsSoldierDataListStep.Add(dataListStep);
                if (i > 0)
                {
                    List<SoldierDataStep> lsSoldierDataStep2 = new List<SoldierDataStep>();
                    for (int y = 0; y < ConfigManager.configDefault.numberAttackSoldierMachine; y++)
                    {
                        SoldierMachineActionFireData dataActionMoveFire = new SoldierMachineActionFireData
                        {
                            parent = this,
                            timeDelay = 1,
                            isFireLong = false,
                        };
                        soldierDataStep = new SoldierDataStep
                        {
                            keyAction = SoldierActionKey.MachineFire,
                            data = dataActionMoveFire
                        };
                        lsSoldierDataStep2.Add(soldierDataStep);
                    }
                    dataListStep = new SoldierDataListStep
                    {
                        steps = lsSoldierDataStep2
                    };
                    lsSoldierDataListStep.Add(dataListStep);
                }

                SoldierDataBigStep soldierDataBigStep = new SoldierDataBigStep
                {
                    bigSteps = lsSoldierDataListStep
                };
                lsStepFreeFight.Add(soldierDataBigStep);
            }

            // A melee point adds a separate move-and-attack big step after the move to that point.
            if (pointPickup.isAttackMelee)
            {
                CreateActionAttackMelee();
            }

            GetDataFreeFight(pointPickup);
        }
    }

    /// <summary>
    /// Appends what happens at a free-fight point after arrival: circling with parallel fire, or
    /// standing and firing, followed by the after-stay action as its own big step.
    /// </summary>
    void GetDataFreeFight(PointPickup pointPickupFreefight)
    {
        PointPickup pointPickup = pointPickupFreefight;
        if (pointPickup.typePointStayAction != TypePointStayAction.None)
        {
            if (pointPickup.typePointStayAction == TypePointStayAction.MoveAroundPoint)
            {
                // Circling and numberAttackSoldierMachine short fires with delay 1 form one big
                // step, so the fires run while the soldier moves around the point.
                SoldierMachineActionMoveAroundPointData dataActionMove = new SoldierMachineActionMoveAroundPointData
                {
                    parent = this,
                    pointPickup = pointPickup,
                    speedMove = 2
                };
                SoldierDataStep soldierDataStep = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MachineMoveAroundPoint,
                    data = dataActionMove
                };
                List<SoldierDataStep> lsSoldierDataStep = new List<SoldierDataStep>();
                lsSoldierDataStep.Add(soldierDataStep);
                SoldierDataListStep dataListStep = new SoldierDataListStep
                {
                    steps = lsSoldierDataStep
                };
                List<SoldierDataListStep> lsSoldierDataListStep = new List<SoldierDataListStep>();
                lsSoldierDataListStep.Add(dataListStep);
                List<SoldierDataStep> lsSoldierDataStep2 = new List<SoldierDataStep>();
                for (int y = 0; y < ConfigManager.configDefault.numberAttackSoldierMachine; y++)
                {
                    SoldierMachineActionFireData dataActionMoveFire = new SoldierMachineActionFireData
                    {
                        parent = this,
                        timeDelay = 1,
                        isFireLong = false,
                    };
                    soldierDataStep = new SoldierDataStep
                    {
                        keyAction = SoldierActionKey.MachineFire,
                        data = dataActionMoveFire
                    };
                    lsSoldierDataStep2.Add(soldierDataStep);
                }
                dataListStep = new SoldierDataListStep
                {
                    steps = lsSoldierDataStep2
                };
                lsSoldierDataListStep.Add(dataListStep);
                SoldierDataBigStep soldierDataBigStep = new SoldierDataBigStep
                {
                    bigSteps = lsSoldierDataListStep
                };
                lsStepFreeFight.Add(soldierDataBigStep);
            }
        }
        if (pointPickup.typePointStayAction == TypePointStayAction.None)
        {
            // A point with no stay action, no climb and no melee gets numberAttackSoldierMachine
            // long-fire big steps, run one after another. Melee and climb points get no fire here.
            if (!pointPickup.isClimToStand && !pointPickup.isAttackMelee)
            {
                for (int y = 0; y < ConfigManager.configDefault.numberAttackSoldierMachine; y++)
                {
                    SoldierMachineActionFireData dataActionMoveFire = new SoldierMachineActionFireData
                    {
                        parent = this,
                        timeDelay = 0,
                        isFireLong = true,
                    };
                    SoldierDataStep soldierDataStep = new SoldierDataStep
                    {
                        keyAction = SoldierActionKey.MachineFire,
                        data = dataActionMoveFire
                    };
                    AddStepFreeFightInList(soldierDataStep);
                }
            }
        }
        switch (pointPickup.typePointAfterStayAction)
        {
            case TypePointAfterStayAction.ClimbToStand:
                SoldierMachineActionClimbData dataActionMoveClimb = new SoldierMachineActionClimbData
                {
                    parent = this,
                };
                SoldierDataStep soldierDataStepClimb = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MachineClimbToStand,
                    data = dataActionMoveClimb
                };
                AddStepFreeFightInList(soldierDataStepClimb);
                break;
            case TypePointAfterStayAction.JumpFallOff:
                SoldierMachineActionJumpFallOffData dataActionMoveJumpFallOff = new SoldierMachineActionJumpFallOffData
                {
                    parent = this,
                };
                SoldierDataStep soldierDataStepJumFallOff = new SoldierDataStep
                {
                    keyAction = SoldierActionKey.MachineJumpFallOff,
                    data = dataActionMoveJumpFallOff
                };
                AddStepFreeFightInList(soldierDataStepJumFallOff);
                break;
        }
    }

    /// <summary>
    /// Jumps to the next big step that contains movement. It scans the ascending move indexes for
    /// the first one past the current index, sets the index one below it, and lets the increment in
    /// DoStepBySteplv_1 land on it. Example: move indexes [0, 2, 5] with indexSteplv_1 at 2 set it
    /// to 4, so big step 5 runs next.
    /// </summary>
    public void ForceStep()
    {
        if (isModeFreeFight == false)
        {
            int valueCheck = 0;
            for (int i = 0; i < listIndexStepMove.Count; i++)
            {
                valueCheck = listIndexStepMove[i];
                if (valueCheck > indexSteplv_1)
                {
                    indexSteplv_1 = valueCheck - 1;
                    DoStepBySteplv_1();
                    break;
                }
                else if (valueCheck <= indexSteplv_1)
                {
                    // The main plan ends early only after the last index has been checked and none
                    // lies ahead: the pending wait is stopped and free fight begins. An empty
                    // index list does nothing.
                    if (i >= listIndexStepMove.Count - 1)
                    {
                        StopCoroutine("WaitDoneSteplv2");
                        isModeFreeFight = true;
                        DoStepBySteplv_1_FREEFIGHT();
                    }
                }
            }
        }
        else
        {
            // In free fight, a match sets the index just below the next move step. If none lies
            // ahead, -1 restarts the plan from its first big step. Either way,
            // DoStepBySteplv_1_FREEFIGHT then advances by one. With no move indexes at all, it
            // simply moves to the next big step.
            int valueCheck = 0;
            for (int i = 0; i < listIndexStepMoveFreeFight.Count; i++)
            {
                valueCheck = listIndexStepMoveFreeFight[i];
                if (valueCheck > indexSteplv_1_FreeFight)
                {
                    indexSteplv_1_FreeFight = valueCheck - 1;
                    break;
                }
                else if (valueCheck <= indexSteplv_1_FreeFight)
                {
                    if (i >= listIndexStepMoveFreeFight.Count - 1)
                    {
                        indexSteplv_1_FreeFight = -1;
                    }
                }
            }
            DoStepBySteplv_1_FREEFIGHT();
        }
    }

    /// <summary>
    /// Level 1 of the main plan. It moves to the next big step, counts the steps in all of its
    /// lists, starts them, and waits for that many completions. Once past the end, it switches to
    /// free fight.
    /// </summary>
    void DoStepBySteplv_1()
    {
        indexSteplv_1++;
        if (indexSteplv_1 < lsStep.Count)
        {
            int total = 0;
            foreach (var item in lsStep[indexSteplv_1].bigSteps)
            {
                foreach (var item2 in item.steps)
                {
                    total++;
                }
            }
            // DoStepBySteplv_2 resets countDoneStep to 0 before starting the steps. StopCoroutine
            // with a name only stops coroutines started with that name, which is why the string
            // form of StartCoroutine is used. Example: a big step with a one-step list and a
            // three-step list has a total of 4.
            DoStepBySteplv_2(lsStep[indexSteplv_1]);
            StopCoroutine("WaitDoneSteplv2");
            StartCoroutine("WaitDoneSteplv2", total);
        }
        else
        {
            isModeFreeFight = true;
            DoStepBySteplv_1_FREEFIGHT();
        }
    }

    /// <summary>
    /// Level 2 starts every list of the big step at once, and each list then runs on its own.
    /// </summary>
    void DoStepBySteplv_2(SoldierDataBigStep dataBigStep)
    {
        countDoneStep = 0;
        for (int i = 0; i < dataBigStep.bigSteps.Count; i++)
        {
            DoStepBySteplv_3(dataBigStep.bigSteps[i]);
        }
    }

    void DoStepBySteplv_3(SoldierDataListStep ls)
    {
        int indexSteplv_3 = -1;
        DoStep(indexSteplv_3, ls);
    }

    /// <summary>
    /// Level 3 runs the step after indexSteplv_3. In the completion callback passed to DoAction, it
    /// counts that step and recurses to the next one. Each list keeps its own position in the
    /// closure, so lists in the same big step don't interfere. An empty list starts nothing and
    /// adds nothing to the count.
    /// </summary>
    void DoStep(int indexSteplv_3, SoldierDataListStep ls)
    {
        indexSteplv_3 += 1;
        if (indexSteplv_3 < ls.steps.Count)
        {
            SoldierDataStep soldierDataStepLevel2 = ls.steps[indexSteplv_3];
            DoAction(soldierDataStepLevel2.keyAction, soldierDataStepLevel2.data, (x) =>
            {
                countDoneStep += 1;
                DoStep(indexSteplv_3, ls);
            });
        }
    }

    /// <summary>
    /// WaitUntil checks the condition again each frame. Once countDoneStep reaches the total
    /// computed in DoStepBySteplv_1, the next big step starts. A total of 0 passes without any
    /// action finishing.
    /// </summary>
    IEnumerator WaitDoneSteplv2(int totalStep)
    {
        yield return new WaitUntil(() => countDoneStep >= totalStep);
        DoStepBySteplv_1();
    }

    /// <summary>
    /// Same as DoStepBySteplv_1 for the free-fight plan, except that running past the end restarts
    /// at index 0. The plan therefore loops until something stops it. An empty plan stops here and
    /// the soldier gets no further steps.
    /// </summary>
    void DoStepBySteplv_1_FREEFIGHT()
    {
        indexSteplv_1_FreeFight += 1;
        if (indexSteplv_1_FreeFight < lsStepFreeFight.Count)
        {
            int total = 0;
            foreach (var item in lsStepFreeFight[indexSteplv_1_FreeFight].bigSteps)
            {
                foreach (var item2 in item.steps)
                {
                    total++;
                }
            }
            DoStepBySteplv_2_FREEFIGHT(lsStepFreeFight[indexSteplv_1_FreeFight]);
            StopCoroutine("WaitDoneSteplv2_FREEFIGHT");
            StartCoroutine("WaitDoneSteplv2_FREEFIGHT", total);
        }
        else
        {
            if (lsStepFreeFight.Count == 0)
            {
                return;
            }
            indexSteplv_1_FreeFight = 0;
            int total = 0;
            foreach (var item in lsStepFreeFight[indexSteplv_1_FreeFight].bigSteps)
            {
                foreach (var item2 in item.steps)
                {
                    total++;
                }
            }
            DoStepBySteplv_2_FREEFIGHT(lsStepFreeFight[indexSteplv_1_FreeFight]);
            StopCoroutine("WaitDoneSteplv2_FREEFIGHT");
            StartCoroutine("WaitDoneSteplv2_FREEFIGHT", total);

        }
    }

    void DoStepBySteplv_2_FREEFIGHT(SoldierDataBigStep dataBigStep)
    {
        countDoneStepFreeFight = 0;
        for (int i = 0; i < dataBigStep.bigSteps.Count; i++)
        {
            DoStepBySteplv_3_FREEFIGHT(dataBigStep.bigSteps[i]);
        }
    }
    void DoStepBySteplv_3_FREEFIGHT(SoldierDataListStep ls)
    {
        int indexSteplv_3 = -1;
        DoStep_FREEFIGHT(indexSteplv_3, ls);
    }

    /// <summary>
    /// Mirror of DoStep that counts into countDoneStepFreeFight.
    /// </summary>
    void DoStep_FREEFIGHT(int indexSteplv_3, SoldierDataListStep ls)
    {
        indexSteplv_3 += 1;
        if (indexSteplv_3 < ls.steps.Count)
        {
            SoldierDataStep soldierDataStepLevel2 = ls.steps[indexSteplv_3];
            DoAction(soldierDataStepLevel2.keyAction, soldierDataStepLevel2.data, (x) =>
            {
                countDoneStepFreeFight += 1;
                DoStep_FREEFIGHT(indexSteplv_3, ls);
            });
        }
    }

    /// <summary>
    /// Closes the free-fight loop: after every step of the current big step reports done, the next
    /// big step (or index 0) begins.
    /// </summary>
    IEnumerator WaitDoneSteplv2_FREEFIGHT(int totalStep)
    {
        yield return new WaitUntil(() => countDoneStepFreeFight >= totalStep);
        DoStepBySteplv_1_FREEFIGHT();
    }

    /// <summary>
    /// Any soldier within rangeAffect of the blast takes the full damage, with no falloff by
    /// distance.
    /// </summary>
    public void OnPlayerGrenadeExplode(Vector3 posExplode, float rangeAffect, int damage)
    {
        if (Vector3.Distance(posExplode, transform.position) <= rangeAffect)
        {
            isDieByGreanade = true;
            OnApplyForceExploseRagdoll(posExplode, rangeAffect, 1500, 10, damage);
        }
    }

    /// <summary>
    /// Same handling as a grenade, but the kill is marked as not caused by a grenade.
    /// </summary>
    public void OnPlayerExplosionObjectMap(Vector3 posExplode, float rangeAffect, int damage)
    {
        if (Vector3.Distance(posExplode, transform.position) <= rangeAffect)
        {
            isDieByGreanade = false;
            OnApplyForceExploseRagdoll(posExplode, rangeAffect, 1500, 10, damage);
        }
    }

    /// <summary>
    /// Subtracts explosion damage and refreshes the health bar with the remaining fraction. The
    /// float casts avoid integer division, which would turn 30 of 100 into 0 instead of 0.3.
    /// </summary>
    public override void OnApplyForceExploseRagdoll(Vector3 explosionPos, float range, float force, float upward, int damage)
    {
        currentHP -= damage;

        enemyHub.UpdateHealth((float)currentHP / (float)maxHP);
        if (currentHP <= 0)
        {
            paramDie.enemyType = EnemyType;
            paramDie.enemyID = ID;
            paramDie.isHeadShot = false;
            paramDie.isKillByGrenade = isDieByGreanade;

            // Grenade kills are reported with idWeapon 100, and other explosions with 0.
            if (isDieByGreanade == false)
            {
                paramDie.idWeapon = 0;
            }
            else
            {
                paramDie.idWeapon = 100;
            }
            // OnDead runs first, disabling the agent and animator and setting IsRagdoll, before
            // any bones are pushed.
            OnDead(3);

            // Each MuscleCollisionBroadcaster within range is pushed away from the blast with 30%
            // of the force. With force 1500, that gives an impulse of length 450 along the
            // direction from the blast to the bone.
            Collider[] overColliders = Physics.OverlapSphere(explosionPos, range);
            foreach (Collider col in overColliders)
            {
                RootMotion.Dynamics.MuscleCollisionBroadcaster bone = col.GetComponent<RootMotion.Dynamics.MuscleCollisionBroadcaster>();
                if (bone != null)
                {
                    Vector3 vec = col.transform.position - explosionPos;
                    bone.Hit(5, (force * vec.normalized) * 0.3f, explosionPos);
                }
            }
        }
        // The base handler runs on every explosion hit, fatal or not.
        base.OnApplyForceExploseRagdoll(explosionPos, range, force, upward, damage);



    }

    /// <summary>
    /// For a bullet hit, CalculateDamageHitFactor(idWeapon) runs before dicDamageFactor[idWeapon]
    /// is read. A head hit first scales the damage by headShotFactor, rounding up, and the weapon
    /// factor then scales it again, also rounding up. Example: damage 10, headShotFactor 1.5 and
    /// factor 0.5 give 15, then 8 (7.5 rounded up).
    /// </summary>
    public override void OnApplyForceRagdoll(Rigidbody bone, Vector3 force, Vector3 point, int damage, TypeBodyHit typeBody, int idWeapon, System.Action<object> callBack)
    {
        CalculateDamageHitFactor(idWeapon);
        if (typeBody == TypeBodyHit.HEAD)
            damage = Mathf.CeilToInt(ConfigManager.configDefault.headShotFactor * damage);
        currentHP -= Mathf.CeilToInt(damage * dicDamageFactor[idWeapon]);
        enemyHub.UpdateHealth((float)currentHP / (float)maxHP);

        if (currentHP <= 0)
        {
            paramDie.enemyType = EnemyType;
            paramDie.enemyID = ID;

            if (typeBody == TypeBodyHit.HEAD)
                paramDie.isHeadShot = true;
            else
                paramDie.isHeadShot = false;
            paramDie.isKillByGrenade = false;
            paramDie.idWeapon = idWeapon;
            OnDead(3);
            // Only the bone that was hit gets a push, at half the bullet force.
            RootMotion.Dynamics.MuscleCollisionBroadcaster boneMus = bone.GetComponent<RootMotion.Dynamics.MuscleCollisionBroadcaster>();
            if (boneMus != null)
            {
                boneMus.Hit(5, force * 0.5f, point);
            }
        }
        else
        {

            // A hit the soldier survives plays the hit effect instead.
            OnHitEffect();
        }
        // The base receives the head-scaled damage, not the weapon-factored amount subtracted from
        // currentHP here.
        base.OnApplyForceRagdoll(bone, force, point, damage, typeBody, idWeapon, callBack);



    }

    /// <summary>
    /// Hands the soldier over to the ragdoll. The weapon is moved under the soldier's root, set to
    /// destroy itself and, when it has a Rigidbody, made non-kinematic with a solid collider.
    /// Navigation, animation, actions, shooting and DOTween tweens on the transform are all
    /// stopped.
    /// </summary>
    public override void OnDead(float timeDead = 0)
    {
        weaponEnemy.transform.SetParent(trans);
        weaponEnemy.AutoDestroyWepaon();
        if (weaponEnemy.rb != null)
        {
            weaponEnemy.rb.isKinematic = false;
            weaponEnemy.rb.mass = 10;
            weaponEnemy.GetComponent<BoxCollider>().enabled = true;
            weaponEnemy.GetComponent<BoxCollider>().isTrigger = false;
        }
        isAlive = false;
        m_Agent.enabled = false;
        dataBiding.anim.enabled = false;
        KillAllAction();
        StopShooting();
        dataBiding.IsRagdoll = true;
        trans.DOKill();

        // Random.value lies between 0 and 1, so the death cry plays about 70% of the time, and
        // always when this is the last counted enemy.
        if (UnityEngine.Random.value > 0.3f || MissionManager.instance.currentEnemyNumber <= 1)
            soldierAudioSource.PlayOneShot(soldierDieSFX[UnityEngine.Random.Range(0, soldierDieSFX.Length)]);
        paramDie.enemyTran = trans;
        MissionManager.instance.OnEnemyDie(paramDie);
        // All three subscriptions made in OnSetup are removed, so explosions and the mission end
        // no longer reach this soldier. A transporter's events are dropped as well while the
        // soldier is still parented to one.
        InGameManager.instance.playerGrenadeExplodeEvent -= OnPlayerGrenadeExplode;
        InGameManager.instance.explosionObjectMapEvent -= OnPlayerExplosionObjectMap;
        MissionManager.instance.endMissionEvent -= OnStopAction;
        CheckSoldierDieInTransporter();
        base.OnDead(timeDead);
    }

    /// <summary>
    /// At mission end, this stops actions and shooting and zeroes the movement animation
    /// parameters. The soldier stays alive and still subscribed to explosions.
    /// </summary>
    void OnStopAction()
    {
        weaponEnemy.AutoDestroyWepaon();
        KillAllAction();
        dataBiding.Speed = 0;
        dataBiding.MoveVelocity = Vector2.zero;
        StopShooting();
        dataBiding.IsAim = false;
        MissionManager.instance.endMissionEvent -= OnStopAction;
    }

    /// <summary>
    /// Runs after a transporter drops its soldiers, and the random 0 to 1 second wait spreads out
    /// their starts. GetComponentInParent must be called before SetParent(null), or the transporter
    /// could no longer be found to unsubscribe from. A soldier killed during the wait is not
    /// started. For a helicopter, the first big step of the plan is the jump-off added in
    /// ParseDataStep.
    /// </summary>
    IEnumerator CheckLeavedTransporter()
    {
        if (isInTruckCar || isInHelicopter)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1f));
            TransporterControl transporterControl = GetComponentInParent<TransporterControl>();
            if (transporterControl != null)
            {
                transporterControl.eventActionDie -= OnDead;
                transporterControl.eventActionDropSoldier -= OnStartActionInTransporter;
            }
            if (isAlive)
            {
                trans.SetParent(null);
                DoStepBySteplv_1();
            }
        }
    }
    /// <summary>
    /// Dropping the transporter's events on death keeps a later transporter death or drop from
    /// calling OnDead or starting actions on this soldier again.
    /// </summary>
    void CheckSoldierDieInTransporter()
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

    /// <summary>
    /// Unity calls this when the Animator computes root motion. Because this method exists, the
    /// component is responsible for applying that motion, so the motion goes unapplied while no
    /// delegate is set.
    /// </summary>
    void OnAnimatorMove()
    {
        if (OnAnimatorMoveDelegate != null)
        {
            OnAnimatorMoveDelegate();
        }

    }
}
