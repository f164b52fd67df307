/*
 * Typed BNDataTable of ConfigQuestWinMissionRecord rows, with no extra lookups.
 */
using UnityEngine;

public class ConfigQuestWinMission : BNDataTable<ConfigQuestWinMissionRecord>
{
	
}
