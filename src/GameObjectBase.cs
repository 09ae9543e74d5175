/*
 * Base component that exposes common sibling components through properties, each looking its
 * component up on first use and keeping the result for later calls.
 */
using UnityEngine;

public class GameObjectBase : MonoBehaviour {

    Transform m_cachedTransform;
    public Transform MyTransform {
        get {
            // Unity's overloaded null check also treats a destroyed component as null, so the
            // cache refills after destruction.
            if (m_cachedTransform == null) {
                m_cachedTransform = transform;
            }
            return m_cachedTransform;
        }
    }

    Renderer m_cachedRenderer;
    public Renderer MyRenderer {
        get {
            // When the object has no such component, GetComponent returns null, so the lookup runs
            // again on every access.
            if (m_cachedRenderer == null) {
                m_cachedRenderer = GetComponent<Renderer>();
            }
            return m_cachedRenderer;
        }
    }

    Collider m_cachedCollider;
    public Collider MyCollider {
        get {
            if (m_cachedCollider == null) {
                m_cachedCollider = GetComponent<Collider>();
            }
            return m_cachedCollider;
        }
    }

    Animation m_cachedAnimation;
    /// <summary>
    /// Legacy Animation component, distinct from the Animator below; either may be null when
    /// absent.
    /// </summary>
    public Animation MyAnimation {
        get {
            if(m_cachedAnimation==null){
                m_cachedAnimation = GetComponent<Animation>();
            }
            return m_cachedAnimation;
        }
    }

    AudioSource m_cachedAudio;
    public AudioSource MyAudio {
        get {
            if(m_cachedAudio==null){
                m_cachedAudio = GetComponent<AudioSource>();
            }
            return m_cachedAudio;
        }
    }

    Rigidbody m_cachedRigidbody;
    public Rigidbody MyRigidbody {
        get {
            if(m_cachedRigidbody==null){
                m_cachedRigidbody = GetComponent<Rigidbody>();
            }
            return m_cachedRigidbody;
        }
    }

    Animator m_cachedAnimator;
    public Animator MyAnimator {
        get {
            if(m_cachedAnimator==null){
                m_cachedAnimator = GetComponent<Animator>();
            }
            return m_cachedAnimator;
        }
    }
}
