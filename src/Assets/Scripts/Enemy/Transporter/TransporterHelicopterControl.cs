/*
 * Flies an enemy helicopter along a sequence of spline paths, attacking and dropping soldiers at
 * chosen nodes, and crashes it when its health runs out. OnSetup sizes weapon and health from the
 * level configs, resolves the paths and starts the first one. Each path start rebuilds a table of
 * steps per node and spawns the riders. HelicopterControl then reports reached nodes, which run
 * their steps, and path ends, which pick the next path, wait for the enemy count to fall, or
 * remove the helicopter.
 */
using DG.Tweening;
using SWS;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class TransporterHelicopterControl : TransporterControl
{
    private EnemyHub enemyHub;
    public GameObject explosionEffect;

    public HelicopterControl helicopterControl;

    /// <summary>
    /// Parallel to listConfigTransportPathRecord: entry i is the spline for config group i, so
    /// indexPath selects both.
    /// </summary>
    private List<PathManager> listPathManager = new List<PathManager>();

    /// <summary>
    /// Steps per node index on the current path, rebuilt by ParseData at every path start.
    /// </summary>
    private Dictionary<int, List<TransporterHelicopterDataStep>> dic_Action =
        new Dictionary<int, List<TransporterHelicopterDataStep>>();

    private List<List<ConfigTransportPathRecord>> listConfigTransportPathRecord = new List<List<ConfigTransportPathRecord>>();
    private int indexPath = -1;
    /// <summary>
    /// Holds the last parsed config's flag; when true, the end of a non-looping path leaves the
    /// helicopter in place.
    /// </summary>
    private bool isLoopAttack = false;

    /// <summary>
    /// Set at mission end so later node events run no steps.
    /// </summary>
    private bool isEndMission = false;

    public Transform helicopterModel;

    public GameObject deadEffect;

    private Tween tween;

    public override void OnSetup(DataCreateTransporter data)
    {
        base.OnSetup(data);
        helicopterControl = GetComponent<HelicopterControl>();
        // The live count that CheckEnemyRemain compares against includes this helicopter.
        MissionManager.instance.currentEnemyNumber++;
        dataCreateTransporter = data;

        listConfigTransportPathRecord = ConfigManager.configTransportPath.GetListScenePathID(data.listPathId, data.battleId);

        ConfigTransportLevelRecord wLevel = ConfigManager.configTransportLevel.GetConfig(data.idTransport, data.transportLevel);
        if (weaponTransporter != null)
        {
            ConfigTransportRecord record = ConfigManager.configTransport.GetRecord(data.idTransport);
            // Damage is floored after scaling, e.g. level damage 40 × factor 1.5 gives 60; the
            // rates and RPG radius come unscaled from the record.
            DataCreateEnemyWeapon dataCreateEnemyWeapon = new DataCreateEnemyWeapon
            {
                damage = Mathf.FloorToInt(wLevel.damage * data.damageFactor),
                hitRate = record.damage_rate,
                hitRateCover = record.damage_rate_cover,
                hitRateMoving = record.damage_rate_move,
                totalMagazineBullet = record.total_Magazine_Bullet,
                damageRPG = wLevel.damage_rpg,
                radiusRPG = record.radius_rpg
            };
            weaponTransporter.Setup(dataCreateEnemyWeapon);
        }

        
        SetupHealth(data, wLevel);

        GetListPath();
        SetupPath();

        // The hooks are added after the first path starts: reached nodes run steps, and finished
        // paths go to ChangePath.
        helicopterControl.checkHaveActionEvent += OnNodeReached;
        helicopterControl.finishPathEvent += ChangePath;
        MissionManager.instance.endMissionEvent += OnStopAction;
    }

    private void GetListPath()
    {
        foreach (var data in listConfigTransportPathRecord)
        {
            // Each group is resolved by its first record's scene path id, so every group needs at
            // least one record.
            PathMovement pm = MissionManager.instance.GetPathTransporter(data[0].scene_path_id);
            listPathManager.Add(pm.pathContainer);
        }
    }

    /// <summary>
    /// Looping picks a random index or the next one wrapping to 0, e.g. three paths give 0, 1, 2,
    /// 0. Non-looping only increments; ChangePath calls back here only when looping, so that branch
    /// uses index 0.
    /// </summary>
    private void SetupPath()
    {
        if (dataCreateTransporter.isLoopPath)
        {
            if (dataCreateTransporter.isRandomPath)
            {
                indexPath = UnityEngine.Random.Range(0, listPathManager.Count);
            }
            else
            {
                indexPath++;
                if (indexPath > listPathManager.Count - 1) {
                    indexPath = 0;
                }
            }
            // truyền action
            ParseData(indexPath);
            helicopterControl.Setup(listPathManager[indexPath]);
            CheckDropSoldier();


        } else
        {
            indexPath++;
            ParseData(indexPath);
            helicopterControl.Setup(listPathManager[indexPath]);
            CheckDropSoldier();
        }
    }

    /// <summary>
    /// Looping with numberRemainEnemy &gt; 0 restarts the wait and resumes later; otherwise the
    /// next path starts at once. Non-looping without an attack loop reports and destroys the
    /// helicopter; with one, the helicopter stays where the path ended.
    /// </summary>
    private void ChangePath()
    {
        if (dataCreateTransporter.isLoopPath)
        {

            if (dataCreateTransporter.numberRemainEnemy > 0)
            {
                StopCoroutine("CheckEnemyRemain");
                StartCoroutine("CheckEnemyRemain");
            }
            else
            {
                SetupPath();
            }
        }
        else
        {
            if (!isLoopAttack)
            {
                OnHideObjectWhenEndPath();
                return;
            }
        }

    }

    private IEnumerator CheckEnemyRemain()
    {
        // The count includes this helicopter, so a threshold of 1 is met once it is the only enemy
        // left.
        yield return new WaitUntil(() => MissionManager.instance.currentEnemyNumber <= dataCreateTransporter.numberRemainEnemy);

        SetupPath();
    }
    /// <summary>
    /// Each config adds one entry at its point_attack node. A stay-attack list gives a stopped
    /// attack, plus a drop if the config drops; otherwise a move-attack list gives an attack while
    /// moving; otherwise a drop alone. Two entries on one node make Add throw.
    /// </summary>
    private void ParseData(int indexPath)
    {
        dic_Action.Clear();
        List<ConfigTransportPathRecord> listConfigTransporterPath = listConfigTransportPathRecord[indexPath];
        foreach (var config in listConfigTransporterPath)
        {
            // Each step captures its own config's value, while the field ends with the last
            // config's.
            isLoopAttack = config.is_attack_loop;
            if (config.attack_in_stay_list != string.Empty)
            {
                List<TransporterHelicopterDataStep> listAction = new List<TransporterHelicopterDataStep>();

                TransporterHelicopterActionAttackData transporterHelicopterActionAttackData =
                    new TransporterHelicopterActionAttackData
                    {
                        parent = this,
                        isStop = true,
                        listSoldierAttack = config.GetListStayAttackData(),
                        isAttackLoop = isLoopAttack
                    };
                TransporterHelicopterDataStep transporterHelicopterDataStep =
                    new TransporterHelicopterDataStep
                    {
                        keyAction = TransporterActionKey.HelicopterAttack,
                        data = transporterHelicopterActionAttackData
                    };

                listAction.Add(transporterHelicopterDataStep);

                if (config.isDropEnemy)
                {
                    TransporterHelicopterActionDropData transporterHelicopterActionDropData =
                        new TransporterHelicopterActionDropData
                        {
                            parent = this,
                            isStop = true,
                            isAttackLoop = isLoopAttack
                        };

                    TransporterHelicopterDataStep transporterHelicopterDataStepDrop =
                        new TransporterHelicopterDataStep
                        {
                            keyAction = TransporterActionKey.HelicopterDrop,
                            data = transporterHelicopterActionDropData
                        };

                    listAction.Add(transporterHelicopterDataStepDrop);
                }

                dic_Action.Add(config.point_attack, listAction);
            } else
                if (config.attack_in_move_list != string.Empty)
            {
                List<TransporterHelicopterDataStep> listAction = new List<TransporterHelicopterDataStep>();

                TransporterHelicopterActionAttackData transporterHelicopterActionAttackData =
                    new TransporterHelicopterActionAttackData
                    {
                        parent = this,
                        isStop = false,
                        listSoldierAttack = config.GetListMoveAttackData(),
                        isAttackLoop = isLoopAttack
                    };

                TransporterHelicopterDataStep transporterHelicopterDataStep =
                    new TransporterHelicopterDataStep
                    {
                        keyAction = TransporterActionKey.HelicopterAttack,
                        data = transporterHelicopterActionAttackData
                    };

                listAction.Add(transporterHelicopterDataStep);
                dic_Action.Add(config.point_attack, listAction);

            } else
                if (config.isDropEnemy)
            {
                List<TransporterHelicopterDataStep> listAction = new List<TransporterHelicopterDataStep>();

                TransporterHelicopterActionDropData transporterHelicopterActionDropData =
                    new TransporterHelicopterActionDropData
                    {
                        parent = this,
                        isStop = true,
                        isAttackLoop = isLoopAttack
                    };

                TransporterHelicopterDataStep transporterHelicopterDataStep =
                    new TransporterHelicopterDataStep
                    {
                        keyAction = TransporterActionKey.HelicopterDrop,
                        data = transporterHelicopterActionDropData
                    };

                listAction.Add(transporterHelicopterDataStep);
                dic_Action.Add(config.point_attack, listAction);
            }
        }
    }

    /// <summary>
    /// Riders spawn when the path begins. CreateSoldierDrop runs once per drop step, and each run
    /// covers every drop config of the path.
    /// </summary>
    private void CheckDropSoldier()
    {
        var listConfigTransporterPath = listConfigTransportPathRecord[indexPath];
        foreach (var actionList in dic_Action)
        {
            foreach (var action in actionList.Value)
            {
                if (action.keyAction == TransporterActionKey.HelicopterDrop)
                    CreateSoldierDrop(dataCreateTransporter, listConfigTransporterPath);

            }
        }
    }

    /// <summary>
    /// Steps run in list order, so a stay attack starts before its drop.
    /// </summary>
    private void OnNodeReached(int indexNode)
    {
        if (dic_Action.ContainsKey(indexNode))
        {
            foreach (var actionList in dic_Action[indexNode])
            {
                if (!isEndMission)
                {
                    DoAction(actionList.keyAction, actionList.data);
                }
            }
        }
    }


    public override void OnDamage(int damage, TypeBodyHit typeBody, int idWeapon)
    {
        if (!isAlive)
        {
            return;
        }
        CalculateDamageHitFactor(idWeapon);
        // Damage rounds up after the per-weapon factor, e.g. 25 × 1.3 = 32.5 removes 33 HP.
        currentHP -= Mathf.CeilToInt((damage * dicDamageFactor[idWeapon]));
        enemyHub.UpdateHealth(currentHP / (float)(maxHP));
        // Stopping coroutines halts a pending path wait. Clearing spline listeners keeps nodes
        // silent during the crash, and isAlive goes false last so later hits return early.
        if (currentHP <= 0)
        {
            StopAllCoroutines();
            KillAllAction();

            weaponTransporter.StopAttack();
            helicopterControl.IsAim = false;
            DOTween.Kill(this);

            for (int i = 0; i < helicopterControl.splineMovement.events.Count; i++)
            {
                helicopterControl.splineMovement.events[i].RemoveAllListeners();
            }

            SetEnemyDieInVehicle();
            paramDie.isHeadShot = false;
            paramDie.isKillByGrenade = false;
            paramDie.idWeapon = idWeapon;
            SetupDead();
            isAlive = false;
        }

        // Runs for every live hit, the killing one included.
        base.OnDamage(damage, typeBody, idWeapon);
    }
    private void SetupHealth(DataCreateTransporter data, ConfigTransportLevelRecord configLevel)
    {
        // Floored after scaling, e.g. factor 1.5 on 1000 HP gives 1500.
        currentHP = maxHP = Mathf.FloorToInt(data.healthFactor * configLevel.hp);
        enemyHub = UIIngame.instance.SpawnTransporterHub(anchorHub);
    }



    /// <summary>
    /// Final step after the crash: reports the kill with the paramDie filled in by OnDamage, then
    /// hides the hub and drops the end-mission hook.
    /// </summary>
    public override void OnDead(float time = 0f)
    {
        paramDie.enemyType = EnemyType;
        paramDie.enemyID = ID;
        paramDie.enemyTran = null;

        MissionManager.instance.OnEnemyDie(paramDie);

        enemyHub.gameObject.SetActive(false);
        tween.Kill();
        MissionManager.instance.endMissionEvent -= this.OnStopAction;
        base.OnDead(time);
    }

    private void OnDeadEvent()
    {
        // Detached so the explosion stays when the helicopter goes.
        explosionEffect.transform.SetParent(null);
        explosionEffect.SetActive(true);
        OnDead();
    }
    /// <summary>
    /// Climbs 10 units in 3 s, then glides 6 s to a point 80 units on along world z, with up to ±30
    /// on x and ±3 on y, then explodes; about 9 s from the killing hit to OnDead.
    /// </summary>
    private void SetupDead()
    {
        deadEffect.SetActive(true);
        deadEffect.GetComponent<AudioSource>().Play();

        helicopterModel.GetComponent<Animator>().SetTrigger("Dead");
        helicopterControl.splineMovement.Stop();
        helicopterControl.transform.DOMoveY(helicopterControl.transform.position.y + 10f, 3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            Vector3 posCrash = helicopterControl.transform.position;
            posCrash = new Vector3(posCrash.x + UnityEngine.Random.Range(-30f, 30f), posCrash.y + UnityEngine.Random.Range(-3f, 3f), posCrash.z + 80);
            helicopterControl.transform.DOMove(posCrash, 6f).OnComplete(() =>
            {
                OnDeadEvent();
            }).SetEase(Ease.Linear);
        });
    }

    /// <summary>
    /// Leaves at a non-looping path end without a kill: reports through OnEnemyDie with type None
    /// and cleared hit fields, then hides the hub and destroys the object.
    /// </summary>
    public void OnHideObjectWhenEndPath()
    {
        paramDie.enemyType = EnemyTypeEnum.None;
        paramDie.enemyID = 100;
        paramDie.isHeadShot = false;
        paramDie.isKillByGrenade = false;
        paramDie.idWeapon = 0;
        paramDie.enemyTran = null;
        MissionManager.instance.OnEnemyDie(paramDie);

        enemyHub.gameObject.SetActive(false);
        MissionManager.instance.endMissionEvent -= this.OnStopAction;
        Destroy(gameObject);
    }

    /// <summary>
    /// Unsubscribes itself, so a mission end stops the weapon and both action slots once.
    /// </summary>
    private void OnStopAction()
    {
        isEndMission = true;
        weaponTransporter.StopAttack();
        KillAllAction();
        MissionManager.instance.endMissionEvent -= this.OnStopAction;
    }

    /// <summary>
    /// Destroys the explosion object that OnDeadEvent detached.
    /// </summary>
    private void DestroyParticle()
    {
        Destroy(explosionEffect);
    }
}
