/*
 * Plays the boss's threat display. OnEnter stops movement, sets the Threaten animator flag and
 * starts WaitFinishThreaten. That routine fires harmless minigun shots toward directThreaten, then
 * resumes the path end unless a heal has begun. Other states read the public threaten flag; the
 * healing state uses it to choose where to resume. Entering also clears isStart, which ends the
 * opening route.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BossMachineShieldThreatenState : FSMState
{
    public BossMachineShieldControl parent;
    public bool threaten;
    private Coroutine waitFinishThreatenRoutine;

    public override void OnEnter()
    {
        parent.isStart = false;
        parent.StopSFX();
        parent.splineMovement.Pause(float.PositiveInfinity);
        parent.dataBinding.Move = 0;
        parent.dataBinding.Threaten = true;
        threaten = true;
        if (waitFinishThreatenRoutine != null) parent.StopCoroutine(waitFinishThreatenRoutine);
        waitFinishThreatenRoutine = parent.StartCoroutine(WaitFinishThreaten());
        // Faces the player only when the path is complete; mid-route the boss keeps its current
        // heading.
        if (parent.isFinishPath)
        {
            Vector3 _direction = (parent.target.position - parent.trans.position);
            Quaternion _lookRotation = Quaternion.LookRotation(_direction, Vector3.up);
            _lookRotation.x = 0;
            _lookRotation.z = 0;
            parent.trans.rotation = _lookRotation;
        }
    }

    /// <summary>
    /// Firing starts at 2.6 s and lasts 0.9 s; threaten clears at 4.5 s.
    /// </summary>
    IEnumerator WaitFinishThreaten()
    {
        yield return new WaitForSeconds(2.6f);
        parent.weaponEnemyNormal.ShootThreaten(parent.directThreaten.position);
        yield return new WaitForSeconds(0.9f);
        parent.weaponEnemyNormal.StopShooting();
        yield return new WaitForSeconds(1f);
        threaten = false;

        // If a heal is running, the healing state decides where to resume, so the path is not
        // restarted here.
        if (parent.healingState.isHealing == false)
        {
            parent.dataBinding.Move = -1;
            parent.OnCallEndPath();
        }
    }

    public override void OnExit()
    {
        parent.weaponEnemyNormal.StopShooting();
        if (waitFinishThreatenRoutine != null) parent.StopCoroutine(waitFinishThreatenRoutine);
        waitFinishThreatenRoutine = null;
        parent.splineMovement.Pause(float.PositiveInfinity);
        threaten = false;
    }
}
