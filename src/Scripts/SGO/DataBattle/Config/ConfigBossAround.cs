/*
 * Row type and table for boss definitions. The table adds no lookups of its own, so callers use
 * the inherited records.
 */
using System;
using BansheeGz.BGDatabase;
//Info Enemy Boss All config Boss

//--------BOSS-------
[Serializable]
public class ConfigBossAroundRecord{
    public int id;
    public string enemy_name;
    public string description;
    public string prefab_name;
    public int damage_rate;
    public int damge_rate_cover;
    public int damge_rate_move;
    public int total_Magazine_Bullet;
    public float radius_rpg;
    public BossType boss_type;
}

public class ConfigBossAround : BNDataTable<ConfigBossAroundRecord> {

}
