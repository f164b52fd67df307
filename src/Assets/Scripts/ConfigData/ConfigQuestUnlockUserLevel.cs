/*
 * Typed BNDataTable of ConfigQuestUnlockUserLevelRecord rows, with no extra lookups.
 */
using UnityEngine;

public class ConfigQuestUnlockUserLevel : BNDataTable<ConfigQuestUnlockUserLevelRecord>
{
	
}
