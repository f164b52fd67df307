using System.Collections.Generic;
using UnityEngine;

public static class HelperMethods
{
    /// <summary>Picks an index at random, each weighted by its percent.</summary>
    public static int ChooseObjectWithPercent(List<int> listPercent)
    {
        int total = 0;
        foreach (int percent in listPercent)
        {
            total += percent;
        }
        int roll = Random.Range(0, total);
        for (int i = 0; i < listPercent.Count; i++)
        {
            if (roll < listPercent[i])
            {
                return i;
            }
            roll -= listPercent[i];
        }
        return listPercent.Count - 1;
    }

    public static T GetRandomObjectInList<T>(List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }
}
