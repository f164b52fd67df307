/*
 * Serializable row pairing a weapon_level with a user_level under one weapon_level_id.
 */
using System;

[Serializable]
public class ConfigWeaponUnlockLevelRecord
{
	public int id;

	public int weapon_level_id;

	public int weapon_level;

	public int user_level;
}
