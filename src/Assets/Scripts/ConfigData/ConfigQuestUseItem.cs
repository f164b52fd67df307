/*
 * Typed BNDataTable of ConfigQuestUseItemRecord rows, with no extra lookups.
 */
using UnityEngine;

public class ConfigQuestUseItem : BNDataTable<ConfigQuestUseItemRecord>
{
	
}
