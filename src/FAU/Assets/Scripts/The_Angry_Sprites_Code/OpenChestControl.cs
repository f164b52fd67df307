/*
 * Runs one chest opening in the gacha view. OpenChest resets the reused visuals, logs the quest
 * and rolls one RewardData per chest slot from the config tables. RewardChest then sends each
 * reward to DataAPIManager and starts the opening animation. OpenChestProgress is a timed DOTween
 * sequence; its fade at 1.1 s triggers SetupOpenChest, which plays sounds and fills a grow-only
 * pool of item views. The back action stays blocked until 0.8 s after the views appear, when the
 * close button shows. OnClickOffGroupResultReward then returns to the chest group or the
 * possible-reward group.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class OpenChestControl : MonoBehaviour
{

    private RewardData currentRewardData;
    [HideInInspector]
    public GachaView gachaView;
    [SerializeField]
    Image imgChestOpen;
    [SerializeField]
    Image imgChestOpened;
    [SerializeField]
    RectTransform rectParentOpenChest;
    [SerializeField]
    Image imgFadeBG;
    /// <summary>
    /// Template instantiated under containerItemRewarded whenever more item views are needed than
    /// the pool holds.
    /// </summary>
    public GameObject prefabItemRewarded;
    [SerializeField]
    RectTransform containerItemRewarded;
    [SerializeField]
    GameObject goBtnOffGroupResultReward;
    /// <summary>
    /// Kept so SetupOpenChest can reload the chest record once the animation reaches it.
    /// </summary>
    int idChest;
    ConfigChestRecord configCurrentChest;
    /// <summary>
    /// Runs synchronously from the reset to reward rolling: every slot is rolled and sent for
    /// collection before the first animation frame plays.
    /// </summary>
    public void OpenChest(int idChest, GachaView gachaView) 
    {
        // Back stays blocked until SetupOpenChest's 0.8 s timer completes.
        gachaView.canBackAndroid = false;
        gachaView.isBackPossibleObject = true;
        // Undo the scale, alpha, position and particle changes left by the previous opening, since
        // the same objects are reused every time.
        goParticlesChest.transform.localScale = new Vector3(1,1,1);
        imgChestOpen.DOFade(1, 0);
        imgChestOpen.transform.localScale = new Vector3(1,1,1);
        imgChestOpened.DOFade(0,0);
        imgChestOpened.transform.localScale = new Vector3(1,1,1);
        goParticlesChest.gameObject.SetActive(false);
        goParticleStartOpen.gameObject.SetActive(false);
        rectParentOpenChest.localScale = new Vector3(1,1,1);
        rectParentOpenChest.anchoredPosition = new Vector2(0,0);
        imgFadeBG.gameObject.SetActive(false);
        goBtnOffGroupResultReward.gameObject.SetActive(false);
        // Hide item views from the last opening; SetupOpenChest reactivates only as many as there
        // are new rewards.
        for(int i = 0; i < listPrefabItemRewarded.Count; i++)
        {
            listPrefabItemRewarded[i].gameObject.SetActive(false);
        }
        this.idChest = idChest;
        this.gachaView = gachaView;
        // Rewards accumulate per slot below, so the previous opening's list must be emptied first.
        listRewardData.Clear();
        gachaView.OffAllGroup();
        gachaView.groupResultReward.SetActive(true);
        configCurrentChest = ConfigManager.configChest.GetRecord( idChest);
        // The closed sprite uses prefab_name and the opened sprite uses the same key with _open_0
        // appended, so both entries must exist in dicSpriteUI.
        imgChestOpen.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configCurrentChest.prefab_name];
        imgChestOpened.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configCurrentChest.prefab_name +"_open_0"];
        SingletonMono<QuestController>.instance.LogQuest(new QuestActionOpenChestData()
            {
                questActionType = QuestActionType.OpenChest,
                chestType = configCurrentChest.chest_type,
            });
        // One reward is produced per slot id, so a chest with three slots yields three RewardData.
        List<int> listSlot = configCurrentChest.GetListChestSlot();
        foreach (var itemSlot in listSlot)
        {
            ConfigChestSlotRecord configChestSlot = ConfigManager.configChestSlot.GetRecord( itemSlot);
            List<ConfigChestGroupRewardRecord> listGroupReward = ConfigManager.configChestGroupReward.GetListConfig(configChestSlot.group_reward_id);
            ConfigChestGroupRewardRecord configGroupRdReward = null;
            // A negative index_default means a weighted roll over the group's random_percent
            // values. A value of zero or more picks that entry directly and must lie within the
            // list.
            if(configChestSlot.index_default < 0)
            {
                List<int> listPercentGroupReward = new List<int>();
                foreach (var itemGroupRd in listGroupReward)
                {
                    listPercentGroupReward.Add(itemGroupRd.random_percent);
                }
                int index = HelperMethods.ChooseObjectWithPercent(listPercentGroupReward);
                configGroupRdReward = listGroupReward[index];
            }
            else
            {
                configGroupRdReward = listGroupReward[configChestSlot.index_default];
            }


            // Retry point: each failed roll below replaces the group with the default group record
            // and jumps back here, resetting rewardD.
            REDO:
            RewardData rewardD = null;
            switch (configGroupRdReward.random_type)
            {
                // Weighted pick by random_percent; GetRewardData then rolls the amount between
                // num_min and num_max.
                case RandomType.random_normal :
                    List<ConfigRandomNormalRecord> listRandomNormalConfig = ConfigManager.configRandomNormal.GetListConfig(configGroupRdReward.random_detail_group_id);
                    ConfigRandomNormalRecord configRandomNormal = null;
                    List<int> listPercent1 = new List<int>();
                    foreach (var itemRdNormal in listRandomNormalConfig)
                    {
                        listPercent1.Add(itemRdNormal.random_percent);
                    }
                    int index1 = HelperMethods.ChooseObjectWithPercent(listPercent1);
                    configRandomNormal = listRandomNormalConfig[index1];
                    rewardD = SingletonMono<RewardController>.instance.GetRewardData(configRandomNormal);
                    break;
                case RandomType.random_by_userlv :
                    ConfigRandomByUserLVRecord randomByUserLV = null;
                    List<ConfigRandomByUserLVRecord> listConfigRandomByUserLV = ConfigManager.configRandomByUserLV.GetListConfig(configGroupRdReward.random_detail_group_id);
                    List<ConfigRandomByUserLVRecord> listRandomValid = new List<ConfigRandomByUserLVRecord>();
                    // Filter candidates by ownership. check_none always stays, and check_id drops
                    // anything the player already owns. check_full drops a candidate once the
                    // owned amount exceeds check_value: with check_value 3, owning 3 keeps it and
                    // owning 4 drops it.
                    foreach (var itemRandomByUserLV in listConfigRandomByUserLV)
                    {
                        switch (itemRandomByUserLV.check_type)
                        {
                            case CheckType.check_none :
                            break;
                            case CheckType.check_id :
                            if(SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemRandomByUserLV.object_type, itemRandomByUserLV.object_id) > 0)
                            {
                                continue;
                            }
                            break;
                            case CheckType.check_full :
                             if(SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemRandomByUserLV.object_type, itemRandomByUserLV.object_id) > itemRandomByUserLV.check_value)
                            {
                                continue;
                            }
                            break;
                        }
                        listRandomValid.Add(itemRandomByUserLV);
                    }
                    // No candidate survived the filter, so fall back to the default group and roll
                    // again.
                    if(listRandomValid.Count <= 0)
                    {
                        configGroupRdReward = ConfigManager.configChestGroupReward.GetConfigDefault();
                        goto REDO;
                    }
                    // calculate random
                    int sum2 = 0;
                    List<int> listPercent2 = new List<int>();
                    foreach (var itemValid in listRandomValid)
                    {
                        // Weights are per user level and level 1 reads index 0, so each list needs
                        // at least as many entries as the player's current level.
                        List<int> listRatioRateNormal = itemValid.GetListPercentUserLevel();
                        int percent = listRatioRateNormal[SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel - 1];
                        sum2+= percent;
                        listPercent2.Add(percent);
                    }
                    List<int> listPercentFinal2 = new List<int>();
                    foreach (var itemPercent in listPercent2)
                    {
                        // Rescale the weights to floored whole percents of their sum. Weights 30
                        // and 10 give 75 and 25, while 1, 1, 1 give 33 each, totalling 99.
                        listPercentFinal2.Add(Mathf.FloorToInt((float)itemPercent / (float)sum2 * 100f));
                    }
                    int index2 = HelperMethods.ChooseObjectWithPercent(listPercentFinal2);
                    randomByUserLV = listRandomValid[index2];
                    rewardD = SingletonMono<RewardController>.instance.GetRewardData(randomByUserLV);
                    break;
                // Uses the same ownership filter and level-weighted pick as random_by_userlv, then
                // a second chance check that can reject the pick.
                case RandomType.random_by_userlv_coll :
                    ConfigRandomByUserLVCollRecord randomByUserLVColl = null;
                    List<ConfigRandomByUserLVCollRecord> listConfigRandomByUserLVColl = ConfigManager.configRandomByUserLVColl.GetListConfig(configGroupRdReward.random_detail_group_id);
                    List<ConfigRandomByUserLVCollRecord> listRandomCollValid = new List<ConfigRandomByUserLVCollRecord>();
                    foreach (var itemRandomByUserLVColl in listConfigRandomByUserLVColl)
                    {
                        switch (itemRandomByUserLVColl.check_type)
                        {
                            case CheckType.check_none :
                            break;
                            case CheckType.check_id :
                            if(SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemRandomByUserLVColl.object_type, itemRandomByUserLVColl.object_id) > 0)
                            {
                                continue;
                            }
                            break;
                            case CheckType.check_full :
                             if(SingletonMono<DataAPIManager>.instance.GetObjectAmount(itemRandomByUserLVColl.object_type, itemRandomByUserLVColl.object_id) > itemRandomByUserLVColl.check_value)
                            {
                                continue;
                            }
                            break;
                        }
                        listRandomCollValid.Add(itemRandomByUserLVColl);
                    }
                    if(listRandomCollValid.Count <= 0)
                    {
                        configGroupRdReward = ConfigManager.configChestGroupReward.GetConfigDefault();
                        goto REDO;
                    }
                    // calculate random
                    int sum3 = 0;
                    List<int> listPercent3 = new List<int>();
                    foreach (var itemValid in listRandomCollValid)
                    {
                        List<int> listRatioRateNormal = itemValid.GetListPercentUserLevel();
                        int percent = listRatioRateNormal[SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel - 1];
                        sum3+= percent;
                        listPercent3.Add(percent);
                    }
                    List<int> listPercentFinal3 = new List<int>();
                    foreach (var itemPercent in listPercent3)
                    {
                        listPercentFinal3.Add(Mathf.FloorToInt((float)itemPercent / (float)sum3 * 100f));
                    }
                    int index3 = HelperMethods.ChooseObjectWithPercent(listPercentFinal3);
                    randomByUserLVColl = listRandomCollValid[index3];
                    // The player's owned count indexes the collect-percent list, clamped to its
                    // last entry. With 100, 50, 20, owning 1 gives 50 and owning 5 gives 20.
                    int current = SingletonMono<DataAPIManager>.instance.GetObjectAmount(randomByUserLVColl.object_type, randomByUserLVColl.object_id);
                    int per = 0;
                    List<int> listPercentCollect = randomByUserLVColl.GetListPercentByUserLevelCollect();
                    if(current >= listPercentCollect.Count)
                    {
                        per = listPercentCollect[listPercentCollect.Count-1];
                    }
                    else
                    {
                        per = listPercentCollect[current];
                    }
                    // Passes when Random.value falls below per/100: per 50 passes on rolls under
                    // 0.5, and per 0 never passes.
                    if(UnityEngine.Random.value < ((float)per / 100f))
                    {
                        rewardD = SingletonMono<RewardController>.instance.GetRewardData(randomByUserLVColl);
                    }
                    else
                    {
                        configGroupRdReward = ConfigManager.configChestGroupReward.GetConfigDefault();
                        goto REDO;
                    }
                    break;
            }
            listRewardData.Add(rewardD);
        }
        RewardChest();
    }
    /// <summary>
    /// Sends each reward to DataAPIManager with its own loading toggle, then starts the animation
    /// at once without waiting for any callback.
    /// </summary>
    public void RewardChest()
    {
        
        foreach (var itemReward in listRewardData)
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.CollectReward(itemReward, (isOk) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
        }
        OpenChestProgress();
    }
    /// <summary>
    /// Timeline from the call: the closed chest shakes for 0.5 s, scales to 0.9 from 0.5 s, fades
    /// out at 1.1 s and shrinks to 0.05 between 1.2 s and 2.4 s. The opened chest fades in at 1.1
    /// s, which starts SetupOpenChest and the particles. It then scales to 0.7 from 1.3 s while the
    /// parent slides to y -400.
    /// </summary>
    void OpenChestProgress()
    {
        
        imgChestOpen.rectTransform.DOShakeRotation(0.5f, new Vector3(0,0,2f), 50, 90, false).SetEase(Ease.Linear);
        imgChestOpen.rectTransform.DOScale(0.9f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f);
        imgChestOpen.rectTransform.DOScale(0.05f, 1.2f).SetEase(Ease.OutCirc).SetDelay(1.2f);
        imgChestOpen.DOFade(0, 0.05f).SetEase(Ease.OutBack).SetDelay(1.1f);
        imgChestOpened.DOFade(1, 0.05f).SetEase(Ease.OutBack).SetDelay(1.1f).OnStart(() =>
        {
             SetupOpenChest();
             goParticlesChest.gameObject.SetActive(true);
             goParticleStartOpen.gameObject.SetActive(true);
             goParticlesChest.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
        }).OnComplete(()=>
        {
            // The background fade layer appears once the 0.05 s open fade finishes, about 1.15 s
            // after the call.
            imgFadeBG.gameObject.SetActive(true);
        });
        imgChestOpened.rectTransform.DOScale( 0.7f,0.5f).SetEase(Ease.OutExpo).SetDelay(1.3f).OnStart(()=>
        {
            rectParentOpenChest.DOAnchorPosY(-400f,0.5f).SetEase(Ease.OutExpo);
        });
    }
    /// <summary>
    /// Runs from the opened chest's fade OnStart. The tick sound follows the open sound by 0.7 s;
    /// StartCoroutine by string needs the name to match DelaySFXTickChest exactly.
    /// </summary>
    public void SetupOpenChest()
    {
        SingletonMono<SoundManager>.instance.OpenChestSFX();
        StartCoroutine("DelaySFXTickChest");
        
        ConfigChestRecord configChest = ConfigManager.configChest.GetRecord( idChest);
        imgChestOpen.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configChest.prefab_name];
        // The view pool only grows: existing views are hidden and missing ones instantiated, so 2
        // views and 3 rewards adds 1. Surplus views stay hidden.
        listPrefabItemRewarded.ForEach(x=>
        {
            x.gameObject.SetActive(false);
        });
        if(listPrefabItemRewarded.Count < listRewardData.Count) // addmore
        {
            int amountMore = listRewardData.Count - listPrefabItemRewarded.Count;
            for (int i = 0; i < amountMore; i++)
            {
                GameObject go = GameObject.Instantiate(prefabItemRewarded, containerItemRewarded, false);
                GachaViewPrefabItemRewarded gachaViewPrefab = go.GetComponent<GachaViewPrefabItemRewarded>();
                listPrefabItemRewarded.Add(gachaViewPrefab);    
            }
        }
        // View i shows reward i in slot order and is given this controller.
        for(int i = 0; i < listRewardData.Count; i++)
        {
            listPrefabItemRewarded[i].gameObject.SetActive(true);
            listPrefabItemRewarded[i].SetInfoReward(listRewardData[i], this);
        }
        // Tweening a throwaway float acts as a 0.8 s timer; when it ends, back is allowed again
        // and the close button appears.
        float tweenFloatWait = 0;
        DOTween.To(() => tweenFloatWait, x => tweenFloatWait = x, 10, 0.8f).OnComplete(()=>
        {
            gachaView.canBackAndroid = true;
            goBtnOffGroupResultReward.SetActive(true);
        }) ;
    }
    IEnumerator DelaySFXTickChest()
    {
        yield return new WaitForSeconds(0.7f);
        SingletonMono<SoundManager>.instance.TickOpenChestSFX();
    }

    /// <summary>
    /// DOTween.CompleteAll completes every active tween in the game, not only this view's, so any
    /// running chest animation jumps to its end before the groups switch.
    /// </summary>
    public void OnClickOffGroupResultReward()
    {
        DOTween.CompleteAll(false);
        goBtnOffGroupResultReward.SetActive(false);
        // isGroupChest is checked first. If neither flag is set, only the button is hidden and the
        // result group stays visible.
        if(gachaView.isGroupChest)
        {
            gachaView.OffAllGroup();
            gachaView.groupChest.SetActive(true);
        }
        else if(gachaView.isGroupPossibleReward)
        {
            gachaView.OffAllGroup();
            gachaView.groupPossibleReward.SetActive(true);
        }
    }
    /// <summary>
    /// Scaled to 0.7 when shown during the opening, then reset to 1 and hidden again by OpenChest.
    /// </summary>
    [SerializeField]
    ParticleSystem goParticlesChest;
    [SerializeField]
    ParticleSystem goParticleStartOpen;
    private List<RewardData> listRewardData = new List<RewardData>();
    private List<GachaViewPrefabItemRewarded> listPrefabItemRewarded = new List<GachaViewPrefabItemRewarded>();
}
