/*
 * Fills the achievement tab with one row per achievement not yet rewarded, and replaces rows as
 * they are claimed. Setup creates the rows only the first time and refreshes every row's progress
 * on each call. RewardQuest is called by a row when it is claimed. It marks the achievement
 * Rewarded and refreshes the view's dots. If the achievement is not final, it fades the row out,
 * asks AchievementController for the reward and builds a new row for the quest returned in the
 * callback. A final achievement keeps its row and only gets the reward.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class QuestViewAchivementTab : MonoBehaviour
{
    public GameObject goPrefabAchievementUI;
    public Transform container;
    public RectTransform limitTop;
    public RectTransform limitBottom;
    private List<PrefabAchievementUI> listAchievementPrefab;
    public RectTransform rectContentAchievementQuest;
    QuestView questView;

    public void Setup(QuestView questView_)
    {
        questView = questView_;
        rectContentAchievementQuest.anchoredPosition = Vector2.zero;
        // Rows are built only on the first Setup, and rewarded achievements are skipped.
        if (listAchievementPrefab == null)
        {
            listAchievementPrefab = new List<PrefabAchievementUI>();
            foreach (QuestData questData in SingletonMono<AchievementController>.instance.listQuestData)
            {
                if (questData.questState == QuestState.Rewarded) continue;

                GameObject goPrefab = Instantiate(goPrefabAchievementUI, container, false);
                PrefabAchievementUI prefabAchievementUI = goPrefab.GetComponent<PrefabAchievementUI>();

                prefabAchievementUI.Setup(questData, this);
                listAchievementPrefab.Add(prefabAchievementUI);
            }
            SetupAchievementProgress();
        }
        else
        {
            SetupAchievementProgress();
        }
    }

    public void SetupAchievementProgress()
    {
        foreach (PrefabAchievementUI prefabAchievementUI in listAchievementPrefab)
        {
            prefabAchievementUI.SetProgress();
        }
    }

    public void RewardQuest(PrefabAchievementUI prefabAchievementUI)
    {
        // The state is set before CheckStatusOfQuestView so this achievement no longer counts
        // toward the dot.
        prefabAchievementUI.questData.questState = QuestState.Rewarded;
        questView.CheckStatusOfQuestView();
        CanvasGroup canvasGroup = prefabAchievementUI.GetComponent<CanvasGroup>();
        if (!prefabAchievementUI.questData.isDoneAchievement)
        {
            // After the 0.5 s fade, the row leaves the list and is destroyed; any new row from the
            // callback is added at the end of the container.
            canvasGroup.DOFade(0, 0.5f).OnComplete(() =>
            {
                listAchievementPrefab.Remove(prefabAchievementUI);
                SingletonMono<AchievementController>.instance.QuestReward(prefabAchievementUI.questData, (questData) =>
                {
                    GameObject goPrefab = Instantiate(goPrefabAchievementUI, container, false);
                    PrefabAchievementUI newAchievementUI = goPrefab.GetComponent<PrefabAchievementUI>();

                    newAchievementUI.Setup(questData, this);
                    listAchievementPrefab.Add(newAchievementUI);
                });
                Destroy(prefabAchievementUI.gameObject);
            });

        }
        else
        {
            // A final achievement gets its reward with no fade and no new row.
            SingletonMono<AchievementController>.instance.QuestReward(prefabAchievementUI.questData, null);
        }
    }
}
