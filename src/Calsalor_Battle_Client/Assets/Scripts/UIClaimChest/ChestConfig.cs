/*
 * Holds inspector references for a chest display and has no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestConfig : MonoBehaviour
{
    public Animator animChest;
    public Renderer chestRenderer;
    public Text txtNumberReward;
    public Transform transSpawnCard;
}
