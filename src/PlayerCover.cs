/*
 * Cover point data: hide and aim states, a facing transform and camera rotation limits.
 */
using UnityEngine;

public class PlayerCover : PlayerMovement
{

    public CharacterState hideState;

    public CharacterState aimState;
    public Transform transForward;
    [Tooltip(" To set up limited camera rotation")]
    public float Min_X = -45;
    public float Max_X = 75, Min_Y = -60f, Max_Y = 60f;

}
