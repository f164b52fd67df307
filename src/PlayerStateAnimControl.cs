/*
 * Poses this transform, and rolls the zoom render camera, to match the character state and the
 * current weapon's events. State changes, weapon switches, reload, ready, shell ejection, fire and
 * zoom only set a target local position and rotation; Update eases the transform toward them each
 * frame. Setup must run before Update, since it caches the transform, and it needs a current
 * weapon to subscribe to. Crouch and both cover states have their own fire lean and zoom roll;
 * other states and machine guns stay at the neutral pose.
 */
using System.Collections;
using UnityEngine;

public class PlayerStateAnimControl : SingletonMono<PlayerStateAnimControl>
{

    Transform trans;

    Quaternion currentLocalRotation;
    Vector3 currentLocalPos;
    public float speedRotation = 5f;
    public Transform cameraRenderZoom;
    [SerializeField] WeaponControl weaponControl;
    [SerializeField] CharacterMotor characterMotor;
    
    CharacterState state;
    WeaponAbstract currentWeapon;
    /// <summary>
    /// Cleared by reload, weapon change and ResetToOgrin, and toggled only by OnZoom.
    /// </summary>
    bool isZoom;
    public void Setup ()
    {
        trans = transform;
        // Targets start at the current pose, so nothing moves until an event changes them.
        currentLocalPos = trans.localPosition;
        currentLocalRotation = trans.localRotation;
        characterMotor.onCharacterChangeState += OnCharacterChangeState;
        weaponControl.onChangeWeaponEvent += OnChangeWeaponEvent;
        currentWeapon = weaponControl.currentWeapon;
        currentWeapon.onStartReload += OnStartReload;
        currentWeapon.onReady += ResetToOgrin;
        currentWeapon.onRejectShell += ResetToOgrin;

    }

    /// <summary>
    /// The first argument becomes the tracked weapon. Reload, ready and shell handlers move off the
    /// previous weapon onto it, so only that weapon drives the pose, and zoom is dropped.
    /// </summary>
    private void OnChangeWeaponEvent(WeaponAbstract currentWeapon, WeaponAbstract nextWeapon)
    {
        isZoom = false;
        if (this.currentWeapon != null)
        {
            this.currentWeapon.onStartReload -= OnStartReload;
        }
        if(this.currentWeapon != null)
        {
           
            this.currentWeapon.onRejectShell -= ResetToOgrin;
            this.currentWeapon.onReady -= ResetToOgrin;
            this.currentWeapon.onStartReload -= OnStartReload;
        }
        this.currentWeapon = currentWeapon;
        this.currentWeapon.onStartReload += OnStartReload;
        this.currentWeapon.onReady+= ResetToOgrin;
        this.currentWeapon.onRejectShell += ResetToOgrin;

        SetupPosByState ();
    }

