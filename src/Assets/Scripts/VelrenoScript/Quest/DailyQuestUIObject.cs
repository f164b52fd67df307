/*
 * Draws one daily quest row with its description, a progress bar, reward icons and a claim button,
 * and plays the claim animation. The owning QuestViewDailyQuestTab calls Setup once per row, which
 * stores the quest, hands the tab's scroll limits to the particle helper, draws the progress and
 * fills the pooled reward slots. SetProgress can run again at any time to redraw from questData.
 * OnRewardQuest passes the claim to the tab, which does the data work, and then a coroutine spawns
 * the reward prefabs and hides the row.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestUIObject : MonoBehaviour
{
    [Header("References")]
    public Text txtQuestDescription;
    public Image imgQuestProcess;
    public Image imgProgressEnd;
    public RectTransform limitTop;
    public RectTransform limitBottom;
    [SerializeField] private GameObject goRewardBtn;
    [SerializeField] private GameObject goRewardBtnGray;

    [Header("Sprite")]
    public Sprite spriteGoldIcon;
    public Sprite spriteCashIcon;
    public Sprite spriteExpIcon;
    public QuestData questData;
    private List<RewardData> listRewardData = new List<RewardData>();
    [SerializeField] private List<MainQuestUIRewardObject> listRewardObject;
    private QuestViewDailyQuestTab dailyQuestTab;
    [SerializeField] private RectTransform parentImgProgressRect;
    public DailyQuestPrefabParticles dailyQuestPrefabParticles;

    public void Setup(QuestData _questData, QuestViewDailyQuestTab _dailyQuestTab)
    {
        imgProgressEnd.gameObject.SetActive(false);
        questData = _questData;
        dailyQuestTab = _dailyQuestTab;
        // The particle helper gets the tab's limitTop and limitBottom, not this row's own fields.
        dailyQuestPrefabParticles.limitTop = _dailyQuestTab.limitTop;
        dailyQuestPrefabParticles.limitBottom = _dailyQuestTab.limitBottom;

        SetProgress();
        // Every pooled reward slot is hidden, then one slot is turned on for each reward, so
        // listRewardObject needs at least as many entries as listQuestReward or the indexer below
        // throws ArgumentOutOfRangeException.
        foreach (MainQuestUIRewardObject item in listRewardObject)
        {
            item.gameObject.SetActive(false);
        }
        listRewardData.Clear();
        for (int i = 0; i < questData.listQuestReward.Count; i++)
        {
            RewardData rewardTemp = SingletonMono<RewardController>.instance.GetRewardData(questData.listQuestReward[i].rewardObjectType, questData.listQuestReward[i].rewardObjectID, questData.listQuestReward[i].rewardAmount, questData.listQuestReward[i].rewardAmount);
            // These RewardData are kept so GetReward can spawn the same rewards after a claim.
            listRewardData.Add(rewardTemp);

            listRewardObject[i].gameObject.SetActive(true);
            listRewardObject[i].Setup(rewardTemp);
        }
    }

    public void SetProgress()
    {
        // Progress is clamped to 0..questCondition; for example, progress 7 with condition 5 shows
        // "(5/5)" and a full bar.
        int processTemp = Mathf.Clamp(questData.progress, 0, questData.questCondition);
        txtQuestDescription.text = questData.questDescription + " (" + processTemp + "/" + questData.questCondition + ")";
        if (processTemp > 0)
        {
            imgProgressEnd.gameObject.SetActive(true);
            dailyQuestPrefabParticles.OnPlayParticlesDailyQuestPrefab();
        }
        // The bar width is the done fraction of the parent's width, tweened over 0.5 s; 2 of 5 on
        // a 300-wide parent gives 120.
        imgQuestProcess.rectTransform.DOSizeDelta(new Vector2((float)processTemp / questData.questCondition * parentImgProgressRect.rect.width, imgQuestProcess.rectTransform.rect.height), 0.5f);
        // States other than InProgress and Done leave both buttons as they were.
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
                    // A finished quest moves to the top of the container, so rows that can be
                    // claimed list first.
                    GetComponent<RectTransform>().SetAsFirstSibling();
                    break;
                }
        }
    }

    public void OnRewardQuest()
    {
        // The button is hidden at once, so a second tap during the animation returns here and does
        // not claim twice.
        if (!goRewardBtn.activeSelf) return;
        goRewardBtn.SetActive(false);
        SingletonMono<SoundManager>.instance.ClaimRewardSFX();
        dailyQuestTab.RewardQuest(this);
        StartCoroutine(nameof(GetReward));
    }

    /// <summary>
    /// Spawns one reward prefab every 0.1 s at this row's position, then turns the row off. The row
    /// is not destroyed, and it stays in the tab's listPrefabQuestUI.
    /// </summary>
    IEnumerator GetReward()
    {
        for (int i = 0; i < listRewardData.Count; i++)
        {
            SingletonMono<RewardController>.instance.SpawnPrefabReward(listRewardData[i], GetComponent<RectTransform>().position, 0.5f);
            yield return new WaitForSeconds(0.1f);
        }
        gameObject.SetActive(false);
    }
}
