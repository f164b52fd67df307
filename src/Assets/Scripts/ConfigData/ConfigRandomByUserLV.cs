/*
 * Table of ConfigRandomByUserLVRecord rows; GetListConfig returns every row sharing one
 * random_detail_group_id, or an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigRandomByUserLV : BNDataTable<ConfigRandomByUserLVRecord>
{
	public List<ConfigRandomByUserLVRecord> GetListConfig(int groupID)
	{
		return this.records.FindAll((ConfigRandomByUserLVRecord config) => config.random_detail_group_id == groupID);
	}
}
