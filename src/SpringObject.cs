using UnityEngine;
using System.Collections;

/// <summary>
/// A springy surface the body lands on: it gives way under a squat and springs back.
/// </summary>
public class SpringObject : MonoBehaviour {

    public static float m_time = 0.2f;

    public float m_limbDeltaOffset = 1.0f;

    float m_offset;

    /// <summary>
    /// Gives way by depth over m_time, then springs back over m_time. The move is relative, so a
    /// new squat during the old one still ends where the object was.
    /// </summary>
    public void Shrink(float depth, float damageCoef) {
        StopAllCoroutines();
        StartCoroutine(ShrinkMovement(depth));
    }

    IEnumerator ShrinkMovement(float depth) {
        for (float time = 0.0f; time < m_time * 2.0f; time += Time.deltaTime) {
            float percentage = time < m_time ? time / m_time : 2.0f - time / m_time;
            SetOffset(depth * percentage);
            yield return null;
        }
        SetOffset(0.0f);
    }

    void SetOffset(float offset) {
        transform.position += Vector3.down * (offset - m_offset);
        m_offset = offset;
    }

    void OnDisable() {
        SetOffset(0.0f);
    }
}
