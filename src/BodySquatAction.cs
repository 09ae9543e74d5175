/*
 * Squats the body's root toward its limbs and reports progress. Perform tweens the root along the
 * contact normal to a depth chosen by orientation and by whether the contact is a spring object,
 * which it also compresses. The tween's update callback turns the remaining distance into
 * m_percentageCompletion. Update completes the action m_delayJump seconds after Perform. Init must
 * run first because it caches the tweener and the argument table.
 */
using UnityEngine;
using System.Collections;

public class BodySquatAction : BodyAction
{
	public float m_handSquatDepth = .4f;
	public float m_handSquatSpringObjDepth = .4f;

	public float m_footSquatDepth = .4f;
	public float m_footSquatSpringObjDepth = .4f;

	public float m_speed;
	public float m_actionTime;

	private Hashtable m_movementArgs;
	private Tweener m_movingObject;
	private float m_performTime;
	private float m_squatLength;
	private Vector3 m_rootPositionTo;

	void Update()
	{
		// Completion depends only on elapsed time, not on whether the root tween has arrived.
		if (Time.time - m_performTime > m_body.m_delayJump)
		{
			Complete();
		}
	}

	public override void Init(Body body)
	{
		base.Init(body);

		m_actionTime = body.m_delayJump;

		m_movingObject = m_body.m_root.GetComponent<Tweener>();

		// The table is built once, so m_speed is read here; later changes to it don't reach the
		// tween. Perform writes the target position into this same table on every call.
		m_movementArgs = iTween.Hash("easetype", iTween.EaseType.easeOutQuart, "speed", m_speed, "onupdatetarget", gameObject, "onupdate", "OnUpdateSquatPosition", "islocal", true);
	}

	public override void Perform()
	{
		base.Perform();

		m_performTime = Time.time;

		m_body.EnableGravity = false;

		Vector3 limbPosition = m_body.CurrentLimbAveragePosition;
		bool isContactWithSpringObj = false;

		if (m_body.ActiveAnalyzer != null)
		{
			SpringObject springObj = m_body.ActiveAnalyzer.InteractionData.pickObject.GetComponent<SpringObject>();

			if(springObj != null)
			{
				isContactWithSpringObj = true;

				float depth = .18f;

				// The spring is always compressed by a fixed 0.18, whatever the squat depth fields
				// hold.
				springObj.Shrink(depth, m_body.m_ballDamageCoef);

				BodyIKTarget leftTarget = null, rightTarget = null;

				m_body.GetLookDownIKTargets(ref leftTarget, ref rightTarget);

				// The limbs on the spring move 1.2 times its compression, 0.18 × 1.2 = 0.216.
				float distanceToSpring = depth * 1.2f;

				leftTarget.StartSpringyMovement(distanceToSpring, SpringObject.m_time, m_body.m_delayJump);
				rightTarget.StartSpringyMovement(distanceToSpring, SpringObject.m_time, m_body.m_delayJump);

				// On Bottom contact, the look-at target is detached and aimed 2 units past the
				// contact point, against the surface normal.
				if(m_body.BodyOrientationStateUnderInfluenceAction == Body.OrientationState.Bottom)
				{
					m_body.LookAtIKTarget.Detach();

					if (m_body.ActiveAnalyzer != null)
					{
						Vector3 newTargetPoint = m_body.ActiveAnalyzer.InteractionData.point - m_body.ActiveAnalyzer.InteractionData.normal * 2f;
						m_body.LookAtIKTarget.MoveToBySpeed(newTargetPoint, 5f, false);
					}
				}
			}
		}

		float depthSquat = GetSquatDepth(isContactWithSpringObj);
		// The root settles at (1 − depth) along the contact normal from the limb average, for
		// example 0.6 for depth 0.4. Orientations other than Top or Bottom give depth 0, a full
		// unit.
		Vector3 newPos = limbPosition + m_body.ContactNormal * (1f - depthSquat);
		m_movementArgs["position"] = newPos;
		m_rootPositionTo = newPos;
		// This is the starting length that OnUpdateSquatPosition divides by to get progress.
		m_squatLength = (m_movingObject.transform.localPosition - m_rootPositionTo).magnitude;
		
		iTween.MoveTo(m_movingObject.gameObject, m_movementArgs);
	}

	/// <summary>
	/// Top uses the foot depths and Bottom the hand depths, each with its own spring-contact value;
	/// any other orientation returns 0.
	/// </summary>
	private float GetSquatDepth(bool isContactWithSpringObj)
	{
		float depth = 0;
		
		if(m_body.BodyOrientationStateUnderInfluenceAction == Body.OrientationState.Top)
		{
			if (isContactWithSpringObj)
			{
				depth = m_footSquatSpringObjDepth;
			}
			else
			{
				depth = m_footSquatDepth;
			}
		}
		else if(m_body.BodyOrientationStateUnderInfluenceAction == Body.OrientationState.Bottom)
		{
			if (isContactWithSpringObj)
			{
				depth = m_handSquatSpringObjDepth;
			}
			else
			{
				depth = m_handSquatDepth;
			}
		}
		
		return depth;
	}

	private void OnUpdateSquatPosition()
	{
		float distanceToRootPositionTo = Vector3.Distance(m_movingObject.transform.localPosition, m_rootPositionTo);
		// Progress is 1 minus the share of the path still left. With a length of 0.6 and 0.15
		// remaining, it is 1 − 0.15/0.6 = 0.75.
		m_percentageCompletion = 1f - distanceToRootPositionTo * (1f/m_squatLength);
	}
}
