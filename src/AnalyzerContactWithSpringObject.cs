/*
 * Detects when a falling body is about to land on an object on the "SpringObject" layer, then
 * hands control to a named action. While the body falls or prepares, FixedUpdate casts a ray from
 * the body toward its limbs' average position. A close, well-oriented hit is stored in
 * m_interactionData, and both look-down IK targets are tweened onto the surface. Once both are
 * placed, this analyzer becomes active and the state moves to PreparationAction. In that state,
 * after both tweens finish, the action fires if the checks still pass; otherwise the body may turn
 * ragdoll.
 */
using UnityEngine;

public class AnalyzerContactWithSpringObject : AnalyzerInteraction {
	public enum RaycastDirection
	{
		BodyDown,
		BodyToTarget,
		TargetToBodyVelocity,
		TargetToBodyDown,
	}

	#region Settings props
	public string m_actionName;
	public float m_maxCriticalAngle = 15f;
	public float m_offsetToSpringObjBottom = 0.12f;
	public float m_offsetToSpringObjTop = 0.12f;
	public float m_deltaOffsetFromScale = 0.1f;
	#endregion

	/// <summary>
	/// Shared by every instance and filled in Init. Until Init runs it is zero, which makes
	/// RaycastSpringObject hit nothing.
	/// </summary>
	protected static LayerMask m_springObjectMask;


	/// <summary>
	/// Each flag is set when that side's target has been sent to the surface, so later frames do
	/// not move it again. They are reset on enable so each fall starts fresh.
	/// </summary>
	private bool m_isLeftHitIKTarget;
	private bool m_isRightHitIKTarget;
	private float m_timeAction;

	public override void Init (Body body)
	{
		base.Init(body);

		m_springObjectMask = LayerMask.GetMask(new string[]{"SpringObject"});

		m_isLeftHitIKTarget = false;
		m_isRightHitIKTarget = false;
	}

	private void OnEnable()
	{
		m_isLeftHitIKTarget = false;
		m_isRightHitIKTarget = false;
	}

	private void FixedUpdate ()
	{
		switch(m_body.BodyState)
		{
			case Body.State.Fall :
			case Body.State.PreparationAction :
				RaycastHit hitInfo;
				Vector3 positionRaycast = m_body.CurrentLimbAveragePosition;
				// The ray starts at body.Position and points at the limb average, so hitInfo.point
				// is where the body meets the object along that line.
				bool triggered = RaycastSpringObject(m_body, positionRaycast, out hitInfo, RaycastDirection.BodyToTarget, 5f);

				if (triggered)
				{
					BodyIKTarget leftTarget = null;
					BodyIKTarget rightTarget = null;
					m_body.GetLookDownIKTargets(ref leftTarget, ref rightTarget);

					if (m_body.BodyState == Body.State.Fall)
					{
						float distance = Vector3.Distance(positionRaycast, hitInfo.point);
						// In Fall the hit must lie within 0.5 of the limb average before any IK
						// work starts.
						if (distance <= 0.5f && _IsCorrectOrientationForInteraction(hitInfo.point, hitInfo.normal, hitInfo.collider))
						{
							SpringObject springObj = hitInfo.collider.GetComponent<SpringObject>();

							m_interactionData.normal = hitInfo.normal;
							m_interactionData.point = hitInfo.point;
							m_interactionData.pickObject = springObj.gameObject;

							// Only a side that has not yet been placed is retried, so one side can
							// succeed a frame before the other.
							if (!m_isLeftHitIKTarget)
							{
								m_isLeftHitIKTarget = StartPrepareIKTarget(leftTarget);
							}

							if (!m_isRightHitIKTarget)
							{
								m_isRightHitIKTarget = StartPrepareIKTarget(rightTarget);
							}

							if (m_isLeftHitIKTarget && m_isRightHitIKTarget)
							{
								m_body.SetActiveAnalyzer(this);
								m_body.BodyState = Body.State.PreparationAction;
							}
						}
					}
					else if (iTween.Count(leftTarget.gameObject) == 0 && iTween.Count(rightTarget.gameObject) == 0)
					{
						// Reached only in PreparationAction, once iTween reports no running tweens
						// on either target, meaning both limbs have arrived.
						if (_IsCorrectOrientationForInteraction(hitInfo.point, hitInfo.normal, hitInfo.collider))
						{
							// The action fires only if the limbs are still inside their maximum
							// reach and the ray hits the same object recorded during Fall.
							if (m_body.CurrentDistanceLimbsToParent < m_body.CurrentMaxDistanceLimbsToParent && hitInfo.collider.gameObject.Equals(m_interactionData.pickObject))
							{
								m_interactionData.normal = hitInfo.normal;
								m_interactionData.point = hitInfo.point;

								m_body.Action(m_actionName);
							}
						}
						else if (m_body.CurrentDistanceLimbsToParent < m_body.CurrentMaxDistanceLimbsToParent*0.6f)
						{
							// A failed orientation with the limbs pulled in below 60% of their
							// maximum reach drops the body to ragdoll. For example, max 1.0 and
							// current 0.5 gives 0.5 < 0.6.
							m_body.IsRagdoll = true;
						}
					}
				}


			break;
		}
	}

