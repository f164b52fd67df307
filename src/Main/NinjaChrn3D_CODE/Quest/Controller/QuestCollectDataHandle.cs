public delegate void QuestCollectDataHandle(QuestActionData data);
