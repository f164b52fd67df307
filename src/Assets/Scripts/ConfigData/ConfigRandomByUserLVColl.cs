/*
 * Table of ConfigRandomByUserLVCollRecord rows; GetListConfig returns every row with the given
 * random_detail_group_id, or an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigRandomByUserLVColl : BNDataTable<ConfigRandomByUserLVCollRecord>
{
	public List<ConfigRandomByUserLVCollRecord> GetListConfig(int groupID)
	{
		return records.FindAll((ConfigRandomByUserLVCollRecord config) => config.random_detail_group_id == groupID);
	}
}
