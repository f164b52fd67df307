/*
 * Drives a soldier's animation, aim IK and PuppetMaster ragdoll through write-only properties that
 * other scripts set. Awake caches the Animator, the PuppetMaster taken from SoldierMachineControl,
 * and hashed parameter ids, so every setter depends on Awake having run first. The action flags
 * fire Animator triggers only when set to true. Speed and MoveVelocity write numeric parameters,
 * and IsAim tweens the AimIK weight. IsRagdoll hands the body to physics: it turns off the
 * Animator, marks the puppet dead and starts two coroutines that fade the pin and muscle weights.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RootMotion.Dynamics;
using RootMotion.FinalIK;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SoldierMachineDataBiding : MonoBehaviour
{
    [SerializeField]
    public Animator anim;

    [SerializeField]
    private AimIK aim;

    /// <summary>
    /// Holds the running weight tween so a new aim change can kill it first, keeping two tweens
    /// from writing the same weight.
    /// </summary>
    private Tween aimTween;

    /// <summary>
    /// Mirrors the last value given to IsAim, so other code can read the aim state that the
    /// write-only property cannot return.
    /// </summary>
    public bool isAim;



    [Tooltip("The speed of fading out PuppetMaster.pinWeight.")]
    public float fadeOutPinWeightSpeed = 5f;

    [Tooltip("The speed of fading out PuppetMaster.muscleWeight.")]
    public float fadeOutMuscleWeightSpeed = 5f;

    [Tooltip("The muscle weight to fade out to.")]
    public float deadMuscleWeight = 0.3f;

    private PuppetMaster puppetMaster;

    /// <summary>
    /// Parameter names are hashed once in Awake so each setter passes an int id instead of looking
    /// up a string.
    /// </summary>
    private int key_SprintStart,
        key_Speed,
        key_Move_X,
        key_Move_Y,
        key_IsFire,
        key_IsReload,
        key_IsGrenade,
        key_Is_Vault,
        key_Is_Climb,
        key_IsMelee,
        key_IsKick,
        key_JumpFallOff,
        key_Is_BackDown,
        key_IsFireLong,
        key_Crouch;

    public bool Sprint
    {
        set
        {
            // True fires the sprint-start trigger and sets Speed to 4. False only resets Speed to
            // 0 and fires no trigger.
            if (value)
            {
                anim.SetTrigger(key_SprintStart);
                Speed = 4;
            }
            else
                Speed = 0;
        }
    }

    public int Speed
    {
        set { anim.SetInteger(key_Speed, value); }
    }

    public Vector2 MoveVelocity
    {
        set
        {
            anim.SetFloat(key_Move_X, value.x);
            anim.SetFloat(key_Move_Y, value.y);
        }
    }

    public bool IsFire
    {
        set
        {
            if (value)
                anim.SetTrigger(key_IsFire);
        }
    }

    public bool IsFireLong
    {
        set
        {
            if (value)
                anim.SetTrigger(key_IsFireLong);
        }
    }

    public bool IsReload
    {
        set
        {
            if (value)
                anim.SetTrigger(key_IsReload);
        }
    }

    public bool IsGrenade
    {
        set
        {
            if (value)
                anim.SetTrigger(key_IsGrenade);
        }
    }

    public bool Is_Vault
    {
        set
        {
            if (value)
                anim.SetTrigger(key_Is_Vault);
        }
    }

    public bool Is_Climb
    {
        set
        {
            if (value)
                anim.SetTrigger(key_Is_Climb);
        }
    }

    public bool IsMelee
    {
        set
        {
            if (value)
            {
                anim.SetTrigger(key_IsMelee);
            }
        }
    }

    public bool IsKick
    {
        set
        {
            if (value)
                anim.SetTrigger(key_IsKick);
        }
    }
    public bool IsCrouch
    {
        set
        {
            if (value)
            {
                anim.SetTrigger(key_Crouch);
            }
        }
    }

    /// <summary>
    /// True disables the PuppetMaster so physics does not fight the fall-off animation. False
    /// returns it to Kinematic mode.
    /// </summary>
    public bool IsJumpFallOff
    {
        set
        {
            if (value)
            {
                puppetMaster.mode = PuppetMaster.Mode.Disabled;

                anim.SetTrigger(key_JumpFallOff);
            }
            else
                puppetMaster.mode = PuppetMaster.Mode.Kinematic;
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

                // Fades the weight in over one second from its current value, so a half-finished
                // fade-out resumes from where it stopped.
                aimTween = DOTween.To(() => aim.solver.IKPositionWeight, x => aim.solver.IKPositionWeight = x, 1f, 1f);
            }
            else
            {
                if (aimTween != null)
                {
                    aimTween.Kill();
                }

                // Fading out takes half a second, twice as fast as fading in.
                aimTween = DOTween.To(() => aim.solver.IKPositionWeight, x => aim.solver.IKPositionWeight = x, 0f, 0.5f);
            }
        }
    }

    public bool IsRagdoll
    {
        set
        {
            // The Animator is off for as long as the soldier is a ragdoll. Setting false turns it
            // back on and sets the puppet Alive.
            anim.enabled = !value;
            if (value)
            {
                DyingEffect();

                // Dropping the aim weight keeps the IK from bending the ragdoll's spine toward the
                // target.
                IsAim = false;
            }
            else
                puppetMaster.state = PuppetMaster.State.Alive;
        }
    }

    public bool IsActiveRagdoll
    {
        set
        {
            if (value)
            {
                // Setting true deactivates the PuppetMaster's GameObject, and setting false
                // reactivates it.
                puppetMaster.gameObject.SetActive(false);

                IsAim = false;
            }
            else
            {
                puppetMaster.gameObject.SetActive(true);
            }
        }
    }

    void Awake()
    {
        anim = gameObject.GetComponent<Animator>();
        puppetMaster = gameObject.GetComponent<SoldierMachineControl>().puppetMaster;

        key_SprintStart = Animator.StringToHash("SprintStart");
        key_Speed = Animator.StringToHash("Speed");
        key_Move_X = Animator.StringToHash("Move_X");
        key_Move_Y = Animator.StringToHash("Move_Y");
        key_IsFire = Animator.StringToHash("IsFire");
        key_IsReload = Animator.StringToHash("IsReload");
        key_IsGrenade = Animator.StringToHash("IsGrenade");
        key_Is_Vault = Animator.StringToHash("Is_Vault");
        key_Is_Climb = Animator.StringToHash("Is_Climb");
        key_IsMelee = Animator.StringToHash("IsMelee");
        key_IsKick = Animator.StringToHash("IsKick");
        key_JumpFallOff = Animator.StringToHash("JumpFallOff");
        key_Is_BackDown = Animator.StringToHash("Is_BackDown");
        key_IsFireLong = Animator.StringToHash("IsFireLong");
        key_Crouch = Animator.StringToHash("IsCrouch");
    }

    /// <summary>
    /// Marks the puppet dead and switches it to Active mode so its muscles drive the body, then
    /// fades the pin and muscle weights.
    /// </summary>
    private void DyingEffect()
    {
        puppetMaster.state = PuppetMaster.State.Dead;
        puppetMaster.mode = PuppetMaster.Mode.Active;

        if (puppetMaster != null)
        {
            // Stops any fades still running from an earlier call so only one pair of coroutines
            // writes the weights.
            StopAllCoroutines();
            StartCoroutine(FadeOutPinWeight());
            StartCoroutine(FadeOutMuscleWeight());
        }
    }

    /// <summary>
    /// Lowers pinWeight toward 0 by fadeOutPinWeightSpeed per second. For example, a weight of 1 at
    /// speed 5 reaches 0 after 0.2 seconds, about 12 frames at 60 fps.
    /// </summary>
    private IEnumerator FadeOutPinWeight()
    {
        while (puppetMaster.pinWeight > 0f)
        {
            puppetMaster.pinWeight = Mathf.MoveTowards(puppetMaster.pinWeight, 0f, Time.deltaTime * fadeOutPinWeightSpeed);
            yield return null;
        }
    }

    private IEnumerator FadeOutMuscleWeight()
    {
        // The exact comparison still ends the loop, because MoveTowards returns the target itself
        // once it is within one step.
        while (puppetMaster.muscleWeight != deadMuscleWeight)
        {
            puppetMaster.muscleWeight =
                Mathf.MoveTowards(puppetMaster.muscleWeight, deadMuscleWeight, Time.deltaTime * fadeOutMuscleWeightSpeed);
            yield return null;
        }
    }
}
