public enum KillEnemyRewardType
{
    Headshot,
    DoubleKill,
    TripleKill,
    UltraKill,
    Rampageee,
    MultiKill,
    Cash
}
