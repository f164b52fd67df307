/*
 * Empty view type deriving from BaseView, with no members of its own.
 */
using UnityEngine;

public class PlayBattleView : BaseView
{
}
