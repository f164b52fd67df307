/*
 * Typed BNDataTable of ConfigQuestUpgradeGunRecord rows, with no extra lookups.
 */
using UnityEngine;

public class ConfigQuestUpgradeGun : BNDataTable<ConfigQuestUpgradeGunRecord>
{
	
}
