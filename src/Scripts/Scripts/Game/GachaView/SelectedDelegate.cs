using EnhancedUI.EnhancedScroller;

public delegate void SelectedDelegate(EnhancedScrollerCellView cellView);
