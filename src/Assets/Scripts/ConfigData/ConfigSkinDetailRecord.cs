/*
 * Serializable row giving one SkinPropertyType and its value_percent under a skin_detail_id.
 */
using System;

[Serializable]
public class ConfigSkinDetailRecord
{
	public int id;

	public string description;

	public int skin_detail_id;

	public SkinPropertyType property_type;

	public int value_percent;
}
