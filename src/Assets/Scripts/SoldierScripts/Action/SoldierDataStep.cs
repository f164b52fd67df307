/*
 * Pairs a SoldierActionData payload with a SoldierActionKey in one step record.
 */
using UnityEngine;

public class SoldierDataStep
{
    public SoldierActionData data;
    public SoldierActionKey keyAction;

}
