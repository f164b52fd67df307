/*
 * Serializable row pairing a WeaponType with a damageBonusFactor and three comma-separated id
 * lists for soldiers, transports and bosses. Each getter splits its field on ',' and skips empty
 * pieces, so an empty field gives an empty list and "1,,2," gives [1, 2]. Any other non-numeric
 * piece, whitespace included, makes int.Parse throw FormatException.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ConfigWeaponOppositionRecord
{
	public int id;

	public WeaponType weaponType;

	public float damageBonusFactor;

	public string soldierIdList;

	public string transportIdList;

	public string bossIdList;

	public List<int> GetListSoldierId()
	{
		List<int> listId = new List<int>();
		string[] array = soldierIdList.Split(',');
		foreach (string value in array)
		{
			if (value != string.Empty)
			{
				listId.Add(int.Parse(value));
			}
		}
		return listId;
	}

	/// <summary>
	/// Same parsing as GetListSoldierId, applied to transportIdList.
	/// </summary>
	public List<int> GetListTransportID()
	{
		List<int> listId = new List<int>();
		string[] array = transportIdList.Split(',');
		foreach (string value in array)
		{
			if (value != string.Empty)
			{
				listId.Add(int.Parse(value));
			}
		}
		return listId;
	}

	/// <summary>
	/// Same parsing as GetListSoldierId, applied to bossIdList.
	/// </summary>
	public List<int> GetListBossId()
	{
		List<int> listId = new List<int>();
		string[] array = bossIdList.Split(',');
		foreach (string value in array)
		{
			if (value != string.Empty)
			{
				listId.Add(int.Parse(value));
			}
		}
		return listId;
	}
}
