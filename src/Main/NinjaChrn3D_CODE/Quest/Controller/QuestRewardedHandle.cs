public delegate void QuestRewardedHandle(QuestData questData);
