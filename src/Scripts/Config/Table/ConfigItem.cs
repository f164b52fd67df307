/*
 * Defines item rows holding a name, description, image name and ItemType, plus their table class.
 */
using System;

[Serializable]
public class ConfigItemRecord
{
    public int id;
    public string item_name;
    public string description;
    public string image_name;
    public ItemType item_type;
}
public class ConfigItem : BNDataTable<ConfigItemRecord>
{}
