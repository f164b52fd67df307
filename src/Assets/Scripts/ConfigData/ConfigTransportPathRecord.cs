/*
 * Serializable transport path row whose string fields encode attack schedules and drop points;
 * each getter parses its own field into a fresh list on every call and returns null instead of an
 * empty list when the field is null or empty, so callers must check for null. Attack lists use ';'
 * between entries and ',' between an entry's delay and its shoot type; the drop list uses ';'
 * between integers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class ConfigTransportPathRecord
{
	public int id;

	public int battle_id;

	public int scene_path_id;

	public int point_attack;

	public string attack_in_move_list;

	public string attack_in_stay_list;

	public string point_drop_list;

	public bool isDropEnemy;

	public float distance_drop_enemy;

	public bool is_attack_loop;

	/// <summary>
	/// For "0.5,A;2,B", where A and B are EnemyShootType names, gives two entries with delays 0.5
	/// and 2. The delay is parsed with InvariantCulture, so it needs a dot decimal separator
	/// whatever the device locale; Enum.Parse is case-sensitive and also accepts a numeric value
	/// string.
	/// </summary>
	public List<EnemyAttackData> GetListMoveAttackData()
	{
		if (string.IsNullOrEmpty(attack_in_move_list))
		{
			return null;
		}
		List<EnemyAttackData> listData = new List<EnemyAttackData>();
		string[] listDataBuilder = attack_in_move_list.Split(';');
		// An entry without a comma has no dataBuilder[1] and throws IndexOutOfRangeException,
		// stopping the whole parse.
		Array.ForEach(listDataBuilder, delegate (string data)
		{
			string[] dataBuilder = data.Split(',');
			listData.Add(new EnemyAttackData
			{
				timeDelay = float.Parse(dataBuilder[0], CultureInfo.InvariantCulture),
				attackType = (EnemyShootType)Enum.Parse(typeof(EnemyShootType), dataBuilder[1])
			});
		});
		return listData;
	}

	/// <summary>
	/// Parses attack_in_stay_list with exactly the same "delay,type;delay,type" format as
	/// GetListMoveAttackData.
	/// </summary>
	public List<EnemyAttackData> GetListStayAttackData()
	{
		if (string.IsNullOrEmpty(attack_in_stay_list))
		{
			return null;
		}
		List<EnemyAttackData> listData = new List<EnemyAttackData>();
		string[] listDataBuilder = attack_in_stay_list.Split(';');
		Array.ForEach(listDataBuilder, delegate (string data)
		{
			string[] dataBuilder = data.Split(',');
			listData.Add(new EnemyAttackData
			{
				timeDelay = float.Parse(dataBuilder[0], CultureInfo.InvariantCulture),
				attackType = (EnemyShootType)Enum.Parse(typeof(EnemyShootType), dataBuilder[1])
			});
		});
		return listData;
	}

	/// <summary>
	/// "3;7" yields [3, 7]; a blank piece such as one from a trailing ';' makes int.Parse throw
	/// FormatException.
	/// </summary>
	public List<int> GetListPointDrop()
	{
		if (string.IsNullOrEmpty(point_drop_list))
		{
			return null;
		}
		List<int> listPointDrop = new List<int>();
		string[] array = point_drop_list.Split(';');
		Array.ForEach(array, delegate (string point)
		{
			listPointDrop.Add(int.Parse(point));
		});
		return listPointDrop;
	}
}
