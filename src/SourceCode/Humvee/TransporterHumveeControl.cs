/*
 * Runs a humvee transporter enemy. It reads path and level config, sets up the mounted weapon and
 * health bar, and hands one path at a time to the HumveeControl on the same object. For each path,
 * ParseData turns the config records into a table of attack and drop steps keyed by waypoint
 * index. The HumveeControl arrival and drop events look up that table and run the steps through
 * DoAction. When a path ends, ChangePath picks the next one, loops, waits for enemies to thin out,
 * or removes the vehicle, while hits and player grenades lower HP until the vehicle explodes and
 * reports its death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RootMotion.FinalIK;
using SWS;
/// <summary>
/// One action to run at a node: its kind, and the data DoAction needs for it.
/// </summary>
public class TransporterDataStep
{
    public TransporterActionKey keyAction;
    public TransporterActionData data;
}

public class TransporterHumveeControl : TransporterControl
{
    /// <summary>
    /// This list and listDistanceDrop are parallel, one entry per configured path, both indexed by
    /// indexPath.
    /// </summary>
    private List<PathManager> listPathManager = new List<PathManager>();
    private List<float> listDistanceDrop = new List<float>();
    /// <summary>
    /// Maps a waypoint index, as reported by HumveeControl, to the steps to run there; it is
    /// rebuilt for each path by ParseData.
    /// </summary>
    private Dictionary<int, List<TransporterDataStep>> dic_Action = new Dictionary<int, List<TransporterDataStep>>();
    private EnemyNormalHub enemyHub;

    [SerializeField]
    private GameObject explosionEffect;
    public HumveeControl humveeControl;

    private List<List<ConfigTransportPathRecord>> listConfigTransportPathRecord = new List<List<ConfigTransportPathRecord>>();

    /// <summary>
    /// Starts at -1 so the first increment selects path 0.
    /// </summary>
    private int indexPath = -1;

    /// <summary>
    /// Holds the flag from the last record ParseData read. ChangePath uses it to decide whether a
    /// finished non-looping vehicle stays or is removed.
    /// </summary>
    private bool isLoopAttack;
    public Animator anim;

    [SerializeField]
    private GameObject goHumveeExplosion;

    /// <summary>
    /// Set when the mission ends; node handlers then dispatch nothing more.
    /// </summary>
    private bool isEndMission = false;

    /// <summary>
    /// Order matters: SetupHealth creates enemyHub, which ChangePath and the damage paths use.
    /// SetupPath already starts the vehicle, and the arrival events are subscribed afterward; they
    /// are only raised from FixedUpdate, so nothing is missed.
    /// </summary>
    public override void OnSetup(DataCreateTransporter data)
    {
        base.OnSetup(data);
        humveeControl = GetComponent<HumveeControl>();
        this.dataCreateTransporter = data;
        // Counts this vehicle in the live enemy counter that CheckEnemyRemain compares against.
        MissionManager.instance.currentEnemyNumber++;

        listConfigTransportPathRecord = ConfigManager.configTransportPath.GetListScenePathID(data.listPathId, data.battleId);
        var configLevel = ConfigManager.configTransportLevel.GetConfig(data.idTransport, data.transportLevel);
        if (weaponTransporter != null)
        {
            var configTransport = ConfigManager.configTransport.GetRecord(data.idTransport);
            DataCreateEnemyWeapon dataWeaponEnemy = new DataCreateEnemyWeapon();
            // Level damage times the spawn factor, floored: 37 × 1.5 = 55.5 gives 55.
            dataWeaponEnemy.damage = Mathf.FloorToInt(configLevel.damage * data.damageFactor);
            dataWeaponEnemy.hitRate = configTransport.damage_rate;
            dataWeaponEnemy.hitRateCover = configTransport.damage_rate_cover;
            dataWeaponEnemy.hitRateMoving = configTransport.damage_rate_move;
            dataWeaponEnemy.totalMagazineBullet = configTransport.total_Magazine_Bullet;
            dataWeaponEnemy.damageRPG = configLevel.damage_rpg;

            weaponTransporter.Setup(dataWeaponEnemy);
        }
        SetupHealth(data, configLevel);
        GetListPath();
        SetupPath();
        humveeControl.checkHaveActionEvent += OnNodeReached;

        humveeControl.checkActionDropEvent += OnNodeReachedDrop;
        humveeControl.finishPathEvent += ChangePath;
        InGameManager.instance.playerGrenadeExplodeEvent += OnPlayerGrenadeExplode;
        MissionManager.instance.endMissionEvent += OnStopAction;
    }

    public void PlayAnimShoot()
    {
        if(anim!=null)
        {
            anim.SetTrigger("Fire");
        }
    }

    /// <summary>
    /// Only the first record of each path's list is read for the scene path and drop distance, so
    /// each list must hold at least one record.
    /// </summary>
    private void GetListPath()
    {
        foreach (List<ConfigTransportPathRecord> listConfig in listConfigTransportPathRecord)
        {
            PathMovement pathMovement = MissionManager.instance.GetPathTransporter(listConfig[0].scene_path_id);
            listPathManager.Add(pathMovement.pathContainer);
            listDistanceDrop.Add(listConfig[0].distance_drop_enemy);
        }
    }

    /// <summary>
    /// Advances indexPath, builds that path's action table, starts the vehicle on it, then spawns
    /// its drop soldiers.
    /// </summary>
    private void SetupPath()
    {
        if (dataCreateTransporter.isLoopPath)
        {
            if (dataCreateTransporter.isRandomPath)
            {
                // The integer Range excludes the upper bound, so any path index may come up,
                // including the one just driven.
                indexPath = UnityEngine.Random.Range(0, listPathManager.Count);
            }
            else
            {
                indexPath++;
                // Sequential looping wraps: with 3 paths, index 2 is followed by 0.
                if (indexPath > listPathManager.Count - 1)
                {
                    indexPath = 0;

                }
            }
            ParseData(indexPath);
            humveeControl.Setup(listPathManager[indexPath], listDistanceDrop[indexPath]);

            CheckDropSoldier();
        }
        else
        {
            // No wrap or bound check here; this branch is only reached from OnSetup, where index 0
            // needs at least one path.
            indexPath++;
            ParseData(indexPath);
            humveeControl.Setup(listPathManager[indexPath], listDistanceDrop[indexPath]);
            CheckDropSoldier();
        }
    }

    /// <summary>
    /// Raised by HumveeControl after the last waypoint. The health bar is hidden at each path end,
    /// and looping vehicles show it again right away.
    /// </summary>
    private void ChangePath()
    {
        enemyHub.gameObject.SetActive(false);
        if (dataCreateTransporter.isLoopPath)
        {
            enemyHub.gameObject.SetActive(true);
            // With a remaining-enemy threshold, the next loop waits until the enemy count falls to
            // it; otherwise it starts at once.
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
            // Non-looping vehicles run each path once in order and never wrap.
            indexPath++;
            if (indexPath < listPathManager.Count)
            {
                ParseData(indexPath);
                humveeControl.Setup(listPathManager[indexPath], listDistanceDrop[indexPath]);
                CheckDropSoldier();
            }
            else
            {
                // After the last path, a vehicle whose last record loops its attack stays stopped
                // where it is; otherwise it reports itself gone and is destroyed.
                if (!isLoopAttack)
                {
                    OnHideObjectWhenEndPath();
                }
            }
        }

    }

    /// <summary>
    /// WaitUntil re-checks each frame; restarting by name in ChangePath keeps only one waiter
    /// running.
    /// </summary>
    private IEnumerator CheckEnemyRemain()
    {
        yield return new WaitUntil(() => MissionManager.instance.currentEnemyNumber <= dataCreateTransporter.numberRemainEnemy);
        SetupPath();
    }

    /// <summary>
    /// Each record yields one entry keyed by point_attack. Stay attack comes first and may add a
    /// drop after it. A moving attack is used only if there is no stay attack, and a lone drop only
    /// if there is no attack at all. Records with none of these add nothing.
    /// </summary>
    private void ParseData(int indexPath)
    {
        dic_Action.Clear();
        List<ConfigTransportPathRecord> listConfig = listConfigTransportPathRecord[indexPath];
        foreach (ConfigTransportPathRecord pathConfig in listConfig)
        {
            // Copied into each action as it is built, so each step keeps its own record's flag.
            isLoopAttack = pathConfig.is_attack_loop;
            if (pathConfig.attack_in_stay_list != string.Empty)
            {
                List<TransporterDataStep> list = new List<TransporterDataStep>();
                TransporterActionAttackData dataAction = new TransporterActionAttackData()
                {
                    parent = this,
                    isStop = true,
                    listSoldierAttack = pathConfig.GetListStayAttackData(),
                    isAttackLoop = isLoopAttack
                };
                var dataStep = new TransporterDataStep()
                {
                    keyAction = TransporterActionKey.Attack,
                    data = dataAction
                };
                list.Add(dataStep);
                if (pathConfig.isDropEnemy)
                {
                    TransporterActionDropData dropAction = new TransporterActionDropData()
                    {
                        parent = this,
                        isStop = true,
                        isAttackLoop = isLoopAttack
                    };

                    var dataStepDrop = new TransporterDataStep()
                    {
                        keyAction = TransporterActionKey.Drop,
                        data = dropAction
                    };

                    list.Add(dataStepDrop);
                }
                // Dictionary.Add throws if two records share point_attack.
                dic_Action.Add(pathConfig.point_attack, list);
            }
            else if (pathConfig.attack_in_move_list != string.Empty)
            {
                List<TransporterDataStep> list = new List<TransporterDataStep>();
                TransporterActionAttackData dataAction = new TransporterActionAttackData()
                {
                    parent = this,
                    isStop = false,
                    listSoldierAttack = pathConfig.GetListMoveAttackData(),
                    isAttackLoop = isLoopAttack
                };
                var dataStep = new TransporterDataStep()
                {
                    keyAction = TransporterActionKey.Attack,
                    data = dataAction
                };
                list.Add(dataStep);
                dic_Action.Add(pathConfig.point_attack, list);
            }
            else if (pathConfig.isDropEnemy)
            {
                List<TransporterDataStep> list = new List<TransporterDataStep>();
                TransporterActionDropData dataAction = new TransporterActionDropData()
                {
                    parent = this,
                    isStop = true,
                    isAttackLoop = isLoopAttack
                };
                var dataStep = new TransporterDataStep()
                {
                    keyAction = TransporterActionKey.Drop,
                    data = dataAction
                };
                list.Add(dataStep);
                dic_Action.Add(pathConfig.point_attack, list);
            }
        }
    }

    /// <summary>
    /// Calls CreateSoldierDrop once for every Drop step in the table, each time with the whole
    /// path's config list. Two drop nodes mean two calls.
    /// </summary>
    private void CheckDropSoldier()
    {
        List<ConfigTransportPathRecord> listConfig = listConfigTransportPathRecord[indexPath];
        foreach (KeyValuePair<int, List<TransporterDataStep>> keyPair in dic_Action)
        {
            foreach (TransporterDataStep action in keyPair.Value)
            {
                if (action.keyAction == TransporterActionKey.Drop)
                {

                    CreateSoldierDrop(dataCreateTransporter, listConfig);
                }
            }
        }
    }


    /// <summary>
    /// The index is the one after the waypoint just reached. All steps at that node, attack and
    /// drop alike, run in list order.
    /// </summary>
    private void OnNodeReached(int indexNode)
    {
        if (dic_Action.ContainsKey(indexNode))
        {
            foreach (TransporterDataStep action in dic_Action[indexNode])
            {
                if (!isEndMission)
                    DoAction(action.keyAction, action.data);
            }
        }
    }

    /// <summary>
    /// Receives every node index of the path and runs only the Drop steps found among them.
    /// </summary>
    private void OnNodeReachedDrop(List<int> listIndexNode)
    {
        foreach (int indexNode in listIndexNode)
        {
            if (dic_Action.ContainsKey(indexNode))
            {
                foreach (TransporterDataStep action in dic_Action[indexNode])
                {
                    if (!isEndMission)
                    {
                        if (action.keyAction == TransporterActionKey.Drop)
                        {
                            DoAction(action.keyAction, action.data);
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// The break leaves only the inner loop, so the scan continues and returns the last node in
    /// list order that holds a Drop step, or -1 if none does.
    /// </summary>
    public int GetIndexDrop(List<int> listIndexNode)
    {
        int index = -1;
        foreach (int indexNode in listIndexNode)
        {
            if (dic_Action.ContainsKey(indexNode))
            {
                foreach (TransporterDataStep action in dic_Action[indexNode])
                {
                    if (action.keyAction == TransporterActionKey.Drop)
                    {
                        index = indexNode;
                        break;
                    }
                }
            }
        }
        return index;
    }

    /// <summary>
    /// The range is tested against the vehicle's pivot, and the ragdoll call uses a fixed force of
    /// 1500 and upward lift of 10.
    /// </summary>
    public void OnPlayerGrenadeExplode(Vector3 posExplode, float rangeAffect, int damage)
    {
        if (Vector3.Distance(posExplode, transform.position) <= rangeAffect)
        {
            OnApplyForceExploseRagdoll(posExplode, rangeAffect, 1500, 10, damage);
        }
    }

    /// <summary>
    /// Grenade damage is taken in full, without the per-weapon factor that OnDamage applies.
    /// </summary>
    public override void OnApplyForceExploseRagdoll(Vector3 explosionPos, float range, float force, float upward, int damage)
    {
        enemyHub.gameObject.SetActive(true);

        currentHP -= damage;

        if (enemyHub != null)
        {
            enemyHub.UpdateTarget(anchorHub);
            // The bar gets the HP fraction: 300 of 1200 shows 0.25.
            enemyHub.UpdateHealth((float)currentHP / maxHP);
        }

        if (currentHP <= 0)
        {
            // Unparented first, so the effects stay in the world after this object is cleaned up.
            explosionEffect.transform.SetParent(null);
            explosionEffect.SetActive(true);

            goHumveeExplosion.transform.SetParent(null);
            goHumveeExplosion.SetActive(true);

            isAlive = false;
            KillAllAction();

            paramDie.isHeadShot = false;
            paramDie.isKillByGrenade = false;
            // Weapon id 100 is recorded for a grenade kill.
            paramDie.idWeapon = 100;
            OnDead();

            Invoke("DestroyParticle", 4);
            humveeControl.Stop();
            isAlive = false;
        }
        base.OnApplyForceExploseRagdoll(explosionPos, range, force, upward, damage);
    }

    /// <summary>
    /// Ignored once dead. Hits from weapons are scaled per weapon and rounded up, and reaching 0 HP
    /// runs the same explosion as a grenade kill.
    /// </summary>
    public override void OnDamage(int damage, TypeBodyHit typeBody, int idWeapon)
    {
        if (!isAlive)
            return;
        enemyHub.gameObject.SetActive(true);

        CalculateDamageHitFactor(idWeapon);

        // Rounded up: 40 × 1.25 = 50, and 33 × 0.5 = 16.5 gives 17.
        currentHP -= Mathf.CeilToInt(damage * dicDamageFactor[idWeapon]);

        if (enemyHub != null)
        {
            enemyHub.UpdateTarget(anchorHub);
            enemyHub.UpdateHealth((float)currentHP / maxHP);
        }

        if (currentHP <= 0)
        {
            explosionEffect.transform.SetParent(null);
            explosionEffect.SetActive(true);

            goHumveeExplosion.transform.SetParent(null);
            goHumveeExplosion.SetActive(true);

            SetEnemyDieInVehicle();
            paramDie.isHeadShot = false;
            paramDie.isKillByGrenade = false;
            paramDie.idWeapon = idWeapon;
            OnDead();

            Invoke("DestroyParticle", 4);
            humveeControl.Stop();
            isAlive = false;
        }

        // The base handler still runs on the killing hit.
        base.OnDamage(damage, typeBody, idWeapon);
    }

    /// <summary>
    /// maxHP is the spawn factor times config HP, floored: 1.5 × 1000 gives 1500.
    /// </summary>
    private void SetupHealth(DataCreateTransporter data, ConfigTransportLevelRecord configLevel)
    {
        currentHP = maxHP = Mathf.FloorToInt(data.healthFactor * configLevel.hp);

        enemyHub = (EnemyNormalHub)SingletonMono<UIIngame>.instance.SpawnTransporterHub(anchorHub);
    }

    /// <summary>
    /// Reports the kill to the mission and unsubscribes from the grenade and mission-end events
    /// before the base death logic runs.
    /// </summary>
    public override void OnDead(float time = 0)
    {
        paramDie.enemyType = this.EnemyType;
        paramDie.enemyID = this.ID;
        paramDie.enemyTran = null;
        MissionManager.instance.OnEnemyDie(paramDie);
        enemyHub.gameObject.SetActive(false);

        InGameManager.instance.playerGrenadeExplodeEvent -= OnPlayerGrenadeExplode;
        MissionManager.instance.endMissionEvent -= OnStopAction;
        base.OnDead(time);
    }

    /// <summary>
    /// Leaves the mission at the end of its paths: it reports through the same OnEnemyDie call as a
    /// death, but with type None and cleared kill details, then destroys itself.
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

        InGameManager.instance.playerGrenadeExplodeEvent -= OnPlayerGrenadeExplode;
        MissionManager.instance.endMissionEvent -= OnStopAction;
        Destroy(gameObject);
    }

    /// <summary>
    /// Stops the normal gun and all running actions, and unsubscribes itself so it runs once.
    /// </summary>
    private void OnStopAction()
    {
        isEndMission = true;
        weaponTransporter.StopAttack();
        KillAllAction();
        MissionManager.instance.endMissionEvent -= OnStopAction;
    }

    /// <summary>
    /// Run 4 s after death by Invoke. It destroys only the detached explosionEffect;
    /// goHumveeExplosion is left in place.
    /// </summary>
    private void DestroyParticle()
    {
        Destroy(explosionEffect);
    }
}
