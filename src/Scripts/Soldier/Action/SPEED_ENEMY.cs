/// <summary>A soldier's gait: the Animator's "Speed".</summary>
public enum SPEED_ENEMY
{
    SPEED_3 = 3
}
