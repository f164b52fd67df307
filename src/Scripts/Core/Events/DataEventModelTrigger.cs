/*
 * A UnityEvent whose listeners each receive two strings on invoke.
 */
using UnityEngine.Events;

public class DataEventModelTrigger : UnityEvent<string, string>
{
}
