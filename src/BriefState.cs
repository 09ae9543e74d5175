/*
 * Pauses the game while the "Brief" window is up: enabling sets the game time scale to 0 and opens
 * the window, and disabling sets the scale back to 1 and hides that window with its animation.
 */
using UnityEngine;

public class BriefState : IState 
{
    UIView m_briefWindow;

    public override void Enable(IState previousState)
    {
        base.Enable(previousState);

        Singleton<GameSystem>.Instance.TimeScale = 0.0f;
        m_briefWindow = Singleton<GuiManager>.Instance.ShowView(GuiManager.ViewType.Window, "Brief");
    }

    public override void Disable(IState nextState = null)
    {
        base.Disable(nextState);

        Singleton<GameSystem>.Instance.TimeScale = 1.0f;
        m_briefWindow.HideWithAnimation();
    }

    public override void NotifyWillDisable(string nextStateName, bool useAnimation)
    {
        base.NotifyWillDisable(nextStateName, useAnimation);
    }
}
