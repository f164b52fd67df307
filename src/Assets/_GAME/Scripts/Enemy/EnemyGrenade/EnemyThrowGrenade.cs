/*
 * Stores grenade damage and radius through Setup, then on OnSpawnGrenade shows the sniper warning,
 * instantiates the "InGame/enemy_grenade" resource at the anchor, hands it the stored data and
 * launches it at the target. Setup must come first, because SetupData reads the stored data
 * object.
 */
using UnityEngine;

/// <summary>
/// Carries the damage and blast radius that EnemyGrenade.SetupData copies into its own fields.
/// </summary>
public class DataEnemyGrenade
{
    public int damage;
    public float radius;
}
public class EnemyThrowGrenade : MonoBehaviour
{
    [SerializeField] private string enemyGrenadeName;

    public Transform transAnchorGrenade;

    public AudioClip throwSound;
    public AudioSource myAudioSource;

    private DataEnemyGrenade dataGrenade;

    private float angleThrow = 45 * Mathf.Deg2Rad;

    public void Setup(DataEnemyGrenade _dataGrenade)
    {
        dataGrenade = _dataGrenade;
    }

    public void OnSpawnGrenade(Vector3 _target)
    {
        SingletonMono<UIIngame>.instance.WarningSniper();

        GameObject grenade = Instantiate(Resources.Load("InGame/enemy_grenade", typeof(GameObject)), transAnchorGrenade.position, transAnchorGrenade.rotation, null) as GameObject;
        grenade.transform.position = transAnchorGrenade.position;

        EnemyGrenade enemyGrenade = grenade.GetComponent<EnemyGrenade>();

        enemyGrenade.SetupData(dataGrenade);

        enemyGrenade.JumpToTarget(_target);
    }
}
