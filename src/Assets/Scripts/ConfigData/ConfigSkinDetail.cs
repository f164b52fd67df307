/*
 * Table of ConfigSkinDetailRecord rows; GetListSkinDetail returns all rows sharing a
 * skin_detail_id, so one detail id can carry several properties.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigSkinDetail : BNDataTable<ConfigSkinDetailRecord>
{
	public List<ConfigSkinDetailRecord> GetListSkinDetail(int idSkinDetail)
	{
		return this.records.FindAll((ConfigSkinDetailRecord config) => config.skin_detail_id == idSkinDetail);
	}
}
