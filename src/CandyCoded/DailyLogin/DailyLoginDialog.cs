/*
 * Shows the daily login rewards. Setup reads the player's login data and calls OnReset. OnReset
 * builds one big-reward card per config day, then shows today's rewards if BootLoaderManager has
 * not yet recorded a reward, or the next day's rewards if it has. On the first unrecorded open,
 * OnAutoClaim sends every shown reward to DataAPIManager and sets the flag. The Claim and OK
 * buttons then only play the spawn effects and switch the view to the next day.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyLoginDialog : BaseDialog
{
	#region private and protected

	PlayerDailyLoginData playerDailyLogin;
	/// <summary>
	/// Pooled reward items, reused across calls; RewardDailyLogin adds to this list only when more
	/// slots are needed.
	/// </summary>
	List<ItemRewardDailyLogin> listPrefabReward = new List<ItemRewardDailyLogin>();
	List<GoItemBigReward> listPrefabBigReward = new List<GoItemBigReward>();

	/// <summary>
	/// Rewards currently shown. OnAutoClaim collects them and GetRewardDailyLogin spawns their
	/// effects.
	/// </summary>
	List<RewardData> listDailyLoginRewardData = new List<RewardData>();
	List<RewardData> listBigRewarData = new List<RewardData>();

	[SerializeField]
	Color colorClaimed;
	
	[SerializeField] Text txtCountDown;
	[SerializeField] Text txtNumberDailyLogin;
	[SerializeField] RectTransform rectContainerDailyReward;
	[SerializeField] RectTransform rectContainerBigReward;
	float valueAnchorPos = 0;
	[SerializeField] GameObject prefabReward;
	[SerializeField] GameObject goItemBigReward;
	[SerializeField] Button btnOk;
	[SerializeField] GameObject btnClaim;
	bool isClaimed = false;

	#endregion

	#region main function

	public override void Setup(DialogParam param)
	{
		playerDailyLogin = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData();

		OnReset();
	}

	void OnReset()
	{
		listDailyLoginRewardData.Clear();
		isClaimed = false;
		txtCountDown.gameObject.SetActive(false);
		// Scrolls the big-reward list by one 275-unit row for about every 5.1 days. For example,
		// day 7 gives 7/5.1 = 1.37, truncated to 1, so the offset is 275; day 5 gives 0.98, so the
		// offset is 0.
		valueAnchorPos = playerDailyLogin.numberDayLogin / 5.1f;
		rectContainerBigReward.anchoredPosition = new Vector2(rectContainerBigReward.anchoredPosition.x, (int)valueAnchorPos * 275);
		txtNumberDailyLogin.text = "DAY " + playerDailyLogin.numberDayLogin;
		btnOk.gameObject.SetActive(true);
		btnClaim.SetActive(true);

		CreateAllDailyReward();

		if (!isClaimed)
		{
			// The BootLoaderManager flag survives closing the dialog, so a reopened dialog goes
			// straight to the next-day view.
			isClaimed = SingletonMono<BootLoaderManager>.instance.isReceiveReward;
		}

		if (!isClaimed)
		{
			RewardDailyLogin(playerDailyLogin.numberDayLogin);
		}
		else
		{
			OnSetNextDayReward();
		}

		// This runs after RewardDailyLogin, so listDailyLoginRewardData already holds today's
		// rewards when they are collected.
		if (!SingletonMono<BootLoaderManager>.instance.isReceiveReward)
		{
			OnAutoClaim();
		}
	}


	public override void OnBackAndroid()
	{
		base.OnBackAndroid();
		SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.DailyLoginDialog);
		SingletonMono<SoundManager>.instance.ButtonSFX();
	}

	void RewardDailyLogin(int numberDayLogin)
	{
		// The config must have a record for this day. Otherwise Find returns null and
		// GetListRewardData throws.
		ConfigDailyLoginRecord dailyLogin = ConfigManager.configDailyLogin.records.Find(idConfig => idConfig.day == numberDayLogin);

		List<RewardConfigData> listRewardConfigData = dailyLogin.GetListRewardData();

		if (listPrefabReward.Count < listRewardConfigData.Count)
		{
			int length_ = listRewardConfigData.Count - listPrefabReward.Count;

			for (int i = 0; i < length_; i++)
			{
				GameObject obj = Instantiate(prefabReward, rectContainerDailyReward, false);
				ItemRewardDailyLogin itemLogin = obj.GetComponent<ItemRewardDailyLogin>();

				listPrefabReward.Add(itemLogin);
			}
		}

		// Results are appended, not replaced. After a claim, the next day's rewards are added to
		// the list behind today's.
		for (int i = 0; i < listRewardConfigData.Count; i++)
		{
			listPrefabReward[i].gameObject.SetActive(true);

			RewardData rewardData = SingletonMono<RewardController>.instance.GetRewardData(listRewardConfigData[i].rewardObjectType, listRewardConfigData[i].rewardObjectID, listRewardConfigData[i].rewardAmount, listRewardConfigData[i].rewardAmount);
			listPrefabReward[i].Setup(rewardData);
			listDailyLoginRewardData.Add(rewardData);
		}
	}

	void CreateAllDailyReward()
	{
		List<ConfigDailyLoginRecord> records = ConfigManager.configDailyLogin.records;
		List<RewardConfigData> listRewardConfigData = new List<RewardConfigData>();

		// The cards are built only while the pool is smaller than the record count, so later
		// resets reuse them.
		if (listPrefabBigReward.Count < records.Count)
		{
			for (int i = 0; i < records.Count; i++)
			{
				GameObject obj = Instantiate(goItemBigReward, rectContainerBigReward, false);

				listRewardConfigData = records[i].GetListRewardData();

				GoItemBigReward item = obj.GetComponent<GoItemBigReward>();

				item.Setup(records[i].day, records[i].day_name, listRewardConfigData, this);

				listPrefabBigReward.Add(item);
			}
		}
	}

	void OnResetAllDailyReward()
	{
		foreach (GoItemBigReward item in listPrefabBigReward)
		{
			item.OnResetItem();
		}
	}

	IEnumerator GetRewardBigReward()
	{
		for (int i = 0; i < listBigRewarData.Count; i++)
		{
			SingletonMono<RewardController>.instance.SpawnPrefabReward(listBigRewarData[i], GetComponent<RectTransform>().position, 0.5f);

			yield return new WaitForSeconds(0.2f);
		}
	}
	void GetRewardDailyLogin()
	{
		for (int i = 0; i < listDailyLoginRewardData.Count; i++)
		{
			SingletonMono<RewardController>.instance.SpawnPrefabRewardTheme(listDailyLoginRewardData[i], GetComponent<RectTransform>().position, 0.5f);
		}
	}

	#endregion

	#region UI function
	public void OnClickClaim()
	{
		if (!isClaimed)
		{
			OnClaim();
		}
	}

	public void OnClickOK()
	{
		btnOk.gameObject.SetActive(false);

		SingletonMono<DialogManager>.instance.HideDialog(index);

		if (!isClaimed)
		{
			OnClaim();
		}
	}

	/// <summary>
	/// Data was already saved by OnAutoClaim, so claiming here only plays the theme spawn effect
	/// and moves to the next-day view.
	/// </summary>
	void OnClaim()
	{
		isClaimed = true;
		GetRewardDailyLogin();
		OnSetNextDayReward();
	}

	void OnAutoClaim()
	{
		for (int i = 0; i < listDailyLoginRewardData.Count; i++)
		{
			SingletonMono<DataAPIManager>.instance.CollectReward(listDailyLoginRewardData[i], isOk =>
			{
				SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
			});
		}

		SingletonMono<BootLoaderManager>.instance.isReceiveReward = true;
	}

	void OnSetNextDayReward()
	{
		btnClaim.SetActive(false);
		txtNumberDailyLogin.text = "NEXT REWARDS";

		OnResetAllDailyReward();

		int numberDayV2 = playerDailyLogin.numberDayLogin + 1;

		// Wraps past the last config day. With 14 records, day 14 gives 15, which resets to day 1.
		if (numberDayV2 > ConfigManager.configDailyLogin.records.Count)
		{
			numberDayV2 = 1;
		}

		RewardDailyLogin(numberDayV2);
	}
	#endregion
}
