/*
 * Plays layered music stingers on body events. Squats cycle through the big-tube sources once
 * first contact is reached, pushes cycle through the drums after that point, and enabling the
 * ragdoll plays a random ending. A body reset clears the first-contact flag and the squat count.
 */
using UnityEngine;

public class MusicTempController : MonoBehaviour 
{
	public AudioSource[] m_bigTubes;
	public AudioSource[] m_drums;
	public AudioSource[] m_smallTube;
	public AudioSource[] m_ends;

	private int m_drumCount;
	private int m_bigTubeCount;
	private int m_smallTubeCount;
	
	private bool m_didBodyFirstContact;
	private int m_squatCount;

	void Start () 
	{
		Singleton<BodyController>.Instance.OnBodyEvent += OnBodyEvent;
		Singleton<BodyController>.Instance.m_body.OnWillChangedBodyState += OnWillChangedBodyState;
		Singleton<BodyController>.Instance.m_body.OnBodyReset += OnBodyReset;
		Singleton<BodyController>.Instance.m_body.OnEnabledRagdoll += OnEnabledRagdoll;
	}
	
	void Update () 
	{
	
	}

	private void OnBodyReset()
	{
		m_didBodyFirstContact = false;
		m_squatCount = 0;
	}

	private void OnBodyEvent(string eventName)
	{
		switch (eventName)
		{
			case "squat":
				// The first squat after a reset is only counted; from the second squat on, first
				// contact is set.
				if(m_squatCount >= 1)
				{
					m_didBodyFirstContact = true;
				}

				if (m_didBodyFirstContact && m_bigTubeCount < m_bigTubes.Length)
				{
					m_bigTubes[m_bigTubeCount].Play();
					m_bigTubeCount++;

					if (m_bigTubeCount >= m_bigTubes.Length)
					{
						m_bigTubeCount = 0;
					}
				}

				m_squatCount++;

				break;

			case "push":
				if (m_didBodyFirstContact)
				{
					m_drums[m_drumCount].Play();
					m_drumCount++;

					if (m_drumCount >= m_drums.Length)
					{
						m_drumCount = 0;
					}
				}

				break;
		}
	}

	private void OnWillChangedBodyState(Body.State bodyState)
	{
		if (Singleton<BodyController>.Instance.m_body.BodyState == Body.State.Jump && bodyState == Body.State.Fall)
		{
			if (m_didBodyFirstContact)
			{
			}
		}
	}

	private void OnEnabledRagdoll(bool state)
	{
		if (state)
		{
			// With an integer argument, Play takes its delay as a count of output samples.
			m_ends[Random.Range(0, m_ends.Length)].Play(20000);
		}
	}
}
