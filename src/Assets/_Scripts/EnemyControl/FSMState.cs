/// <summary>One state of an enemy's state machine: EnemyControl.GoToState enters it, and its Update ticks it.</summary>
[System.Serializable]
public class FSMState
{
    public virtual void OnEnter()
    {
    }

    public virtual void OnEnter(object userData)
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnExit()
    {
    }
}
