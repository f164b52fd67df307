public enum ItemFunctionType
{
    grenade,
    hp_buff,
    damage_buff,
    double_cash,
    double_critical,
    rate_of_fire_buff
}
