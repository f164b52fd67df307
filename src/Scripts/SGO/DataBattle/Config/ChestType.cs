public enum ChestType
{
    None,
    bronze_chest,
    silver_chest,
    gold_chest
}
