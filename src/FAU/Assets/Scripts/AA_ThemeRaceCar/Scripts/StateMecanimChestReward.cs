using UnityEngine;

/// <summary>
/// Same timing pattern as the hide-info state: one flag per state visit, set once timeMiddle
/// seconds have passed.
/// </summary>
public class StateMecanimChestReward : StateMachineBehaviour {
    [SerializeField]
    private float timeMiddle;

    float timer;
    bool isGetMiddle;
    

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reset per entry so a replayed chest state counts from zero again.
        timer = 0;
        isGetMiddle = false;
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        timer += Time.deltaTime;
        if(timer >= timeMiddle && !isGetMiddle)
        {
            isGetMiddle = true;
        }
    }
}
