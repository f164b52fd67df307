/*
 * A PvP screen with no members of its own; all its behavior comes from BaseView.
 */
using UnityEngine;

public class PvpView : BaseView
{
}
