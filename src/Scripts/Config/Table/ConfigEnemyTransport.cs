/*
 * Holds enemy-transport rows for each battle, each with a semicolon-separated list of scene path
 * ids and loop/random flags. The table looks up one row by battle, and the row parses its path
 * list into integers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ConfigEnemyTransportRecord
{
    public int id;
    public int battle_id;
    public int transport_id;
    public int enemy_transport_id;
    public string scene_path_id_list;       
    public bool isLoopPath;
    public bool isRandom;

    /// <summary>
    /// Null or empty gives an empty list; otherwise every ';' piece must parse as an int. For
    /// example, "2;5" gives [2, 5].
    /// </summary>
    public List<int> GetListPathId()
    {
        List<int> listID = new List<int>();
        if (string.IsNullOrEmpty(scene_path_id_list)) return listID;
        string[] tempData = scene_path_id_list.Split(';');
        Array.ForEach(tempData, id => listID.Add(int.Parse(id)));
        return listID;        
    }
}

public class ConfigEnemyTransport : BNDataTable<ConfigEnemyTransportRecord>
{
    /// <summary>
    /// The transportID argument is compared with enemy_transport_id, not transport_id; the method
    /// returns null if no row matches.
    /// </summary>
    public ConfigEnemyTransportRecord GetConfig(int battleID, int transportID)
    {
        return records.Find(config => config.battle_id == battleID && config.enemy_transport_id == transportID);
    }
}
