/*
 * Table of ConfigWeaponOppositionRecord rows; GetListConfig returns every row for one WeaponType.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigWeaponOpposition : BNDataTable<ConfigWeaponOppositionRecord>
{
	public List<ConfigWeaponOppositionRecord> GetListConfig(WeaponType wpType)
	{
		return this.records.FindAll((ConfigWeaponOppositionRecord config) => config.weaponType == wpType);
	}
}
