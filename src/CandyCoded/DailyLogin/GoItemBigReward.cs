/*
 * Shows one day card in the daily login list. Setup stores the day, colors the frames for days 3,
 * 7 and 14, and shows up to as many reward slots as the config lists. It marks the card as
 * rewarded for days before today. OnResetItem, called after a claim, also marks today's card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoItemBigReward : MonoBehaviour
{
	#region private and protected
	[SerializeField]
	Color colorSpecial;
	[SerializeField]
	List<Image> listFrame;
	public Text txtDay;
	public Text txtNameReward;
	public GameObject goRewarded;

	[SerializeField]
	List<ItemRewardDailyLogin> listItemRewardDailyLogin = new List<ItemRewardDailyLogin>();

	DailyLoginDialog dailyLoginDialog;
	int numberDayLogin;
	#endregion

	#region main function

	public void Setup(int day, string nameReward, List<RewardConfigData> listRewardConfigData, DailyLoginDialog dailyLoginDialog)
	{
		this.dailyLoginDialog = dailyLoginDialog;
		numberDayLogin = day;

		if (day == 3 || day == 7 || day == 14)
		{
			foreach (Image frame in listFrame)
			{
				frame.color = colorSpecial;
			}
		}

		txtDay.text = "DAY" + day.ToString();
		txtDay.gameObject.SetActive(false);
		txtNameReward.text = nameReward;

		listItemRewardDailyLogin.ForEach(x => x.gameObject.SetActive(false));

		// There must be at least as many slots as config rewards; unused slots stay hidden by the
		// ForEach above.
		for (int i = 0; i < listRewardConfigData.Count; i++)
		{
			listItemRewardDailyLogin[i].gameObject.SetActive(true);

			RewardData rewardData = SingletonMono<RewardController>.instance.GetRewardData(listRewardConfigData[i].rewardObjectType, listRewardConfigData[i].rewardObjectID, listRewardConfigData[i].rewardAmount, listRewardConfigData[i].rewardAmount);
			listItemRewardDailyLogin[i].Setup(rewardData);
		}

		// Day 4 as today: days 1 to 3 show the rewarded mark here, and OnResetItem adds day 4.
		if (numberDayLogin > SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData().numberDayLogin - 1)
		{
			goRewarded.SetActive(false);
		}
		else
		{
			goRewarded.SetActive(true);
		}
	}

	public void OnResetItem()
	{
		if (numberDayLogin > SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData().numberDayLogin)
		{
			goRewarded.SetActive(false);
		}
		else
		{
			goRewarded.SetActive(true);
		}
	}
	#endregion
}
