/*
 * Drives a vehicle along an SWS PathManager waypoint path with WheelCollider physics and reports
 * progress through events. Setup places it on waypoint 0 and starts it. Each FixedUpdate then
 * steers the front wheels toward the current waypoint, adds motor torque below a cap, and checks
 * for arrival. Arriving within 2 m applies that waypoint's WaypointSpeed settings, advances the
 * index and raises checkHaveActionEvent. checkActionDropEvent fires once per path when the
 * remaining distance to the drop node falls within distanceDrop. Passing the last waypoint stops
 * the vehicle and raises finishPathEvent, while engine volume separately tracks the distance to
 * the player position captured at Setup.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RootMotion.FinalIK;
using SWS;
using UnityEngine;

public class HumveeControl : MonoBehaviour
{
    public PathManager path;
    /// <summary>
    /// Index of the waypoint being steered toward; it ends one past the last waypoint when the path
    /// is done.
    /// </summary>
    private int indexNode = 0;
    public bool isMove = false;

    [Header("References Humvee Drive")]
    public float maxSteer = 45f;
    /// <summary>
    /// Used both as the motor torque put on the front wheels and as the km/h cap in Drive.
    /// CheckWayPoint sets it to 100 times a waypoint's speed, so a negative value pushes the wheels
    /// backward.
    /// </summary>
    public float maxSpeed = 0f;
    public float limitSpeedDistance = 3f;
    public float limitSpeed = 10f;

    [SerializeField]
    private AimIK aim;
    public WheelCollider fronLeft;
    public WheelCollider frontRight;
    public WheelCollider bLeft;
    public WheelCollider bRight;

    public float speed = 0;
    public float speedAngle = 0;

    [SerializeField]
    private Transform[] arrayTransDoorsLeft;

    [SerializeField]
    private Transform[] arrayTransDoorsRight;

    public AudioSource audioS;
    [SerializeField]
    private AudioClip loopMoveSFX;
    [SerializeField]
    private AudioClip startCarSFX;
    [SerializeField]
    private AudioClip stopSFX;

    /// <summary>
    /// Holds 0 up to waypoint count minus one, refilled by Setup; it is the set of candidate nodes
    /// passed to the drop lookup and the drop event.
    /// </summary>
    List<int> listIndexNode = new List<int>();

    private Rigidbody rb;

    public Transform trans;

    [SerializeField]
    private WheelCollider[] wheels;

    private Vector3 posPlayer;

    public event CheckHaveActionEvent checkHaveActionEvent;
    public event FinishPathEvent finishPathEvent;
    public event CheckActionDropEvent checkActionDropEvent;

    private TransporterHumveeControl transporterHumveeControl;

    /// <summary>
    /// Credited on each waypoint arrival: reaching node i adds the segment from i to i+1, so it
    /// runs one segment ahead of the vehicle.
    /// </summary>
    private float distanceMoved = 0f;
    /// <summary>
    /// Latches once checkActionDropEvent fires, so the event fires at most once until the next
    /// Setup.
    /// </summary>
    private bool isDrop = false;
    private float distanceDrop = 0f;

    private Tween twStartAudio;
    private Tween twStopAudio;
    private Tween aimTween;

    public bool isAim = false;
    /// <summary>
    /// Write-only. The running tween is killed first so two tweens never fight over the IK weight;
    /// aim blends in over 1 s and out over 0.5 s.
    /// </summary>
    public bool IsAim
    {
        set
        {
            isAim = value;
            if (value)
            {
                if (aimTween != null)
                    aimTween.Kill();
                aimTween = DOTween.To(() => aim.solver.IKPositionWeight, x => aim.solver.IKPositionWeight = x, 1, 1);
            }
            else
            {
                if (aimTween != null)
                    aimTween.Kill();
                aimTween = DOTween.To(() => aim.solver.IKPositionWeight, x => aim.solver.IKPositionWeight = x, 0, 0.5f);
            }
        }
    }


    private void Awake()
    {
        trans = transform;
        transporterHumveeControl = GetComponent<TransporterHumveeControl>();
    }

    /// <summary>
    /// Restarts the vehicle on a new path and resets all per-path progress. The order matters: rb
    /// must be cached here before FixedUpdate calls CheckWayPoint.
    /// </summary>
    public void Setup(PathManager pathManager, float distanceDrop)
    {
        this.path = pathManager;
        this.distanceDrop = distanceDrop;
        this.distanceMoved = 0;
        audioS.Play();
        this.indexNode = 0;
        isMove = true;
        // Releases the brakes that Stop left on at the end of a previous path, and plays the
        // start-up sound.
        Resume();
        // Teleports onto waypoint 0; the Rigidbody velocity is not reset here.
        transform.position = path.GetWaypoint(0).position;
        transform.rotation = path.GetWaypoint(0).rotation;
        rb = GetComponent<Rigidbody>();
        posPlayer = PlayerControl.instance.GetPlayerPosHealth();

        listIndexNode.Clear();
        for (int i = 0; i < path.waypoints.Length; i++)
        {
            listIndexNode.Add(i);
        }
        isDrop = false;
        // The coroutine is started by name so that StopCoroutine by name can cancel the instance
        // left over from an earlier Setup.
        StopCoroutine("CheckDistance");
        StartCoroutine("CheckDistance");
    }

    public void ApplySteer()
    {
        // The local x over the distance is the sine of the bearing. A waypoint at local (3, 0, 4)
        // gives 3 / 5 = 0.6, times 45 = 27 degrees of right steer.
        Vector3 relativeVector = trans.InverseTransformPoint(path.GetWaypoint(indexNode).position);
        float newSteer = (relativeVector.x / relativeVector.magnitude);
        newSteer *= maxSteer;
        fronLeft.steerAngle = newSteer;
        frontRight.steerAngle = newSteer;

        float distanceLimitSpeed = Vector3.Distance(trans.position, path.GetWaypoint(indexNode).position);
        float angle = Vector3.Angle(trans.forward, path.GetWaypoint(indexNode).position - trans.position);

        // Above 60 degrees off the nose, speedAngle grows with the angle; for example, 90 degrees
        // times limitSpeed 10 gives 900.
        if (angle > 60)
        {
            speedAngle = angle * limitSpeed;
        }
        else
        {
            speedAngle = 0;
        }
    }

    private void Drive()
    {
        //2pi x radius(m) x RPM x 60(min) / 1000 = speed (km/h)

        speed = (2 * Mathf.PI) * fronLeft.radius * fronLeft.rpm * 60 / 1000;
        // Speed is in km/h from the front-left wheel; radius 0.5 and 100 rpm give about 18.85.
        // Torque is only written while below the cap, and above it the last torque stays in place
        // rather than being cleared.
        if (speed < Mathf.Abs(maxSpeed))
        {
            fronLeft.motorTorque = maxSpeed;
            frontRight.motorTorque = maxSpeed;
        }
    }

    private void OnStopAudio()
    {
        twStopAudio = DOTween.To(() => audioS.volume, x => audioS.volume = x, 0, 3);
    }

    private void OnStarAudio()
    {
        twStartAudio = DOTween.To(() => audioS.volume, x => audioS.volume = x, 1, 3);
    }

    private void Update()
    {
        // Pauses the engine sound while the game is paused through timeScale, since coroutines and
        // tweens here may not stop it.
        if (Time.timeScale == 0)
        {
            audioS.Pause();
        }
        else
        {
            audioS.UnPause();
        }
    }

    private void FixedUpdate()
    {
        // Steering and torque use the current waypoint before CheckWayPoint may advance it. Once
        // Stop clears isMove, none of this runs.
        if (isMove)
        {
            ApplySteer();
            Drive();
            CheckWayPoint();
        }
    }

    /// <summary>
    /// Clears torque and locks every wheel in the wheels array. Velocity is not zeroed here; the
    /// end-of-path branch does that itself.
    /// </summary>
    public void Stop()
    {
        isMove = false;
        foreach (var wheel in wheels)
        {
            wheel.motorTorque = 0;
            wheel.brakeTorque = 1000000;
        }
    }

    /// <summary>
    /// The start torque is five times maxSpeed, so 200 gives 1000. Drive writes plain maxSpeed from
    /// the next physics step on while below the cap.
    /// </summary>
    public void Resume()
    {
        StartCoroutine("PlayResumeSFX");
        isMove = true;
        fronLeft.motorTorque = maxSpeed * 5;
        frontRight.motorTorque = maxSpeed * 5;

        foreach (var wheel in wheels)
        {
            wheel.brakeTorque = 0;
        }
    }

    /// <summary>
    /// Each door turns 70 degrees about world y from its current rotation over 0.75 s, left and
    /// right in opposite directions. Because the turn is relative, two opens in a row add up to 140
    /// degrees.
    /// </summary>
    public void OpenDoor(bool isOpen)
    {
        if (isOpen)
        {
            foreach (var trans in arrayTransDoorsLeft)
            {
                trans.DORotate(new Vector3(trans.rotation.eulerAngles.x, trans.rotation.eulerAngles.y + 70, trans.rotation.eulerAngles.z), 0.75f);
            }

            foreach (var trans in arrayTransDoorsRight)
            {
                trans.DORotate(new Vector3(trans.rotation.eulerAngles.x, trans.rotation.eulerAngles.y - 70, trans.rotation.eulerAngles.z), 0.75f);
            }
        }
        else
        {
            foreach (var trans in arrayTransDoorsLeft)
            {

                trans.DORotate(new Vector3(trans.rotation.eulerAngles.x, trans.rotation.eulerAngles.y - 70, trans.rotation.eulerAngles.z), 0.75f);
            }

            foreach (var trans in arrayTransDoorsRight)
            {
                trans.DORotate(new Vector3(trans.rotation.eulerAngles.x, trans.rotation.eulerAngles.y + 70, trans.rotation.eulerAngles.z), 0.75f);
            }
        }

    }

    private void CheckWayPoint()
    {
        // Arrival radius is 2 m around the current waypoint.
        if (Vector3.Distance(trans.position, path.GetWaypoint(indexNode).position) <= 2)
        {
            var tranWayPoint = path.GetWaypoint(indexNode);
            if (tranWayPoint != null)
            {
                // Every waypoint needs a WaypointSpeed component. A speed of 0 stops the vehicle
                // where it stands.
                var waypointSpeed = tranWayPoint.GetComponent<WaypointSpeed>().speed;
                if (waypointSpeed == 0)
                {
                    Stop();
                }
                else
                {
                    // Lower speed means a heavier and draggier body. Speed 2 gives torque 200,
                    // mass 10000, and drag and angular drag 1; speed 0.5 gives mass 40000 and drag
                    // 4. Abs keeps the values positive for negative speeds.
                    maxSpeed = waypointSpeed * 100;
                    rb.mass = Mathf.Abs(20000f * (1f / waypointSpeed));
                    rb.drag = Mathf.Abs(2 * (1f / waypointSpeed));
                    rb.angularDrag = Mathf.Abs(2 * (1f / waypointSpeed));
                }
            }
            // The last waypoint has no next segment, so nothing is added there.
            if (indexNode < path.waypoints.Length - 1)
                distanceMoved += Vector3.Distance(path.GetWaypoint(indexNode).position, path.GetWaypoint(indexNode + 1).position);
            // The event receives the index after the increment, so reaching waypoint 3 reports 4.
            indexNode++;

            if (checkHaveActionEvent != null)
            {
                checkHaveActionEvent.Invoke(indexNode);
            }
        }

        // GetIndexDrop gives the drop node or -1, and the distance is summed up to it. With
        // waypoints 0, 10, 20, 30 m on a line, drop node 1 and distanceDrop 5, the length is 20;
        // after waypoint 1 is reached distanceMoved is 20, so 0 ≤ 5 fires. With -1 the length is
        // 0, so the check passes at once whenever distanceDrop is not negative.
        if (GetPathIndexNodeLength(transporterHumveeControl.GetIndexDrop(listIndexNode)) - distanceMoved <= distanceDrop && !isDrop)
        {
            if (checkActionDropEvent != null)
            {
                checkActionDropEvent.Invoke(listIndexNode);
            }
            isDrop = true;
        }


        // Past the last waypoint: stop, kill velocity, and let the owner pick a next path, which
        // may call Setup again from inside this event.
        if (indexNode >= path.waypoints.Length)
        {
            Stop();
            rb.velocity = Vector3.zero;
            if (finishPathEvent != null)
                finishPathEvent.Invoke();

        }

        // From the second-last waypoint onward, the volume is faded to 0 over 3 s.
        if (indexNode >= (path.waypoints.Length - 2))
        {
            OnStopAudio();
        }
    }

    /// <summary>
    /// After 0.5 s, fades in from 0 to 15 / distance over 3 s, then every second sets 15 / distance
    /// clamped to 0.05 to 1. At 30 m the volume is 0.5, at 10 m it is clamped to 1, and at 400 m it
    /// is raised to 0.05. The distance is measured to the player position from Setup, not a live
    /// one.
    /// </summary>
    private IEnumerator CheckDistance()
    {
        yield return new WaitForSeconds(0.5f);
        audioS.volume = 0;
        twStartAudio = DOTween.To(() => audioS.volume, x => audioS.volume = x, 15 / Vector3.Distance(trans.position, posPlayer), 3);
        yield return new WaitForSeconds(3);
        while (true)
        {
            yield return new WaitForSeconds(1);
            audioS.volume = 15 / Vector3.Distance(trans.position, posPlayer);
            if (audioS.volume < 0.05f)
            {
                audioS.volume = 0.05f;
            }
            else if (audioS.volume > 1)
            {
                audioS.volume = 1;
            }
        }
    }


    private IEnumerator PlayStopSFX()
    {
        audioS.clip = stopSFX;
        audioS.Play();
        yield return new WaitForSeconds(2);
        audioS.clip = loopMoveSFX;
        audioS.Play();
    }

    /// <summary>
    /// Plays the start clip, then after 2.5 s switches to the looping drive clip.
    /// </summary>
    private IEnumerator PlayResumeSFX()
    {
        audioS.clip = startCarSFX;
        audioS.Play();
        yield return new WaitForSeconds(2.5f);
        audioS.clip = loopMoveSFX;
        audioS.Play();
    }

    /// <summary>
    /// Adds segment i to i+1 for every i up to and including indexNode, stopping before the last
    /// waypoint. With waypoints 0, 10, 20, 30 m and indexNode 1, the result is 10 + 10 = 20; -1
    /// gives 0.
    /// </summary>
    private float GetPathIndexNodeLength(int indexNode)
    {
        float distance = 0;
        for (int i = 0; i < listIndexNode.Count - 1; i++)
        {
            if (i <= indexNode)
            {
                distance += Vector3.Distance(path.GetWaypoint(i).position, path.GetWaypoint(i + 1).position);
            }
        }
        return distance;
    }
}
