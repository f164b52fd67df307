using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The main-quest tab of QuestView: one row per quest slot, and the reward of the total of quests done.</summary>
public class QuestViewMainQuestTab : MonoBehaviour
{
    private PlayerMainQuestData playerMainQuestData;

    public Text txtDescription;
    public Text txtProcessSumQuest;
    public Image imgSumQuestProcess;
    public Image imgProgressEnd;
    public GameObject prefabQuestUI;
    public Transform container;

    public GameObject prefabSumQuestReward;
    public Transform containerSumQuestReward;

    private List<MainQuestUIObject> listPrefabQuestUI;
    private List<PrefabSumQuestReward> listPrefabSumQuest = new List<PrefabSumQuestReward>();

    private ConfigMainQuestRewardRecord configMainQuestReward;
    private List<RewardConfigData> listRewardSumQuest;
    private List<RewardData> listSumQuestRewarData = new List<RewardData>();

    public GameObject btnClaimSumQuestGray;
    public GameObject btnClaimSumQuestYellow;
    QuestView questView;
    [SerializeField] private RectTransform parentImgProgressRect;
    public RectTransform rectContentMainQuest;

    public void Setup(QuestView questView_)
    {
        questView = questView_;
        imgProgressEnd.gameObject.SetActive(false);
        rectContentMainQuest.anchoredPosition = Vector2.zero;

        if (listPrefabQuestUI == null)
        {
            listPrefabQuestUI = new List<MainQuestUIObject>();
            foreach (QuestData questData in SingletonMono<MainQuestController>.instance.listQuestData)
            {
                if (questData.questState != QuestState.Rewarded)
                {
                    CreateQuestUI(questData);
                }
            }
        }
        else
        {
            foreach (MainQuestUIObject prefabQuestUI in listPrefabQuestUI)
            {
                prefabQuestUI.SetProgress();
            }
        }

        SetupSumQuestReward();
    }

    private void CreateQuestUI(QuestData questData)
    {
        GameObject goPrefab = Instantiate(prefabQuestUI, container, false);
        MainQuestUIObject prefabMainQuestUI = goPrefab.GetComponent<MainQuestUIObject>();
        prefabMainQuestUI.Setup(questData, this);
        listPrefabQuestUI.Add(prefabMainQuestUI);
    }

    private void SetupSumQuestReward()
    {
        playerMainQuestData = SingletonMono<DataAPIManager>.instance.GetPlayerMainQuestData();
        configMainQuestReward = ConfigManager.configMainQuestReward.GetRecord(playerMainQuestData.currentMainQuestRewardID);
        listRewardSumQuest = configMainQuestReward.GetListRewardData();

        foreach (PrefabSumQuestReward prefabSumQuestReward in listPrefabSumQuest)
        {
            prefabSumQuestReward.gameObject.SetActive(false);
        }

        if (listPrefabSumQuest.Count < listRewardSumQuest.Count)
        {
            int countes = listRewardSumQuest.Count - listPrefabSumQuest.Count;
            for (int i = 0; i < countes; i++)
            {
                GameObject goPrefab = Instantiate(prefabSumQuestReward, containerSumQuestReward, false);
                listPrefabSumQuest.Add(goPrefab.GetComponent<PrefabSumQuestReward>());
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
        txtDescription.text = "COMPLETE " + configMainQuestReward.num_quest + " QUESTS";
        SetSumQuestProgress();
    }

    private void SetSumQuestProgress()
    {
        int process = Mathf.Clamp(playerMainQuestData.currentNumberQuestDone, 0, configMainQuestReward.num_quest);
        txtProcessSumQuest.text = process + "/" + configMainQuestReward.num_quest;
        if (process > 0)
        {
            imgProgressEnd.gameObject.SetActive(true);
            questView.OnPlayParticlesSumProgressQuest();
        }
        DOTween.Kill(imgSumQuestProcess);
        imgSumQuestProcess.rectTransform.DOSizeDelta(new Vector2((float)process / configMainQuestReward.num_quest * parentImgProgressRect.rect.width, imgSumQuestProcess.rectTransform.rect.height), 0.5f);

        btnClaimSumQuestYellow.SetActive(process >= configMainQuestReward.num_quest);
        btnClaimSumQuestGray.SetActive(process < configMainQuestReward.num_quest);
    }

    public void RewardQuest(MainQuestUIObject prefabQuestUI)
    {
        listPrefabQuestUI.Remove(prefabQuestUI);
        SingletonMono<MainQuestController>.instance.QuestReward(prefabQuestUI.questData);
        SingletonMono<DataAPIManager>.instance.DoneOneMainQuest();
        SingletonMono<MainQuestController>.instance.CreateNewQuestData(prefabQuestUI.questData.slotID - 1, CreateQuestUI);
        playerMainQuestData = SingletonMono<DataAPIManager>.instance.GetPlayerMainQuestData();
        SetSumQuestProgress();
        questView.CheckStatusOfQuestView();
    }

    IEnumerator GetReward()
    {
        for (int i = 0; i < listSumQuestRewarData.Count; i++)
        {
            SingletonMono<RewardController>.instance.SpawnPrefabReward(listSumQuestRewarData[i], GetComponent<RectTransform>().position, 0.5f);
            yield return new WaitForSeconds(0.1f);
        }
        SingletonMono<DataAPIManager>.instance.ClaimSumMainQuestReward();
        SetupSumQuestReward();
    }

    public void OnClaimSumQuest()
    {
        SingletonMono<SoundManager>.instance.ClaimRewardSFX();
        btnClaimSumQuestGray.SetActive(true);
        btnClaimSumQuestYellow.SetActive(false);
        StartCoroutine(GetReward());
    }
}
