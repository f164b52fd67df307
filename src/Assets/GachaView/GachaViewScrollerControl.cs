using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Feeds the chest list to the EnhancedScroller. The selected chest is always the entry one after
/// the index the scroller jumps to.
/// </summary>
public class GachaViewScrollerControl : MonoBehaviour, IEnhancedScrollerDelegate {

	private List<GachaViewCellData> listData;
	[SerializeField]
	private EnhancedScroller myScroller;
	[SerializeField]
	private GachaViewCellView gachaCellViewPrefab;
	[SerializeField]
	private GachaView gachaView;
	private int currentChestIndex, currentWeaponId, currentJumpIndex;

	public int CurrentJumpIndex
	{
		get
		{
			return currentJumpIndex;
		}

		set
		{
			// Setup must have built listData first. The index wraps at both ends: with 5 entries,
			// -1 becomes 4 and 5 becomes 0.
			if (value < 0)
				currentJumpIndex = listData.Count - 1;
			else if (value >= listData.Count)
				currentJumpIndex = 0;
			else
				currentJumpIndex = value;


			// The selected entry follows the jump index and wraps too, so with 5 entries a jump
			// index of 4 selects entry 0.
			currentChestIndex = currentJumpIndex + 1;

			if (currentChestIndex >= listData.Count)
				currentChestIndex = 0;
			// Stores the idChest of the selected entry.
			currentWeaponId = listData [currentChestIndex].idChest;

			// Returns null when that cell is not currently active, and then the highlight is
			// skipped.
			GachaViewCellView _cellView = (GachaViewCellView)myScroller.GetCellViewAtIndex (currentChestIndex);//scroller current,
			if (_cellView)
				_cellView.OnBeingSelected();
		}
	}


	void Awake () {
		// tell the scroller that this script will be its delegate
		myScroller.Delegate = this;
		myScroller.scrollerSnapped += WeaponScrollSnapped;
	}

	public void Setup()
	{
		// The list is built from config only once. Later calls just drop the selectedChanged
		// handlers, so they do not pile up across setups.
		if (listData == null) {
			listData = new List<GachaViewCellData> ();
			foreach (ConfigChestRecord _record in ConfigManager.configChest.records) {
				listData.Add (new GachaViewCellData () {
					idChest = _record.id,
					chestSprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[_record.prefab_name]
				});
			}

		} else {
			for (int i = 0; i < listData.Count; i++)
				listData [i].selectedChanged = null;
		}
		myScroller.ReloadData ();
		myScroller.RefreshActiveCellViews ();
		JumpToCurrentWeaponIndex ();
	}

	private void CurrentWeaponOnSelect()
	{
		GachaViewCellView _cellView = (GachaViewCellView)myScroller.GetCellViewAtIndex (currentChestIndex);
		if (_cellView) {
			_cellView.OnBeingSelected ();
		}
	}

	public void RefreshCells()
	{
		myScroller.RefreshActiveCellViews ();
	}

	private void JumpToCurrentWeaponIndex()
	{
		// -1 wraps to the last entry, which makes entry 0 the selected chest.
		CurrentJumpIndex = -1;
		myScroller.JumpToDataIndex (CurrentJumpIndex, 0, 0, true, EnhancedScroller.TweenType.immediate, 0f, () => {
			myScroller.RefreshListActiveCellView ();
			CurrentWeaponOnSelect ();
		});
	}

	private void WeaponScrollSnapped(EnhancedScroller scroller, int _snapCellViewIndex, int _snapDataIndex, EnhancedScrollerCellView cellView){
		// The snapped cell is the selected one, so the jump index is one less. Snapping to 0 gives
		// -1, which wraps to the last entry.
		CurrentJumpIndex = _snapDataIndex - 1;
	}

	private void CellViewSelected(EnhancedScrollerCellView cellView)
	{
		if (cellView) {
			// Selection is exclusive, so every other entry is cleared.
			int _selectedIdex = (int) (cellView as GachaViewCellView).DataIndex;
			for (int i = 0; i < listData.Count; i++)
				listData [i].Selected = (_selectedIdex == i);
		}
	}

	#region EnhancedScroller Handlers

	/// <summary>
	/// This gets the cell view for the given data index from the scroller and fills it with its data.
	/// </summary>
	/// <param name="scroller">The scroller that is requesting the cell view</param>
	/// <param name="dataIndex">The index of the data that the scroller is requesting</param>
	/// <param name="cellIndex">The index of the cell in the scroller</param>
	/// <returns>The cell view</returns>
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex)
	{

		// first, we get a cell from the scroller by passing a prefab.
		// if the scroller is recycling cells, this will either create a new cell or reuse one from the pool. 
		GachaViewCellView cellView = scroller.GetCellView(gachaCellViewPrefab) as GachaViewCellView;
		// This is assigned on every call because cell views are recycled from a pool.
		cellView.selected = CellViewSelected;

		// in this example, we just pass the data to our cell's view which will update its UI
		cellView.SetData(dataIndex, listData[dataIndex], this);

		// return the cell to the scroller
		return cellView;
	}

	/// <summary>
	/// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
	/// to be uniform. For vertical scrollers the cell size will be the height. For horizontal scrollers the
	/// cell size will be the width.
	/// </summary>
	/// <param name="scroller">The scroller requesting the cell size</param>
	/// <param name="dataIndex">The index of the data that the scroller is requesting</param>
	/// <returns>The size of the cell</returns>
	public float GetCellViewSize (EnhancedScroller scroller, int dataIndex)
	{
		// Every cell has the same fixed size of 350.
		return  350;
	}

	/// <summary>
	/// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
	/// </summary>
	/// <param name="scroller">The scroller that is requesting the data size</param>
	/// <returns>The number of cells</returns>
	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		// in this example, we just pass the number of our data elements
		return listData.Count;
	}

	#endregion
    public void OnChangeSelectedWeapon(int index)
    {
        // index is a relative step, such as +1 or -1, and wraps past either end.
        CurrentJumpIndex = CurrentJumpIndex + index;
        myScroller.JumpToDataIndex(CurrentJumpIndex, 0, 0, true, EnhancedScroller.TweenType.immediate, 0f, () =>
        {
            myScroller.RefreshListActiveCellView();
            CurrentWeaponOnSelect();
        });
    }

    public void OnSelectedWeapon(int index)
    {
        // index is an absolute entry index. One is subtracted so that this entry ends up selected,
        // and 0 becomes -1, which wraps.
        CurrentJumpIndex = index - 1;
        myScroller.JumpToDataIndex(CurrentJumpIndex, 0, 0, true, EnhancedScroller.TweenType.linear, 0.1f, () =>
        {
            myScroller.RefreshListActiveCellView();
            CurrentWeaponOnSelect();
        });
    }
}
