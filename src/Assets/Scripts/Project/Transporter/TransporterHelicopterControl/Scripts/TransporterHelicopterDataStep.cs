/*
 * Pairs an action key with the data passed to that action.
 */
using UnityEngine;

public class TransporterHelicopterDataStep
{
    public TransporterActionKey keyAction;
    public TransporterActionData data;
}
