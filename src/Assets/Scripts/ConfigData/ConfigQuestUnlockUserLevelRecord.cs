/*
 * Serializable quest row holding id, name, description and a user_level value.
 */
using System;

[Serializable]
public class ConfigQuestUnlockUserLevelRecord
{
	public int id;

	public string quest_name;

	public string description;

	public int user_level;
}
