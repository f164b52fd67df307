/*
 * Runs the daily quest tab: one row per quest not yet rewarded, plus an overall bar counting
 * finished daily quests toward a summed reward. Setup builds the rows and the sum-reward panel
 * only the first time, then refreshes progress every time; it sets questView before
 * SetupSumQuestReward, which needs it. RewardQuest is called by a row when it is claimed. It
 * records the reward, waits for the server's DoneOneDailyQuest answer behind the loading overlay,
 * and then redraws the overall bar. OnClaimSumQuest moves on to the next reward record, saves,
 * spawns the rewards, and finally tells DataAPIManager the summed reward was claimed.
 * playerDailyQuestData is shared by these methods and is fetched again in Setup and RewardQuest.
 */
using DG.Tweening;
using Firebase.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestViewDailyQuestTab : MonoBehaviour
{
    private PlayerDailyQuestData playerDailyQuestData;

    public Text txtDescription;
    public Text txtProcessSumQuest;
    public Image imgSumQuestProcess;
    public Image imgProgressEnd;
    public RectTransform limitTop;
    public RectTransform limitBottom;
    public GameObject prefabQuestUI;
    public Transform container;

    public GameObject prefabSumQuestReward;
    public Transform containerSumQuestReward;

    private List<DailyQuestUIObject> listPrefabQuestUI;
    private List<PrefabSumQuestReward> listPrefabSumQuest = new List<PrefabSumQuestReward>();

    private ConfigDailyQuestRewardRecord configDailyQuestReward;
    private List<RewardConfigData> listRewardSumQuest;
    private List<RewardData> listSumQuestRewarData = new List<RewardData>();

    public GameObject btnClaimSumQuestGray;
    public GameObject btnClaimSumQuestYellow;
    [SerializeField] private Text txtClaim;
    [SerializeField] private Text txtClearedDailyQuest;
    QuestView questView;
    [SerializeField] private RectTransform parentImgProgressRect;
    public RectTransform rectContentDailyQuest;
    int amountDailyQuest;

    public void Setup(QuestView questView_)
    {
        // The number of configured daily quests is the goal for the overall bar and for the
        // cleared label.
        amountDailyQuest = ConfigManager.configDailyQuest.GetListConfigDailyQuest().Count;
        imgProgressEnd.gameObject.SetActive(false);
        rectContentDailyQuest.anchoredPosition = Vector2.zero;
        questView = questView_;

        playerDailyQuestData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyQuestData();
        // Rows are built only on the first Setup; later calls only refresh their progress.
        if (listPrefabQuestUI == null)
        {
            listPrefabQuestUI = new List<DailyQuestUIObject>();
            for (int i = 0; i < SingletonMono<DailyQuestController>.instance.listQuestData.Count; i++)
            {
                QuestData questData = SingletonMono<DailyQuestController>.instance.listQuestData[i];
                // Quests that are already rewarded get no row.
                if (questData.questState != QuestState.Rewarded)
                {
                    GameObject goPrefab = Instantiate(prefabQuestUI, container, false);
                    DailyQuestUIObject prefabDailyQuestUI = goPrefab.GetComponent<DailyQuestUIObject>();

                     prefabDailyQuestUI.Setup(questData, this);
                    listPrefabQuestUI.Add(prefabDailyQuestUI);
                }

            }
        }

        // The sum-reward panel is built only while configDailyQuestReward is still null, which
        // means on the first Setup.
        if (configDailyQuestReward == null)
        {

            SetupSumQuestReward();
        }

        SetQuestUIProgress();
        // Only the claimed state is set here; otherwise the buttons keep the state set by
        // SetupSumQuestReward or RewardQuest.
        if (playerDailyQuestData.isClaimSumQuest)
        {
            btnClaimSumQuestGray.SetActive(true);
            btnClaimSumQuestYellow.SetActive(false);
            txtClaim.text = "CLAIMED";
        }

        // With 5 configured quests and 7 done, the label reads 5/5.
        int processTemp = Mathf.Clamp(playerDailyQuestData.currentNumberDailyQuestDone, 0, amountDailyQuest);
        txtDescription.text = "COMPLETE " + amountDailyQuest + " DAILY QUESTS";
        txtProcessSumQuest.text = processTemp + "/" + amountDailyQuest.ToString();
        if (processTemp > 0)
        {
            imgProgressEnd.gameObject.SetActive(true);
            questView.OnPlayParticlesSumProgressQuest();
        }
        // The bar width is the done fraction of the parent's width, tweened over 0.5 s.
        imgSumQuestProcess.rectTransform.DOSizeDelta(new Vector2((float)processTemp / amountDailyQuest * parentImgProgressRect.rect.width, imgSumQuestProcess.rectTransform.rect.height), 0.5f);

        CheckRewardedListDailyQuest();
    }

    private void SetupSumQuestReward()
    {
        // The reward record is chosen by the player's currentDailyQuestRewardID, which
        // OnClaimSumQuest moves forward.
        configDailyQuestReward = ConfigManager.configDailyQuestReward.GetRecord(playerDailyQuestData.currentDailyQuestRewardID);
        listRewardSumQuest = configDailyQuestReward.GetListRewardData();

        foreach (PrefabSumQuestReward prefabSumQuestReward in listPrefabSumQuest)
        {
            prefabSumQuestReward.gameObject.SetActive(false);
        }

        // The slot pool only grows: with 2 slots and 4 rewards, 2 more are created, and extra
        // slots stay hidden.
        if (listPrefabSumQuest.Count < listRewardSumQuest.Count)
        {
            int countes = listRewardSumQuest.Count - listPrefabSumQuest.Count;

            for (int i = 0; i < countes; i++)
            {
                GameObject goPrefab = Instantiate(prefabSumQuestReward, containerSumQuestReward, false);
                PrefabSumQuestReward sumQuestReward = goPrefab.GetComponent<PrefabSumQuestReward>();
                listPrefabSumQuest.Add(sumQuestReward);
            }
        }

        listSumQuestRewarData.Clear();

        for (int i = 0; i < listRewardSumQuest.Count; i++)
        {
            listPrefabSumQuest[i].gameObject.SetActive(true);

            RewardData rewardData = SingletonMono<RewardController>.instance.GetRewardData(listRewardSumQuest[i].rewardObjectType, listRewardSumQuest[i].rewardObjectID, listRewardSumQuest[i].rewardAmount, listRewardSumQuest[i].rewardAmount);

            listPrefabSumQuest[i].Setup(rewardData);
            listSumQuestRewarData.Add(rewardData);
        }
        int processTemp = Mathf.Clamp(playerDailyQuestData.currentNumberDailyQuestDone, 0, amountDailyQuest);
        txtProcessSumQuest.text = processTemp + "/" + amountDailyQuest.ToString();
        questView.OnPlayParticlesSumProgressQuest();
        // The bar is reset to zero width so the tween started by Setup grows it from empty.
        imgSumQuestProcess.rectTransform.sizeDelta = new Vector2(0, imgSumQuestProcess.rectTransform.rect.height);

        // The yellow claim button shows once the done count reaches the number of configured
        // quests.
        if (playerDailyQuestData.currentNumberDailyQuestDone >= amountDailyQuest)
        {
            btnClaimSumQuestYellow.SetActive(true);
            btnClaimSumQuestGray.SetActive(false);
        }
        else
        {
            btnClaimSumQuestYellow.SetActive(false);
            btnClaimSumQuestGray.SetActive(true);
        }
        txtClaim.text = "CLAIM";
        CheckRewardedListDailyQuest();
    }


    public void SetQuestUIProgress()
    {
        foreach (DailyQuestUIObject prefabQuestUI in listPrefabQuestUI)
        {
            prefabQuestUI.SetProgress();
        }
    }

    public void RewardQuest(DailyQuestUIObject prefabQuestUI)
    {

        // The data is fetched again before the async call because the callback reads it.
        playerDailyQuestData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyQuestData();
        int process = 0;
        // The quest reward is recorded locally before the server answers, and the server result
        // does not change that.
        SingletonMono<DailyQuestController>.instance.QuestReward(prefabQuestUI.questData, null);
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        // The loading overlay is removed whatever the result, but the overall bar and buttons are
        // only redrawn when isOk is true.
        SingletonMono<DataAPIManager>.instance.DoneOneDailyQuest((isOk) =>
         {
             SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
             if (isOk)
             {
                 questView.CheckStatusOfQuestView();
                 process = Mathf.Clamp(playerDailyQuestData.currentNumberDailyQuestDone, 0, amountDailyQuest);
                 if (playerDailyQuestData.currentNumberDailyQuestDone >= amountDailyQuest)
                 {
                     btnClaimSumQuestYellow.SetActive(true);
                     btnClaimSumQuestGray.SetActive(false);
                 }
                 else
                 {
                     btnClaimSumQuestYellow.SetActive(false);
                     btnClaimSumQuestGray.SetActive(true);
                 }

                 txtClaim.text = "CLAIM";

                 txtProcessSumQuest.text = process + "/" + amountDailyQuest.ToString();
                 DOTween.Kill(imgSumQuestProcess);
                 if (process > 0)
                 {
                     imgProgressEnd.gameObject.SetActive(true);
                     questView.OnPlayParticlesSumProgressQuest();
                 }
                 imgSumQuestProcess.rectTransform.DOSizeDelta(new Vector2((float)process / amountDailyQuest * parentImgProgressRect.rect.width, imgSumQuestProcess.rectTransform.rect.height), 0.5f);
                 CheckRewardedListDailyQuest();
             }
         });
    }

    /// <summary>
    /// Spawns the summed rewards 0.1 s apart and calls ClaimSumDailyQuestReward only after the last
    /// one.
    /// </summary>
    IEnumerator GetReward()
    {
        for (int i = 0; i < listSumQuestRewarData.Count; i++)
        {
            SingletonMono<RewardController>.instance.SpawnPrefabReward(listSumQuestRewarData[i], GetComponent<RectTransform>().position, 0.5f);
            yield return new WaitForSeconds(0.1f);
        }
        SingletonMono<DataAPIManager>.instance.ClaimSumDailyQuestReward();
    }
    public void OnClaimSumQuest()
    {
        FirebaseAnalytics.LogEvent("DAILY_QUEST_CLAIM_REWARD");
        PlayerDailyQuestData playerDailyQuestData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyQuestData();
        // The reward id wraps around: with 5 records, id 5 becomes 6, which is over the count, so
        // it becomes 1.
        playerDailyQuestData.currentDailyQuestRewardID += 1;
        if (playerDailyQuestData.currentDailyQuestRewardID > ConfigManager.configDailyQuestReward.records.Count)
        {
            playerDailyQuestData.currentDailyQuestRewardID = 1;
        }
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        // The save runs in the background; the rewards, buttons and label below change without
        // waiting for its callback.
        SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyQuestData(playerDailyQuestData, (isOk) =>
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
        });
        SingletonMono<SoundManager>.instance.ClaimRewardSFX();
        StartCoroutine(GetReward());
        btnClaimSumQuestGray.SetActive(true);
        btnClaimSumQuestYellow.SetActive(false);
        txtClaim.text = "CLAIMED";
        CheckRewardedListDailyQuest();
        questView.CheckStatusOfQuestView();
    }

    /// <summary>
    /// Counts Rewarded entries among the first amountDailyQuest items of the player's list and
    /// shows the cleared label only when all of them are rewarded, for example 5 of 5. If the list
    /// is shorter than amountDailyQuest, the label stays hidden.
    /// </summary>
    public void CheckRewardedListDailyQuest()
    {
        txtClearedDailyQuest.gameObject.SetActive(false);
        int count = 0;
        for (int i = 0; i < amountDailyQuest; i++)
        {
            if (playerDailyQuestData.listDailyQuestData.Count >= amountDailyQuest)
            {
                if (playerDailyQuestData.listDailyQuestData[i].questState == QuestState.Rewarded)
                {
                    count++;
                }
                if (count >= amountDailyQuest)
                {
                    txtClearedDailyQuest.gameObject.SetActive(true);
                }
                else
                {
                    txtClearedDailyQuest.gameObject.SetActive(false);
                }
            }
        }
    }
}
