using UnityEngine;

/// <summary>
/// One ragdoll bone (Rigidbody + Collider). Animated and kinematic until the body goes limp; a
/// bone that touches the ground or an obstacle makes the body limp.
/// </summary>
public class Bone : ResettableObject {

    public enum BoneType {
        Torso,
        Head,
        Hand,
        Foot
    }

    public BoneType m_boneType;
    public float m_deltaForceWhenEnableRagdoll = 1.0f;

    Body m_body;
    float m_sourceDrag;

    public bool IsKinematic {
        set {
            MyRigidbody.isKinematic = value;
        }
    }

    public bool IsSleeping {
        get {
            return MyRigidbody.IsSleeping();
        }
    }

    public void Init(Body body) {
        m_body = body;
        m_sourceDrag = MyRigidbody.drag;
    }

    /// <summary>
    /// Back to the animated state: kinematic, no velocity, the drag it started with.
    /// </summary>
    public void Reset() {
        MyRigidbody.velocity = Vector3.zero;
        MyRigidbody.angularVelocity = Vector3.zero;
        MyRigidbody.isKinematic = true;
        MyRigidbody.drag = m_sourceDrag;
    }

    public void SetDrag(float drag) {
        MyRigidbody.drag = drag;
    }

    void OnTriggerEnter(Collider other) {
        OnContact(other.gameObject);
    }

    void OnCollisionEnter(Collision collision) {
        OnContact(collision.gameObject);
    }

    void OnContact(GameObject other) {
        if (m_body != null && !m_body.IsRagdoll && (other.layer == Layers.m_groundLayer || other.layer == Layers.m_obstacleLayer)) {
            m_body.ContactedBone = this;
            m_body.IsRagdoll = true;
        }
    }
}
