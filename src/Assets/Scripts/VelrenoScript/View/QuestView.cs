/*
 * Hosts three quest tabs (main, daily and achievement) and switches between them by turning
 * containers and grey inactive-button overlays on or off. It then calls the chosen tab's Setup
 * with itself, so the tabs can call back into CheckStatusOfQuestView and the particle helper.
 * Setup always opens the main tab and refreshes the notification dots. The daily and achievement
 * tabs set themselves up only when switched to from another tab, while the main tab sets itself up
 * on every click. OnHide turns off all containers, so those activeSelf checks pass again the next
 * time the view opens.
 */
using DG.Tweening;
using Firebase.Analytics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestView : BaseView
{
    [SerializeField] private GameObject btnInActiveMainQuest;
    [SerializeField] private GameObject btnInActiveDailyQuest;
    [SerializeField] private GameObject btnInActiveAchievement;

    [SerializeField] private GameObject goContainerQuest;
    [SerializeField] private GameObject goContainerDailyQuest;
    [SerializeField] private GameObject goContainerAchievement;

    [SerializeField] private QuestViewMainQuestTab mainQuestTab;
    [SerializeField] private QuestViewDailyQuestTab dailyQuestTab;
    [SerializeField] private QuestViewAchivementTab achievementTab;

    [SerializeField] private GameObject goNotifyDailyQuest;
    [SerializeField] private GameObject goNotifyMainQuest;
    [SerializeField] private GameObject goNotifyAchievement;
    public QuestViewParticles questViewParticles;

    public override void Setup(ViewParam param)
    {
        // Passing false turns touch blocking off when the view opens.
        SingletonMono<SystemUIControl>.instance.ToggleBlockUITouch(false);
        OnClickSelectQuest();
        CheckStatusOfQuestView();

    }
    public void OnClickSelectQuest()
    {
        goContainerDailyQuest.gameObject.SetActive(false);
        goContainerQuest.gameObject.SetActive(true);
        goContainerAchievement.gameObject.SetActive(false);

        btnInActiveMainQuest.SetActive(false);
        btnInActiveDailyQuest.SetActive(true);
        btnInActiveAchievement.SetActive(true);

        mainQuestTab.Setup(this);
    }
    public void OnClickSelectDailyQuest()
    {
        // Clicking the daily tab while it is already shown does nothing and does not run Setup
        // again.
        if (!goContainerDailyQuest.gameObject.activeSelf)
        {
            goContainerDailyQuest.gameObject.SetActive(true);
            goContainerQuest.gameObject.SetActive(false);
            goContainerAchievement.gameObject.SetActive(false);

            btnInActiveMainQuest.SetActive(true);
            btnInActiveDailyQuest.SetActive(false);
            btnInActiveAchievement.SetActive(true);

            dailyQuestTab.Setup(this);
        }
    }

    public void OnClickSelectAchievementTab()
    {

        // Like the daily tab, the achievement tab runs Setup only when switched to from another
        // tab.
        if (!goContainerAchievement.gameObject.activeSelf)
        {
            goContainerAchievement.gameObject.SetActive(true);
            goContainerDailyQuest.gameObject.SetActive(false);
            goContainerQuest.gameObject.SetActive(false);

            btnInActiveMainQuest.SetActive(true);
            btnInActiveDailyQuest.SetActive(true);
            btnInActiveAchievement.SetActive(false);

            achievementTab.Setup(this);
        }
    }

    public void CheckStatusOfQuestView()
    {
        PlayerMainQuestData playerMainQuestData = SingletonMono<DataAPIManager>.instance.GetPlayerMainQuestData();
        PlayerDailyQuestData playerDailyQuestData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyQuestData();
        PlayerAchievementData playerAchievementData = SingletonMono<DataAPIManager>.instance.GetPlayerAchievementData();

        goNotifyDailyQuest.SetActive(false);
        goNotifyMainQuest.SetActive(false);
        goNotifyAchievement.SetActive(false);

        // A tab's dot shows when any of its quests is Done and waiting to be claimed.
        goNotifyMainQuest.SetActive(SingletonMono<MainQuestController>.instance.listQuestData.Exists(questData => questData.questState == QuestState.Done));

        // The daily dot also shows while the grey sum-claim button is inactive; this reads the
        // daily tab's button state, which before that tab's first Setup is whatever the scene set.
        goNotifyDailyQuest.SetActive(SingletonMono<DailyQuestController>.instance.listQuestData.Exists(questData => questData.questState == QuestState.Done) || !dailyQuestTab.btnClaimSumQuestGray.activeSelf);

        // Achievements whose isDoneAchievement is set do not count toward the dot.
        goNotifyAchievement.SetActive(SingletonMono<AchievementController>.instance.listQuestData.Exists(questData => questData.questState == QuestState.Done && !questData.isDoneAchievement));
    }
    public override void OnHide()
    {
        base.OnHide();
        goContainerAchievement.gameObject.SetActive(false);
        goContainerDailyQuest.gameObject.SetActive(false);
        goContainerQuest.gameObject.SetActive(false);
    }

    public override void OnShow()
    {
        // The tutorial's next big step starts here only when the tutorial is at step 1.
        if (SingletonMono<TutorialManager>.instance.CheckStepTutorial(1))
        {
            SingletonMono<TutorialManager>.instance.StartBigStep();
        }
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        // The back button only moves between views once the tutorial is done.
        if (SingletonMono<TutorialManager>.instance.isDoneTutorial)
        {
            SingletonMono<SoundManager>.instance.ButtonSFX();
            List<ViewIndex> list = new List<ViewIndex>();
            list = SingletonMono<SystemUIControl>.instance.topBarControl.listViewToBack;
            // The last entry is this view; with [Home, Quest] the view switches to Home and Quest
            // is removed from the back list.
            ViewIndex viewIndex = list[list.Count - 1];
            if (list.Count > 1)
            {
                SingletonMono<ViewManager>.instance.SwitchView(list[list.Count - 2]);
            }
            list.Remove(viewIndex);
        }
    }

    public void OnPlayParticlesSumProgressQuest()
    {
        questViewParticles.OnPlayParticlesSumProgressMainQuest();
    }
}
