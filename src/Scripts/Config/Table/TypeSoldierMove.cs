public enum TypeSoldierMove
{
    IDLE = 0,
    CROUCH = 1,
    WALK = 2,
    RUN = 3,
    SPRINT = 4
}
