public enum EnemyShootType
{
    Bullet,
    RPG,
    Special
}
