/*
 * Enemy rows whose prefab_name_list holds comma-separated prefab names. The table adds no lookups.
 */
using System;
using BansheeGz.BGDatabase;
using UnityEngine;

[Serializable]
public class ConfigEnemyRecord {
    public int id;
    public string enemy_name;
    public string description;
    public string prefab_name_list;
    public int damage_rate;              //percent damage remove
    public int damage_rate_cover;
    public int damage_rate_move;
    public int damage_melee;
    public int total_Magazine_Bullet;
    public float radius_grenade;  

    /// <summary>
    /// Picks one name with the int overload of Random.Range, whose upper bound is exclusive. For
    /// example, "A,B,C" returns A, B or C. Spaces after commas stay part of the name.
    /// </summary>
    public string GetPrefabNameEnemyNormal(){

        string[] listBuilder = prefab_name_list.Split(new char[]{','});
        var prefabName = listBuilder[UnityEngine.Random.Range(0, listBuilder.Length)];

        return prefabName;
    }
}

public class ConfigEnemy : BNDataTable<ConfigEnemyRecord> {

}
