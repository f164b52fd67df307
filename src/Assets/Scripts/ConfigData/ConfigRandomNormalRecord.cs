/*
 * Serializable row tying an object type and id to count bounds, a check, a single random_percent
 * and prices.
 */
using System;

[Serializable]
public class ConfigRandomNormalRecord
{
	public int id;

	public int random_detail_group_id;

	public ObjectType object_type;

	public int object_id;

	public int num_min;

	public int num_max;

	public CheckType check_type;

	public int check_value;

	public int random_percent;

	public int pay_gold;

	public string pay_dolla_id;
}
