/*
 * Shows one chest cell in an EnhancedScroller list. Its image is tinted and enlarged to match the
 * bound data's Selected flag, and clicks are passed to the selection delegate or the scroll
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class GachaViewCellView : EnhancedScrollerCellView
{
    int dataIndex;

    public Image imgChest;
    public GachaViewCellData data;

    [SerializeField]
    Color selectedColor;
    [SerializeField]
    Color unSelectedColor;

    public SelectedDelegate selected;

    GachaViewScrollerControl scrollController;

    public int DataIndex
    {
        get { return dataIndex; }
        private set { dataIndex = value; }
    }

    public void SetData(int dataIndex, GachaViewCellData _data, GachaViewScrollerControl scrollController)
    {
        this.scrollController = scrollController;
        // Unhooks from the previously bound data, because a recycled cell is rebound and the old
        // data would otherwise keep restyling it.
        if (data != null)
            data.selectedChanged -= SelectedChanged;

        data = _data;
        DataIndex = dataIndex;

        imgChest.sprite = data.chestSprite;

        // Removing before adding leaves a single subscription even when the same data is bound
        // twice.
        data.selectedChanged -= SelectedChanged;
        data.selectedChanged += SelectedChanged;

        // Applies the current state now, because the handler only runs on later changes.
        SelectedChanged(data.Selected);
    }

    void SelectedChanged(bool selected)
    {
        imgChest.color = selected ? selectedColor : unSelectedColor;
        imgChest.transform.localScale = Vector3.one * (selected ? 1.1f : 1.0f);
    }

    public override void RefreshCellView()
    {

    }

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

    public void OnSelectedChest()
    {
        scrollController.OnSelectedWeapon(DataIndex);
    }
}
