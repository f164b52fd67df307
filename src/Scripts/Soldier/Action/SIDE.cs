/// <summary>The side of a cover a soldier leans out of: the Animator's "Side".</summary>
public enum SIDE
{
    NONE,
    RIGHT = 1,
    LEFT = 2
}
