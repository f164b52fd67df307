/*
 * Counts down effectDuration seconds from each enable, then stops the particle system and its
 * children and disables any CFX_Demo_Translate on the object. Re-enabling restarts the countdown.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
    public float effectDuration = 2.5f;
    private float d = 0;

    void OnEnable()
    {
        d = effectDuration;
    }

    void Update()
    {
        if (d > 0)
        {
            d -= Time.deltaTime;
            if (d <= 0)
            {
                GetComponent<ParticleSystem>().Stop(true);
                var script = gameObject.GetComponent<CFX_Demo_Translate>();
                if(script!=null)
                    script.enabled = false;
            }
        }
    }
}
