public enum QuestTriggerType
{
    InGameTrigger
}
