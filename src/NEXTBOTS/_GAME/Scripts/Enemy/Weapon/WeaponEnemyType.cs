/// <summary>The kind of gun an enemy bullet came from: it sets how often the bullet's tracer shows.</summary>
public enum WeaponEnemyType
{
    Riffile,
    Shotgun,
    Sniper,
    HMG,
    MiniGun
}
