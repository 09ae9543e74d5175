/*
 * Runs active play: enabling makes items visible, keeps the screen awake, sets up the
 * distance-to-best label, shows the game screen and starts the jump depending on which state play
 * resumes from, and schedules the brief if it has not been shown. Update turns Escape into Pause
 * and refreshes the label, while FixedUpdate polls the ragdoll and enters GameOver once it sleeps.
 * Disable restores the sleep setting and cancels a pending brief.
 */
using UnityEngine;
using Velralix.Monetize;
using DataSetObjects;

public class PlayState : IState
{
    public RemainingLebel m_remainingLabel;

    /// <summary>
    /// Overwritten with 0.25 s on each Enable.
    /// </summary>
    private float m_checkPeriod = 0.33f;
    private float m_checkTime;
    private bool m_isChangedState;
    private UIView m_playView;
    public int m_sleepScreen;

    /// <summary>
    /// Set only once ShowBrief actually runs; until then each Enable re-reads the saved "brief"
    /// flag.
    /// </summary>
    private bool m_isDidCheckBrief;
    private bool m_didShowBrief;

    public override void Enable(IState previousState)
    {
        base.Enable(previousState);

        // OR sets the item layer bit and changes nothing if it is already set; MainMenuState flips
        // it back with XOR.
        Singleton<CameraController>.Instance.MainCamera.cullingMask = Singleton<CameraController>.Instance.MainCamera.cullingMask | (1 << Layers.m_itemLayer);
        Singleton<AngleDirectionHelper>.Instance.gameObject.SetActive(true);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        bool isEnabledLabel = true;
        bool resetAlpha = false;

        // A best distance below -99999 hides the label; when the current distance already beats
        // the best, its alpha is reset.
        if (Singleton<PlayerData>.Instance.BestDistance < -99999)
        {
            isEnabledLabel = false;
        }
        else if (Singleton<BodyController>.Instance.CurrDistance > Singleton<PlayerData>.Instance.BestDistance)
        {
            resetAlpha = true;
        }

        m_remainingLabel.gameObject.SetActive(isEnabledLabel);
        m_remainingLabel.ResetAlpha(resetAlpha);

        m_checkPeriod = 0.25f;
        m_isChangedState = false;

        // A fresh start gets a new game screen and the "MenuToGame" camera animation; after
        // Restart, Pause or Brief the existing screen is kept and one is only created if none is
        // current.
        if (previousState.m_stateName != "Restart" && previousState.m_stateName != "Pause" && previousState.m_stateName != "Brief")
        {
            m_playView = Singleton<GuiManager>.Instance.ShowView(GuiManager.ViewType.Screen, "Game");

            Singleton<CameraController>.Instance.PlayAnimation("MenuToGame");
        }
        else
        {
            UIView currView = Singleton<GuiManager>.Instance.GetCurrentView(GuiManager.ViewType.Screen);

            if (currView == null)
            {
                m_playView = Singleton<GuiManager>.Instance.ShowView(GuiManager.ViewType.Screen, "Game");
            }
        }

        // Restart still starts a jump; resuming from Pause or Brief does not.
        if (previousState.m_stateName != "Pause" && previousState.m_stateName != "Brief")
        {
            Singleton<BodyController>.Instance.StartJump();
        }

        // Only switches the animation and tweens IK weight to 1 when not already in IdleWhenJump,
        // so resuming does not restart the tween.
        if (Singleton<BodyController>.Instance.AnimationState != BodyController.AnimationType.IdleWhenJump)
        {
            Singleton<BodyController>.Instance.AnimationState = BodyController.AnimationType.IdleWhenJump;
            Singleton<BodyController>.Instance.StartTweenIKWeight(1.0f, 5.0f);
        }

        Singleton<GameSystem>.Instance.State = GameSystem.GameState.Play;

        if (!m_isDidCheckBrief)
        {
            bool isShownBrief = SaveSystem.Get("brief", false);

            if (!isShownBrief)
            {
                // The 0.4 s delay lets Disable cancel the brief if play is left before it fires.
                Invoke("ShowBrief", 0.4f);
            }
        }
    }

    void ShowBrief()
    {
        ChangeState("Brief");

        m_isDidCheckBrief = true;
    }

    public override void Disable(IState nextState = null)
    {
        base.Disable(nextState);
      
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    
        CancelInvoke("ShowBrief");
    }

    protected override void OnAnyStateWillDisable(string nextStateName, IState state)
    {
        base.OnAnyStateWillDisable(nextStateName, state);

        if (nextStateName == "MainMenu")
        {
            if (m_playView != null)
            {
                m_playView.HideWithAnimation();
            }      
        }

        // Set whenever any state is about to disable, it stops FixedUpdate from requesting
        // GameOver; Enable clears it.
        m_isChangedState = true;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<GuiSystem>.Instance.m_fadeController.gameObject.activeSelf)
        {
            ChangeState("Pause");
        }

        // For example a best of 120.7 and a current 45.2 give 120 - 45 = 75; once the best is
        // passed the value is clamped to 0.
        int remaining = Mathf.FloorToInt(Singleton<PlayerData>.Instance.BestDistance) - Mathf.FloorToInt(Singleton<BodyController>.Instance.CurrDistance);

        if (remaining < 0)
        {
            remaining = 0;
        }

        m_remainingLabel.Count = remaining;
    }

    void FixedUpdate()
    {
        if (Singleton<BodyController>.Instance.m_body.IsRagdoll)
        {
            m_checkTime += Time.fixedDeltaTime;

            // With the 0.25 s period and a 0.02 s fixed step, the sleep check runs about every 13
            // steps while the ragdoll is active.
            if (m_checkTime >= m_checkPeriod)
            {
                m_checkTime = 0.0f;

                if (Singleton<BodyController>.Instance.m_body.IsRagdollSleeping && !m_isChangedState)
                {
                    Singleton<StateMachine>.Instance.EnableState("GameOver");
                }
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Only going into the background pauses; returning does nothing here.
            ChangeState("Pause");
        }
    }
}
