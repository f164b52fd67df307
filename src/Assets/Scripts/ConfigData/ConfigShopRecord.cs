/*
 * Serializable shop row with id, name, description and purchase_id.
 */
using System;

[Serializable]
public class ConfigShopRecord
{
	public int id;

	public string shop_name;

	public string description;

	public int purchase_id;
}
