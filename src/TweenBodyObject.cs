using UnityEngine;

/// <summary>
/// A tweened part of the body (the root, the IK targets). Its tweens stop when the body is reset.
/// </summary>
public class TweenBodyObject : Tweener {

    protected Body m_body;

    public virtual void Init(Body body) {
        m_body = body;
        m_body.OnBodyReset += Stop;
    }
}
