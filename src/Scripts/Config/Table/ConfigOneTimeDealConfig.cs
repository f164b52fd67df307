/*
 * Holds schedule rows that unlock a set of one-time deals after a given mission. The table picks
 * the row with the highest unlock mission reached so far, and that row then draws one deal id at
 * random from its semicolon-separated list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class ConfigOneTimeDealScheduleRecord
{
    public int id;
    public int mission_unlock;
    public string one_time_deal_list;

    /// <summary>
    /// UnityEngine.Random.Range with int arguments excludes the upper bound, so any list index can
    /// be drawn with equal chance. For example, "4;9;15" returns 4, 9 or 15.
    /// </summary>
    public int GetIdOneTimeDeal()
    {
        List<int> listID = new List<int>();
        string[] datas = one_time_deal_list.Split(';');
        Array.ForEach(datas, idOneTimeDeal => listID.Add(int.Parse(idOneTimeDeal)));
        return listID[UnityEngine.Random.Range(0, listID.Count)];
    }
}

public class ConfigOneTimeDealSchedule : BNDataTable<ConfigOneTimeDealScheduleRecord>
{
    /// <summary>
    /// Filters rows with mission_unlock at or below idMisson, then returns the first row holding
    /// the largest such value. For example, unlocks 0, 5 and 10 with idMisson 7 select the 5 row.
    /// If nothing qualifies, the result is null.
    /// </summary>
    public ConfigOneTimeDealScheduleRecord GetOneTimeDeal(int idMisson)
    {
        List<ConfigOneTimeDealScheduleRecord> lsOneTimeDealTemp = new List<ConfigOneTimeDealScheduleRecord>();
        foreach (ConfigOneTimeDealScheduleRecord data in records)
        {
            if (data.mission_unlock <= idMisson)
            {
                lsOneTimeDealTemp.Add(data);
            }
        }


        // Because the comparison is >=, ties keep the same maximum, and Find then returns the
        // earliest tied row.
        int maxMissionUnlock = 0;
        foreach (ConfigOneTimeDealScheduleRecord data in lsOneTimeDealTemp)
        {
            if (data.mission_unlock >= maxMissionUnlock)
            {
                maxMissionUnlock = data.mission_unlock;
            }
        }

        return lsOneTimeDealTemp.Find(x => x.mission_unlock == maxMissionUnlock);
    }
}
