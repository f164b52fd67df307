public enum PriorityAttack
{
    Low,
    Medium,
    Hight
}
