using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds nothing to BaseView; it exists as its own view type.
/// </summary>
public class WaitingView : BaseView
{
    
}
