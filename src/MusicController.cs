/*
 * Crossfades between the menu and game music as the state machine changes, and stops the music
 * with a random screech when the ragdoll is enabled. NextMusic fades the current source out and
 * queues the next one. The fade-out's completion callback then stops or pauses the old source and
 * fades the queued one in. m_currFadeOutType is shared between FadeOut and that callback, so a
 * newer fade-out replaces the action of a pending one. m_isStopGameMusic, cleared on reset, keeps
 * game music from fading back in after a ragdoll.
 */
using UnityEngine;
using System.Collections;

public class MusicController : Singleton<MusicController>
{
	public enum FadeOutType
	{
		None,
		Stop,
		Pause
	}
	
	public AudioSource m_menuSource;
	public AudioSource m_gameSource;
	public AudioSource m_screachSource;
	public AudioClip[] m_screachClips;

	private AudioSource m_currSource;
	private AudioSource m_nextSource;
	private bool m_isNextMusic;

	private float m_fadeTime;
	private FadeOutType m_currFadeOutType;
	
	private bool m_isStopGameMusic;

	private float m_volume;

	private bool m_isPlayerInMainMenu;

	private float m_nextMusicPlayDelay;
	
	public float Volume
	{
		get { return m_volume; }
		set { m_volume = value; }
	}

	void Awake()
	{
		Singleton<BodyController>.Instance.OnEnabledRagdoll += OnEnabledRagdoll;
		StateMachine.OnChangedState += OnChangedState;
		GameSystem.OnReset += OnReset;

		m_fadeTime = 0.8f;

		// Game music starts silent; FadeIn later raises it to full volume.
		m_gameSource.volume = 0;
	}

	void OnDestroy()
	{
		StateMachine.OnChangedState -= OnChangedState;
		GameSystem.OnReset -= OnReset;
	}

	private void OnChangedState(IState prevState, IState nextState)
	{
		switch (nextState.m_stateName)
		{
			case "MainMenu":
				// The flag makes a repeat MainMenu entry keep the menu track running instead of
				// restarting it.
				if(m_isPlayerInMainMenu == false)
				{
					m_isPlayerInMainMenu = true;
					NextMusic(m_menuSource);
				}

				break;

			case "Play":
				// A return to Play from Pause, Restart or Brief resumes the current track rather
				// than switching it. Coming from Brief, the volume is zeroed first so the fade
				// starts from silence.
				if (prevState.m_stateName == "Pause" || prevState.m_stateName == "Restart" || prevState.m_stateName == "Brief")
				{
					if (m_isStopGameMusic == false)
					{
						if (prevState.m_stateName == "Brief")
						{
							Debug.Log(m_currSource.name);
							m_currSource.volume = 0;
						}

						FadeIn(m_currSource);
					}
				}
				else
				{
					// Any other way into Play switches tracks only when coming from the menu.
					if(m_isPlayerInMainMenu)
					{
						m_isPlayerInMainMenu = false;
						NextMusic(m_gameSource);
					}
				}

				break;

			case "Pause":
			case "Brief":
				FadeOutCurrentMusic(FadeOutType.Pause);
				break;
		}
	}

	private void OnEnabledRagdoll(bool enabled)
	{
		if (enabled)
		{
			m_isStopGameMusic = true;
			FadeOutCurrentMusic(FadeOutType.Stop);
			float pitch = Random.Range(0.96f, 1.04f);
			RandomPlay(m_screachSource, m_screachClips, pitch, 0.1f);
		}
	}

	private void OnReset()
	{
		m_isStopGameMusic = false;
	}

	public static void RandomPlay(AudioSource source, AudioClip[] clips, float pitch = 1f, float delay = 0)
	{
		// The integer Random.Range excludes its upper bound, so any index from 0 to Length − 1 can
		// be picked.
		AudioClip clip = clips[Random.Range(0, clips.Length)];
		source.clip = clip;
		source.pitch = pitch;
		source.PlayDelayed(delay);
	}

	private void FadeIn(AudioSource source, float time = 1f, float delay = 0)
	{
		Hashtable hash = iTween.Hash("audiosource", source, "volume", 1f, "time", time, "ignoretimescale", true);

		// A source that isn't playing is started, either at once or after the delay; the volume
		// tween then waits the same delay.
		if (source.isPlaying == false)
		{
			if(Mathf.Approximately(delay, 0))
			{
				source.Play();
			}
			else
			{
				source.PlayDelayed(delay);
				hash["delay"] = delay;
			}
		}
		
		iTween.AudioTo(source.gameObject, hash);
	}
	
	private void FadeOut(AudioSource source, float time = 1f, FadeOutType fadeOutType = FadeOutType.None)
	{
		iTween.AudioTo(source.gameObject, iTween.Hash("audiosource", source, "volume", 0f, "time", time, "oncompletetarget", gameObject, "oncomplete", "OnFadeOutCompleteMusic", "ignoretimescale", true));
		m_currFadeOutType = fadeOutType;
	}

	public void FadeOutCurrentMusic(FadeOutType fadeOutType)
	{
		if (m_currSource != null)
		{
			FadeOut(m_currSource, 0.4f, fadeOutType);
		}
	}

	public void FadeInCurrentMusic()
	{
		if (m_currSource != null)
		{
			FadeIn(m_currSource, m_fadeTime);
		}
	}

	private void NextMusic(AudioSource nextSource, float delay = 0)
	{
		// This runs only when the current source is also the queued one. Its tween is stopped, and
		// SoundController fades it out over 0.2 s.
		if (m_currSource == m_nextSource && m_currSource != null)
		{
			iTween.Stop(m_currSource.gameObject);
			Singleton<SoundController>.Instance.FadeOut(m_currSource, m_currSource.gameObject, 0.2f, SoundController.SoundEvent.None);
		}

		m_nextMusicPlayDelay = delay;

		// With no current source, the new one fades in directly. Otherwise it is queued for
		// OnFadeOutCompleteMusic, after a fade-out of 0.8 × 0.7 = 0.56 s.
		if (m_currSource == null)
		{
			m_currSource = nextSource;
			FadeIn(m_currSource, m_fadeTime, m_nextMusicPlayDelay);
		}
		else 
		{
			m_nextSource = nextSource;
			m_isNextMusic = true;
			FadeOut(m_currSource, m_fadeTime * 0.7f, FadeOutType.Stop);
		}
	}

	/// <summary>
	/// iTween calls this by name on this object when a FadeOut tween ends.
	/// </summary>
	private void OnFadeOutCompleteMusic()
	{
		if(m_currFadeOutType == FadeOutType.Stop)
		{
			m_currSource.Stop();
		}
		else if(m_currFadeOutType == FadeOutType.Pause)
		{
			m_currSource.Pause();
		}

		if(m_isNextMusic)
		{
			m_isNextMusic = false;
			m_currSource = m_nextSource;
			if (m_currSource != null)
			{
				FadeIn(m_currSource, m_fadeTime, m_nextMusicPlayDelay);
			}

			m_nextSource = null;
		}
	}
}
