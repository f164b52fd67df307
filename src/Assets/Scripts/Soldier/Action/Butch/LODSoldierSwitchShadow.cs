using UnityEngine;

public class LODSoldierSwitchShadow : MonoBehaviour
{
    public Transform target;
    public DynamicShadowProjector.DrawTargetObject drawTargetObject;
	// Use this for initialization
	void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
    }

    /// <summary>
    /// Unity calls this only on objects with a Renderer, once no camera sees it any more.
    /// </summary>
    void OnBecameInvisible()
    {
        drawTargetObject.target = target;
    }
}
