/// <summary>A soldier's stance: the Animator's "Height".</summary>
public enum HEIGHT_CHARACTER
{
    CROUCH = 1,
    STAND = 2
}
