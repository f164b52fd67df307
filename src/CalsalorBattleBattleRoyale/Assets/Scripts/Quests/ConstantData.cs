/// <summary>The "any" value of the quest filters.</summary>
public static class ConstantData
{
    public static class EnemyType
    {
        public const EnemyTypeEnum None = EnemyTypeEnum.None;
    }

    public static class ChestType
    {
        public const global::ChestType None = global::ChestType.None;
    }

    public static class WeaponType
    {
        public const global::WeaponType None = global::WeaponType.none;
    }
}
