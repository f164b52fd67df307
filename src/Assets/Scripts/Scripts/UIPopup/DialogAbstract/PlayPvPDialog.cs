using UnityEngine;

/// <summary>
/// Declares a dialog type that adds nothing to BaseDialog.
/// </summary>
public class PlayPvPDialog : BaseDialog
{
}
