/*
 * Table of ConfigSkinRecord rows; GetListSkin returns every skin whose weapon_id matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigSkin : BNDataTable<ConfigSkinRecord>
{
	public List<ConfigSkinRecord> GetListSkin(int idWeapon)
	{
		return this.records.FindAll((ConfigSkinRecord config) => config.weapon_id == idWeapon);
	}
}