	/// <summary>
	/// Each mode picks an origin and a direction; targetPosition is ignored for BodyDown. The ray
	/// tests only the spring-object mask, up to maxDistance.
	/// </summary>
	public static bool RaycastSpringObject(Body body, Vector3 targetPosition, out RaycastHit hitInfo, RaycastDirection directionMode, float maxDistance = 5f)
	{
		Vector3 origin = body.Position;
		Vector3 direction = Vector3.zero;
		switch(directionMode)
		{
			case RaycastDirection.BodyDown :
				direction = body.BodyAbsDown;
			break;

			case RaycastDirection.BodyToTarget :
				direction = (targetPosition-body.Position).normalized;
			break;

			case RaycastDirection.TargetToBodyVelocity :
				origin = targetPosition;
				direction = body.Velocity.normalized;
			break;

			case RaycastDirection.TargetToBodyDown :
				origin = targetPosition;
				direction = body.BodyAbsDown;
			break;
		}

		return (Physics.Raycast(origin, direction, out hitInfo, maxDistance, m_springObjectMask));
	}

	public override bool IsCorrectOrientationForInteraction ()
	{
		Collider col = m_interactionData.pickObject.GetComponent<Collider>();
		return (_IsCorrectOrientationForInteraction(m_interactionData.point, m_interactionData.normal, col));
	}

	/// <summary>
	/// Checks run in order: both limb angles must reach the critical angle, and the hit must be at
	/// least 0.15 above the collider's pivot. The normal must be within 70° of world up and within
	/// 70° of body up. Finally the velocity must point toward the hit with a dot of at least 0.2,
	/// roughly within 78°. The first failure logs its reason.
	/// </summary>
	private bool _IsCorrectOrientationForInteraction(Vector3 hitPoint, Vector3 hitNormal, Collider collider = null)
	{
		bool result = true;

		float maxCriticalAngle = m_maxCriticalAngle;
		float limitDotVelocity = 0.2f;
		float limitAngleUp = 70f;
		float limitAngleBodyUp = 70f;

		if (m_body.CurrentLeftAngle < maxCriticalAngle || m_body.CurrentRightAngle < maxCriticalAngle)
		{
			result = false;

			Debug.Log("Not correct orientation by critical angle");
		}
		else if (hitPoint.y < collider.transform.position.y + 0.15f)
		{
			result = false;

			Debug.Log("Not correct orientation position on Y | "+hitPoint.y+ " collider:"+collider.transform.position.y);
		}
		else
		{
			float angle = Vector3.Angle(hitNormal, Vector3.up);
			if (angle > limitAngleUp)
			{
				result = false;

				Debug.Log("Not correct orientation limit normal angle and up |"+angle);
			}
		}

		if (result)
		{
			float angle = Vector3.Angle(m_body.BodyAbsUp, hitNormal);
			if (angle > limitAngleBodyUp)
			{
				result = false;
			
				Debug.Log("Not correct orientation limit normal angle and body up | "+angle);
			}
			else
			{
				Vector3 normDir = m_body.Velocity.normalized;
				Vector3 normDirToHit = (hitPoint - m_body.Position).normalized;

				float dot = Vector3.Dot(normDir, normDirToHit);
				if (dot < limitDotVelocity)
				{
					result = false;
					
					Debug.Log("Not correct orientation direction movement and to hit | "+dot);
				}
			}
		}

		return(result);
	}

	protected override void OnWillChangedBodyState (Body.State bodyState)
	{
		base.OnWillChangedBodyState (bodyState);

		switch(bodyState)
		{
			case Body.State.Fall :
				enabled = true;
			break;

			case Body.State.Empty :
			case Body.State.Start :
			case Body.State.Jump :
			case Body.State.Action :
				enabled = false;
				// Action keeps the active analyzer set; the other listed states clear it. States
				// not listed leave enabled unchanged.
				if (bodyState != Body.State.Action)
				{
					m_body.SetActiveAnalyzer(null);
				}
			break;
		}
	}

	/// <summary>
	/// Casts from the target along body down. On a hit, it nudges the target 0.025 against the
	/// flattened normal and starts a tween to a point just off the surface. It returns true once
	/// the tween starts.
	/// </summary>
	private	bool StartPrepareIKTarget(BodyIKTarget ikTarget)
	{
		bool result = false;

		RaycastHit hitInfo;
		if (RaycastSpringObject(m_body, ikTarget.transform.position, out hitInfo, RaycastDirection.TargetToBodyDown, 5f))
		{
			ikTarget.Detach();

			Vector3 normal = hitInfo.normal;
			// Zeroing z keeps both the nudge and the final offset in the x-y plane.
			normal.z = 0f;
			Vector3 origin = ikTarget.transform.position - normal*0.025f;
			ikTarget.transform.position = origin;

			float deltaOffset = 0f;
			SpringObject springObj = hitInfo.collider.GetComponent<SpringObject>();
			deltaOffset = springObj.m_limbDeltaOffset;

			float offsetValue = 0.08f;
			if (ikTarget.m_bodyOrientationState == Body.OrientationState.Bottom)
			{
				offsetValue = m_offsetToSpringObjBottom;
			}

			if (ikTarget.m_bodyOrientationState == Body.OrientationState.Top)
			{
				offsetValue = m_offsetToSpringObjTop;
			}


			// For example, a Bottom target with 0.12 and an object delta of 0.5 ends 0.06 from the
			// surface. Other states use 0.08 times the delta.
			offsetValue *= deltaOffset;

			Vector3 pos = hitInfo.point + (normal * offsetValue);

			// Names this object as the receiver of the tween's start callback.
			ikTarget.m_movementArgs["onstarttarget"] = gameObject;
			ikTarget.MoveTo(pos, false, 3.5f, iTween.EaseType.linear, false);

			result = true;
		}

		return(result);
	}
}
