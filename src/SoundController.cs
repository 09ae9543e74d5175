/*
 * Plays named sound effects on pooled AudioSources and drives the mixer. PlayFX finds an entry by
 * name in m_fxInfoList and pops a source from the ignore-time pool or the normal pool. Fades are
 * iTween volume tweens whose completion calls SoundStop or SoundPause by name on the source's own
 * object. State changes pause, resume or stop the normal pool's active effects, and body and item
 * events trigger named effects. A coroutine copies the game time scale into the mixer pitch
 * parameters. The slider setters map 0–1 onto exposed mixer parameters and save the raw slider
 * value to PlayerData.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using System.Linq;

public class SoundController : Singleton<SoundController>
{
	public enum SoundEvent
	{
		None,
		Stop,
		Pause
	}
	[System.Serializable]
	public struct FXInfo
	{
		public string m_fxName;
		public AudioClip[] m_clips;
		public float m_defaultPitch;
		public bool m_isRandomPitch;
		public bool m_ignoreSlowmotion;
	}

	public AudioMixer m_audioMixer;
	public FXInfo[] m_fxInfoList;

	private Pull m_soundFXPull;
	private Pull m_soundFXIgnoreTimePull;
	private bool m_isFirstJump;

	private AudioMixerSnapshot m_pausedSnapshot;
	private AudioMixerSnapshot m_unpausedSnapshot;

	private float m_volume;

	public float Volume
	{
		get { return m_volume; }
		set { m_volume = value; }
	}

	public bool IsMute
	{
		set
		{
			if(value)
			{
				// −80 dB is the lowest level an AudioMixer accepts, which mutes it; 0 restores
				// unity gain.
				m_audioMixer.SetFloat("masterVol", -80);
			}
			else
			{
				m_audioMixer.SetFloat("masterVol", 0);
			}
		}
	}

	public float MusicVolume
	{
		set
		{
			float sliderValue = value;
			float volume = sliderValue;

			// Above half, the curve position is |1 − 2·slider|, so 0.75 gives 0.5 and 1 gives 1.
			// Below half, it is 2·slider, so 0.25 gives 0.5 on the −70 to −8 curve.
			if (sliderValue > 0.5f)
			{
				volume = EasingCurves.linear(-8f, 0f, Mathf.Abs(1f - sliderValue * 2f));
			}
			else
			{
				volume = EasingCurves.easeOutQuart(-70f, -8f, Mathf.Abs(sliderValue * 2f));
			}
			
			m_audioMixer.SetFloat("masterMusicVol", volume);
			Singleton<PlayerData>.Instance.MusicVolume = sliderValue;
		}
	}
	
	public float SfxVolume
	{
		set
		{
			float sliderValue = value;
			float volume = sliderValue;
			
			if (sliderValue > 0.5f)
			{
				volume = EasingCurves.linear(-8f, 0f, Mathf.Abs(1f - sliderValue * 2f));
			}
			else
			{
				volume = EasingCurves.easeOutQuart(-70f, -8f, Mathf.Abs(sliderValue * 2f));
			}
			
			NGUITools.soundVolume = sliderValue;
			m_audioMixer.SetFloat("masterSfxVol", volume);
			Singleton<PlayerData>.Instance.SfxVolume = sliderValue;
		}
	}

	void Awake()
	{
		m_volume = 1f;
		Singleton<BodyController>.Instance.OnEnabledRagdoll += OnEnabledRagdoll;
		StateMachine.OnChangedState += OnChangedState;
		StateMachine.OnWillDisable += OnWillDisable;
		GameSystem.OnReset += OnReset;
		Singleton<BodyController>.Instance.OnBodyEvent += OnBodyEvent;

		Item.OnPickUp += OnPickUpItem;

		m_soundFXPull = Singleton<PullManager>.Instance.GetPull("SoundFX");
		m_soundFXIgnoreTimePull = Singleton<PullManager>.Instance.GetPull("SoundFXIgnoreTime");
		m_isFirstJump = true;

		StartCoroutine("UpdatePitchSoundFX");

		m_pausedSnapshot = m_audioMixer.FindSnapshot("Paused");
		m_unpausedSnapshot = m_audioMixer.FindSnapshot("Unpaused");
	}

	void OnDestroy()
	{
		StateMachine.OnChangedState -= OnChangedState;
		StateMachine.OnWillDisable -= OnWillDisable;
		GameSystem.OnReset -= OnReset;
		Item.OnPickUp -= OnPickUpItem;
	}

	void Start()
	{
		MusicVolume = Singleton<PlayerData>.Instance.MusicVolume;
		SfxVolume = Singleton<PlayerData>.Instance.SfxVolume;
	}

	private IEnumerator UpdatePitchSoundFX()
	{
		float prevTimeScale = Singleton<GameSystem>.Instance.TimeScale;

		while(true)
		{
			yield return new WaitForEndOfFrame();

			// Pitch is written only when the time scale changes; a time scale of 0.5 sets both
			// pitch parameters to 0.5.
			if (Mathf.Approximately(prevTimeScale, Singleton<GameSystem>.Instance.TimeScale) == false)
			{
				m_audioMixer.SetFloat("sfxPitch", Singleton<GameSystem>.Instance.TimeScale);
				m_audioMixer.SetFloat("musicPitch", Singleton<GameSystem>.Instance.TimeScale);
			}

			prevTimeScale = Singleton<GameSystem>.Instance.TimeScale;
		}
	}

	private void OnWillDisable(string nextStateName, IState currState)
	{
		// Effects fade out before the state machine leaves for Restart.
		if(nextStateName == "Restart")
		{
			StopSFX();
		}
	}

	private void OnChangedState(IState prevState, IState nextState)
	{
		// prevState is null-checked here, but nextState is used without a check.
		if (prevState != null)
		{
			switch (prevState.m_stateName)
			{
				case "Brief":
					break;

				case "Pause":
					ResumeSFX();
					break;

				case "Restart":
					break;
			}
		}

			switch (nextState.m_stateName)
			{
				case "MainMenu":
					break;

				case "Play":
					break;

				case "Brief":
					break;

				case "Pause":
					PauseSFX();
					break;

				case "GameOver":
					StopSFX();
					break;

				case "Restart":
					break;
			}
	}

	private void PauseSFX()
	{
		// All only visits each active pooled object, and the lambda returns true so it never stops
		// early. Each source is unpaused, faded over 0.2 s and then paused by its completion
		// callback. The ignore-time pool isn't touched.
		m_soundFXPull.m_activeObjects.All((sfx) =>
		{
			AudioSource source = sfx.m_userComponent as AudioSource;
			source.UnPause();
			FadeOut(source, null, 0.2f, SoundController.SoundEvent.Pause);
			return (true);
		});
	}

	private void ResumeSFX()
	{
		m_soundFXPull.m_activeObjects.All((sfx) =>
		{
			AudioSource source = sfx.m_userComponent as AudioSource;
			// A null target makes FadeIn tween on the source's own object.
			FadeIn(source, null, 0.2f);
			return (true);
		});
	}

	private void StopSFX()
	{
		m_soundFXPull.m_activeObjects.All((sfx) =>
		{
			AudioSource source = sfx.m_userComponent as AudioSource;
			FadeOut(source, source.gameObject, 0.2f, SoundController.SoundEvent.Stop);
			return (true);
		});
	}

	private void OnEnabledRagdoll(bool enabled)
	{
	}

	private void OnPickUpItem(Item item)
	{
		switch (item.m_itemType)
		{
			case Item.ItemType.Coin:
				PlayFX("coin");
				break;

			case Item.ItemType.PowerUp:
				PlayFX("powerup");
				break;
		}	
	}

	private void OnBodyEvent(string eventName)
	{
		switch(eventName)
		{
			case "squat":

				// Until the first push after a reset, squats are silent. That push only clears the
				// flag instead of playing the spring sound.
				if ((m_isFirstJump) == false)
				{
					PlayFX("punch-hit");
				}

				break;

			case "push":

				if ((m_isFirstJump) == false)
				{
					PlayFX("spring");
				}
				else
				{
					m_isFirstJump = false;
				}

				break;
		}
	}

	private void OnReset()
	{
		m_isFirstJump = true;
	}

	/// <summary>
	/// Picks one of five equally likely offsets around relativePitch: −0.08, −0.04, 0, +0.04 or
	/// +0.08. A default pitch of 1 gives a value from 0.92 to 1.08.
	/// </summary>
	private float GenerateRandomPitch(float relativePitch = 1)
	{
		float pitch = relativePitch;
		
		int randPitch = Random.Range(0, 5);
		
		switch (randPitch)
		{
		case 0:
			pitch = relativePitch - 0.08f;
			break;
		case 1:
			pitch = relativePitch - 0.04f;
			break;
		case 2:
			pitch = relativePitch;
			break;
		case 3:
			pitch = relativePitch + 0.04f;
			break;
		case 4:
			pitch = relativePitch + 0.08f;
			break;
		default:
			break;
		}
		
		return pitch;
	}

	public AudioSource PlayFX(string fxName, ushort delay = 0, bool loop = false)
	{
		// FirstOrDefault on a struct array returns a default FXInfo with a null name when nothing
		// matches, so an unknown name plays nothing and returns null.
		FXInfo fxInfo = m_fxInfoList.FirstOrDefault((f) =>
		{
			return (f.m_fxName == fxName);
		});

		AudioSource audioSource = null;

		if (!string.IsNullOrEmpty(fxInfo.m_fxName))
		{
			if (fxInfo.m_ignoreSlowmotion)
			{
				audioSource = m_soundFXIgnoreTimePull.Pop().m_userComponent as AudioSource;
			}
			else
			{
				audioSource = m_soundFXPull.Pop().m_userComponent as AudioSource;
			}

			// Pooled sources are reused, so loop, spatial blend (2D), volume and pitch are all
			// overwritten on each play.
			audioSource.loop = loop;
			audioSource.spatialBlend = 0;
			audioSource.volume = m_volume;

			float pitch = fxInfo.m_defaultPitch;

			if (fxInfo.m_isRandomPitch)
			{
				pitch = GenerateRandomPitch(fxInfo.m_defaultPitch);
			}

			audioSource.pitch = pitch;
			audioSource.clip = fxInfo.m_clips[Random.Range(0, fxInfo.m_clips.Length)];

			// With an integer argument, AudioSource.Play reads the delay as a count of samples,
			// not seconds.
			if (delay > 0)
			{
				audioSource.Play(delay);
			}
			else
			{
				audioSource.Play();
			}
		}

		return audioSource;
	}

	public void FadeIn(AudioSource source, GameObject target = null, float time = 1f)
	{
		// A stopped source is started at zero volume so it rises from silence; a playing source
		// fades from its current volume to m_volume.
		if (source.isPlaying == false)
		{
			source.volume = 0f;
			source.Play();
		}

		if(target == null)
		{
			target = source.gameObject;
		}

		iTween.AudioTo(target, iTween.Hash("audiosource", source, "volume", m_volume, "time", time, "ignoretimescale", true));
	}

	public void FadeOut(AudioSource source, GameObject target = null, float time = 1f, SoundEvent eventWhenCompleted = SoundEvent.None)
	{
		if (target == null)
		{
			target = source.gameObject;
		}

		string onComplete = string.Empty;

		if (eventWhenCompleted == SoundEvent.Stop)
		{
			onComplete = "SoundStop";
		}
		else if (eventWhenCompleted == SoundEvent.Pause)
		{
			onComplete = "SoundPause";
		}

		// The tween may run on target, but the completion message always goes to the source's own
		// object. SoundEvent.None passes an empty method name.
		iTween.AudioTo(target, iTween.Hash("audiosource", source, "volume", 0f, "time", time, "oncompletetarget", source.gameObject, "oncomplete", onComplete, "ignoretimescale", true));
	}
}
