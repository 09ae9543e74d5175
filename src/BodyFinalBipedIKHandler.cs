/*
 * Connects FinalIK's BipedIK solvers to the body's IK targets and keeps their weights in step with
 * the shared weight. Init points each limb and look-at solver at the matching target and
 * subscribes to ragdoll changes, switching BipedIK off while ragdoll is on.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class BodyFinalBipedIKHandler: BodyIKHandler {
	
	private BipedIK m_bipedIK;
	private BipedIKSolvers m_solver;

	public override float CommonWeight
	{
		get
		{
			return base.CommonWeight;
		}
		set
		{
			base.CommonWeight = value;

			// The weight is read back from the base after storing, so it applies to both position
			// and rotation of all four limbs and to the look-at position.
			SetSolverLimbWeight(m_solver.leftHand, base.CommonWeight);
			SetSolverLimbWeight(m_solver.rightHand, base.CommonWeight);
			SetSolverLimbWeight(m_solver.leftFoot, base.CommonWeight);
			SetSolverLimbWeight(m_solver.rightFoot, base.CommonWeight);
			m_solver.lookAt.SetIKPositionWeight(base.CommonWeight);
		}
	}

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnAnimatorIK(int layerIndex)
	{
	}

	protected override void Init()
	{
		base.Init();

		m_body.OnEnabledRagdoll += OnEnabledRagdoll;
		
		m_bipedIK = GetComponent<BipedIK>();
		m_solver = m_bipedIK.solvers;

		m_solver.leftHand.target = m_body.LeftHandIKTarget.Target;
		m_solver.rightHand.target = m_body.RightHandIKTarget.Target;
		
		m_solver.leftFoot.target = m_body.LeftFootIKTarget.Target;
		m_solver.rightFoot.target = m_body.RightFootIKTarget.Target;

		m_solver.lookAt.target = m_body.LookAtIKTarget.Target;
	}

	/// <summary>
	/// Turns BipedIK off while physics moves the bones and back on when animation resumes.
	/// </summary>
	private void OnEnabledRagdoll(bool enabled)
	{
		m_bipedIK.enabled = !enabled;
	}

    private void SetSolverLimbWeight(IKSolverLimb solverLimb, float weight)
    {
        solverLimb.SetIKPositionWeight(weight);
        solverLimb.SetIKRotationWeight(weight);
    }
}
