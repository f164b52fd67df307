using UnityEngine;
using System;


[System.Serializable]
public class WeaponCellData
{
	/// <summary>
    /// An example data element to display in the both cell.
    /// </summary>
	public int idWeapon;

    /// <summary>
	/// An example data element to display in the both cell.
    /// </summary>
	public Sprite weaponSprite;

    public SelectedChangedDelegate selectedChanged;

    private bool _selected;
    public bool Selected
    {
        get
        {
            return _selected;
        }
        set
        {
            // Only a real change fires selectedChanged, so assigning the current value again
            // raises no callback.
            if (_selected != value)
            {
                _selected = value;

                if (this.selectedChanged != null)
                {
                    this.selectedChanged(_selected);
                }
            }
        }
    }
}
