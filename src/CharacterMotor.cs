using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Moves the player along the scene's covers (on rails) and holds its pose: aiming or hiding at a cover, or moving between them.</summary>
public class CharacterMotor : MonoBehaviour
{
    public CharacterMovementState movementState;
    public ThirdPersonCamera thirdPersonCamera;
    [HideInInspector]
    public float speed;
    [HideInInspector]
    public Vector3 moveDirSpeed;

    public event Action<CharacterState> onCharacterChangeState;
    public event Action<bool, bool> onReachLimitSideCover;

    private List<PlayerMovement> listPlayerMovement;
    private PlayerCover currentCover;
    private int indexCover;
    private int indexTargetCover = -1;
    private int indexMove;
    private Transform trans;

    // The pose: at a cover, aiming shows the cover's aim state and hiding its hide state.
    public CharacterMovementState MovementState
    {
        get { return movementState; }
        set
        {
            movementState = value;
            CharacterState state = CharacterState.NORMAL;
            if (currentCover != null && value == CharacterMovementState.Aim)
            {
                state = currentCover.aimState;
            }
            else if (currentCover != null && value == CharacterMovementState.Hiding)
            {
                state = currentCover.hideState;
            }
            thirdPersonCamera.ChangeCameraState(state);
            if (onCharacterChangeState != null)
            {
                onCharacterChangeState(state);
            }
        }
    }

    private void Awake()
    {
        trans = transform;
    }

    // startCover counts from 1.
    public void Setup(List<PlayerMovement> listPlayerMovement, int startCover)
    {
        this.listPlayerMovement = listPlayerMovement;
        indexCover = startCover - 1;
        currentCover = (PlayerCover)listPlayerMovement[indexCover];
        speed = ConfigManager.configDefault.playerMoveSpeed;
        thirdPersonCamera.SettingLimit(currentCover.Min_X, currentCover.Max_X, currentCover.Min_Y, currentCover.Max_Y);
        InputManager.instance.OnToggleCoverEvent += OnToggleCover;
        InputManager.instance.OnChangePlayerCoverEvent += OnChangePlayerCover;
    }

    private void OnDestroy()
    {
        InputManager.instance.OnToggleCoverEvent -= OnToggleCover;
        InputManager.instance.OnChangePlayerCoverEvent -= OnChangePlayerCover;
    }

    public void CheckInteracbleButtonChangeCover()
    {
        if (onReachLimitSideCover != null)
        {
            onReachLimitSideCover(GetSideCover(false) < 0, GetSideCover(true) < 0);
        }
    }

    public Transform GetCurrentCoverPosition()
    {
        return currentCover.transform;
    }

    // The cover the player is walking to, else the one beside it.
    public Transform GetNextCoverPosition()
    {
        int index = indexTargetCover >= 0 ? indexTargetCover : GetSideCover(true);
        if (index < 0)
        {
            index = GetSideCover(false);
        }
        return index < 0 ? currentCover.transform : listPlayerMovement[index].transform;
    }

    private int GetSideCover(bool isRightSide)
    {
        int step = isRightSide ? 1 : -1;
        for (int i = indexCover + step; i >= 0 && i < listPlayerMovement.Count; i += step)
        {
            if (listPlayerMovement[i].isPlayerCover)
            {
                return i;
            }
        }
        return -1;
    }

    private void OnToggleCover()
    {
        if (indexTargetCover >= 0)
        {
            return;
        }
        MovementState = movementState == CharacterMovementState.Hiding ? CharacterMovementState.Aim : CharacterMovementState.Hiding;
        SingletonMono<UIIngame>.instance.SetStateImageCover(movementState == CharacterMovementState.Hiding);
    }

    private void OnChangePlayerCover(bool isRightSide)
    {
        int target = GetSideCover(isRightSide);
        if (indexTargetCover >= 0 || target < 0)
        {
            return;
        }
        indexTargetCover = target;
        indexMove = indexCover + (isRightSide ? 1 : -1);
        SingletonMono<UIIngame>.instance.SetInteracbleBtnCover(false);
        MovementState = CharacterMovementState.Moving_Walk;
    }

    // Walks through the waypoints between the covers at the player's speed.
    private void Update()
    {
        if (indexTargetCover < 0)
        {
            return;
        }
        PlayerMovement point = listPlayerMovement[indexMove];
        Vector3 target = point.isPlayerCover ? ((PlayerCover)point).transForward.position : point.transform.position;
        Vector3 position = Vector3.MoveTowards(trans.position, target, speed * Time.deltaTime);
        moveDirSpeed = trans.InverseTransformDirection(position - trans.position).normalized;
        trans.position = position;
        trans.rotation = Quaternion.RotateTowards(trans.rotation, ((PlayerCover)listPlayerMovement[indexTargetCover]).transForward.rotation, 60 * Time.deltaTime);
        if (position == target)
        {
            if (indexMove == indexTargetCover)
            {
                OnReachCover();
            }
            else
            {
                indexMove += indexTargetCover > indexCover ? 1 : -1;
            }
        }
    }

    private void OnReachCover()
    {
        indexCover = indexTargetCover;
        indexTargetCover = -1;
        currentCover = (PlayerCover)listPlayerMovement[indexCover];
        moveDirSpeed = Vector3.zero;
        trans.rotation = currentCover.transForward.rotation;
        thirdPersonCamera.SettingLimit(currentCover.Min_X, currentCover.Max_X, currentCover.Min_Y, currentCover.Max_Y);
        MovementState = CharacterMovementState.Aim;
        SingletonMono<UIIngame>.instance.SetInteracbleBtnCover(true);
        CheckInteracbleButtonChangeCover();
    }
}
