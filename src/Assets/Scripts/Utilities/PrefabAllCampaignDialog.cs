/*
 * Fills one campaign row in the campaign list: its title, a progress count of missions played
 * against the missions the map config lists, and its reward icons. Progress comes from
 * DataAPIManager's saved campaign data, looked up by DataKeyUtilites.ToKey(idCampaign); each
 * reward goes through RewardController.GetRewardData into one AllCampaignInfoReward slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrefabAllCampaignDialog : MonoBehaviour
{
	public GameObject goGroupReward;

	public GameObject goGroupProgress;

	public Text txtCampaignName;

	public Text txtProgress;

	public RectTransform rectTransform;

	private int idCurrentCampaign;

	/// <summary>
	/// Reward slots filled by index, so there must be at least as many as the rewards passed to
	/// Setup.
	/// </summary>
	[SerializeField]
	private List<AllCampaignInfoReward> listAllCampaignInfoReward;

	public void Setup(int idCampaign, List<RewardConfigData> listRewardData)
	{
		rectTransform = GetComponent<RectTransform>();
		idCurrentCampaign = SingletonMono<DataAPIManager>.instance.GetIdCurrentCampaign();
		// Clamped to the number of map mission records.
		if (idCurrentCampaign > ConfigManager.configMapMission.records.Count)
		{
			idCurrentCampaign = ConfigManager.configMapMission.records.Count;
		}
		if (idCurrentCampaign <= ConfigManager.configMapMission.records.Count)
		{
			ConfigMapMissionRecord record = ConfigManager.configMapMission.GetRecord(idCampaign);
			txtCampaignName.text = "CAMPAIGN " + idCampaign + ": ";
			List<int> list = new List<int>();
			// Counts saved missions whose id appears in this campaign's mission list; saved
			// missions outside that list are ignored.
			foreach (KeyValuePair<string, MissionData> item in SingletonMono<DataAPIManager>.instance.GetDicCampaignData()[DataKeyUtilites.ToKey(idCampaign)].dicMissionData)
			{
				if (record.GetListMissionID().Exists((int x) => x == item.Value.id))
				{
					list.Add(item.Value.id);
				}
			}
			// With 5 listed missions and 3 matching saved ones this reads "3/5"; at 5 or more it
			// is replaced by the gold rich-text "COMPLETED" and the title turns the same colour.
			txtProgress.text = list.Count + "/" + record.GetListMissionID().Count;
			if (list.Count >= record.GetListMissionID().Count)
			{
				txtProgress.text = "<color=#FFC600>COMPLETED</color>";
				txtCampaignName.text = "<color=#FFC600>CAMPAIGN " + idCampaign + ": </color>";
			}
			// A listRewardData longer than listAllCampaignInfoReward throws
			// ArgumentOutOfRangeException.
			for (int i = 0; i < listRewardData.Count; i++)
			{
				RewardData rewardData = SingletonMono<RewardController>.instance.GetRewardData(listRewardData[i].rewardObjectType, listRewardData[i].rewardObjectID, listRewardData[i].rewardAmount, listRewardData[i].rewardAmount);
				listAllCampaignInfoReward[i].Setup(rewardData.spriteReward, rewardData.amountReward);
			}
		}
	}
}
