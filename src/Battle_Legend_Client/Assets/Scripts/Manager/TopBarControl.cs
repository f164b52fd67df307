/*
 * Drives the top bar of the main screens: the cash, gold and level/experience readouts plus a back
 * button. Start waits for boot data and a player level, then subscribes to view changes and to
 * data changes on the two item keys and the player info path. Each data change tweens the matching
 * readout from its displayed value to the new one. Each view change slides the bar and back button
 * in or out and adds to a history list that OnClickBack walks backwards.
 */
using DG.Tweening;
using I2.Loc;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TopBarControl : MonoBehaviour
{
	public Text txtCurrentCash;
	public Text txtCurrentGold;
	public Text txtCurrentLevel;
	public Image imgCurrentLevelRank;

	public Image imgCurrentLevelProcess;
	public Text txtProgressLevel;
	[SerializeField]
	private RectTransform topRect;
	private bool isShow;
	private bool isShowBtnBack;
	[SerializeField]
	private RectTransform backButtonRect;
	[SerializeField]
	private List<ViewIndex> listViewHideTop;
	[SerializeField]
	private List<ViewIndex> listViewHideButtonBack;

	/// <summary>
	/// Back history, oldest first. A view is added only when the top bar is shown for it and it is
	/// not already listed, so entries stay unique.
	/// </summary>
	public List<ViewIndex> listViewToBack = new List<ViewIndex>();

	private QuestView questView;

	private IEnumerator Start()
	{
		// Both waits must pass before Setup reads item and player data, which it indexes directly.
		yield return new WaitUntil(() => SingletonMono<BootLoaderManager>.instance.isInitDataCompleted);
		yield return new WaitUntil(() => SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel > 0);
		SingletonMono<ViewManager>.instance.ChangeViewEvent += ChangeViewEvent;
		SingletonMono<DataAPIManager>.instance.RegisterValueChange(DataPath.PLAYER_ITEM_DATA + "/" + DataKeyUtilites.ToKey(1),
			(arg0) =>
			{
				var newData = JsonConvert.DeserializeObject<ItemData>(arg0);
				UpdateCash(newData.amount);
			});
		SingletonMono<DataAPIManager>.instance.RegisterValueChange(DataPath.PLAYER_ITEM_DATA + "/" + DataKeyUtilites.ToKey(2),
			(arg0) =>
			{
				var newData = JsonConvert.DeserializeObject<ItemData>(arg0);
				UpdateGold(newData.amount);
			});
		SingletonMono<DataAPIManager>.instance.RegisterValueChange(DataPath.PLAYER_INFO_DATA,
			(arg0) =>
			{
				var newData = JsonConvert.DeserializeObject<PlayerInfo>(arg0);
				// The fill fraction is exp over the exp needed, so 30 of 120 gives 0.25.
				UpdateExp(newData.isLevelMax, newData.currentUserLevel, (float)newData.currentTotalExp / (float)newData.expToReachNextLevel);
			});
		Setup();
	}

	public void BtnTestItem()
	{
		SingletonMono<DataAPIManager>.instance.UpdateAmountPlayerItemData(DataKeyUtilites.ToKey(1), 500, null);
		SingletonMono<DataAPIManager>.instance.UpdateAmountPlayerItemData(DataKeyUtilites.ToKey(2), 500, null);
	}

	private void Setup()
	{
		// "N0" uses the current culture's group separators and no decimals, so 12500 shows as
		// 12,500 in an English culture. UpdateCash and UpdateGold later parse this text back.
		txtCurrentCash.text = SingletonMono<DataAPIManager>.instance.GetPlayerItemData()[DataKeyUtilites.ToKey(1)].amount.ToString("N0");
		txtCurrentGold.text = SingletonMono<DataAPIManager>.instance.GetPlayerItemData()[DataKeyUtilites.ToKey(2)].amount.ToString("N0");
		if (SingletonMono<DataAPIManager>.instance.GetPlayerInfo().isLevelMax)
		{
			txtCurrentLevel.text = "Max";
			txtProgressLevel.gameObject.SetActive(false);
			imgCurrentLevelProcess.fillAmount = 1;
		}
		else
		{
			txtCurrentLevel.text = SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel.ToString();
			imgCurrentLevelProcess.fillAmount = (float)SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentTotalExp / (float)SingletonMono<DataAPIManager>.instance.GetPlayerInfo().expToReachNextLevel;
			txtProgressLevel.text = SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentTotalExp + "/" + SingletonMono<DataAPIManager>.instance.GetPlayerInfo().expToReachNextLevel;
		}
	}
	private void ChangeViewEvent(ViewIndex _viewIndex)
	{
		ToggleShowButtonBack(!listViewHideButtonBack.Contains(_viewIndex));
		ToggleShowTopBar(!listViewHideTop.Contains(_viewIndex));
		if (!listViewHideTop.Contains(_viewIndex) &&
			!listViewToBack.Contains(_viewIndex))
		{
			listViewToBack.Add(_viewIndex);
		}
	}
	public void OnClickBack()
	{
		// Until the tutorial is done, back only works from QuestView, which goes straight to
		// HomeView, and the history is left alone.
		if (!SingletonMono<TutorialManager>.instance.isDoneTutorial)
		{
			if (SingletonMono<ViewManager>.instance.CurrentView.viewIndex == ViewIndex.QuestView)
			{
				SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
				return;
			}
			return;
		}

		// Expects at least one history entry. With [HomeView, ShopView, QuestView] it switches to
		// ShopView and drops QuestView, and since ShopView is already listed the resulting view
		// change adds nothing. With one entry it only removes that entry.
		var lastList = listViewToBack[listViewToBack.Count - 1];

		if (listViewToBack.Count > 1)
		{
			SingletonMono<ViewManager>.instance.SwitchView(listViewToBack[listViewToBack.Count - 2]);
		}
		listViewToBack.Remove(lastList);
	}

	private void ToggleShowTopBar(bool _isShow)
	{
		isShow = _isShow;
		if (isShow)
		{
			// Setup refreshes every readout from current data, so the bar shows up-to-date values
			// as it slides in.
			Setup();
			topRect.DOAnchorPosY(0, 0.3f);
		}
		else
		{
			topRect.DOAnchorPosY(150f, 0.3f);
		}
	}

	private void ToggleShowButtonBack(bool _isShow)
	{
		// Skips repeats so the tween is not restarted. Because the flag starts false, a hide
		// request before any show does nothing.
		if (isShowBtnBack == _isShow) { return; }
		isShowBtnBack = _isShow;

		if (isShowBtnBack)
		{
			backButtonRect.DOAnchorPosY(-14f, 0.3f);
		}
		else
		{
			backButtonRect.DOAnchorPosY(150f, 0.3f);
		}
	}

	private void UpdateGold(int targetGold)
	{
		// Starts from the number on screen, not from stored data. Commas are stripped before
		// parsing, so "1,250" becomes 1250 and counts up to the target over 0.5 s, and OnComplete
		// writes the exact target.
		int currentGold = int.Parse(txtCurrentGold.text.Replace(",",string.Empty), NumberStyles.Number, CultureInfo.CurrentCulture);
		DOTween.To(() => currentGold, x => currentGold = x, targetGold, 0.5f).OnUpdate(() =>
		{
			txtCurrentGold.text = currentGold.ToString("N0");
		})
		.OnComplete(() =>
		{
			txtCurrentGold.text = targetGold.ToString("N0");
		});
	}

	private void UpdateCash(int targetCash)
	{
		// Same counting tween as UpdateGold, applied to the cash text.
		int currentCash = int.Parse(txtCurrentCash.text.Replace(",", string.Empty), NumberStyles.Number, CultureInfo.CurrentCulture);
		DOTween.To(() => currentCash, x => currentCash = x, targetCash, 0.5f).OnUpdate(() =>
		{
			txtCurrentCash.text = currentCash.ToString("N0");
		})
		.OnComplete(() =>
		{
			txtCurrentCash.text = targetCash.ToString("N0");
		});
	}

	private void UpdateExp( bool isMax ,int level, float fillAmount)
	{
		int currentLevelTxt = 0;
		// Acts only while the level text is numeric, so once it reads Max later updates are
		// ignored.
		if (int.TryParse(txtCurrentLevel.text, out currentLevelTxt))
		{
			if (isMax)
			{
				imgCurrentLevelProcess
					.DOFillAmount(1, 0.5f)
					.OnComplete(() => 
					{
						txtCurrentLevel.text = "Max";
						txtProgressLevel.gameObject.SetActive(false);
					});
			}
			else
				if (currentLevelTxt < level)
			{
				ChangeLevel(fillAmount, level);
			}
			else
			{
				imgCurrentLevelProcess
					.DOFillAmount(fillAmount, 0.5f);
				// The progress text is read from DataAPIManager rather than from the arguments.
				txtProgressLevel.text = SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentTotalExp + "/" + SingletonMono<DataAPIManager>.instance.GetPlayerInfo().expToReachNextLevel;
			}
		}
	}

	public void ChangeLevel(float fillAmount, int level)
	{
		// Fills the bar to full, and on completion opens the level-up dialog, refreshes both texts
		// from current data, restarts the bar at 0 and fills it to the new fraction. If QuestView
		// is open, it is also told to recheck its quests.
		imgCurrentLevelProcess
		.DOFillAmount(1, 0.5f)
		.OnComplete(() =>
		{
			SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.LevelUpDialog);
			txtProgressLevel.text = SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentTotalExp + "/" + SingletonMono<DataAPIManager>.instance.GetPlayerInfo().expToReachNextLevel;
			txtCurrentLevel.text = SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel.ToString();
			imgCurrentLevelProcess.fillAmount = 0;
			imgCurrentLevelProcess
			.DOFillAmount(fillAmount, 0.5f);

			if (SingletonMono<ViewManager>.instance.CurrentView.viewIndex == ViewIndex.QuestView)
			{
				questView = (QuestView)SingletonMono<ViewManager>.instance.CurrentView;
				questView.CheckStatusOfQuestView();
			}
		});
	}

	public void ShowSetting()
	{
		SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.SettingDialog);
	}

	public void ShowShop(int index)
	{
		// The int from the button is cast straight to TypeContainInShop to choose the shop
		// section.
		SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView, new ShopviewParam() { typeContainInShop = (TypeContainInShop)index });
	}

	public void GetFreeGold()
	{
		SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
		// The loading overlay stays up until the ad callback arrives. A successful view only logs
		// the WatchAdsGetFreeGold quest action here.
		ManualSingletonMono<AdsManager>.instance.ShowRewardedVideo((bool result) =>
		{
			SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
			if (result)
			{
				SingletonMono<QuestController>.instance.LogQuest(new QuestActionData() { questActionType = QuestActionType.WatchAdsGetFreeGold });
			}
			else
			{
				Debug.Log("Video failed to show");
			}
		});
	}
}
