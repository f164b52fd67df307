public enum MaterialType
{
    damage = 1,
    accuracy = 2,
    critical = 3
}
