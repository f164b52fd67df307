using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The weapon list of the weapon screen: the selected cell's weapon is shown in WeaponDetail.</summary>
public class WeaponSelect : MonoBehaviour, IEnhancedScrollerDelegate
{
    private List<WeaponCellData> listData;
    [SerializeField]
    private EnhancedScroller myScroller;
    [SerializeField]
    private WeaponCellView weaponCellViewPrefab;
    [SerializeField]
    private WeaponView weaponView;
    private int currentWeaponIndex, currentJumpIndex;

    /// <summary>
    /// Id of the selected weapon
    /// </summary>
    [HideInInspector]
    public int idWeapon;

    /// <summary>
    /// Weapon to select when the view opens again (the player went to the shop or the gacha for it)
    /// </summary>
    [HideInInspector]
    public int idWeaponComeBackToUpgrade;

    public int CurrentJumpIndex
    {
        get
        {
            return currentJumpIndex;
        }

        set
        {
            if (value < 0)
                currentJumpIndex = listData.Count - 1;
            else if (value >= listData.Count)
                currentJumpIndex = 0;
            else
                currentJumpIndex = value;

            currentWeaponIndex = currentJumpIndex + 1;

            if (currentWeaponIndex >= listData.Count)
                currentWeaponIndex = 0;
            idWeapon = listData[currentWeaponIndex].idWeapon;

            WeaponCellView _cellView = (WeaponCellView)myScroller.GetCellViewAtIndex(currentWeaponIndex);
            if (_cellView)
                _cellView.OnBeingSelected();
        }
    }

    void Awake()
    {
        // tell the scroller that this script will be its delegate
        myScroller.Delegate = this;
        myScroller.scrollerSnapped += WeaponScrollSnapped;
    }

    public void Setup()
    {
        if (listData == null)
        {
            listData = new List<WeaponCellData>();
            foreach (ConfigWeaponRecord _record in ConfigManager.configWeapon.records)
            {
                listData.Add(new WeaponCellData()
                {
                    idWeapon = _record.id,
                    weaponSprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[_record.prefabName]
                });
            }
        }
        else
        {
            for (int i = 0; i < listData.Count; i++)
                listData[i].selectedChanged = null;
        }
        myScroller.ReloadData();
        myScroller.RefreshActiveCellViews();
        JumpToCurrentWeaponIndex();
    }

    private void CurrentWeaponOnSelect()
    {
        WeaponCellView _cellView = (WeaponCellView)myScroller.GetCellViewAtIndex(currentWeaponIndex);
        if (_cellView)
        {
            _cellView.OnBeingSelected();
        }
    }

    private void JumpToCurrentWeaponIndex()
    {
        int idWeaponJump;
        if (idWeaponComeBackToUpgrade > 0)
        {
            idWeaponJump = idWeaponComeBackToUpgrade;
            idWeaponComeBackToUpgrade = 0;
        }
        else if (weaponView.weaponViewParam != null)
        {
            idWeaponJump = weaponView.weaponViewParam.idWeapon;
        }
        else
        {
            idWeaponJump = SingletonMono<DataAPIManager>.instance.GetAllWeaponEquipped()[0].id;
        }

        CurrentJumpIndex = listData.FindIndex(x => x.idWeapon == idWeaponJump) - 1;
        myScroller.JumpToDataIndex(CurrentJumpIndex, 0, 0, true, EnhancedScroller.TweenType.immediate, 0f, () =>
        {
            myScroller.RefreshListActiveCellView();
            CurrentWeaponOnSelect();
        });
    }

    private void WeaponScrollSnapped(EnhancedScroller scroller, int _snapCellViewIndex, int _snapDataIndex, EnhancedScrollerCellView cellView)
    {
        CurrentJumpIndex = _snapDataIndex - 1;
    }

    private void CellViewSelected(EnhancedScrollerCellView cellView)
    {
        if (cellView)
        {
            int _selectedIdex = (cellView as WeaponCellView).DataIndex;
            for (int i = 0; i < listData.Count; i++)
                listData[i].Selected = (_selectedIdex == i);
            weaponView.weaponDetail.SetInfoWeapon(listData[_selectedIdex].idWeapon);
        }
    }

    #region EnhancedScroller Handlers

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        WeaponCellView cellView = scroller.GetCellView(weaponCellViewPrefab) as WeaponCellView;
        cellView.selected = CellViewSelected;
        cellView.SetData(dataIndex, listData[dataIndex], this);
        return cellView;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 350;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return listData.Count;
    }

    #endregion

    public void OnSelectedWeapon(int index)
    {
        CurrentJumpIndex = index - 1;
        myScroller.JumpToDataIndex(CurrentJumpIndex, 0, 0, true, EnhancedScroller.TweenType.linear, 0.1f, () =>
        {
            myScroller.RefreshListActiveCellView();
            CurrentWeaponOnSelect();
        });
    }

    public void OnMoveToGun(int idWeapon)
    {
        OnSelectedWeapon(listData.FindIndex(x => x.idWeapon == idWeapon));
    }
}
