public enum CharacterMovementState
{
    Aim,
    Hiding,
    Moving_Walk,
    Moving_Run
}
