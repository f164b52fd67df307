public enum QuestState
{
    InProgress = 0,
    Done,
    Rewarded
}
