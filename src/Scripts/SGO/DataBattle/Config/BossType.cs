public enum BossType
{
    BossLaser,
    BossMachineNormal,
    BossMachineShield,
    BossSpiderMachine,
    Drone
}
