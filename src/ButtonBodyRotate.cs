/*
 * Holding a button spins the body at that button's m_speed, and releasing it stops the spin.
 */
using UnityEngine;

public class ButtonBodyRotate : MonoBehaviour
{
	/// <summary>
	/// Static, so all buttons share one value, and each instance's Update writes it to the body
	/// every frame.
	/// </summary>
	private static float m_bodyAngularVelocity;
	public float m_speed;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		Singleton<BodyController>.Instance.m_body.AngularVelocity = m_bodyAngularVelocity;
	}

	void OnPress(bool pressed)
	{
		if (pressed)
		{
			m_bodyAngularVelocity = m_speed;
		}
		else
		{
			m_bodyAngularVelocity = 0;
		}
	}
}
