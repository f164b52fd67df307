/*
 * Wraps a soldier's Animator, AimIK and PuppetMaster behind write-only properties. Awake caches
 * the hashed parameter ids, so no setter should run before it. Trigger setters fire on true and
 * ignore false. Sprint also sets Speed, IsJumpFallOff switches the PuppetMaster mode, IsAim tweens
 * the IK weight, and IsRagdoll kills the puppet and fades its weights over several frames.
 */
using System.Collections;
using System.Collections.Generic;
using RootMotion.Dynamics;
using UnityEngine;
using DG.Tweening;
using RootMotion.FinalIK;

[RequireComponent(typeof(Animator))]
public class SoldierRifleDataBiding : MonoBehaviour
{
    [SerializeField]
    public Animator anim;
    [SerializeField]
    AimIK aim;
    Tween aimTween;
    /// <summary>
    /// The last value given to IsAim, readable by other code while the weight is still tweening.
    /// </summary>
    public bool isAim = false;

    [Tooltip("The speed of fading out PuppetMaster.pinWeight.")]
    public float fadeOutPinWeightSpeed = 5f;

    [Tooltip("The speed of fading out PuppetMaster.muscleWeight.")]
    public float fadeOutMuscleWeightSpeed = 5f;

    /// <summary>
    /// The muscle weight ends at this value, not at zero, so the dead body keeps some stiffness.
    /// </summary>
    [Tooltip("The muscle weight to fade out to.")]
    public float deadMuscleWeight = 0.3f;

    PuppetMaster puppetMaster;

    /// <summary>
    /// Animator parameter name hashes, filled in Awake and used by every setter.
    /// </summary>
    int key_SprintStart;
    int key_Speed;
    int key_Move_X;
    int key_Move_Y;
    int key_IsFire;
    int key_IsReload;
    int key_IsGrenade;
    int key_Is_Vault;
    int key_Is_Climb;
    int key_In_Cover;
    int key_In_Aim_Cover;
    int key_Out_Aim_Cover;
    int key_IsMelee;
    int key_IsKick;
    int key_JumpFallOff;
    int key_LeaveCar;
    int key_ClimbHumvee;
    int key_Side;
    int key_Height;

    /// <summary>
    /// True fires SprintStart and sets Speed to 4; false only sets Speed to 0.
    /// </summary>
    public bool Sprint
    {
        set
        {
            if (value)
            {
                anim.SetTrigger(key_SprintStart);
                Speed = 4;
            }
            else
            {
                Speed = 0;
            }
        }
    }

    public int Side
    {
        set
        {
            anim.SetInteger(key_Side, value);
        }
    }

    public int Height
    {
        set
        {
            anim.SetInteger(key_Height, value);
        }
    }


    public int Speed
    {
        set
        {
            anim.SetInteger(key_Speed, value);
        }
    }

