public enum EnemyTypeEnum
{
    None,
    Soldier,
    SoldierMachine,
    Transporter,
    Boss
}
