using UnityEngine;
using System.Collections;

/// <summary>
/// The "Restart" state: covers the screen with the fade, restarts the run behind it (GameSystem.Restart
/// fades out again) and goes on to "Play" on the next frame, once the reset body has updated its
/// orientation for the first jump.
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
        StartCoroutine(PlayNextFrame());
    }

    private IEnumerator PlayNextFrame()
    {
        yield return null;
        ChangeState("Play");
    }
}