    /// <summary>
    /// x is the sideways blend and y the forward blend.
    /// </summary>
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
            {
                anim.SetTrigger(key_IsFire);
            }
        }
    }

    public bool IsReload
    {
        set
        {
            if (value)
            {
                anim.SetTrigger(key_IsReload);
            }
        }
    }

    public bool IsGrenade
    {
        set
        {
            if (value)
            {
                anim.SetTrigger(key_IsGrenade);
            }
        }
    }

    public bool Is_Vault
    {
        set
        {
            if (value)
            {
                anim.SetTrigger(key_Is_Vault);
            }
        }
    }

    public bool Is_Climb
    {
        set
        {
            if (value)
            {
                anim.SetTrigger(key_Is_Climb);
            }
        }
    }

    public bool In_Cover
    {
        set
        {
            if (value)
            {
                anim.SetTrigger(key_In_Cover);
            }
        }
    }

    public bool In_Aim_Cover
    {
        set
        {
            if (value)
            {
                anim.SetTrigger(key_In_Aim_Cover);
            }
        }
    }

    public bool Out_Aim_Cover
    {
        set
        {
            if (value)
            {
                anim.SetTrigger(key_Out_Aim_Cover);
            }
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
            {
                anim.SetTrigger(key_IsKick);
            }
        }
    }

    /// <summary>
    /// True disables the puppet so the jump can move the transform freely and fires the jump
    /// trigger. False sets Kinematic, whatever the earlier mode was.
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
            {
                puppetMaster.mode = PuppetMaster.Mode.Kinematic;
            }
        }
    }

    public bool IsLeaveCar
    {
        set
        {
            if (value)
            {
                anim.SetTrigger(key_LeaveCar);
            }
        }
    }

    /// <summary>
    /// This is a bool parameter, so false clears it, unlike the trigger setters.
    /// </summary>
    public bool IsClimHumvee
    {
        set
        {
            anim.SetBool(key_ClimbHumvee, value);
        }
    }

    /// <summary>
    /// Each change kills the running tween first so two tweens never fight over the weight. Raising
    /// takes 1 s and lowering 0.5 s, both starting from the current weight; for example, lowering
    /// from 0.6 reaches 0 half a second later.
    /// </summary>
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

                aimTween = DOTween.To(() => aim.solver.IKPositionWeight, x => aim.solver.IKPositionWeight = x, 1, 1f);
            }
            else
            {
                if (aimTween != null)
                {
                    aimTween.Kill();
                }

                aimTween = DOTween.To(() => aim.solver.IKPositionWeight, x => aim.solver.IKPositionWeight = x, 0, .5f);
            }
        }
    }

    /// <summary>
    /// True kills the puppet and lowers aim. False only sets the state back to Alive and leaves the
    /// pin and muscle weights as they were faded.
    /// </summary>
    public bool IsRagdoll
    {
        set
        {
            if (value)
            {
                DyingEffect();
                IsAim = false;
            }
            else
            {
                puppetMaster.state = PuppetMaster.State.Alive;
            }
        }
    }

    void Awake()
    {
        anim = gameObject.GetComponent<Animator>();
        // Needs a SoldierControl on the same object to reach the PuppetMaster.
        puppetMaster = gameObject.GetComponent<SoldierControl>().puppetMaster;
        key_SprintStart = Animator.StringToHash("SprintStart");
        key_Speed = Animator.StringToHash("Speed");
        key_Move_X = Animator.StringToHash("Move_X");
        key_Move_Y = Animator.StringToHash("Move_Y");
        key_IsFire = Animator.StringToHash("IsFire");
        key_IsReload = Animator.StringToHash("IsReload");
        key_IsGrenade = Animator.StringToHash("IsGrenade");
        key_Is_Vault = Animator.StringToHash("Is_Vault");
        key_Is_Climb = Animator.StringToHash("Is_Climb");
        key_In_Cover = Animator.StringToHash("In_Cover");
        key_In_Aim_Cover = Animator.StringToHash("In_Aim_Cover");
        key_Out_Aim_Cover = Animator.StringToHash("Out_Aim_Cover");
        key_IsMelee = Animator.StringToHash("IsMelee");
        key_IsKick = Animator.StringToHash("IsKick");
        key_JumpFallOff = Animator.StringToHash("JumpFallOff");
        key_LeaveCar = Animator.StringToHash("LeaveCar");
        key_ClimbHumvee = Animator.StringToHash("ClimbHumvee");
        key_Side = Animator.StringToHash("Side");
        key_Height = Animator.StringToHash("Height");
    }

    /// <summary>
    /// Marks the puppet dead and active so physics takes over, then restarts both fades after
    /// stopping any earlier ones.
    /// </summary>
    void DyingEffect()
    {
        puppetMaster.state = PuppetMaster.State.Dead;
        puppetMaster.mode = PuppetMaster.Mode.Active;

        if (puppetMaster != null)
        {
            StopAllCoroutines();
            StartCoroutine(FadeOutPinWeight());
            StartCoroutine(FadeOutMuscleWeight());
        }
    }

    IEnumerator FadeOutPinWeight()
    {
        while (puppetMaster.pinWeight > 0f)
        {
            // At speed 5 and 60 fps, each frame removes about 0.083, so a pin weight of 1 reaches
            // 0 in about 0.2 s.
            puppetMaster.pinWeight = Mathf.MoveTowards(puppetMaster.pinWeight, 0f, Time.deltaTime * fadeOutPinWeightSpeed);
            yield return null;
        }
    }

    IEnumerator FadeOutMuscleWeight()
    {
        // MoveTowards lands exactly on its target, so this inequality loop ends. A weight below
        // deadMuscleWeight is raised up to it.
        while (puppetMaster.muscleWeight != deadMuscleWeight)
        {
            puppetMaster.muscleWeight = Mathf.MoveTowards(puppetMaster.muscleWeight, deadMuscleWeight, Time.deltaTime * fadeOutMuscleWeightSpeed);
            yield return null;
        }
    }
}
