/*
 * Shows the "Options" screen when enabled and sends the player back to "MainMenu" when Escape is
 * pressed.
 */
using UnityEngine;

public class OptionsState : IState
{
    public override void Enable(IState previousState)
    {
        base.Enable(previousState);

        Singleton<GuiManager>.Instance.ShowView(GuiManager.ViewType.Screen, "Options");
    }

    public override void Disable(IState nextState = null)
    {
        base.Disable(nextState);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ChangeState("MainMenu");
        }
    }
}
