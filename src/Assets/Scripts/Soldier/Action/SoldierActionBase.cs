/*
 * Base for pluggable soldier actions; keyAction names it in SoldierControl's table and actionType
 * picks its slot.
 */
using UnityEngine;
using System;

public class SoldierActionBase : MonoBehaviour
{
    public SoldierActionKey keyAction;
    public SoldierActionType actionType;
    public virtual void DoAction(SoldierActionData dataInput, Action<object> callback)
    {

    }

    public virtual void KillAction(Action<object> callback)
    {

    }
}

public class SoldierActionData
{
    public float timeDelay;
}
