/*
 * Serializable row tying an object type and id to count bounds, a check, prices and two
 * comma-separated integer lists parsed on demand.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ConfigRandomByUserLVCollRecord
{
	public int id;

	public int random_detail_group_id;

	public ObjectType object_type;

	public int object_id;

	public int num_min;

	public int num_max;

	public CheckType check_type;

	public int check_value;

	public string percent_by_userlv_list;

	public string percent_by_userlv_coll_list;

	public int pay_gold;

	public string pay_dolla_id;

	/// <summary>
	/// Splits on commas and int.Parses each piece, so "5,10,85" gives [5, 10, 85]; a blank or
	/// non-numeric piece throws FormatException.
	/// </summary>
	public List<int> GetListPercentUserLevel()
	{
		List<int> listPercent = new List<int>();
		string[] array = percent_by_userlv_list.Split(',');
		foreach (string value in array)
		{
			listPercent.Add(int.Parse(value));
		}
		return listPercent;
	}

	/// <summary>
	/// Same parsing, applied to percent_by_userlv_coll_list.
	/// </summary>
	public List<int> GetListPercentByUserLevelCollect()
	{
		List<int> listPercent = new List<int>();
		string[] array = percent_by_userlv_coll_list.Split(',');
		foreach (string value in array)
		{
			listPercent.Add(int.Parse(value));
		}
		return listPercent;
	}
}
