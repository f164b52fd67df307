using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The base of every enemy: its health, the hits and explosions it takes, its death and its state machine.</summary>
public class EnemyControl : MonoBehaviour
{
    public int ID;
    public EnemyTypeEnum EnemyType;
    public Transform anchorHub;

    [NonSerialized]
    public Transform trans;
    [NonSerialized]
    public int currentHP;
    [NonSerialized]
    public int maxHP;
    [NonSerialized]
    public bool isAlive;
    [NonSerialized]
    public bool isStart;

    public EnemyDieParam paramDie = new EnemyDieParam();
    public Dictionary<int, float> dicDamageFactor = new Dictionary<int, float>();

    private List<FSMState> listState = new List<FSMState>();
    private FSMState currentState;

    public FSMState CurrentState
    {
        get { return currentState; }
    }

    protected virtual void Awake()
    {
        trans = transform;
        isAlive = true;
    }

    private void Update()
    {
        UpdateSystem();
        if (currentState != null)
        {
            currentState.OnUpdate();
        }
    }

    private void LateUpdate()
    {
        LateUpdateSystem();
    }

    #region setup

    public virtual void OnSetup(DataCreateSoldier data)
    {
        ID = data.id;
    }

    public virtual void OnSetup(DataCreateTransporter data)
    {
        ID = data.idTransport;
    }

    public virtual void Setup(ConfigBossAroundRecord configBoss, ConfigBossAroundLevelRecord configBossLevel, ConfigMissionDetailRecord configMissionDetail, float enemyHPFactor)
    {
        ID = configBoss.id;
    }

    public virtual void Setup(List<List<ConfigBossAroundPathRecord>> listConfigBossAroundPathRecordBig, ConfigBossAroundRecord configBoss, ConfigMissionDetailRecord configMissionDetail, ConfigBossAroundLevelRecord configBossLevel, float enemyHPFactor)
    {
        ID = configBoss.id;
    }

    #endregion

    #region update

    public virtual void UpdateSystem()
    {
    }

    public virtual void LateUpdateSystem()
    {
    }

    #endregion

    #region damage

    public virtual void OnDamage(int damage, TypeBodyHit typeBody, int idWeapon)
    {
    }

    public virtual void OnDamageByExplosion(int damage, Vector3 posExplode, float range, float force)
    {
    }

    public virtual void OnApplyForceRagdoll(Rigidbody bone, Vector3 force, Vector3 point, int damage, TypeBodyHit typeBody, int idWeapon, Action<object> callBack)
    {
    }

    public virtual void OnApplyForceExploseRagdoll(Vector3 explosionPos, float range, float force, float upward, int damage)
    {
    }

    /// <summary>Fills dicDamageFactor[idWeapon]: the bonus of that weapon's type against this enemy, 1 when it has none
    /// (map explosions, grenades and other ids that are no weapon).</summary>
    public void CalculateDamageHitFactor(int idWeapon)
    {
        if (dicDamageFactor.ContainsKey(idWeapon))
        {
            return;
        }

        float factor = 1f;
        ConfigWeaponRecord configWeapon = ConfigManager.configWeapon.GetRecord(idWeapon);
        if (configWeapon != null)
        {
            foreach (ConfigWeaponOppositionRecord opposition in ConfigManager.configWeaponOpposition.GetListConfig(configWeapon.weaponType))
            {
                List<int> listId;
                switch (EnemyType)
                {
                    case EnemyTypeEnum.Transporter:
                        listId = opposition.GetListTransportID();
                        break;
                    case EnemyTypeEnum.Boss:
                        listId = opposition.GetListBossId();
                        break;
                    default:
                        listId = opposition.GetListSoldierId();
                        break;
                }

                if (listId.Contains(ID))
                {
                    factor = opposition.damageBonusFactor;
                }
            }
        }

        dicDamageFactor[idWeapon] = factor;
    }

    public virtual void OnHitEffect()
    {
    }

    #endregion

    #region dead

    public virtual void OnDead(float time = 0f)
    {
        Destroy(gameObject, time);
    }

    #endregion

    #region state machine

    public void AddState(FSMState state)
    {
        listState.Add(state);
    }

    public void GoToState(FSMState state)
    {
        if (currentState != null)
        {
            currentState.OnExit();
        }
        currentState = state;
        currentState.OnEnter();
    }

    public void GoToState(FSMState state, object userData)
    {
        if (currentState != null)
        {
            currentState.OnExit();
        }
        currentState = state;
        currentState.OnEnter(userData);
    }

    #endregion
}
