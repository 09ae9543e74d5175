/*
 * Pauses play: enabling shows the "Pause" window and sets the game state to Pause, and Disable
 * sets it back to Play and hides the window. NotifyWillDisable also restores Play and hides the
 * view with or without animation. Escape resumes "Play" unless the fade controller's object is
 * active.
 */
using UnityEngine;

public class PauseState : IState
{
    private UIView m_pauseView;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<GuiSystem>.Instance.m_fadeController.gameObject.activeSelf)
        {
            ChangeState("Play");
        }
    }

    public override void Enable(IState previousState)
    {
        base.Enable(previousState);

        if (m_pauseView != null)
        {
           
        }

        m_pauseView = Singleton<GuiManager>.Instance.ShowView(GuiManager.ViewType.Window, "Pause");
        Singleton<GameSystem>.Instance.State = GameSystem.GameState.Pause;
    }

    public override void Disable(IState nextState = null)
    {
        base.Disable(nextState);

        Singleton<GameSystem>.Instance.State = GameSystem.GameState.Play;
        Singleton<GuiManager>.Instance.HideView(GuiManager.ViewType.Window);
    }

    public override void NotifyWillDisable(string nextStateName, bool useAnimation)
    {
        base.NotifyWillDisable(nextStateName, useAnimation);

        // Play is restored here as well as in Disable.
        Singleton<GameSystem>.Instance.State = GameSystem.GameState.Play;

        if (m_pauseView != null)
        {
            if (useAnimation)
            {
                m_pauseView.HideWithAnimation();
            }
            else
            {
                m_pauseView.Hide();
            }
        }
    }
}
