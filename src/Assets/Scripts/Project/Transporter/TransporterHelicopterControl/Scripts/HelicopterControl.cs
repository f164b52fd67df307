/*
 * Moves a helicopter along a waypoint spline, raising an event at each waypoint and another at the
 * last one. Setup must be called first: it assigns the path, starts the movement, rewires every
 * spline event to CheckPointEvent, and records the player position once for the engine sound.
 * Action steps call Stop and Resume to pause and continue the flight. IsAim tweens the gunner's
 * AimIK weight in the same way as the soldier binding.
 */
using UnityEngine;
using System.Collections;
using SWS;
using DG.Tweening;
using RootMotion.FinalIK;

public delegate void HelicopterFinishPathEvent();
public delegate void CheckHelicopterHaveActionEvent(int indexNode);

public class HelicopterControl : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;

    public event CheckHelicopterHaveActionEvent checkHaveActionEvent;
    public event HelicopterFinishPathEvent finishPathEvent;

    public splineMove splineMovement;
    public PathManager path;
    /// <summary>
    /// Starts at -1 because CheckPointEvent increments before use, so the first waypoint reached is
    /// index 0.
    /// </summary>
    private int indexNode = -1;

    [SerializeField]
    private AimIK aim;
    private Vector3 posPlayer;
    private Transform trans;
    private Tween aimTween;
    public bool isAim;

    public void Setup(PathManager path)
    {
        trans = transform;
        audioSource.Play();
        StopCoroutine("CheckDistance");
        StartCoroutine("CheckDistance");
        this.path = path;
        indexNode = -1;
        splineMovement.pathContainer = path;
        splineMovement.StartMove();
        // Removing listeners first keeps a repeated Setup from stacking duplicate handlers on the
        // same events.
        for (int a = 0; a < splineMovement.events.Count; a++)
        {
            splineMovement.events[a].RemoveAllListeners();
            splineMovement.events[a].AddListener(CheckPointEvent);
        }
        // The player position is sampled only here, so the volume is based on where the player
        // stood at setup.
        posPlayer = SingletonMono<PlayerControl>.instance.GetPlayerPosHealth();
    }
    void CheckPointEvent()
    {
        indexNode++;
        Transform node = path.GetWaypoint(indexNode);
        // A speed of zero or less keeps the current spline speed. The last waypoint stops the
        // helicopter and raises finishPathEvent, and every earlier waypoint raises
        // checkHaveActionEvent.
        float speed = node.GetComponent<WaypointSpeed>().speed;
        if (speed > 0)
        {
            splineMovement.ChangeSpeed(speed);
        }
        if (indexNode >= path.waypoints.Length - 1)
        {
            Stop();
            if (finishPathEvent != null)
            {
                finishPathEvent();
            }
        }
        else
        {
            if (checkHaveActionEvent != null)
            {
                checkHaveActionEvent(indexNode);
            }
        }
    }

    public void Stop()
    {
        splineMovement.Pause(0f);
    }

    public void Resume()
    {
        splineMovement.Resume();
    }

    private void Update()
    {
        // Pauses the engine sound while the game is paused through timeScale and resumes it
        // otherwise.
        if (Time.timeScale == 0f)
        {
            audioSource.Pause();
        }
        else
        {
            audioSource.UnPause();
        }
    }

    public bool IsAim
    {
        set
        {
            isAim = value;
            if (value)
            {
                if (aimTween != null)
                {
                    aimTween.Kill();
                }

                aimTween = DOTween.To(() => aim.solver.IKPositionWeight, x => aim.solver.IKPositionWeight = x, 1f, 1f);
            }
            else
            {
                if (aimTween != null)
                {
                    aimTween.Kill();
                }

                aimTween = DOTween.To(() => aim.solver.IKPositionWeight, x => aim.solver.IKPositionWeight = x, 0f, 0.5f);
            }
        }
    }
    private IEnumerator CheckDistance()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            // Volume falls with distance as 15 divided by the distance, clamped to 0.05..1. For
            // example, 15 m or closer gives 1, 30 m gives 0.5, and 300 m or more gives 0.05.
            audioSource.volume = 15f / (Vector3.Distance(trans.position, posPlayer));

            if (audioSource.volume < 0.05f)
            {
                audioSource.volume = 0.05f;
            }
            else if (audioSource.volume > 1f)
            {
                audioSource.volume = 1f;
            }
        }
    }
}
