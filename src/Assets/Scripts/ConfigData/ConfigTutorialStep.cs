/*
 * Typed BNDataTable of ConfigTutorialStepRecord rows, with no extra lookups.
 */
using UnityEngine;

public class ConfigTutorialStep : BNDataTable<ConfigTutorialStepRecord>
{
	
}
