/*
 * Turns reward config records into RewardData and shows rewards as pooled popups that rise and
 * fade on the UI canvas. The four record overloads all pass into one GetRewardData, which picks a
 * sprite by object type and rolls the amount. The spawn methods convert a world position through
 * the canvas camera captured in Awake and tween a pooled prefab with DOTween. When the fade ends
 * they despawn it and restore its alpha. Only SpawnPrefabReward also sends the reward to
 * DataAPIManager for collection.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class RewardController : SingletonMono<RewardController>
{
    [SerializeField]
    public SpawnPool poolReward;
    [SerializeField]
    string prefabRewardName = "prefabReward";
    [SerializeField]
    string prefabRewardBigName = "prefabRewardBig";
    [SerializeField]
    RectTransform rectCenter;
    /// <summary>
    /// Read in Awake from SystemUIControl's Canvas, so that singleton must exist first; every spawn
    /// method converts positions through this camera.
    /// </summary>
    Camera cameraUI;
    private void Awake() 
    {
        cameraUI = SingletonMono<SystemUIControl>.instance.GetComponent<Canvas>().worldCamera;
    }
    /// <summary>
    /// A fixed reward passes num as both bounds. Unity's integer Random.Range returns min when both
    /// bounds are equal, so the amount is exactly num.
    /// </summary>
    public RewardData GetRewardData(ConfigRewardRecord configReward)
    {
        return GetRewardData(configReward.object_type,configReward.object_id,configReward.num,configReward.num); 
    }
    public RewardData GetRewardData(ConfigRandomNormalRecord configRandomNormal)
    {
        return GetRewardData(configRandomNormal.object_type,configRandomNormal.object_id,configRandomNormal.num_min,configRandomNormal.num_max); 
    }
    public RewardData GetRewardData(ConfigRandomByUserLVRecord configRandomLVL)
    {
        return GetRewardData(configRandomLVL.object_type,configRandomLVL.object_id,configRandomLVL.num_min,configRandomLVL.num_max); 
    }
    public RewardData GetRewardData(ConfigRandomByUserLVCollRecord configRandomLVLCollect)
    {
        return GetRewardData(configRandomLVLCollect.object_type,configRandomLVLCollect.object_id,configRandomLVLCollect.num_min,configRandomLVLCollect.num_max); 
    }
    /// <summary>
    /// Only item rewards set itemType; every other type keeps ItemType.none. An objectType with no
    /// case here leaves the sprite null but still builds the data. Unity's integer Random.Range
    /// excludes the upper bound, so num_min 5 and num_max 10 yield 5 to 9.
    /// </summary>
    public RewardData GetRewardData(ObjectType objectType, int objectId, int amountMin, int amountMax)
    {
        Sprite sprit = null;
        ItemType itemType = ItemType.none;
        switch (objectType)
        {
            case ObjectType.gun :
                   // Guns and gun parts read the same weapon record but use different sprite keys:
                   // prefabName for guns, spriteGunPartName for parts.
                   ConfigWeaponRecord configRewardGun = ConfigManager.configWeapon.GetRecord( objectId);
                   sprit = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configRewardGun.prefabName];
                break;
            case ObjectType.gun_part:
                   ConfigWeaponRecord configRewardGunPart = ConfigManager.configWeapon.GetRecord( objectId);
                   sprit = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configRewardGunPart.spriteGunPartName];
                break;
            case ObjectType.item :
                   ConfigItemRecord configRewardItem = ConfigManager.configItem.GetRecord( objectId);
                   sprit = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configRewardItem.image_name];
                   itemType = configRewardItem.item_type;
                break;
            case ObjectType.item_battle :
                   ConfigItemBattleRecord configRewardItemBattle = ConfigManager.configItemBattle.GetRecord( objectId);
                   sprit = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configRewardItemBattle.image_name];
                break;
            case ObjectType.material :
                   ConfigMaterialRecord configRewardMaterial = ConfigManager.configMaterial.GetRecord( objectId);
                   sprit = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configRewardMaterial.image_name];
                break;
            case ObjectType.skin :
                   ConfigSkinRecord configSkinReward = ConfigManager.configSkin.GetRecord( objectId);
                   sprit = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configSkinReward.image_name];
                break;
        }
        return new RewardData()
        {
            spriteReward = sprit,
            amountReward = Random.Range(amountMin,amountMax),
            objectType = objectType,
            objectID = objectId,
            itemType = itemType
        };
    }
    /// <summary>
    /// Same popup as SpawnPrefabReward, but nothing is sent for collection. timeFade is lengthened
    /// by 1.2 s: passing 1 gives a 2.2 s rise of 500 units and a 2.7 s fade, after which the
    /// instance is despawned.
    /// </summary>
    public void SpawnPrefabRewardTheme(RewardData rewardData, Vector3 posSpawn_, float timeFade)
    {
        timeFade += 1.2f;
        Vector3 pos = cameraUI.WorldToScreenPoint(posSpawn_);
        Transform rectPrefab = poolReward.Spawn(prefabRewardName);
        rectPrefab.GetComponent<PrefabReward>().Setup(rewardData.spriteReward, rewardData.amountReward);
        // A screen point of exactly zero places the popup at rectCenter instead; the rise target
        // below is still computed from pos.
        rectPrefab.position = pos == Vector3.zero ? rectCenter.position : pos;
        CanvasGroup canvasGroup = rectPrefab.GetComponent<CanvasGroup>();
        rectPrefab.DOMove(new Vector3(pos.x, pos.y + 500f,pos.z), timeFade);
        float timeDelayUpdateData = 0;
        Tweener tweenA = DOTween.To(() => timeDelayUpdateData, x => timeDelayUpdateData = x, 1, 0.5f).OnComplete(()=>
        {
        }) ;
        canvasGroup.DOFade(0,timeFade+0.5f).OnComplete(()=>
        {
            poolReward.Despawn(rectPrefab);
            // A zero-duration fade restores full alpha, so the pooled instance is visible when it
            // is spawned again.
            canvasGroup.DOFade(1,0);
        });
    }
    /// <summary>
    /// Besides the popup, collects the reward through DataAPIManager after 0.5 s. The delay is made
    /// by tweening a throwaway float.
    /// </summary>
    public void SpawnPrefabReward(RewardData rewardData, Vector3 posSpawn_, float timeFade)
    {
        timeFade += 1.2f;
        Vector3 pos = cameraUI.WorldToScreenPoint(posSpawn_);
        Transform rectPrefab = poolReward.Spawn(prefabRewardName);
        rectPrefab.GetComponent<PrefabReward>().Setup(rewardData.spriteReward, rewardData.amountReward);
        rectPrefab.position = pos == Vector3.zero ? rectCenter.position : pos;
        CanvasGroup canvasGroup = rectPrefab.GetComponent<CanvasGroup>();
        rectPrefab.DOMove(new Vector3(pos.x, pos.y + 500f,pos.z), timeFade);
        float timeDelayUpdateData = 0;
        Tweener tweenA = DOTween.To(() => timeDelayUpdateData, x => timeDelayUpdateData = x, 1, 0.5f).OnComplete(()=>
        {
            // The loading image covers the request and is hidden when the callback arrives,
            // whatever isOk reports.
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.CollectReward(rewardData,(isOk) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
        }) ;
        canvasGroup.DOFade(0,timeFade+0.5f).OnComplete(()=>
        {
            poolReward.Despawn(rectPrefab);
            canvasGroup.DOFade(1,0);
        });
    }
    /// <summary>
    /// Weapon notice: uses the big prefab and takes timeFade as given, without the 1.2 s extension.
    /// It rises 150 units and fades over that same time; nothing is collected.
    /// </summary>
    public void SpawnPrefabRewardForWeapon(RewardData rewardData, Vector3 posSpawn_, float timeFade)
    {
        Vector3 pos = cameraUI.WorldToScreenPoint(posSpawn_);
        Transform rectPrefab = poolReward.Spawn(prefabRewardBigName);
        rectPrefab.GetComponent<PrefabNotifyWeaponInGame>().Setup(rewardData.spriteReward, rewardData.amountReward);
        rectPrefab.position = pos == Vector3.zero ? rectCenter.position : pos;
        CanvasGroup canvasGroup = rectPrefab.GetComponent<CanvasGroup>();
        rectPrefab.DOMove(new Vector3(pos.x, pos.y + 150f,pos.z), timeFade);
        canvasGroup.DOFade(0,timeFade).OnComplete(()=>
        {
            poolReward.Despawn(rectPrefab);
            canvasGroup.DOFade(1,0);
        });
    }
}
/// <summary>
/// Plain carrier that GetRewardData fills and that the popups and DataAPIManager.CollectReward
/// read.
/// </summary>
public class RewardData
{
    public ObjectType objectType;
    public int objectID;
    public ItemType itemType;
    public Sprite spriteReward;
    public int amountReward;
}
