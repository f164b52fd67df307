/*
 * Table of ConfigWeaponRecord rows; GetListWeaponType collects every row of one WeaponType.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigWeapon : BNDataTable<ConfigWeaponRecord>
{
	public List<ConfigWeaponRecord> GetListWeaponType(WeaponType weaponType_)
	{
		List<ConfigWeaponRecord> list = new List<ConfigWeaponRecord>();
		// A manual loop doing FindAll's job: the result is a new list in table order, empty when
		// nothing matches.
		foreach (ConfigWeaponRecord record in this.records)
		{
			if (record.weaponType == weaponType_)
			{
				list.Add(record);
			}
		}
		return list;
	}
}
