/*
 * Serializable quest row with an item_id, a num_item count and a one_time flag.
 */
using System;

[Serializable]
public class ConfigQuestUseItemRecord
{
	public int id;

	public string quest_name;

	public string description;

	public int num_item;

	public int item_id;

	public bool one_time;
}
