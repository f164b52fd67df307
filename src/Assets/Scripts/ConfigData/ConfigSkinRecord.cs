/*
 * Serializable skin row linking a weapon_id and skin_detail_id with image, part count, rarity and
 * index.
 */
using System;

[Serializable]
public class ConfigSkinRecord
{
	public int id;

	public string skin_name;

	public string description;

	public string image_name;

	public int weapon_id;

	public int skin_detail_id;

	public int num_part;

	public int rare;

	public int index;
}
