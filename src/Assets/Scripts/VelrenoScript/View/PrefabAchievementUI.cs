using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A row of the achievement tab: one tier of an achievement group, with its stars.</summary>
public class PrefabAchievementUI : MonoBehaviour
{
    [Header("References")]
    public Text txtQuestDescription;
    public Image imgAchievement;
    public Image imgStar;
    public Image imgQuestProcess;
    public Image imgProgressEnd;
    [SerializeField] private GameObject goRewardBtn;
    [SerializeField] private GameObject goRewardBtnGray;

    public QuestData questData;
    private List<RewardData> listRewardData = new List<RewardData>();
    [SerializeField] private List<MainQuestUIRewardObject> listRewardObject;
    private QuestViewAchivementTab achievementTab;
    [SerializeField] private RectTransform parentImgProgressRect;
    public AchievementPrefabParticles achievementPrefabParticles;

    public void Setup(QuestData _questData, QuestViewAchivementTab _achievementTab)
    {
        imgProgressEnd.gameObject.SetActive(false);
        questData = _questData;
        achievementTab = _achievementTab;
        achievementPrefabParticles.limitTop = _achievementTab.limitTop;
        achievementPrefabParticles.limitBottom = _achievementTab.limitBottom;

        ConfigAchievementRecord configAchievement = ConfigManager.configAchievement.records.Find(x => x.questDetailID == questData.questDetailID && x.questType == questData.questType && x.difficultStars == questData.questDifficultLevel);
        imgAchievement.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configAchievement.image_name];
        SingletonMono<SystemUIControl>.instance.SetRareSkin(imgStar, questData.questDifficultLevel);

        SetProgress();
        foreach (MainQuestUIRewardObject item in listRewardObject)
        {
            item.gameObject.SetActive(false);
        }
        listRewardData.Clear();
        for (int i = 0; i < questData.listQuestReward.Count; i++)
        {
            RewardData rewardTemp = SingletonMono<RewardController>.instance.GetRewardData(questData.listQuestReward[i].rewardObjectType, questData.listQuestReward[i].rewardObjectID, questData.listQuestReward[i].rewardAmount, questData.listQuestReward[i].rewardAmount);
            listRewardData.Add(rewardTemp);

            listRewardObject[i].gameObject.SetActive(true);
            listRewardObject[i].Setup(rewardTemp);
        }
    }

    public void SetProgress()
    {
        if (questData.questState == QuestState.Rewarded)
        {
            // claimed from the other achievement list (QuestView's tab or AchievementView): show the tier that followed
            QuestData next = SingletonMono<AchievementController>.instance.listQuestData.Find(x => x.questState != QuestState.Rewarded && GroupOf(x) == GroupOf(questData));
            if (next != null) Setup(next, achievementTab);
            else gameObject.SetActive(false);
            return;
        }
        int processTemp = Mathf.Clamp(questData.progress, 0, questData.questCondition);
        txtQuestDescription.text = questData.questDescription + " (" + processTemp + "/" + questData.questCondition + ")";
        if (processTemp > 0)
        {
            imgProgressEnd.gameObject.SetActive(true);
            achievementPrefabParticles.OnPlayParticlesAchievementPrefab();
        }
        imgQuestProcess.rectTransform.DOSizeDelta(new Vector2((float)processTemp / questData.questCondition * parentImgProgressRect.rect.width, imgQuestProcess.rectTransform.rect.height), 0.5f);
        switch (questData.questState)
        {
            case QuestState.InProgress:
                {
                    goRewardBtn.SetActive(false);
                    goRewardBtnGray.SetActive(true);
                    break;
                }
            case QuestState.Done:
                {
                    goRewardBtn.SetActive(true);
                    goRewardBtnGray.SetActive(false);
                    GetComponent<RectTransform>().SetAsFirstSibling();
                    break;
                }
        }
    }

    static int GroupOf(QuestData data)
    {
        return ConfigManager.configAchievement.records.Find(x => x.questDetailID == data.questDetailID && x.questType == data.questType).achievementGroupDetail;
    }

    public void OnRewardQuest()
    {
        if (!goRewardBtn.activeSelf) return;
        goRewardBtn.SetActive(false);
        SingletonMono<SoundManager>.instance.ClaimRewardSFX();
        achievementTab.RewardQuest(this);
        StartCoroutine(nameof(GetReward));
    }

    IEnumerator GetReward()
    {
        for (int i = 0; i < listRewardData.Count; i++)
        {
            SingletonMono<RewardController>.instance.SpawnPrefabReward(listRewardData[i], GetComponent<RectTransform>().position, 0.5f);
            yield return new WaitForSeconds(0.1f);
        }
    }
}
