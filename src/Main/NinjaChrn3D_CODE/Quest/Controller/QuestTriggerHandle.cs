public delegate void QuestTriggerHandle(QuestTriggerType triggerType);
