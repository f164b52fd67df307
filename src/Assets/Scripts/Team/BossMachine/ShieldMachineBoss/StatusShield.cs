/// <summary>The state of the shield boss's panels: raised, lowered, or broken by an explosion.</summary>
public enum StatusShield
{
    On,
    Off,
    Broken
}
