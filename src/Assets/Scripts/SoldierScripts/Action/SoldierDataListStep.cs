/*
 * Holds an ordered list of SoldierDataStep entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoldierDataListStep
{
    public List<SoldierDataStep> steps;
}
