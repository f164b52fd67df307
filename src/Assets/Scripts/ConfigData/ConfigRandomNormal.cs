/*
 * Table of ConfigRandomNormalRecord rows; GetListConfig returns all rows in one
 * random_detail_group_id, possibly none.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigRandomNormal : BNDataTable<ConfigRandomNormalRecord>
{
	public List<ConfigRandomNormalRecord> GetListConfig(int groupID)
	{
		return this.records.FindAll((ConfigRandomNormalRecord config) => config.random_detail_group_id == groupID);
	}
}
