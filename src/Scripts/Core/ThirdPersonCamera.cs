/*
 * Drives a third-person follow camera in LateUpdate: mouse input, or a scripted drift after death,
 * becomes yaw and pitch angles. These are clamped, combined with the target's heading and the
 * current state's pivot, offset and orientation, and used to place the camera and aim it. Public
 * calls change shared fields that the frame loop reads. ChangeCameraState and ZoomCamera alter the
 * current CameraState, and SettingLimit and PlayerStart set the limits the loop eases towards.
 * PlayerDead and LastHitAction set islastHit so that tweens, not LateUpdate, position the camera.
 * Awake must build dicCameraState before ChangeCameraState is called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[RequireComponent(typeof(Camera))]
public class ThirdPersonCamera : MonoBehaviour
{
    public CharacterMotor characterMotor;

    [Tooltip("Target character motor.")]
    public Transform Target;

    [Range(0f, 10f)]
    [Tooltip("Multiplier for horizontal camera rotation.")]
    public float HorizontalRotateSpeed = 0.9f;

    [Range(0f, 10f)]
    [Tooltip("Multiplier for vertical camera rotation.")]
    public float VerticalRotateSpeed = 1f;

    [Tooltip("Camera settings for all gameplay situations.")]
    public CameraStates States = CameraStates.GetDefault();

    /// <summary>
    /// Starts at 1 and LateUpdate only eases it towards 1, so the follow weights built from it stay
    /// 1 and the smoothed target position and rotation match the target every frame.
    /// </summary>
    private float _motorPivotSpeed = 1f;

    [HideInInspector]
    public float Horizontal;

    [HideInInspector]
    public float Vertical;

    /// <summary>
    /// Values in use this frame; LateUpdate eases each one towards the matching field of state, so
    /// a state change blends in rather than jumping.
    /// </summary>
    private Vector3 _pivot;
    private Vector3 _offset;
    private Vector3 _orientation;
    private Vector3 _motorPosition;
    private Quaternion _motorRotation;

    /// <summary>
    ///     Scene default camera.
    /// </summary>
    [SerializeField] private Camera _camera;

    /// <summary>
    /// Smoothed input; PlayerDead reads the sign of its x to keep the death drift turning the way
    /// the player last turned.
    /// </summary>
    private Vector3 deltaMouseOld;

    // Delta mouse axis.
    public Vector3 deltaMouse { get; set; }
    public Camera Cam { get { return _camera; } }
    public float crosshairCurentDrop;
    public CameraState state;
    private bool _isZoom;

    /// <summary>
    /// The X limits bound Vertical (pitch) and the Y limits bound Horizontal (yaw); these live
    /// values ease towards the new_ fields each frame.
    /// </summary>
    public float Min_X = -45;
    public float Max_X = 75f;
    public float Min_Y = -60;
    public float Max_Y = 60;

    private float new_Min_X = -45;
    private float new_Max_X = 75f;
    private float new_Min_Y = -60;
    private float new_Max_Y = 60;

    public bool isZoom { get => _isZoom; set => _isZoom = value; }

    private Transform transThird;
    private Vector3 rotOriginZoom;
    private bool isSetRotOriginZoom;
    public Camera camRenderTex;

    public Vector3 localBreath = Vector3.zero;

    /// <summary>
    /// The dictionary indexer throws for any CharacterState not listed in Awake.
    /// </summary>
    public void ChangeCameraState(CharacterState characterState)
    {
        state = dicCameraState[characterState];
    }

    /// <summary>
    /// Only sets targets, which the live limits reach gradually. Note that the default Max_X of 45
    /// is lower than the field's starting value of 75.
    /// </summary>
    public void SettingLimit(float Min_X = -45, float Max_X = 45, float Min_Y = -60, float Max_Y = 60)
    {
        new_Min_X = Min_X;
        new_Max_X = Max_X;
        new_Min_Y = Min_Y;
        new_Max_Y = Max_Y;
    }

    /// <summary>
    /// Signed heading in degrees on the XZ plane, measured from +Z: (0,0,1) gives 0, (1,0,0) gives
    /// 90 and (-1,0,0) gives -90.
    /// </summary>
    public static float AngleOfVector(Vector3 vector)
    {
        Vector2 angle2D = new Vector2(vector.z, vector.x);

        if (angle2D.sqrMagnitude > 0.01f)
            angle2D.Normalize();

        float signedAngleZ = (angle2D.y < 0.0f) ? -1.0f : 1.0f;
        float angle = Vector2.Angle(Vector2.right, angle2D) * signedAngleZ;
        return angle;
    }

    public bool isDisableControl;

    private void Awake()
    {
        // A disabled camera skips all setup, leaving state and dicCameraState unassigned.
        if (isDisableControl) return;

        new_Min_X = Min_X;
        new_Max_X = Max_X;
        new_Min_Y = Min_Y;
        new_Max_Y = Max_Y;
        // Set camera default position.
        _offset = States.Default.Offset;
        _camera.depthTextureMode = DepthTextureMode.Depth;

        // Set default state.
        state = States.Default;

        transThird = this.transform;

        // ZOOM maps to the Aim settings; each of the other poses maps to the settings of the
        // matching name.
        dicCameraState = new System.Collections.Generic.Dictionary<CharacterState, CameraState>() { { CharacterState.NORMAL, States.Default }, { CharacterState.COVER_LEFT, States.CoverLeft }, { CharacterState.COVER_RIGHT, States.CoverRight }, { CharacterState.ZOOM,States.Aim },
            { CharacterState.CROUCH,States.Crouch},{ CharacterState.LEFT,States.Left},{ CharacterState.RIGHT,States.Right}};
    }

    public System.Collections.Generic.Dictionary<CharacterState, CameraState> dicCameraState;

    void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so post-processing is on only after a
        // Graphics value of 3 has been saved.
        if (PlayerPrefs.GetInt("Graphics") == 3)
        {
            GetComponent<PostProcessLayer>().enabled = true;
        }
        else
        {
            GetComponent<PostProcessLayer>().enabled = false;
        }
    }

    [SerializeField] private GameObject cameraWeaponObject;

    private void LateUpdate()
    {
        // In both scripted cases the isDisableControl return below is not reached, so the camera
        // keeps moving.
        if (isPlayerDead)
        {
            deltaMouse = new Vector3(dirHorizontal, dirVertical, 0);
        }
        else if (isPlayerStart)
        {
            deltaMouse = Vector3.zero;
        }
        else
        {
            crosshairCurentDrop = InputManager.crosshairCurentDrop;
            deltaMouse = InputManager.deltaMouse;
            // A disabled camera still records the crosshair drop and mouse delta but is not moved.
            if (isDisableControl) return;
        }

        deltaMouseOld = Vector3.Lerp(deltaMouseOld, deltaMouse, Time.deltaTime * 5);

        // Calculate rotation.
        Horizontal = Mathf.LerpAngle(Horizontal, Horizontal + (deltaMouse.x * 0.1f) * HorizontalRotateSpeed * Time.timeScale, Time.deltaTime * 120);
        // When deltaTime * 120 reaches 1, as it does at 120 fps or lower, LerpAngle lands on the
        // full step. For example, a mouse x of 10 at speed 0.9 and timeScale 1 adds 0.9 degrees.
        // Vertical subtracts, so positive y input pitches the camera up.
        Vertical = Mathf.LerpAngle(Vertical, Vertical - deltaMouse.y * 0.1f * VerticalRotateSpeed * Time.timeScale, Time.deltaTime * 120);

        // The fixed range is applied first and the configurable limits second, so the second clamp
        // wins where the two ranges disagree.
        Vertical = Mathf.Clamp(Vertical, -45f, 70f);
        Horizontal = Mathf.Clamp(Horizontal, Min_Y, Max_Y);
        Vertical = Mathf.Clamp(Vertical, Min_X, Max_X);

        var motorPosition = Target.transform.position;
        var motorRotation = Target.transform.localRotation;

        _motorPivotSpeed = Mathf.Lerp(_motorPivotSpeed, 1f, Time.deltaTime * 5);
        _motorPosition = Vector3.Lerp(_motorPosition, motorPosition, Mathf.Lerp(Time.deltaTime * 5f, 1f, _motorPivotSpeed));
        _motorRotation = Quaternion.Slerp(_motorRotation, motorRotation, Mathf.Lerp(Time.deltaTime * 3f, 1f, _motorPivotSpeed));

        // Any mouse movement, or a zoomed sniper, cancels the breathing sway for this frame.
        if (deltaMouse.magnitude > 0)
        {
            localBreath = Vector3.zero;
        }
        if (weaponControl.currentWeapon.isWeaponSniper && weaponControl.currentWeapon.isZoom)
        {
            localBreath = Vector3.zero;
        }

        // Yaw adds the target's world heading, so Horizontal is measured from the direction the
        // target faces.
        var eulerAngles = Quaternion.Euler(
            Vertical + _orientation.x + crosshairCurentDrop + localBreath.x,
            Horizontal + _orientation.y + Target.transform.eulerAngles.y + localBreath.y, 0f);
        // Calculate camera position.
        if (!islastHit)
        {
            // Skipped while islastHit is set, so placement by PlayerDead or LastHitAction is kept.
            // Otherwise the pivot is rotated by the target's rotation and the offset by the camera
            // angles, and the look point lies 10 units ahead.
            var _cameraPosition = _motorRotation * _pivot + _motorPosition;

            // Set final position.
            cameraPosition = _cameraPosition + (eulerAngles * _offset);
            cameraTarget = _motorPosition + _pivot + eulerAngles * Vector3.forward * 10;

            transform.position = cameraPosition;
            // Look at player head.
            transform.LookAt(cameraTarget);
        }

        // Lerp values.
        _pivot = Vector3.Lerp(_pivot, state.Pivot, Time.deltaTime * 6);
        // Easing runs after placement, so a state change first shows on the next frame.
        _offset = Vector3.Lerp(_offset, state.Offset, Time.deltaTime * 6);
        _orientation = Vector3.Lerp(_orientation, state.Orientation, Time.deltaTime * 6);

        // The limits ease at deltaTime, about 1.7 percent per frame at 60 fps, far slower than the
        // state blend.
        Min_X = Mathf.Lerp(Min_X, new_Min_X, Time.deltaTime);
        Max_X = Mathf.Lerp(Max_X, new_Max_X, Time.deltaTime);
        Min_Y = Mathf.Lerp(Min_Y, new_Min_Y, Time.deltaTime);
        Max_Y = Mathf.Lerp(Max_Y, new_Max_Y, Time.deltaTime);
    }

    public void ZoomCamera(bool isZoom_)
    {
        // Guards against stacking: zooming in subtracts Zoom from FOV and halves both speeds, and
        // zooming out reverses this. For example, FOV 60 with Zoom 20 goes to 40 and back, and a
        // speed of 0.9 goes to 0.45 and back.
        if (isZoom == isZoom_) return;
        isZoom = isZoom_;
        state.isZoom = isZoom;
        if (isZoom)
        {
            state.FOV -= state.Zoom;
            HorizontalRotateSpeed /= 2;
            VerticalRotateSpeed /= 2;
        }
        else
        {
            state.FOV += state.Zoom;
            HorizontalRotateSpeed *= 2;
            VerticalRotateSpeed *= 2;
        }
    }

    private bool isPlayerDead;
    private bool isPlayerStart;
    private float dirHorizontal, dirVertical;

    public void PlayerDead(Transform enemyTrans = null, System.Action callback = null)
    {
        this.transform.SetParent(null);

        cameraWeaponObject.SetActive(false);
        camRenderTex.gameObject.SetActive(false);

        // With a killer, the shake starts after 0.1 s and then moves the camera one unit along the
        // enemy's forward and calls back. After 0.32 s the camera turns towards where it stood
        // when this was called, and the drift flags are then set.
        if (enemyTrans != null)
        {
            islastHit = true;
            dirHorizontal = 0;
            targetMove = enemyTrans.position;
            var startForward = transform.position;
            ZoomCamera(false);
            transform.DOShakeRotation(0.2f, 50, 1, 20, true).OnComplete(() =>
            {
                this.transform.position = this.transform.position + 1 * enemyTrans.forward;
                callback?.Invoke();
            }).SetDelay(0.1f);

            transform.DOLookAt(startForward, 0.25f).OnComplete(() =>
            {
                isPlayerDead = true;
                new_Max_Y = 80;
                new_Min_Y = -80;
                dirVertical = 1.5f;
                if (deltaMouseOld.x > 0) dirHorizontal = 0.5f;
                else
                    dirHorizontal = -0.5f;
            }).SetDelay(0.32f);
        }
        else
        {
            // Drift starts at once: each frame LateUpdate feeds (±0.5, 1.5) as input and the yaw
            // limits widen to ±80. This branch never invokes callback.
            isPlayerDead = true;
            new_Max_Y = 80;
            new_Min_Y = -80;
            dirVertical = 1.5f;
            if (deltaMouseOld.x > 0) dirHorizontal = 0.5f;
            else
                dirHorizontal = -0.5f;
        }
    }

    public void PlayerStart(bool is_start)
    {
        // Passing true zeroes input and sends every target limit to 0, easing the view to centre;
        // passing false restores the SettingLimit defaults.
        isPlayerStart = is_start;
        if (isPlayerStart)
        {
            new_Max_Y = 0;
            new_Min_Y = 0;
            new_Max_X = new_Min_X = 0;
        }
        else
        {
            SettingLimit();
        }
    }

    public void LastHitAction(Transform target, System.Action callback)
    {
        // Set in every branch, including a null target, so LateUpdate stops positioning the
        // camera.
        islastHit = true;

        if (target != null)
        {
            // Targets farther than 10 units raise the camera 2 units and tween to the LastHit FOV,
            // while nearer ones raise it 1 unit and tween to 30. In both cases the camera faces
            // the target and, after 1.5 s, restores timeScale to 1 and calls back.
            if (Vector3.Distance(target.position, this.transform.position) > 10)
            {
                targetMove = target.position;

                transform.position = new Vector3(transform.position.x, transform.position.y + 2f, transform.position.z);
                dirlastHit = (target.position - transform.position).normalized;

                transform.forward = dirlastHit;

                state = States.LastHit;
                _camera.DOFieldOfView(state.FOV, 1.5f).OnComplete(() =>
                {
                    Time.timeScale = 1f;
                    callback();
                });
            }
            else
            {
                targetMove = target.position;
                this.transform.position = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);
                dirlastHit = (target.position - transform.position).normalized;
                transform.forward = dirlastHit;
                state = States.LastHit;
                _camera.DOFieldOfView(30f, 1.5f).OnComplete(() =>
                {
                    Time.timeScale = 1f;
                    callback();
                });
            }
        }
        else
        {
            // callback is invoked without a null check in every branch, so it must be supplied.
            callback();
        }

        // The weapon camera and the render-texture camera are hidden in every case, as in
        // PlayerDead.
        cameraWeaponObject.SetActive(false);
        camRenderTex.gameObject.SetActive(false);
    }

    private bool islastHit;
    private Vector3 targetMove;

    [SerializeField]
    private WeaponControl weaponControl;

    private Vector3 cameraPosition;
    private Vector3 cameraTarget;

    private Vector3 dirlastHit;
    public float speedWeaponRoot = 10;
}
