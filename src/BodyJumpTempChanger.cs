/*
 * Each frame sets the body's jump delay, lowering it from m_maxDelay toward m_minDelay as
 * ObjectManager's complexity climbs to m_upLimitComplexity. On a game reset or a body change it
 * goes back to m_maxDelay.
 */
using UnityEngine;

public class BodyJumpTempChanger : MonoBehaviour
{
	public float m_maxDelay;
	public float m_minDelay;
	public float m_upLimitComplexity;
	
	float m_currDelay;
	
	float CurrDelay	{
		get { return m_currDelay; }
		set {
			m_currDelay = value;
			Singleton<BodyController>.Instance.m_body.m_delayJump = m_currDelay;
		}
	}
	
	void Start()	{
			GameSystem.OnReset += OnReset;
			StateMachine.OnChangedState += OnChangedState;
			BodyController.Instance.OnChangedBody += OnChangedBody;
	}

	void OnDestroy()	{
		GameSystem.OnReset -= OnReset;
		StateMachine.OnChangedState -= OnChangedState;
	}

	void Update()	{
		// Example: complexity 5 with a limit of 10 gives 0.5, so the delay sits halfway between
		// the two. Complexity past the limit stays at m_minDelay.
		float interpolant = Mathf.Clamp(Singleton<ObjectManager>.Instance.Complexity / m_upLimitComplexity, 0.0f, 1.0f);
		CurrDelay = Mathf.Lerp(m_maxDelay, m_minDelay, interpolant);
	}
	
	void OnReset() {
		CurrDelay = m_maxDelay;
	}

	void OnChangedState( IState prevState, IState nextState ) {}
	void OnChangedBody( Body body )	{
		CurrDelay = m_maxDelay;
	}
	
	void JumpTempReset() {}
}
