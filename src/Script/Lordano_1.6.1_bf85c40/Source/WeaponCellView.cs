/*
 * Shows one weapon in an EnhancedScroller list. SetData binds a WeaponCellData, draws its sprite
 * and subscribes to the data's selectedChanged callback, so the image tint and scale follow the
 * data's Selected flag. Taps go either to the selected delegate, with this cell, or to
 * WeaponSelect with the stored data index.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// This is a basic cell that can be used with an EnhancedScroller. 
/// </summary>
public class WeaponCellView : EnhancedScrollerCellView
{
    public Image imgWeapon;
    public WeaponCellData data;

    [SerializeField]
    Color selectedColor;
    [SerializeField]
    Color unSelectedColor;

    public SelectedDelegate selected;

    WeaponSelect weaponSelect;

    public int DataIndex
    {
        get { return dataIndex; }
        private set { dataIndex = value; }
    }

    public void SetData(int dataIndex, WeaponCellData _data, WeaponSelect weaponSelect)
    {
        this.weaponSelect = weaponSelect;
        // Detaching from the previous data stops a recycled cell from reacting to an entry it no
        // longer shows.
        if (data != null)
            data.selectedChanged -= SelectedChanged;

        data = _data;
        DataIndex = dataIndex;

        imgWeapon.sprite = data.weaponSprite;

        // Removing before adding leaves exactly one subscription when the same data object is
        // bound twice.
        data.selectedChanged -= SelectedChanged;
        data.selectedChanged += SelectedChanged;

        // The callback only fires on later changes, so the current state is applied once here.
        SelectedChanged(data.Selected);
    }

    void SelectedChanged(bool selected)
    {
        imgWeapon.color = selected ? selectedColor : unSelectedColor;
        // A selected cell is drawn 10% larger than an unselected one.
        imgWeapon.transform.localScale = Vector3.one * (selected ? 1.1f : 1.0f);
    }

    public override void RefreshCellView()
    {

    }

    /// <summary>
    /// Detaching here keeps the data from calling back into a destroyed cell.
    /// </summary>
    void OnDestroy()
    {
        if (data != null)
            data.selectedChanged -= SelectedChanged;
    }

    public void OnBeingSelected()
    {
        if (selected != null)
            selected(this);
    }

    public void OnSelectedWeapon()
    {
        weaponSelect.OnSelectedWeapon(DataIndex);
    }
}
