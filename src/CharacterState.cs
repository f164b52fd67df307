public enum CharacterState
{
    NORMAL,
    COVER_LEFT,
    COVER_RIGHT,
    ZOOM,
    CROUCH,
    LEFT,
    RIGHT
}
