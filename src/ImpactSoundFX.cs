/*
 * Plays a named sound effect on collisions with an impulse above 8 while the collider is visible,
 * at most once per half second.
 */
using UnityEngine;

public class ImpactSoundFX : GameObjectBase
{
    public string m_soundFxName;


	private float m_playImpactTime;


	void OnCollisionEnter(Collision collision)
    {
		if(collision.impulse.magnitude > 8 && Time.time - m_playImpactTime > 0.5f && Utils.IsVisible(Camera.main,MyCollider))
        {
			m_playImpactTime = Time.time;

            Singleton<SoundController>.Instance.PlayFX(m_soundFxName);
        }
    }
}
