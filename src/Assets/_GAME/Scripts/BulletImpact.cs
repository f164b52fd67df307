using System.Collections;
using UnityEngine;
using PathologicalGames;

/// <summary>A pooled bullet impact: it plays where a bullet hit, then goes back to its pool.</summary>
public class BulletImpact : MonoBehaviour
{
    [SerializeField] private float lifespan = 1f;

    private string poolName;

    public void Settup(string poolName, bool isDespawn)
    {
        this.poolName = poolName;
        if (isDespawn)
        {
            StopCoroutine("TimedDespawn");
            StartCoroutine("TimedDespawn");
        }
    }

    IEnumerator TimedDespawn()
    {
        yield return new WaitForSeconds(lifespan);
        PoolManager.Pools[poolName].Despawn(transform);
    }
}
