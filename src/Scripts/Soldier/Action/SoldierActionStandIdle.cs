/*
 * Sets the soldier's animator height to standing when data is given, then defers to the base
 * action; null input skips the height change.
 */
using System;
using UnityEngine;

public class SoldierActionStandIdleData : SoldierActionData
{
    public SoldierRifleControl parent;
}

public class SoldierActionStandIdle : SoldierActionBase
{
    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        if (dataInput != null)
        {
            SoldierActionStandIdleData data = (SoldierActionStandIdleData)dataInput;
            data.parent.dataBiding.Height = (int)HEIGHT_CHARACTER.STAND;
        }
        base.DoAction(dataInput, callback);
    }
}
