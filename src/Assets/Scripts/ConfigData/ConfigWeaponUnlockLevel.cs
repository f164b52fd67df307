/*
 * Table of ConfigWeaponUnlockLevelRecord rows; GetListWeaponUnlockLevel returns every row sharing
 * one weapon_level_id, possibly none.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigWeaponUnlockLevel : BNDataTable<ConfigWeaponUnlockLevelRecord>
{
	public List<ConfigWeaponUnlockLevelRecord> GetListWeaponUnlockLevel(int _weapon_level_id)
	{
		return this.records.FindAll((ConfigWeaponUnlockLevelRecord config) => config.weapon_level_id == _weapon_level_id);
	}
}
