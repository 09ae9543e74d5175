using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Switches between the IState components on this object and its children, found by m_stateName.
/// </summary>
public class StateMachine : Singleton<StateMachine>
{
    public static Action<IState, IState> OnChangedState = (a, b) => { };
    public static Action<string, IState> OnWillDisable = (a, b) => { };

    private Dictionary<string, IState> m_states;
    private IState m_currentState;

    public IState CurrentState { get { return m_currentState; } }

    public void EnableState(string stateName)
    {
        // The states are collected on the first switch, when the scene is complete.
        if (m_states == null)
        {
            m_states = new Dictionary<string, IState>();
            foreach (IState state in GetComponentsInChildren<IState>(true))
            {
                m_states.Add(state.m_stateName, state);
            }
        }

        IState previousState = m_currentState;
        IState nextState = m_states[stateName];

        if (previousState != null)
        {
            OnWillDisable(stateName, previousState);
            previousState.NotifyWillDisable(stateName, true);
            previousState.Disable(nextState);
        }

        Debug.Log("[State] " + stateName);
        m_currentState = nextState;
        nextState.Enable(previousState);

        OnChangedState(previousState, nextState);
    }
}
