/*
 * Plays a looping fire effect while this object's renderer is visible. Becoming visible plays it
 * at this position in 3D and fades it in over 0.5 s. Becoming invisible fades it out to a stop and
 * drops the reference, so the next visibility starts a fresh one.
 */
using UnityEngine;

public class SoundFXFire : GameObjectBase
{
	private AudioSource m_currSource;

	void Start()
	{

	}

	void Update()
	{
		
	}

	private void OnBecameVisible()
	{
		if (m_currSource == null)
		{
			m_currSource = Singleton<SoundController>.Instance.PlayFX("fire", 0, true);
			m_currSource.volume = 0;
			Singleton<SoundController>.Instance.FadeIn(m_currSource, gameObject, 0.5f);
			m_currSource.transform.position = MyTransform.position;
			m_currSource.spatialBlend = 1;
		}
	}

	private void OnBecameInvisible()
	{
		if (m_currSource != null)
		{
			if(Singleton<SoundController>.Instance == null)
			{
				return;
			}

			Singleton<SoundController>.Instance.FadeOut(m_currSource, gameObject, 0.5f, SoundController.SoundEvent.Stop);
			m_currSource = null;
		}
	}
}
