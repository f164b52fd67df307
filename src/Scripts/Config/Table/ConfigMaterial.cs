/*
 * Holds material rows keyed by weapon type and material type. Each row has a random_percent list,
 * a sell price and a rarity. The table filters rows by both types.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ConfigMaterialRecord
{
    public int id;
    public string material_name;
    public string description;
    public string image_name;
    public WeaponType weaponType;
    public MaterialType materialType;
    public string random_percent;
    public int cash_sell;
    public int rare;

    /// <summary>
    /// Splits on ';' and parses each piece as an int, so "50;30;20" gives [50, 30, 20]. Nothing
    /// checks the sum, and an empty piece throws.
    /// </summary>
    public List<int> GetListPercentMaterial()
    {
        List<int> lsPercent = new List<int>();
        string[] listPercent = random_percent.Split(';');
        foreach (var percent in listPercent)
        {
            lsPercent.Add(int.Parse(percent));
        }

        return lsPercent;
    }
}

public class ConfigMaterial : BNDataTable<ConfigMaterialRecord>
{
    /// <summary>
    /// Both WeaponType and MaterialType must match; the result is an empty list when none do.
    /// </summary>
    public List<ConfigMaterialRecord> GetListMaterial(WeaponType weaponType_, MaterialType property_type_)
    {
        return records.FindAll(config => config.weaponType == weaponType_ && config.materialType == property_type_);
    }
}
