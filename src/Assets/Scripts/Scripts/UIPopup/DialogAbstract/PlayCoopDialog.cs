/*
 * Declares a dialog type that adds nothing to BaseDialog.
 */
using UnityEngine;

public class PlayCoopDialog : BaseDialog
{
}
