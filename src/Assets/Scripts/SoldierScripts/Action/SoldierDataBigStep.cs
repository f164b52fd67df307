/*
 * Holds a list of step lists, one level above SoldierDataListStep.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoldierDataBigStep
{
    public List<SoldierDataListStep> bigSteps;
}
