/*
 * Perform applies the jump force and eases the look-at target back to its cached position; each
 * frame, the action completes and sets the Jump state once the limbs reach their maximum distance.
 */
using UnityEngine;

public class BodyPushAction : BodyAction
{
	void Start()
	{

	}

	void Update()
	{
		if (m_body.CurrentDistanceLimbsToParent >= m_body.CurrentMaxDistanceLimbsToParent)
		{
			m_body.BodyState = Body.State.Jump;
			Complete();
		}
	}

	public override void Perform()
	{
		base.Perform();

		Jump();
	}
	
	private void Jump()
	{
		m_body.ApplyJumpForce();

		m_body.LookAtIKTarget.Attach();
		m_body.LookAtIKTarget.MoveToBySpeed(m_body.LookAtIKTarget.ResettableObj.CachedLocalPosition, 5f, true);
	}

}
