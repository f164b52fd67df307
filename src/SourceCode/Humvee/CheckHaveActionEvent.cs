public delegate void CheckHaveActionEvent(int indexNode);
