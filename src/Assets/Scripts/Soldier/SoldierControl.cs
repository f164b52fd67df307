/*
 * Drives a soldier enemy by composing prefab actions. Awake loads one action prefab per listed key
 * into a table, and DoAction runs an action in either a locomotion or an attack slot, so one of
 * each can be active together. It also eases the aim IK target toward the player on each late
 * update and toggles the model, weapon, PuppetMaster and shooting state that the actions call
 * into.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using RootMotion.Dynamics;
using System;

/// <summary>
/// None matches no case in DoAction, so an action of that type is looked up but never started.
/// </summary>
public enum SoldierActionType
{
    None,
    Locomotion,
    Attack
}

public enum SoldierActionKey
{
    None,
    CrouchMoveAroundPoint,
    CrouchWalk,
    Move,
    JumpFallOff,
    ClimbToStand,
    AimInCover,
    AimOutCover,
    Fire,
    Grenade,
    LeaveCar,
    Sprint,
    MoveAroundPoint,
    MoveAttackMelee,
    SnapToCover,
    Vault,
    MachineMove,
    MachineSprint,
    MachineFire,
    MachineJumpFallOff,
    MachineMoveAroundPoint,
    MachineClimbToStand,
    MachineMoveAttackMelee
}

/// <summary>
/// Per-soldier settings; id picks the firing pattern in SoldierActionFire.
/// </summary>
[Serializable]
public class DataCreateSoldier
{
    public int id;
    public int maxHealth;
    public float stayTimeFactor;
    public PriorityAttack fuzzyPriority;
    public float timeAttackPermissionAttack;
    public float timeNotAttackPermissionAttack;
    public float timeGrenadeNotPermissionAttack;
    public float timeGrenadePermissionAttack;
    public int damageWeapon;
    public int hitRateNormal;
    public int hitRateCover;
    public int hitRateMoving;
    public int totalMagazineBullet;
    public bool isFireOnly;
    public int damageGrenade;
    public float radiusGrenadeExplodeEffect;
    public int damageMelee;
    public List<PointPickup> listPointStrategy;
    public FreeFightType freeFightType;
}

public class SoldierControl : EnemyControl
{
    public AudioSource soldierAudioSource;
    public AudioClip[] soldierDieSFX;
    public AudioClip soldierMeleeSFX;

    public PointPickup currentPointPickup;
    public List<SoldierActionKey> keys;
    [NonSerialized]
    public SoldierActionBase currentLocomotionAction;
    [NonSerialized]
    public SoldierActionBase currentAttackAction;
    /// <summary>
    /// Keyed by each prefab's own keyAction, not by the entry in keys, so the two must agree for
    /// lookups to work.
    /// </summary>
    private Dictionary<SoldierActionKey, SoldierActionBase> dicAction = new Dictionary<SoldierActionKey, SoldierActionBase>();
    public PuppetMaster puppetMaster;
    [SerializeField]
    private Transform transAimIKTarget;
    /// <summary>
    /// Re-read from the player singleton on every access.
    /// </summary>
    public Vector3 TargetPosition
    {
        get
        {
            return PlayerControl.instance.GetPlayerPosHealth();
        }
    }

    public WeaponEnemy weaponEnemy;
    public SoldierRifleControl soldierRifleControl;
    public DataCreateSoldier dataCreateSoldier;
    public Transform transRaycastJump;
    [HideInInspector]
    public bool isInHelicopter;
    [HideInInspector]
    public bool isInTruckCar;
    [HideInInspector]
    public bool isInCover;
    public List<SkinnedMeshRenderer> listMesh;
    public bool isShooting;
    public GameObject modelObject;
    protected override void Awake()
    {
        base.Awake();
        // Each key needs a prefab at the Resources path
        // InGame/EnemyAction/Soldier/SoldierAction_<key>, and a duplicate keyAction makes
        // Dictionary.Add throw. Instances start inactive under this transform.
        foreach (SoldierActionKey key in keys)
        {
            GameObject obj = Instantiate(Resources.Load("InGame/EnemyAction/Soldier/SoldierAction_" + key.ToString(), typeof(GameObject))) as GameObject;
            SoldierActionBase script = obj.GetComponent<SoldierActionBase>();
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            dicAction.Add(script.keyAction, script);
        }
    }

    public void DoAction(SoldierActionKey key, SoldierActionData data = null, Action<object> callback = null)
    {
        // Throws KeyNotFoundException for a key that Awake did not register.
        SoldierActionBase actionBase = dicAction[key];
        switch (actionBase.actionType)
        {
            case SoldierActionType.Locomotion:
                // Deactivating the previous action's object stops its coroutines, so its pending
                // callback never fires; re-requesting the same action restarts it.
                if (currentLocomotionAction != null)
                {
                    currentLocomotionAction.gameObject.SetActive(false);
                }
                SwithNewLocomotionAction(actionBase, data, callback);
                break;
            case SoldierActionType.Attack:
                if (currentAttackAction != null)
                {
                    currentAttackAction.gameObject.SetActive(false);
                }
                SwithNewAttackAction(actionBase, data, callback);
                break;
        }


    }

    void SwithNewLocomotionAction(SoldierActionBase action, SoldierActionData data = null, Action<object> callback = null)
    {
        // Activation comes first because Unity cannot start coroutines on an inactive object.
        action.gameObject.SetActive(true); ;
        action.DoAction(data, callback);
        currentLocomotionAction = action;
    }

    void SwithNewAttackAction(SoldierActionBase action, SoldierActionData data = null, Action<object> callback = null)
    {
        action.gameObject.SetActive(true);
        action.DoAction(data, callback);
        currentAttackAction = action;
    }

    /// <summary>
    /// References are kept, so a later DoAction just deactivates the already inactive object again.
    /// </summary>
    public void KillAllAction()
    {
        if (currentAttackAction != null)
        {
            currentAttackAction.gameObject.SetActive(false);
        }
        if (currentLocomotionAction != null)
        {
            currentLocomotionAction.gameObject.SetActive(false);
        }
    }

    public override void LateUpdateSystem()
    {
        // Eases toward the player with a factor of deltaTime × 2.5; at 60 fps that closes about 4%
        // of the gap per frame.
        transAimIKTarget.position = Vector3.Lerp(transAimIKTarget.position, TargetPosition, Time.deltaTime * 2.5f);
    }

    public void SetActiveSoldier(bool isActive)
    {
        // Hides only the model and weapon, keeping the root active so its components keep running.
        if (isActive == false)
        {
            modelObject.SetActive(false);
            gameObject.SetActive(true);
            if (weaponEnemy != null)
            {
                weaponEnemy.gameObject.SetActive(false);
            }
        }
        else
        {
            modelObject.SetActive(true);
            if (weaponEnemy != null)
            {
                weaponEnemy.gameObject.SetActive(true);
                // The weapon snaps back to its parent's origin and rotation when shown.
                weaponEnemy.gameObject.transform.localPosition = Vector3.zero;
                weaponEnemy.gameObject.transform.localRotation = Quaternion.identity;
            }
        }
    }
    public void SetupPuppetMaster(bool isActive)
    {
        // True makes PuppetMaster kinematic, and false disables it.
        if (isActive)
        {
            puppetMaster.mode = PuppetMaster.Mode.Kinematic;
        }
        else
        {
            puppetMaster.mode = PuppetMaster.Mode.Disabled;
        }
    }

    public void Shooting()
    {
        // SoldierActionFire's loops stop once this flag turns false; it is set even when there is
        // no weapon.
        isShooting = true;
        if (weaponEnemy != null)
        {
            weaponEnemy.Shooting();
        }
    }

    public void StopShooting()
    {
        isShooting = false;
        if (weaponEnemy != null)
        {
            weaponEnemy.StopShooting();
        }
    }
}
