/*
 * Options screen that keeps its sliders in step with values stored in PlayerData and with the
 * social platform's sign-in state, and writes user changes back. SetupValues runs on every enable
 * to load the sliders and push the stored volumes and trajectory flag to SoundController and
 * AngleDirectionHelper. Init labels the social slider and attaches its drag-finished handler,
 * which signs in or out depending on where the slider ends and on the platform's current state.
 * Sign-in results arrive later through OnSocialPlatformAuthenticateCompleted, which moves the
 * slider to match.
 */
using UnityEngine;
using UnityEngine.Analytics;


public class UIViewOptions : UIView
{
    public UIToggleButton m_soundButton;
    public UIToggleButton m_musicButton;
    public UISlider m_sliderMusic;
    public UISlider m_sliderSoundFX;
    public UISlider m_sliderSensCtrl;
    public UISlider m_sliderTrajectory;
    public UISlider m_sliderSocialPlatfom;

    private string m_labelSocialPlatformName;

    public override void Init(UIViewGroup viewGroup)
    {
        base.Init(viewGroup);
        // Applies the stored trajectory setting as soon as the view is initialized, before it is
        // first enabled.
        Singleton<AngleDirectionHelper>.Instance.IsEnabled = Singleton<PlayerData>.Instance.IsTrajectory;

        // Only the object named "Options" subscribes to the sign-in result, so other copies do not
        // react to it; the handler is removed on destroy.
        if (name == "Options")
        {
            ComboSocialPlatform.OnAuthenticateCompleted += OnSocialPlatformAuthenticateCompleted;
        }

        if (m_sliderSocialPlatfom != null)
        {
            m_labelSocialPlatformName = Localization.Get("GooglePlayGames");
            // The true argument also searches inactive children, so the label is found even while
            // hidden.
            UILabel labelSocialPlatfom = m_sliderSocialPlatfom.GetComponentInChildren<UILabel>(true);
            labelSocialPlatfom.text = m_labelSocialPlatformName;

            // Sign-in reacts only when a drag ends, not to each value change;
            // OnChangeValueSliderSocialPlatfom does nothing.
            m_sliderSocialPlatfom.onDragFinished += OnDragFinishedSliderSocialPlatfom;
        }

    }

    private void OnEnable()
    {
        SetupValues();
    }

    private void OnDestroy()
    {
        ComboSocialPlatform.OnAuthenticateCompleted -= OnSocialPlatformAuthenticateCompleted;
    }

    private void SetupValues()
    {

        m_sliderSensCtrl.value = Singleton<PlayerData>.Instance.SensitivityControl;
        // The trajectory slider acts as an on/off switch: 1 for on, 0 for off.
        m_sliderTrajectory.value = Singleton<PlayerData>.Instance.IsTrajectory == true ? 1.0f : 0.0f;
        Singleton<AngleDirectionHelper>.Instance.IsEnabled = Singleton<PlayerData>.Instance.IsTrajectory;

        if (m_sliderSocialPlatfom != null)
        {
            m_sliderSocialPlatfom.value = Singleton<ComboSocialPlatform>.Instance.IsAuthenticated == true ? 1.0f : 0.0f;
        }

        if(m_sliderMusic != null)
        {
            m_sliderMusic.value = Singleton<PlayerData>.Instance.MusicVolume;
            Singleton<SoundController>.Instance.MusicVolume = Singleton<PlayerData>.Instance.MusicVolume;
        }

        if(m_sliderSoundFX != null)
        {
            m_sliderSoundFX.value = Singleton<PlayerData>.Instance.SfxVolume;
            Singleton<SoundController>.Instance.SfxVolume = Singleton<PlayerData>.Instance.SfxVolume;
        }
    }

    public void OnChangeValueSliderSensCtrl(float value)
    {
        Singleton<PlayerData>.Instance.SensitivityControl = value;
    }

    public void OnChangeValueSliderTrajectory(float value)
    {
        // Values above 0.5 count as on, so a slider released at 0.7 enables the trajectory.
        Singleton<PlayerData>.Instance.IsTrajectory = value > 0.5f ? true : false;
        Singleton<AngleDirectionHelper>.Instance.IsEnabled = Singleton<PlayerData>.Instance.IsTrajectory;
    }

    public void OnChangeValueSliderMusic(float value)
    {
        // Music and effects volume are sent to the sound controller, which also stores them in
        // PlayerData for the next SetupValues.
        Singleton<SoundController>.Instance.MusicVolume = m_sliderMusic.value;
    }

    public void OnChangeValueSliderSfx(float value)
    {
        Singleton<SoundController>.Instance.SfxVolume = m_sliderSoundFX.value;
    }

    public void OnChangeValueSliderSocialPlatfom(float value)
    {
    }

    public void OnSocialPlatformAuthenticateCompleted(bool success)
    {
        if (m_sliderSocialPlatfom != null)
        {
            m_sliderSocialPlatfom.value = success == true ? 1.0f : 0.0f;
        }
    }

    private void OnDragFinishedSliderSocialPlatfom()
    {
        // Mathf.Approximately treats a value within floating-point error of 1 as the on end; every
        // other position counts as off.
        if (Mathf.Approximately(m_sliderSocialPlatfom.value, 1.0f) == true)
        {
            // A sign-in starts only from the signed-out state. While a sign-in is still running,
            // the slider snaps back to 0 and later follows the result callback. When already
            // signed in, nothing changes.
            if (Singleton<ComboSocialPlatform>.Instance.CurrState == ComboSocialPlatform.SocialState.SignOut)
            {
                Singleton<ComboSocialPlatform>.Instance.Authenticate(null);
            }
            else if (Singleton<ComboSocialPlatform>.Instance.CurrState == ComboSocialPlatform.SocialState.Authenticating)
            {
                m_sliderSocialPlatfom.value = 0.0f;
            }

        }
        else
        {
            // Dragging to off signs out only a signed-in session; in any other state the slider
            // snaps back to 0.
            if (Singleton<ComboSocialPlatform>.Instance.CurrState == ComboSocialPlatform.SocialState.Signin)
            {
                Singleton<ComboSocialPlatform>.Instance.SignOut();
            }
            else
            {
                m_sliderSocialPlatfom.value = 0.0f;
            }
        }
    }

    public void OnClickSound()
    {
        m_soundButton.IsEnabled = !m_soundButton.IsEnabled;
    }

    public void OnClickMusic()
    {
        m_musicButton.IsEnabled = !m_musicButton.IsEnabled;
    }


}
