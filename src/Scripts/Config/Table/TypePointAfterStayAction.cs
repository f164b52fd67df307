public enum TypePointAfterStayAction
{
    None,
    JumpFallOff,
    ClimbToStand,
    Vault
}
