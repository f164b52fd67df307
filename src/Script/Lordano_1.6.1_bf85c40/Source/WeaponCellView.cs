using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// This is a basic cell that can be used with an EnhancedScroller. 
/// </summary>
public class WeaponCellView : EnhancedScrollerCellView
{
}
