/*
 * Typed BNDataTable of ConfigTutorialRecord rows, with no extra lookups.
 */
using UnityEngine;

public class ConfigTutorial : BNDataTable<ConfigTutorialRecord>
{
	
}
