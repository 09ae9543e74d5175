/*
 * Runs the game-over screen: on enable it sends a "game over" analytics event with the session's
 * coins and distance, then shows the "GameOver" screen. While the state is active, Update eases
 * the pause time scale down to 0, and Disable sets it back to 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class GameOverState : IState
{
    private UIView m_gameOverView;

    public override void Enable(IState previousState)
    {
        string eventName = "game over";
        IDictionary<string, object> paramDict = new Dictionary<string, object>();
        paramDict.Add("coins", Singleton<PlayerData>.Instance.MoneyInGameSession);
        paramDict.Add("distance", Singleton<PlayerData>.Instance.DistanceInGameSession);

        Analytics.CustomEvent(eventName, paramDict);

        base.Enable(previousState);

        m_gameOverView = Singleton<GuiManager>.Instance.ShowView(GuiManager.ViewType.Screen, "GameOver");
    }

    public override void Disable(IState nextState = null)
    {
        base.Disable(nextState);

        m_gameOverView.HideWithAnimation();

        // Restores the full pause time scale that Update keeps driving toward 0 while this state
        // is active.
        Singleton<GameSystem>.Instance.TimeScaleForPause = 1.0f;
    }

    public override void NotifyWillDisable(string nextStateName, bool useAnimation)
    {
        base.NotifyWillDisable(nextStateName, useAnimation);

        if (m_gameOverView != null)
        {
            if (useAnimation)
            {
                m_gameOverView.HideWithAnimation();
            }
            else
            {
                m_gameOverView.Hide();
            }
        }
    }

    void Update()
    {
        // Subtracts 3 per second of frame time and clamps to 0..1, so from 1 it reaches 0 in about
        // a third of a second (20 frames at 60 fps, each taking off 0.05).
        float val = Singleton<GameSystem>.Instance.TimeScaleForPause - Time.deltaTime * 3.0f;
        Singleton<GameSystem>.Instance.TimeScaleForPause = Mathf.Clamp(val, 0.0f, 1.0f);
    }
}
