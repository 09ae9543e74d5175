// Stand-in for FinalIK (plain replacement of the third-party IK asset: targets and weights are kept, nothing is solved).
using UnityEngine;

namespace RootMotion.FinalIK
{
    public abstract class SolverManager : MonoBehaviour { }

    /// <summary>
    /// Unlike FinalIK's BipedIK, this stub never solves: targets and weights are only stored and
    /// never move the bones.
    /// </summary>
    public class BipedIK : SolverManager
    {
        public BipedIKSolvers solvers = new BipedIKSolvers();
    }

    [System.Serializable]
    public class BipedIKSolvers
    {
        public IKSolverLimb leftFoot = new IKSolverLimb();
        public IKSolverLimb rightFoot = new IKSolverLimb();
        public IKSolverLimb leftHand = new IKSolverLimb();
        public IKSolverLimb rightHand = new IKSolverLimb();
        public IKSolverLookAt lookAt = new IKSolverLookAt();
    }

    [System.Serializable]
    public abstract class IKSolver
    {
        public float IKPositionWeight = 1f;

        public void SetIKPositionWeight(float weight) { IKPositionWeight = Clamp01(weight); }

        protected static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
    }

    [System.Serializable]
    public class IKSolverTrigonometric : IKSolver
    {
        public Transform target;
        public float IKRotationWeight = 1f;

        public void SetIKRotationWeight(float weight) { IKRotationWeight = Clamp01(weight); }
    }

    [System.Serializable]
    public class IKSolverLimb : IKSolverTrigonometric { }

    [System.Serializable]
    public class IKSolverLookAt : IKSolver
    {
        public Transform target;
    }
}
