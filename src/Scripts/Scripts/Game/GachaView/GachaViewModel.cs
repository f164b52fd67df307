/*
 * Holds the data for one chest cell in a scroller list, and notifies subscribers when its
 * selection flag changes.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

[System.Serializable]
public class GachaViewCellData
{
    public int idChest;

    public Sprite chestSprite;

    public SelectedChangedDelegate selectedChanged;

    bool _selected = false;
    public bool Selected
    {
        get { return _selected; }

        set
        {
            // Ignoring same-value sets means handlers fire only on a real change.
            if (_selected != value)
            {
                _selected = value;
                if (selectedChanged != null)
                    selectedChanged(_selected);
            }
        }
    }
}
