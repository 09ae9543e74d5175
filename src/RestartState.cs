using UnityEngine;

/// <summary>
/// The "Restart" state: covers the screen with the fade, restarts the run behind it (GameSystem.Restart
/// fades out again) and goes on to "Play".
/// </summary>
public class RestartState : IState
{
    public override void Enable(IState previousState)
    {
        base.Enable(previousState);

        Singleton<GuiSystem>.Instance.m_fadeController.StartFadeIn(OnFadeInFinished);
    }

    private void OnFadeInFinished()
    {
        Singleton<GameSystem>.Instance.Restart();
        ChangeState("Play");
    }
}
