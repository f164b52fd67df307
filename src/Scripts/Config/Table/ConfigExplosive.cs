/*
 * Defines explosive rows holding a name, hp, damage and blast radius, plus the table class typed
 * over them.
 */
using System;

[Serializable]
public class ConfigExplosiveRecord
{
    public int id;
    public string explosive_name;
    public int hp;
    public int damage;
    public float explosive_radius;
}

public class ConfigExplosive : BNDataTable<ConfigExplosiveRecord>
{

}
