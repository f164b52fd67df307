/*
 * Serializable user level row holding its level number, exp_collect value and an encoded
 * reward_list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ConfigUserLevelRecord
{
	public int id;

	public string level_name;

	public string description;

	public int level;

	public int exp_collect;

	public string reward_list;

	/// <summary>
	/// Entries are split on ';' and fields on ',' in the order amount, object type, object id, so
	/// "100,2,5" gives amount 100, ObjectType value 2, id 5. The type is cast from an int without a
	/// range check; a missing field throws.
	/// </summary>
	public List<RewardConfigData> GetListRewardData()
	{
		List<RewardConfigData> listReward = new List<RewardConfigData>();
		string[] array = reward_list.Split(';');
		foreach (string reward in array)
		{
			string[] parts = reward.Split(',');
			listReward.Add(new RewardConfigData
			{
				rewardAmount = int.Parse(parts[0]),
				rewardObjectType = (ObjectType)int.Parse(parts[1]),
				rewardObjectID = int.Parse(parts[2])
			});
		}
		return listReward;
	}
}
