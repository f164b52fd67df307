using UnityEngine;

/// <summary>A soldier's cover on a way-point: the spot to stand at, its height and the sides it can be fired from.</summary>
public class Cover : MonoBehaviour
{
    public Transform transAnchor;
    public bool crouch;
    public bool onlyLeft;
    public bool onlyRight;
    public bool isForwardAttack;

    public Vector3 GetTransAnchorPosition()
    {
        return transAnchor.position;
    }
}