    private void OnCharacterChangeState(CharacterState state)
    {
        this.state = state;
        SetupPosByState();

    }
    void SetupPosByState ()
    {
        // Crouch, cover left and cover right share one pattern: zoomed rolls both this transform
        // and the render camera by 40, 50 or -50 degrees around z, and unzoomed uses the weapon's
        // coverLocalRotation with a level camera. Any other state, and every machine gun, gets the
        // neutral pose.
        if (currentWeapon.weaponType != WeaponType.machine_gun)
        {
            if (state == CharacterState.CROUCH )
            {
                if(isZoom)
                {
                    currentLocalPos = new Vector3(0, 0, 0);
                    currentLocalRotation = Quaternion.Euler(0, 0, 40);
                    cameraRenderZoom.localRotation = Quaternion.Euler(0, 0, 40);
                }
               else
                {
                    currentLocalPos = new Vector3(0, 0, 0);
                    currentLocalRotation = Quaternion.Euler(currentWeapon.coverLocalRotation.x, currentWeapon.coverLocalRotation.y, currentWeapon.coverLocalRotation.z);
                    cameraRenderZoom.localRotation = Quaternion.Euler(0, 0, 0);
                }

            }
            else if (state == CharacterState.COVER_LEFT)
            {
                if (isZoom)
                {
                    currentLocalPos = new Vector3(0, 0, 0);
                    currentLocalRotation = Quaternion.Euler(0, 0, 50);
                    cameraRenderZoom.localRotation = Quaternion.Euler(0, 0, 50);
                }
                else
                {
                    currentLocalPos = new Vector3(0, 0, 0);
                    currentLocalRotation = Quaternion.Euler(currentWeapon.coverLocalRotation.x, currentWeapon.coverLocalRotation.y, currentWeapon.coverLocalRotation.z);
                    cameraRenderZoom.localRotation = Quaternion.Euler(0, 0, 0);
                }
               
            }
            else if (state == CharacterState.COVER_RIGHT)
            {
                if (isZoom)
                {
                    currentLocalPos = new Vector3(0, 0, 0);
                    currentLocalRotation = Quaternion.Euler(0, 0, -50);
                    cameraRenderZoom.localRotation = Quaternion.Euler(0, 0, -50);
                }
                else
                {
                    currentLocalPos = new Vector3(0, 0, 0);
                    currentLocalRotation = Quaternion.Euler(currentWeapon.coverLocalRotation.x , currentWeapon.coverLocalRotation.y, currentWeapon.coverLocalRotation.z);
                    cameraRenderZoom.localRotation = Quaternion.Euler(0, 0, 0);
                }
            }
            else
            {
                currentLocalRotation = Quaternion.Euler(0, 0, 0);
                currentLocalPos = Vector3.zero;
                cameraRenderZoom.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
        else
        {
            currentLocalRotation = Quaternion.Euler(0, 0, 0);
            currentLocalPos = Vector3.zero;
            cameraRenderZoom.localRotation = Quaternion.Euler(0, 0, 0);
        }

    }

    /// <summary>
    /// Zoom is cleared and neutral values are set, but SetupPosByState then rewrites all three in
    /// every branch, so the result is the unzoomed pose for the current state.
    /// </summary>
    private void ResetToOgrin()
    {
        isZoom = false;
        currentLocalRotation = Quaternion.Euler(0, 0, 0);
        currentLocalPos = Vector3.zero;
        cameraRenderZoom.localRotation = Quaternion.Euler(0, 0, 0);
        SetupPosByState();
    }
    void OnStartReload ()
    {
        isZoom = false;
        // In crouch or cover the weapon drops to its cover rotation; elsewhere the pose and camera
        // go neutral.
        if(state == CharacterState.CROUCH || state == CharacterState.COVER_LEFT || state ==CharacterState.COVER_RIGHT)
        {
            currentLocalPos = new Vector3(0, 0, 0);
            currentLocalRotation = Quaternion.Euler(currentWeapon.coverLocalRotation.x, currentWeapon.coverLocalRotation.y, currentWeapon.coverLocalRotation.z);
        }
        else
        {
            currentLocalRotation = Quaternion.Euler(0, 0, 0);
            currentLocalPos = Vector3.zero;
            cameraRenderZoom.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }
    void Update ()
    {
        // Each frame closes a fraction of the remaining gap: at 60 fps rotation covers 12/60 = 0.2
        // and position 5/60, about 0.083, so rotation settles faster.
        trans.localRotation = Quaternion.Slerp(trans.localRotation, currentLocalRotation, Time.deltaTime * 12);
        trans.localPosition = Vector3.Lerp(trans.localPosition, currentLocalPos, Time.deltaTime * 5);
    }

    public void OnFire (bool fire ,System.Action callback)
    {
        // Cancels a still-pending delayed callback from an earlier press; that callback then never
        // runs.
        StopCoroutine("ShowFire");
        if (isZoom)
        {
            // While zoomed the callback runs at once and the pose is left alone.
            callback();
            return;
        }
        // During loading the call returns without running the callback.
        if (currentWeapon.IsLoading) return;
        if (fire)
        {
            // Crouch and cover lean the weapon out, then ShowFire runs the callback 0.2 seconds
            // later; other states fire at once.
            if (state == CharacterState.CROUCH)
            {
                currentLocalPos = new Vector3(0, 0.04f, 0);
                currentLocalRotation = Quaternion.Euler(0, 0, 40);
                StartCoroutine("ShowFire",callback);
            }
            else if (state == CharacterState.COVER_LEFT)
            {
                currentLocalPos = new Vector3(-0.05f, 0.04f, 0);
                currentLocalRotation = Quaternion.Euler(0, 0, 50);
                StartCoroutine("ShowFire", callback);
                
            }
            else if (state == CharacterState.COVER_RIGHT)
            {
                currentLocalPos = new Vector3(-0.087f, 0.135f, 0);
                currentLocalRotation = Quaternion.Euler(0, 0, -50);
                StartCoroutine("ShowFire", callback);
            }
            else
            {
                callback();
            }
        }
        else
        {
            // Releasing runs the callback first, then returns crouch and cover to the weapon's
            // cover rotation.
            callback();
            if (state == CharacterState.CROUCH || state == CharacterState.COVER_LEFT || state == CharacterState.COVER_RIGHT)
            {
                currentLocalPos = new Vector3(0, 0, 0);
                currentLocalRotation = Quaternion.Euler(currentWeapon.coverLocalRotation.x, currentWeapon.coverLocalRotation.y, currentWeapon.coverLocalRotation.z);
            }
        }
    }

   public void OnZoom ()
    {
        // Zoom cannot toggle while loading; otherwise the weapon is told and the pose is
        // recomputed for the new zoom flag.
        if (currentWeapon.IsLoading) return;
        isZoom = !isZoom;
        currentWeapon.OnZoom();
        SetupPosByState();
    }

    IEnumerator ShowFire (System.Action callback)
    {
        // WaitForSeconds uses scaled time, so a lower Time.timeScale lengthens the delay.
        yield return new WaitForSeconds(0.2f);
        callback();
       

    }
  
}
