public delegate void FinishPathEvent();
