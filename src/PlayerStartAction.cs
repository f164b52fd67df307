/*
 * Plays the scripted entrance run. Setup starts a coroutine that locks input, waits half a second,
 * places the player at the scene start, asks the NavMeshAgent for a path to the first cover's
 * facing transform and tweens along the path corners with DOTween over four seconds. Each tween
 * update turns the player; on completion the camera, UI and PlayerControl.OnStartGame take over,
 * aiming starts, input unlocks and this component switches off. Without a complete path it only
 * logs an error.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

public class PlayerStartAction : MonoBehaviour
{
    public NavMeshAgent m_Agent;
    public Transform footTrans;
    public ThirdPersonCamera thirdPersonCamera;
    public Vector3 relativeMoveVector;
    private Vector3 relativeMoveVectorAnim = Vector3.zero;
   
    NavMeshPath paths;
    int indexMove;
    CharacterMotor characterMotor;
    Transform trans;
    Transform target;
    private void Awake()
    {
        trans = transform;
        characterMotor = gameObject.GetComponentInParent<CharacterMotor>();
    }

    public void Setup()
    {
        StartCoroutine("StartMove");
    }

    IEnumerator StartMove()
    {
        InputManager.isLockControl = true;
        yield return new WaitForSeconds(0.5f);
        characterMotor.MovementState = CharacterMovementState.Moving_Run;
        var data = SceneConfig.instance.GetInfoMove (0);
        // startCover is one-based, so 1 picks element 0; that entry must be a PlayerCover or the
        // cast throws.
        var cover = (PlayerCover)data.listPlayerMovement[data.startCover-1];
        transform.position = SceneConfig.instance.transStart.position;
        transform.forward = SceneConfig.instance.transStart.forward;
        // Warp moves the agent onto the start point so the path is computed from there.
        m_Agent.Warp(transform.position);
        paths = new NavMeshPath();
        target = cover.transForward;
        m_Agent.CalculatePath(target.position,paths);
        if(paths.status == NavMeshPathStatus.PathComplete)
        {
            transform.DOPath(paths.corners, 4f, PathType.Linear, PathMode.Full3D)
            .OnComplete(() =>
            {
                thirdPersonCamera.PlayerStart(false);
                SingletonMono<UIIngame>.instance.OnStartUI();
                SingletonMono<PlayerControl>.instance.OnStartGame();
                characterMotor.MovementState = CharacterMovementState.Aim;
                SingletonMono<SoundManager>.instance.PlayMoveSFX(4,0.1f,1.5f);
                InputManager.isLockControl = false;
                enabled = false;
            })
            .OnUpdate(() =>
            {
                RotateToTarget();
            })
            .OnWaypointChange((int x) => indexMove = x)
            .SetEase(Ease.Linear);
        }
        else
        {
            Debug.LogError("Null Path ");
        }
    }

    public void RotateToTarget()
    {
        
        
        // Before the last leg, the player faces the next corner at up to 60 degrees per second.
        // With four corners, indexes 0 and 1 face corners 1 and 2; from index 2 on, and at once
        // for a two-corner path, the player turns toward a point 5 units ahead along the cover's
        // forward.
        if (indexMove < paths.corners.Length - 2)
        {
            thirdPersonCamera.PlayerStart(true);
            Vector3 tagRotate = paths.corners[indexMove + 1] - trans.position;
            if (tagRotate != Vector3.zero)
            {
                trans.rotation = Quaternion.RotateTowards(trans.rotation, Quaternion.LookRotation(tagRotate), 60 * Time.deltaTime);
            }

        }
        else
        {
            
            Vector3 tagRotate = target.position + target.forward* 5 - trans.position;
            if (tagRotate != Vector3.zero)
            {
                trans.rotation = Quaternion.RotateTowards(trans.rotation, Quaternion.LookRotation(tagRotate), 60 * Time.deltaTime);
            }
        }
    }
}
