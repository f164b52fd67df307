/*
 * Base mission controller that loads a mission's wave list and scene config, tracks live enemies
 * and end state, and offers lookups into the scene's MissionConfig. Subclasses fill in wave,
 * soldier, transporter and boss creation and the death callbacks. SetupMisison must run before
 * StartMission, and SceneConfig must have woken first so its instance is set. The class also caps
 * how many enemies may attack the player at once and raises events for new waves, grenade throws
 * and mission end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-mission tallies gathered during play; MissionManager creates it with every list empty.
/// </summary>
public class CollectDataIngame
{
    public int countUseItemGrenade;
    public int countUseItemHealthKit;
    public List<RewardData> listRewardData;
    public List<QuestActionKillEnemyData> listQuestActionKillEnemyData;
    public List<int> listIdWeaponUse = new List<int>();
}

public class MissionManager : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Set in Awake, so it refers to the most recently woken manager.
    /// </summary>
    public static MissionManager instance;
    public bool isEndMission;
    private Action callbackAfterSwitchMasterClient;

    /// <summary>
    /// Live enemy count, lowered by the death handlers in subclasses and read by BlendAudio and the
    /// win check.
    /// </summary>
    public int currentEnemyNumber;

    /// <summary>
    /// Index of the current wave in listConfigMissionDetails; -1 before the first wave.
    /// </summary>
    protected int indexWaveConfig;
    protected int indexEnemyInWave;

    protected MissionConfig missionConfig;
    protected int battleID;
    protected List<ConfigMissionDetailRecord> listConfigMissionDetails;
    protected ConfigMissionDetailRecord currentConfigMissionDetails;
    public CollectDataIngame collectDataIngame = new CollectDataIngame()
    {
        countUseItemGrenade = 0,
        countUseItemHealthKit = 0,
        listRewardData = new List<RewardData>(),
        listQuestActionKillEnemyData = new List<QuestActionKillEnemyData>(),
        listIdWeaponUse = new List<int>()
    };


    /// <summary>
    /// Most enemies that may hold attack permission at once; subclasses replace it per wave.
    /// </summary>
    [SerializeField] protected int numberPermission = 2;
    [SerializeField] protected List<string> uuidEnemysPermissionAttack = new List<string>();
    protected bool isEndCreateWave = true;
    protected bool isEndCreateBoss = true;

    #endregion

    #region Events

    public event Action createNewWaveEvent;
    public event Action<Vector3, float> playerThrowGrenadeEvent;
    public event Action endMissionEvent;

    #endregion

    #region Awake

    private void Awake()
    {
        instance = this;

    }

    /// <summary>
    /// Stores the battle id used for path and enemy config lookups, loads the mission's wave list
    /// and picks up the scene's MissionConfig.
    /// </summary>
    public void SetupMisison(int _battleID, int _missionDetailID)
    {
        //Save battleid để tìm config configpath
        battleID = _battleID;
        //Lấy config của mission
        listConfigMissionDetails = ConfigManager.configMissionDetail.GetListConfig(_missionDetailID);
        missionConfig = SceneConfig.instance.misisonConfig;
        indexWaveConfig = -1;

    }

    #endregion

    #region Start

    public virtual void StartMission() { }

    #endregion

    #region Create Wave Enemy

    protected virtual void CreateNextWave() { }

    protected virtual void CreateEnemyTransporter(int enemyTransportID, int enemyTransportLevel) { }

    protected virtual void CreateSoldier(ConfigEnemyNormalRecord configWave) { }

    public virtual SoldierControl CreateSoldier(int idEnemy, int enemyLevelID, int enemyAIID, FreeFightType freeFightType, List<PointPickup> listPointPickUps, int idTransport)
    {
        return null;
    }

    protected virtual void CreateBoss(int idEnemyBossAround, int levelID) { }


    #endregion

    #region Callback Events

    public virtual void OnEnemyDie(object data) { }

    public virtual void OnPlayerDie() { }

    public void OnCreateNewWaveEvent()
    {
        // Raising an event with no subscribers would throw, so each raise checks for null first.
        if (createNewWaveEvent != null)
        {
            createNewWaveEvent();
        }
    }

    public void OnPlayerThrowGrenadeEvent(Vector3 posThrow, float radiusEffect)
    {
        if (playerThrowGrenadeEvent != null)
        {
            playerThrowGrenadeEvent.Invoke(posThrow, radiusEffect);
        }
    }

    /// <summary>
    /// Sets the flag before raising the event so handlers already see the mission as ended.
    /// </summary>
    public void OnEndMission()
    {
        MissionManager.instance.isEndMission = true;
        if (endMissionEvent != null)
        {
            endMissionEvent();
        }
    }

    #endregion

    #region Get

    public List<PointPickup> GetListPointPickUp(int pathID)
    {
        List<ConfigPathRecord> listConfigPath = ConfigManager.configPath.GetListConfigPath(pathID, battleID);
        return missionConfig.GetListPointPickUps(listConfigPath);
    }
    public List<PointPickup> GetListPointPickUp(List<ConfigPathRecord> listConfigPath)
    {
        return missionConfig.GetListPointPickUps(listConfigPath);
    }

    /// <summary>
    /// Collects free path points whose risk range holds value scaled by 100: value 0.35 becomes 35,
    /// which matches a point with min 30 and max 40 but not one with max 35. Returns null, not an
    /// empty list, when none match.
    /// </summary>
    public List<PointPickup> GetRandomPoint(float value)
    {
        value *= 100;

        List<PointPickup> listPointPickUp = new List<PointPickup>();
        missionConfig.listPointPickUpsPath.ForEach(pointPickup =>
        {
            if (pointPickup.currentEnemy == null && pointPickup.riskValueMin <= value && pointPickup.riskValueMax > value)
            {
                listPointPickUp.Add(pointPickup);
            }
        }
        );
        if (listPointPickUp.Count <= 0)
        {
            return null;
        }
        return listPointPickUp;
    }

    public List<Cover> GetListEnemyCover()
    {
        return missionConfig.GetListCover();
    }

    public PathMovement GetPathTransporter(int pathID)
    {
        return missionConfig.GetPathTransporter(pathID);
    }

    public PathMovement GetPathBoss(int pathID)
    {
        return missionConfig.GetListPathBoss(pathID);
    }

    public PointPickup GetPointPickup(int pointId)
    {
        return missionConfig.GetPointPickUpPath(pointId);
    }

    public List<Transform> GetListPosBossLaserThrowBarrel()
    {
        return missionConfig.listPosThrowBarrel;
    }

    #endregion

    #region Permission Attack Player

    /// <summary>
    /// Grants attack permission to at most numberPermission holders. With a cap of 2, A and B get
    /// true, C gets false, and A asking again also gets false; once A calls
    /// ResetPermissionAttackPlayer, C can get it. Lowering the cap does not remove current holders.
    /// </summary>
    public bool GetPermissionAttackPlayer(string eUUID)
    {
        if (uuidEnemysPermissionAttack.Contains(eUUID))
        {
            return false;
        }

        if (uuidEnemysPermissionAttack.Count < numberPermission)
        {
            uuidEnemysPermissionAttack.Add(eUUID);
            return true;
        }

        return false;

    }

    public void ResetPermissionAttackPlayer(string eUUID)
    {
        if (uuidEnemysPermissionAttack.Contains(eUUID))
        {
            uuidEnemysPermissionAttack.Remove(eUUID);
        }
    }

    #endregion

    #region Coroutine

    /// <summary>
    /// Waits until at least one enemy is alive, then steps the mixer through its snapshots at about
    /// 3, 6.5, 9.5 and 11.5 seconds.
    /// </summary>
    protected IEnumerator BlendAudio()
    {
        yield return new WaitUntil(() => currentEnemyNumber >= 1);
        yield return new WaitForSeconds(3f);
        SingletonMono<PartMixerManager>.instance.SetSnapShot("Ambient");
        yield return new WaitForSeconds(3.5f);
        SingletonMono<PartMixerManager>.instance.SetSnapShot("Tension");
        yield return new WaitForSeconds(3f);
        SingletonMono<PartMixerManager>.instance.SetSnapShot("Action");
        yield return new WaitForSeconds(2f);
        SingletonMono<PartMixerManager>.instance.SetSnapShot("Danger");
    }
    #endregion

}
