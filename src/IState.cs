using UnityEngine;

/// <summary>
/// Base of the game states. A state's component is enabled only while it is the current state, so
/// its own Update and FixedUpdate run only then.
/// </summary>
public abstract class IState : MonoBehaviour
{
    public string m_stateName;

    void Awake()
    {
        StateMachine.OnWillDisable += OnAnyStateWillDisable;
        enabled = false;
    }

    void OnDestroy()
    {
        StateMachine.OnWillDisable -= OnAnyStateWillDisable;
    }

    public virtual void Enable(IState previousState)
    {
        enabled = true;
    }

    public virtual void Disable(IState nextState = null)
    {
        enabled = false;
    }

    public virtual void NotifyWillDisable(string nextStateName, bool useAnimation)
    {
    }

    protected virtual void OnAnyStateWillDisable(string nextStateName, IState state)
    {
    }

    public void ChangeState(string stateName)
    {
        Singleton<StateMachine>.Instance.EnableState(stateName);
    }
}
