public delegate void SelectedChangedDelegate(bool val);
