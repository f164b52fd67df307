/*
 * Controls the home screen. On setup it runs the daily login checks, gathers the map-mission
 * records reached up to the current campaign, reads the saved open-chest time for campaign key 1,
 * and decides whether to show the campaign notify badge. On show it starts the tutorial when it is
 * at step 0 or 2. The remaining handlers switch to other views or open dialogs.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HomeView : BaseView {
    [SerializeField]
    private GameObject goNotifyCampaign;
    /// <summary>
    /// Once this is true, CheckClaimRewardCampaign will not show the badge again until Setup resets
    /// it.
    /// </summary>
    private bool isCanClaimReward;
    /// <summary>
    /// Starts as DateTime.MinValue, which is never later than the current time. Without a saved
    /// campaign entry, the badge check therefore falls through to the mission count.
    /// </summary>
    private DateTime nextTimeFree;
    private TimeSpan offsetTimeLogin;
    private Dictionary<string, CampaignDateTimeData> dicCampaignDateTimeData = new Dictionary<string, CampaignDateTimeData>();
    private List<ConfigMapMissionRecord> listConfigMapMission = new List<ConfigMapMissionRecord>();
    public override void Setup(ViewParam param)
	{
		SingletonMono<BootLoaderManager>.instance.CheckDailyLogin();
		SingletonMono<BootLoaderManager>.instance.CheckDailyLoginShop();
        goNotifyCampaign.SetActive(false);
        isCanClaimReward = false;
        listConfigMapMission.Clear();
        // Records whose id is at most the current campaign id count as reached. With a current id
        // of 3 and ids 1 to 5, records 1, 2 and 3 are kept.
        foreach (ConfigMapMissionRecord _record in ConfigManager.configMapMission.records)
        {
            if (_record.id <= SingletonMono<DataAPIManager>.instance.GetIdCurrentCampaign())
            {
                listConfigMapMission.Add(_record);
            }
        }
        // If the manager returns null, the dictionary from the previous Setup, or the empty one
        // from construction, is kept.
        if (SingletonMono<DataAPIManager>.instance.GetDateTimeCampaign() != null)
            dicCampaignDateTimeData = SingletonMono<DataAPIManager>.instance.GetDateTimeCampaign();
        if (dicCampaignDateTimeData.ContainsKey(DataKeyUtilites.ToKey(1)))
        {
            nextTimeFree = DateTime.Parse(dicCampaignDateTimeData[DataKeyUtilites.ToKey(1)].timeLeftToOpenChest);
            // This is the difference between now and 23:59:59 on nextTimeFree's date. With
            // nextTimeFree on day 10 and now at 12:00 on day 11, the result is 12:00:01.
            offsetTimeLogin = SingletonMono<GameTimestampManager>.instance.GetCurrentTime() - new DateTime(nextTimeFree.Year, nextTimeFree.Month, nextTimeFree.Day, 23, 59, 59);
        }
        CheckClaimRewardCampaign();
    }

	public override void OnHide()
	{
		
	}

	public override void OnShow()
	{
		if (SingletonMono<TutorialManager>.instance.CheckStepTutorial (stepIndex: 0)
			|| SingletonMono<TutorialManager>.instance.CheckStepTutorial(stepIndex: 2)) {
            SingletonMono<TutorialManager>.instance.SetCameraUI(true);
			SingletonMono<TutorialManager>.instance.StartBigStep ();
		}
	}

    private void CheckClaimRewardCampaign()
    {
        if (nextTimeFree > SingletonMono<GameTimestampManager>.instance.GetCurrentTime())
        {
            TimeSpan timeAvailable = nextTimeFree - SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
            goNotifyCampaign.SetActive(false);
        }
        else
        if (!isCanClaimReward)
        {
            // The badge needs the open time to have passed and more than one reached mission
            // record.
            if (listConfigMapMission.Count > 1)
            {
                isCanClaimReward = true;
                goNotifyCampaign.SetActive(true);
            }
        }
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<SoundManager>.instance.ButtonSFX();
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.QuitDialog);
    }

    #region Button
    public void OnWeaponView()
	{
		SingletonMono<ViewManager>.instance.SwitchView (ViewIndex.WeaponView);
	}

	public void OnGachaView()
	{
		SingletonMono<ViewManager>.instance.SwitchView (ViewIndex.GachaView);
	}

	public void OnShopView()
	{
		SingletonMono<ViewManager>.instance.SwitchView (ViewIndex.ShopView);
	}
    public void OnAchievementDialog()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.AchievementView);
    }
	public void OnQuestView()
	{
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.QuestView);
    }

    public void OnOfflineView()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.OfflineView);
    }

	public void ShowShop(int index)
	{
		// The int from the button is cast directly to TypeContainInShop to choose what the shop
		// opens with.
		SingletonMono<ViewManager>.instance.SwitchView (ViewIndex.ShopView, new ShopviewParam () {
			typeContainInShop = (TypeContainInShop)index
		});
	}

	public void OnClickDaily()
	{
		SingletonMono<DialogManager>.instance.ShowDialog (DialogIndex.DailyLoginDialog);
	}
	#endregion
}
