public enum ItemBattleType
{
    equip,
    support
}
