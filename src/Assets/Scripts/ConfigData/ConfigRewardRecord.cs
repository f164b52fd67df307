/*
 * Serializable reward row giving an ObjectType, object id and num amount.
 */
using System;

[Serializable]
public class ConfigRewardRecord
{
	public int id;

	public string reward_name;

	public string description;

	public ObjectType object_type;

	public int object_id;

	public int num;
}
