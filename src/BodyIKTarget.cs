using UnityEngine;
using System.Collections;

/// <summary>
/// A movable IK goal of a limb or of the look-at. Attached, it follows its parent; detached, it
/// stays where it is in the world (under the character).
/// </summary>
public class BodyIKTarget : TweenBodyObject {

    public Body.OrientationState m_bodyOrientationState;
    public float m_maxDistanceToParent = 1.0f;

    Transform m_parent;
    ResettableObject m_resettableObj;

    public Transform Target { get { return MyTransform; } }
    public Transform Parent { get { return m_parent; } }
    public float MaxDistanceToParent { get { return m_maxDistanceToParent; } }
    public ResettableObject ResettableObj {
        get {
            if (m_resettableObj == null) {
                m_resettableObj = GetComponent<ResettableObject>();
            }
            return m_resettableObj;
        }
    }

    public override void Init(Body body) {
        base.Init(body);

        m_parent = MyTransform.parent;
        m_body.OnWillChangedBodyState += OnWillChangedBodyState;
    }

    public override void Stop() {
        base.Stop();
        StopAllCoroutines();
    }

    public void Attach() {
        Stop();
        MyTransform.parent = m_parent;
    }

    public void Detach() {
        Stop();
        MyTransform.parent = m_body.CharacterRoot;
    }

    /// <summary>
    /// Dips by distance over time together with the surface under it, and after delay springs
    /// back over the same time.
    /// </summary>
    public void StartSpringyMovement(float distance, float time, float delay) {
        Stop();
        StartCoroutine(SpringyMovement(distance, time, delay));
    }

    IEnumerator SpringyMovement(float distance, float time, float delay) {
        Vector3 position = MyTransform.position;

        MoveTo(position + Vector3.down * distance, true, time, iTween.EaseType.easeOutQuart, false);

        yield return new WaitForSeconds(delay);

        iTween.Stop(gameObject);
        MoveTo(position, true, time, iTween.EaseType.easeOutQuart, false);
    }

    /// <summary>
    /// A limb left on a surface comes back to the body once the body leaves it.
    /// </summary>
    void OnWillChangedBodyState(Body.State bodyState) {
        if (bodyState == Body.State.Jump && MyTransform.parent != m_parent) {
            Attach();
            MoveToBySpeed(ResettableObj.CachedLocalPosition, 5.0f, true);
        }
    }
}
