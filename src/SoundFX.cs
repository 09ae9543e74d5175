/*
 * Serves as the completion target for fade-out tweens; disabling it cancels pending tweens.
 */
using UnityEngine;

public class SoundFX : GameObjectBase
{
	private void SoundStop()
	{
		MyAudio.Stop();
	}
	
	private void SoundPause()
	{
		MyAudio.Pause();
	}

	private void OnDisable()
	{
		iTween.Stop(gameObject);
	}
}
