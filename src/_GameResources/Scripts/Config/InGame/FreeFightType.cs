public enum FreeFightType
{
    attack_loop,
    attack_melee,
    tactic
}
