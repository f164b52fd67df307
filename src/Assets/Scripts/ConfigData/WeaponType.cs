public enum WeaponType
{
    none,
    hand_gun,
    auto_gun,
    machine_gun,
    shotgun,
    sniper_gun
}
