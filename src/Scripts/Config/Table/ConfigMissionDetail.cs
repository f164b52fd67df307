/*
 * Holds the per-mission setup for soldier, transport and boss enemies: ids, levels, AI, health
 * factors and spawn timing. Several rows can share one missionDetailID, and the table returns all
 * of them. A row parses its transport drop list into one integer list per round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ConfigMissionDetailRecord
{
    public int id;
    public int missionDetailID;
    public int remainNumberEnemy;
    public float damageFactor;

    /// <summary>
    /// Header only adds a label above these fields in the Unity inspector; it has no effect on
    /// runtime values.
    /// </summary>
    [Header("Soldier variables")]
    public int enemySoldierID;
    public int permissionAttack;
    public int enemySoldierLevelID;
    public int enemySoldierAIID;
    public float soldierHealthFactor;
    public float enemySoldierSpawnDelayTime;
    public bool isSoldierOnlyFire;

    [Header("Transport variables")]
    public int enemyTransportID;
    public int enemyTransportLevel;
    public float transportHealthFactor;

    public string transportEnemyDropList;
    public bool isDropRandomly;
    public int transportRemainEnemyDrop;

    [Header("Boss variables")]
    public int enemyBossID;
    public int enemyBossLevel;
    public float bossHealthFactor;

    /// <summary>
    /// Unlike the other parsers, this returns null, not an empty list, for a null or empty string.
    /// ';' separates rounds and ',' separates values within a round, so "1,2;3" gives [[1, 2],
    /// [3]].
    /// </summary>
    public List<List<int>> GetListEnemyDrop()
    {
        if (string.IsNullOrEmpty(transportEnemyDropList)) return null;
        List<List<int>> listEnemyDrop = new List<List<int>>();

        string[] listEnemyDropByEachRound = transportEnemyDropList.Split(';');
        foreach (var enemyDropInRound in listEnemyDropByEachRound)
        {
            var data = enemyDropInRound.Split(',');
            List<int> listData = new List<int>();

            foreach (var enemyDropData in data)
            {
                listData.Add(int.Parse(enemyDropData));
            }
            listEnemyDrop.Add(listData);
        }

        return listEnemyDrop;
    }
}

public class ConfigMissionDetail : BNDataTable<ConfigMissionDetailRecord>
{
    /// <summary>
    /// Returns every row sharing the given missionDetailID, possibly none.
    /// </summary>
    public List<ConfigMissionDetailRecord> GetListConfig(int missionDetailsID)
    {
        return records.FindAll(config => config.missionDetailID == missionDetailsID);
    }
}
