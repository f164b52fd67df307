/*
 * Typed BNDataTable of ConfigTransportRecord rows, with no extra lookups.
 */
using UnityEngine;

public class ConfigTransport : BNDataTable<ConfigTransportRecord>
{
	
}
