public class EnemyAttackData
{
    public float timeDelay;
    public EnemyShootType attackType;
}
