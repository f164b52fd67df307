/*
 * An action with no behavior of its own; both methods stay empty.
 */
using UnityEngine;

public class SoldierActionCrouchWalk : SoldierActionBase
{

}
