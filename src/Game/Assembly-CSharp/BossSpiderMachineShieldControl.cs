/*
 * Raises or lowers the boss's shield panels toward the player. On activation it flattens the
 * direction from this object to the player, turns parentShieldTrans to face it and raises the
 * first panel not yet in use. On deactivation it calls CallShieldBack on every panel in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossSpiderMachineShieldControl : MonoBehaviour
{
    public Transform parentShieldTrans;
    private Transform trans;
    private Quaternion rotation;

    public List<BossSpiderMachineShield> listShield;

    private Vector3 playerDir;
    private Quaternion rotateQuaternion;
    public GameObject targetTrans;

    private void Awake()
    {
        trans = transform;
        rotation = trans.rotation;
    }

    public void ActiveShield(bool isShield, Vector3 posPlayer, Transform bossSpiderTrans = null)
    {
        if (isShield)
        {
            playerDir = posPlayer - trans.position;
            playerDir.y = 0;
            playerDir.Normalize();

            rotateQuaternion = Quaternion.LookRotation(playerDir, Vector3.up);
            // 720 degrees covers any turn, so the parent is set straight to the target rotation.
            parentShieldTrans.rotation = Quaternion.RotateTowards(parentShieldTrans.rotation, rotateQuaternion, 720);

            for (int i = 0; i < listShield.Count; i++)
            {
                if (listShield[i].isShieldUsed == false)
                {
                    listShield[i].CallShieldUp(playerDir);
                    // One panel is raised per call; when all are in use, nothing happens.
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < listShield.Count; i++)
            {
                if (listShield[i].isShieldUsed == true)
                {
                    listShield[i].CallShieldBack();                   
                }
            }
        }
    }
}
