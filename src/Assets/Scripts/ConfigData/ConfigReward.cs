/*
 * Collects every reward record whose id matches a requested reward id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigReward : BNDataTable<ConfigRewardRecord>
{
	public List<ConfigRewardRecord> GetListConfig(int rewardID)
	{
		// Yields an empty list, not null, when no record matches.
		return this.records.FindAll((ConfigRewardRecord config) => config.id == rewardID);
	}
}
