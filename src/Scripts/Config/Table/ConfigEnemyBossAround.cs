/*
 * Holds boss-around rows for each battle and enemy_boss_around_id. Each row has a delay, a start
 * path id and a semicolon-separated list of move path ids. The table returns every row for one
 * battle and group, and each row turns its move list into integers on request.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ConfigEnemyBossAroundRecord
{
    public int id;
    public int battle_id;
    public int boss_around_id;
    public int enemy_boss_around_id;
    public float delay_time;
    public int scene_path_id_start;
    public string scene_path_id_move_list;
    public bool isAuto;

    /// <summary>
    /// Returns an empty list for a null or empty string; otherwise each ';' piece must be an
    /// integer, or int.Parse throws. For example, "3;7;12" gives [3, 7, 12].
    /// </summary>
    public List<int> GetListPathID()
    {
        List<int> listID = new List<int>();
        if (string.IsNullOrEmpty(scene_path_id_move_list)) return listID;
        string[] tempData = scene_path_id_move_list.Split(';');
        Array.ForEach(tempData, id => listID.Add(int.Parse(id)));
        return listID;
    }
}

public class ConfigEnemyBossAround : BNDataTable<ConfigEnemyBossAroundRecord>
{
    public List<ConfigEnemyBossAroundRecord> GetListConfig(int battleID, int enemyBossAroundID)
    {
        return records.FindAll(config => config.battle_id == battleID && config.enemy_boss_around_id == enemyBossAroundID);
    }
}
