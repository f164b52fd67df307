/*
 * Base component for player movement points, holding only a cover flag.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
   
    public bool isPlayerCover;
}
