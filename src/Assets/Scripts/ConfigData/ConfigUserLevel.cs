/*
 * Typed BNDataTable of ConfigUserLevelRecord rows, with no extra lookups.
 */
using UnityEngine;

public class ConfigUserLevel : BNDataTable<ConfigUserLevelRecord>
{
	
}
