/*
 * Typed BNDataTable of ConfigShopRecord rows, with no extra lookups.
 */
using UnityEngine;

public class ConfigShop : BNDataTable<ConfigShopRecord>
{
	
}
