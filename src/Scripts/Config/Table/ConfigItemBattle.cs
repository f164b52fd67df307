/*
 * Defines in-battle item rows holding a name, description, image, function type, battle type and
 * an integer value, plus their table class.
 */
using System;

[Serializable]
public class ConfigItemBattleRecord
{
    public int id;
    public string item_name;
    public string description;
    public string image_name;
    public ItemFunctionType item_function_type;
    public ItemBattleType item_battle_type;
    public int value;
}

public class ConfigItemBattle : BNDataTable<ConfigItemBattleRecord>
{

}
