/*
 * Defines the transporter action keys and types, the data shared by every step, and the base
 * component whose virtual DoAction and KillAction the steps override.
 */
using System;
using UnityEngine;

public enum TransporterActionType
{
    Drop,
    Stop,
    Attack,
    Action,
    Locomotion
}

public enum TransporterActionKey
{
    Move,
    DropSoldier,
    StartAttack,
    Stop,
    Spawn,
    Land,
    Flying,
    StayFlying,
    Wait,
    Attack,
    Drop,
    HelicopterAttack,
    HelicopterDrop,
}

public class TransporterActionData
{
    public TransporterControl parent;
    public float timeDelay;
    public bool isStop;
    public bool isAttackLoop;
}

public class TransporterActionBase : MonoBehaviour
{
    public TransporterActionKey keyAction;

    public TransporterActionType actionType;

    /// <summary>
    /// The base does nothing. Overrides call it at the end after starting their own coroutine.
    /// </summary>
    public virtual void DoAction(TransporterActionData dataInput, Action<System.Object> callback)
    {

    }

    public virtual void KillAction(Action<System.Object> callback)
    {

    }
}
