public enum ItemType
{
    none,
    cash,
    gold,
    exp,
    bronze_chest,
    silver_chest,
    gold_chest
}
