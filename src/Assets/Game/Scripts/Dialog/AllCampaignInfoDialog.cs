/*
 * Shows every campaign map unlocked so far as a row of rewards. It lets the player claim, once per
 * daily window, the combined rewards of all campaigns whose missions are complete. Setup filters
 * the config records up to the current campaign ID, builds or reuses the row cells, gathers the
 * claimable rewards into listRewardData and reads the saved next-free time. Update then drives the
 * button every frame: it shows a countdown while that time is in the future, and otherwise an
 * enabled "CLAIM NOW!!!" state. OnClaimAllCampaign pays out through the GetBigReward coroutine and
 * saves the end of the current day as the next free time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllCampaignInfoDialog : BaseDialog
{
    [SerializeField] private GameObject goPrefabAllCampaign;
    [SerializeField] private RectTransform rectParentContainer;
    [SerializeField] private Button btnClaimAll;
    [SerializeField] private Text txtTimeCountDown;

    /// <summary>
    /// Moment the claim reopens, normally 23:59:59 of the claim day; Update compares it against the
    /// game clock every frame.
    /// </summary>
    private DateTime nextTimeFree;
    /// <summary>
    /// Current game time minus 23:59:59 on the stored claim day; it turns positive once that day
    /// has ended.
    /// </summary>
    private TimeSpan offsetTimeLogin;
    private bool isCanClaimReward;
    private bool isClaimed;

    public GameObject fxButtonClaim;

    /// <summary>
    /// Config records with an ID up to the current campaign ID, in config order; the row cells and
    /// the reward gathering both index into this list.
    /// </summary>
    private List<ConfigMapMissionRecord> listConfigMapMission = new List<ConfigMapMissionRecord>();
    private Dictionary<string, CampaignDateTimeData> dicCampaignDateTimeData = new Dictionary<string, CampaignDateTimeData>();

    private List<RewardData> listRewardData = new List<RewardData>();

    private AllCampaignInfoDialogParam allCampaignInfoDialogParam;

    /// <summary>
    /// Pool of row cells kept across openings; only the first listConfigMapMission.Count of them
    /// are active.
    /// </summary>
    private List<PrefabAllCampaignDialog> listPrefabCampaignDialog = new List<PrefabAllCampaignDialog>();

    public override void Setup(DialogParam param)
    {
        allCampaignInfoDialogParam = param as AllCampaignInfoDialogParam;
        fxButtonClaim.SetActive(false);
        isCanClaimReward = false;
        isClaimed = false;
        // When the manager returns null, the previous dictionary is kept, so a first open falls
        // back to the empty one created with the field.
        if (SingletonMono<DataAPIManager>.instance.GetDateTimeCampaign() != null)
        {
            dicCampaignDateTimeData = SingletonMono<DataAPIManager>.instance.GetDateTimeCampaign();
        }

        if (dicCampaignDateTimeData.ContainsKey(DataKeyUtilites.ToKey(CampaignType.CampaignInfoDialog)))
        {
            nextTimeFree = DateTime.Parse(dicCampaignDateTimeData[DataKeyUtilites.ToKey(CampaignType.CampaignInfoDialog)].timeLeftToOpenChest);
            // Example: the stored time falls on some day at 10:00 and the clock reads 01:00 the
            // next day, so the offset is one hour past that day's 23:59:59 and TotalDays is
            // positive.
            offsetTimeLogin = SingletonMono<GameTimestampManager>.instance.GetCurrentTime() - new DateTime(nextTimeFree.Year, nextTimeFree.Month, nextTimeFree.Day, 23, 59, 59);
        }
        else
        {
            // With no saved entry, offsetTimeLogin is not recomputed; on a first open it stays
            // zero and CheckClaimRewardCampaign disables the button as well.
            btnClaimAll.interactable = false;
        }

        listConfigMapMission.Clear();
        foreach (var record in ConfigManager.configMapMission.records)
        {
            if (record.id <= SingletonMono<DataAPIManager>.instance.GetIdCurrentCampaign())
            {
                listConfigMapMission.Add(record);
            }
        }
        // Must run after the filtered list is built, since the row setup and the reward gathering
        // both read it.
        InitPrefabCampaign();
        CheckClaimRewardCampaign();

        base.Setup(param);
    }

    private void InitPrefabCampaign()
    {
        SetupRewardAllCampaign();
        // Hides every pooled cell first, so rows left over from a longer earlier list stay hidden.
        listPrefabCampaignDialog.ForEach(x => { x.gameObject.SetActive(false); });
        if (listPrefabCampaignDialog.Count < listConfigMapMission.Count)
        {
            // Creates only the shortfall; e.g. 3 pooled cells and 5 records instantiate 2 more.
            for (int i = 0, count = listConfigMapMission.Count - listPrefabCampaignDialog.Count; i < count; ++i)
            {
                if (i <= ConfigManager.configMapMission.records.Count)
                {
                    GameObject go = Instantiate(goPrefabAllCampaign, rectParentContainer, false);
                    // New cells go to the top of the container's hierarchy, while they are
                    // appended to the end of the pool list.
                    go.transform.SetAsFirstSibling();
                    PrefabAllCampaignDialog prefabAllCampaignDialog = go.GetComponent<PrefabAllCampaignDialog>();
                    listPrefabCampaignDialog.Add(prefabAllCampaignDialog);
                }
            }
        }
        for (int i = 0; i < listConfigMapMission.Count; ++i)
        {
            listPrefabCampaignDialog[i].gameObject.SetActive(true);
            // Each active row gets its record ID and that record's reward list.
            listPrefabCampaignDialog[i].Setup(listConfigMapMission[i].id, listConfigMapMission[i].GetListRewardData());
        }
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<SoundManager>.instance.ButtonSFX();
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.AllCampaignInfoDialog);
    }

    private void SetupRewardAllCampaign()
    {
        // Rebuilds the payout list from scratch on every Setup.
        listRewardData.Clear();
        List<List<RewardConfigData>> listRewardConfigDataList = new List<List<RewardConfigData>>();
        for (int i = 0; i < listConfigMapMission.Count; ++i)
        {
            // Update get reward ngay get đủ mission
            ConfigMapMissionRecord record = ConfigManager.configMapMission.GetRecord(listConfigMapMission[i].id);
            // A campaign counts as complete when its saved mission data has at least as many
            // entries as the record's mission ID list; the dictionary is indexed directly, so each
            // filtered record needs a saved entry under its ID key.
            if (SingletonMono<DataAPIManager>.instance.GetDicCampaignData()[DataKeyUtilites.ToKey(record.id)].dicMissionData.Count >= record.GetListMissionID().Count)
            {
                listRewardConfigDataList.Add(record.GetListRewardData());
            }
        }

        for (int j = 0; j < listRewardConfigDataList.Count; ++j)
        {
            for (int k = 0; k < listRewardConfigDataList[j].Count; ++k)
            {
                // Flattens every reward of every completed campaign into one list, each one
                // converted by RewardController from its config type, ID and amount.
                RewardData rewardData = SingletonMono<RewardController>.instance.GetRewardData(listRewardConfigDataList[j][k].rewardObjectType, listRewardConfigDataList[j][k].rewardObjectID, listRewardConfigDataList[j][k].rewardAmount, listRewardConfigDataList[j][k].rewardAmount);
                listRewardData.Add(rewardData);
            }
        }
    }

    public void OnClaimAllCampaign()
    {
        // The payout runs as a coroutine, while saving the next free time starts at once, so both
        // requests are in flight together.
        StartCoroutine(GetBigReward());
        isClaimed = true;

        // Holds the current time until the save callback replaces it with the stored value, so
        // Update shows no countdown in between.
        nextTimeFree = SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
        CampaignDateTimeData campaignDateTimeData = new CampaignDateTimeData();
        // The next free claim is 23:59:59 of today, stored as a string and read back later with
        // DateTime.Parse.
        campaignDateTimeData.timeLeftToOpenChest = new DateTime(nextTimeFree.Year, nextTimeFree.Month, nextTimeFree.Day, 23, 59, 59).ToString();

        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        SingletonMono<DataAPIManager>.instance.UpdateDateTimeCampaign(DataKeyUtilites.ToKey(CampaignType.CampaignInfoDialog), campaignDateTimeData, (isOk) =>
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            if (isOk)
            {
                CampaignDateTimeData cd = null;
                if (SingletonMono<DataAPIManager>.instance.GetDateTimeCampaign().ContainsKey(DataKeyUtilites.ToKey(CampaignType.CampaignInfoDialog)))
                {
                    cd = SingletonMono<DataAPIManager>.instance.GetDateTimeCampaign()[DataKeyUtilites.ToKey(CampaignType.CampaignInfoDialog)];
                }
                if (cd != null)
                {
                    nextTimeFree = DateTime.Parse(cd.timeLeftToOpenChest);
                }

                // Lets the view that opened the dialog refresh its own claim state after a
                // successful save.
                if (allCampaignInfoDialogParam != null)
                {
                    allCampaignInfoDialogParam.offlineView.CheckClaimRewardCampaign();
                }
            }
        });
    }

    private System.Collections.IEnumerator GetBigReward()
    {
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        // Stays null until the callback answers; WaitUntil polls it each frame, so the coroutine
        // resumes only after the reply.
        bool? collectResult = null;
        SingletonMono<DataAPIManager>.instance.CollectRewardObjectData(listRewardData, (isOk) =>
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            collectResult = isOk;
        });
        yield return new WaitUntil(() => collectResult.HasValue);
        if (collectResult == false)
        {
            // A failed collect spawns no reward effects.
            yield break;
        }

        for (int i = 0; i < listRewardData.Count; ++i)
        {
            // Spawns one reward effect at the dialog's position every 0.2 seconds.
            SingletonMono<RewardController>.instance.SpawnPrefabRewardTheme(listRewardData[i], this.GetComponent<RectTransform>().position, 0.5f);
            yield return new WaitForSeconds(0.2f);
        }
    }

    private void CheckClaimRewardCampaign()
    {
        // Uses the offset computed once in Setup; after that, Update keeps the button current.
        if (offsetTimeLogin.TotalDays > 0)
        {
            btnClaimAll.interactable = true;
            txtTimeCountDown.text = "CLAIM NOW!!!";
        }
        else
        {
            btnClaimAll.interactable = false;
        }
    }

    public override void PreShow()
    {
        // Sums the anchored Y of every pooled cell, hidden ones included, and moves the container
        // to that Y before the dialog shows.
        float sumPosY = 0;
        foreach (var cell in listPrefabCampaignDialog)
        {
            sumPosY += cell.rectTransform.anchoredPosition.y;
        }

        rectParentContainer.anchoredPosition = new Vector2(rectParentContainer.anchoredPosition.x, sumPosY);
    }

    private void Update()
    {
        // While the next free time lies ahead, each frame keeps the button disabled and the effect
        // hidden.
        if (nextTimeFree > SingletonMono<GameTimestampManager>.instance.GetCurrentTime())
        {
            TimeSpan timeSpan = nextTimeFree - SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
            fxButtonClaim.SetActive(false);
            btnClaimAll.interactable = false;
            // Hours come from Floor(TotalHours), so waits longer than a day show e.g. 26; each
            // part is padded to two digits, e.g. 5 h 3 min 7 s gives 05:03:07.
            txtTimeCountDown.text = string.Format("{00:0#;00}", Mathf.Floor((float)timeSpan.TotalHours)) + ":" + string.Format("{00:0#;00}", timeSpan.Minutes) + ":" + string.Format("{00:0#;00}", timeSpan.Seconds);
        }
        else if (!isCanClaimReward && listConfigMapMission.Count > 1)
        {
            fxButtonClaim.SetActive(true);
            isCanClaimReward = true;
            txtTimeCountDown.text = "CLAIM NOW!!!";
            btnClaimAll.interactable = true;
        }
    }

    public void OnHideDialog()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.AllCampaignInfoDialog);
    }
}
