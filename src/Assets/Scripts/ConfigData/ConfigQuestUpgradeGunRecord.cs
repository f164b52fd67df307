/*
 * Serializable quest row naming a weapon_id and gun_level beside id and text.
 */
using System;

[Serializable]
public class ConfigQuestUpgradeGunRecord
{
	public int id;

	public string quest_name;

	public string description;

	public int weapon_id;

	public int gun_level;
}
