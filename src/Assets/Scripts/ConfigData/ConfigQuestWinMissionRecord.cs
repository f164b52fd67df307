/*
 * Serializable quest row combining a win count, remaining HP percent, consecutive flag, WeaponType
 * and grenade flag.
 */
using System;

[Serializable]
public class ConfigQuestWinMissionRecord
{
	public int id;

	public string quest_name;

	public string description;

	public int num_win;

	public int remain_hp_percent;

	public bool consecutive;

	public WeaponType weapon_type;

	public bool is_grenade;
}
