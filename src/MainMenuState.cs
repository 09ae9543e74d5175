/*
 * Puts the game into its menu: on enable it resets the game system and camera and hides the item
 * layer, but only on the first entry or when coming back from pause or game over, then idles the
 * character with IK off and shows the "MainMenu" screen. Update lets Escape open or close a quit
 * popup.
 */
using UnityEngine;

public class MainMenuState : IState
{
    private UIView m_quitView;

    public override void Enable(IState previousState)
    {
        base.Enable(previousState);

        bool resetSettings = true;
	
        if (previousState != null)
        {
            // Any other previous state, such as Options, keeps the current game and camera
            // settings.
            resetSettings = previousState.m_stateName == "Pause" || previousState.m_stateName == "GameOver";
        }

        if (resetSettings)
        {      
            Singleton<GameSystem>.Instance.Reset();

            Singleton<CameraController>.Instance.PlayAnimation("Empty");
            Singleton<CameraController>.Instance.ResetOrientationToMenuState();
            // XOR flips the item layer's bit: with item layer 9 it toggles 512, taking items out
            // of view when PlayState has ORed that bit in.
            Singleton<CameraController>.Instance.MainCamera.cullingMask = Singleton<CameraController>.Instance.MainCamera.cullingMask ^ (1 << Layers.m_itemLayer);
            Singleton<AngleDirectionHelper>.Instance.gameObject.SetActive(false);
        }

        Singleton<BodyController>.Instance.AnimationState = BodyController.AnimationType.Idle;
        Singleton<BodyController>.Instance.m_body.IKWeight = 0.0f;

        Singleton<GuiManager>.Instance.ShowView(GuiManager.ViewType.Screen, "MainMenu");
    }

    public override void Disable(IState nextState = null)
    {
        base.Disable(nextState);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            bool isShowNewPopup = true;

            // A second Escape while the popup is visible closes it instead of opening another.
            if (m_quitView != null && m_quitView.gameObject.activeSelf)
            {
                m_quitView.HideWithAnimation();
                isShowNewPopup = false;
            }

            if (isShowNewPopup)
            {
                m_quitView = Singleton<GuiManager>.Instance.ShowView(GuiManager.ViewType.Popup, "Quit");
            }
        }
    }
}
