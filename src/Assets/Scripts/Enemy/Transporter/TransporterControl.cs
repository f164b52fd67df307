/*
 * Builds an enemy vehicle's actions and the soldiers it carries. Awake instantiates one action
 * prefab per configured key and indexes it by the key the action reports. DoAction then runs an
 * action in one of two independent slots, locomotion or attack, so one of each can be active at
 * once. CreateSoldierDrop spawns the soldiers for a path's drop configs and parks them on spawn
 * anchors with navigation off. It hooks them to two events: OnDropSoldier releases them, and
 * SetEnemyDieInVehicle kills them along with the vehicle.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Spawn settings for one transporter. listSoldier holds groups of wave ids, and one group is used
/// per CreateSoldierDrop call. numberRemainEnemy is the enemy count a looping helicopter waits for
/// before taking its next path.
/// </summary>
[Serializable]
public class DataCreateTransporter
{
    public int battleId;
    public int idTransport;
    public List<int> listPathId;
    public bool isLoopPath;
    public bool isRandomPath;
    public int transportLevel;
    public float healthFactor;
    public float damageFactor;
    public List<List<int>> listSoldier;
    public bool isDropRandom;
    public int numberRemainEnemy;
    public int soldierLevelId;
    public int soldierAIId;
}
public class TransporterControl : EnemyControl
{
    /// <summary>
    /// Each key is appended to a Resources path in Awake, so every key needs a matching
    /// TransporterAction_ prefab.
    /// </summary>
    public List<TransporterActionKey> keys;

    /// <summary>
    /// Keyed by the key the loaded action reports, not by the entry in keys; two prefabs reporting
    /// the same key make Add throw.
    /// </summary>
    private Dictionary<TransporterActionKey, TransporterActionBase> dicAction =
        new Dictionary<TransporterActionKey, TransporterActionBase>();

    [NonSerialized]
    public TransporterActionBase currentLocomotionAction;
    [NonSerialized]
    public TransporterActionBase currentAttackAction;
    public Transform transAimIKTarget;

    public DataCreateTransporter dataCreateTransporter;
    [HideInInspector]
    public TransporterHumveeControl transporterHumveeControl;
    [HideInInspector]
    public TransporterHelicopterControl transporterHelicopterControl;

    public WeaponTransporter weaponTransporter;

    /// <summary>
    /// Cached from the first CreateSoldierDrop call; later calls keep this list even if they pass
    /// different data.
    /// </summary>
    List<List<int>> listEnemyNormal;

    public Vector3 TargetPosition
    {
        get
        {
            return PlayerControl.instance.GetPlayerPosHealth();
        }
    }

    public bool isDoneAttackStay = true;
    public bool isDoneDropSoldier = true;

    [SerializeField] private Transform[] transSpawnSoldierDrop;
    /// <summary>
    /// Round-robin cursors over the soldier groups and the spawn anchors. They start at -1 so the
    /// first pick is 0, and they persist across calls.
    /// </summary>
    private int indexDropList = -1;
    private int indexTranspawn = -1;
    protected override void Awake()
    {
        base.Awake();

        foreach (var key in keys)
        {
            GameObject obj = Instantiate(Resources.Load("InGame/EnemyAction/Transporter/" +
                "TransporterAction_" + key.ToString(), typeof(GameObject))) as GameObject;
            TransporterActionBase action = obj.GetComponent<TransporterActionBase>();
            obj.transform.SetParent(this.transform);
            obj.SetActive(false);
            this.dicAction.Add(action.keyAction, action);
        }
        transporterHumveeControl = GetComponent<TransporterHumveeControl>();
        transporterHelicopterControl = GetComponent<TransporterHelicopterControl>();
    }

    /// <summary>
    /// A key not loaded in Awake throws on lookup. The new action replaces whatever runs in the
    /// slot for its type, and types other than Locomotion and Attack do nothing. Re-running the
    /// current action turns the same object off and on again before DoAction.
    /// </summary>
    public void DoAction(TransporterActionKey key, TransporterActionData data = null, Action<object> callback = null)
    {
        TransporterActionBase action = this.dicAction[key];

        switch (action.actionType)
        {
            case TransporterActionType.Locomotion:
                if (this.currentLocomotionAction != null)
                {
                    this.currentLocomotionAction.gameObject.SetActive(false);
                }
                this.SwithNewLocomotionAction(action, data, callback);
                break;
            case TransporterActionType.Attack:
                if (this.currentAttackAction != null)
                {
                    this.currentAttackAction.gameObject.SetActive(false);
                }
                this.SwithNewAttackAction(action, data, callback);
                break;
        }
    }

    private void SwithNewLocomotionAction(TransporterActionBase action, TransporterActionData data = null, Action<object> callback = null)
    {
        action.gameObject.SetActive(true);
        action.DoAction(data, callback);
        this.currentLocomotionAction = action;
    }

    private void SwithNewAttackAction(TransporterActionBase action, TransporterActionData data = null, Action<object> callback = null)
    {
        action.gameObject.SetActive(true);
        action.DoAction(data, callback);
        this.currentAttackAction = action;
    }

    /// <summary>
    /// Deactivates both slots but keeps the references, so the next DoAction still switches them
    /// off first.
    /// </summary>
    public void KillAllAction()
    {
        if (this.currentAttackAction != null)
        {
            this.currentAttackAction.gameObject.SetActive(false);
        }
        if (this.currentLocomotionAction != null)
        {
            this.currentLocomotionAction.gameObject.SetActive(false);
        }
    }

    public override void LateUpdateSystem()
    {
        // Eases rather than snaps: each frame closes deltaTime × 2.5 of the gap, about 4% per
        // frame at 60 fps, so the aim trails a moving player.
        transAimIKTarget.position = Vector3.Lerp(transAimIKTarget.position, TargetPosition, Time.deltaTime * 2.5f);

    }

    /// <summary>
    /// Spawns one drop round. For every drop config of the path, each wave id in the chosen group
    /// expands to enemy records, and each record becomes one soldier with a pickup route, parented
    /// to a spawn anchor until released.
    /// </summary>
    public void CreateSoldierDrop(DataCreateTransporter dataCreateTransport, List<ConfigTransportPathRecord> listConfigTransporterPath)
    {
        if (listEnemyNormal == null)
        {
            listEnemyNormal = dataCreateTransport.listSoldier;
        }

        if (listEnemyNormal == null)
        {
            return;
        }

        List<int> listDropEnemy = null;

        // Random mode may repeat a group; ordered mode cycles, e.g. three groups give 0, 1, 2, 0
        // over successive calls.
        if (dataCreateTransport.isDropRandom)
        {
            listDropEnemy = HelperMethods.GetRandomObjectInList<List<int>>(listEnemyNormal);
        }
        else
        {
            if (listEnemyNormal != null)
            {
                indexDropList++;
                if (indexDropList >= listEnemyNormal.Count)
                {
                    indexDropList = 0;
                }

                listDropEnemy = listEnemyNormal[indexDropList];
            }
        }

        foreach (var config in listConfigTransporterPath)
        {
            if (config.isDropEnemy)
            {
                // Reset per config, so each drop config deals its drop points from the first.
                int indexPointDrop = -1;

                List<int> listPIDS = config.GetListPointDrop();
                foreach (var id in listDropEnemy)
                {
                    // get enemy config bằng waveid
                    List<ConfigEnemyNormalRecord> listRecord = ConfigManager.configEnemyNormal.GetListWaveConfig(id, dataCreateTransport.battleId);

                    foreach (var record in listRecord)
                    {
                        List<PointPickup> listPointPickup = MissionManager.instance.GetListPointPickUp(record.path_id);

                        //create soldier match point
                        PointPickup pIntPickup = null;
                        // Drop points are dealt out in turn and put first in the route: with
                        // points [A, B] and three records the soldiers start at A, B, A.
                        if (listPIDS != null)
                        {
                            indexPointDrop++;
                            if (indexPointDrop >= listPIDS.Count)
                            {
                                indexPointDrop = 0;
                            }
                            pIntPickup = MissionManager.instance.GetPointPickup(listPIDS[indexPointDrop]);
                        }

                        if (pIntPickup != null)
                        {
                            listPointPickup.Insert(0, pIntPickup);
                        }

                        // Points with options are collected before inserting, and IndexOf is rerun
                        // for each because earlier insertions shift positions.
                        List<PointPickup> listWithOption = listPointPickup.FindAll((PointPickup point) => point.listPointOption.Count > 0);

                        foreach (var point in listWithOption)
                        {
                            // Options go ahead of their point, with the first option taking over
                            // the point's move type, e.g. a RUN point with options [X, Y] becomes
                            // X (RUN), Y, then the point as WALK.
                            TypeSoldierMove typeMove = point.typeMove;
                            point.typeMove = TypeSoldierMove.WALK;
                            point.listPointOption[0].typeMove = typeMove;
                            int index = listPointPickup.IndexOf(point);
                            listPointPickup.InsertRange(index, point.listPointOption);
                        }

                        SoldierControl soldierControl = MissionManager.instance.CreateSoldier(record.enemy_id,
                            dataCreateTransport.soldierLevelId, dataCreateTransport.soldierAIId,
                            record.free_fight_type, listPointPickup, dataCreateTransport.idTransport);

                        // Anchors are used round-robin across calls, wrapping after the last.
                        indexTranspawn++;
                        if (indexTranspawn > transSpawnSoldierDrop.Length - 1)
                        {
                            indexTranspawn = 0;
                        }

                        SoldierRifleControl soldierRifleControl = soldierControl.GetComponent<SoldierRifleControl>();
                        SoldierMachineControl soldierMachineControl = soldierControl.GetComponent<SoldierMachineControl>();
                        soldierControl.gameObject.SetActive(true);
                        soldierControl.SetActiveSoldier(true);
                        soldierControl.SetupPuppetMaster(false);
                        soldierControl.trans.SetParent(transSpawnSoldierDrop[indexTranspawn]);
                        soldierControl.trans.localPosition = Vector3.zero;
                        soldierControl.trans.rotation = new Quaternion(0, 0, 0, 0);

                        // Agents stay off so they do not move the soldier while it rides with the
                        // vehicle.
                        if (soldierRifleControl != null)
                        {
                            soldierRifleControl.m_Agent.enabled = false;
                        }

                        if (soldierMachineControl)
                        {
                            soldierMachineControl.m_Agent.enabled = false;
                        }

                        // Helicopter riders: machine gunners crouch and riflemen take height 1;
                        // both wait for the drop event and die through the die event.
                        if (soldierControl.isInHelicopter)
                        {
                            if (soldierMachineControl != null)
                            {

                                soldierMachineControl.dataBiding.IsCrouch = true;

                                eventActionDropSoldier += soldierMachineControl.OnStartActionInTransporter;
                                eventActionDie += soldierMachineControl.OnDead;
                            }

                            if (soldierRifleControl != null)
                            {
                                soldierRifleControl.dataBiding.Height = 1;

                                eventActionDropSoldier += soldierRifleControl.OnStartActionInTransporter;
                                eventActionDie += soldierRifleControl.OnDead;
                            }
                        }

                        // Truck riders: only riflemen are hooked up, with the puppet rig on and
                        // the climb pose set.
                        if (soldierControl.isInTruckCar)
                        {
                            if (soldierRifleControl != null)
                            {
                                soldierControl.SetupPuppetMaster(true);

                                soldierRifleControl.dataBiding.IsClimHumvee = true;
                                eventActionDropSoldier += soldierRifleControl.OnStartActionInTransporter;
                                eventActionDie += soldierRifleControl.OnDead;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every CreateSoldierDrop call adds handlers, so raising either event reaches every soldier
    /// spawned so far.
    /// </summary>
    public event Action eventActionDropSoldier;
    public event Action<float> eventActionDie;

    /// <summary>
    /// Passes 0 to each subscribed passenger's OnDead.
    /// </summary>
    public void SetEnemyDieInVehicle()
    {
        if (eventActionDie != null)
        {
            eventActionDie(0);
        }
    }

    public void OnDropSoldier()
    {
        if (eventActionDropSoldier != null)
        {
            eventActionDropSoldier();
        }
    }
}
