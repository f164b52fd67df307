public enum TypePointAttackAction
{
    Fire,
    Grenade
}
