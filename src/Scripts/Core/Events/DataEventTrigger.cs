/*
 * A UnityEvent whose listeners each receive one string on invoke.
 */
using UnityEngine.Events;

public class DataEventTrigger : UnityEvent<string>
{
}
