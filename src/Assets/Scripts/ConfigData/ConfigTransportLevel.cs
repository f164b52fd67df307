/*
 * Table of ConfigTransportLevelRecord rows; GetConfig returns the first row matching both
 * transport and level id, or null when none does.
 */
using UnityEngine;

public class ConfigTransportLevel : BNDataTable<ConfigTransportLevelRecord>
{
	public ConfigTransportLevelRecord GetConfig(int transportID, int levelID)
	{
		return this.records.Find((ConfigTransportLevelRecord config) => config.transport_id == transportID && config.level_id == levelID);
	}
}
