/*
 * Records this transform's pose in two separate slots, "cached" and "source", and writes either
 * back on demand. Either slot can be filled in Awake through the two flags or by calling its cache
 * method. PerformReset stops rigidbody motion and restores the source pose, plus the parent if
 * asked. Both slots share one parent field, so whichever cache method ran last decides which
 * parent is restored.
 */
using UnityEngine;

public class ResettableObject : GameObjectBase , IResettableObject {

    public bool m_isResetParent;
    public bool m_isResetLocal;

    public bool m_isCacheWhenAwake;
    public bool m_isSourceCacheWhenAwake;



    Vector3 m_cachedPosition;
    Quaternion m_cachedRotation;

    Vector3 m_cachedLocalPosition;
    Quaternion m_cachedLocalRotation;
    Vector3 m_cachedLocalScale;


    Vector3 m_sourcePosition;
    Quaternion m_sourceRotation;

    Vector3 m_sourceLocalPosition;
    Quaternion m_sourceLocalRotation;
    Vector3 m_sourceLocalScale;

    /// <summary>
    /// Written by CacheTransform, CacheSourceTransform and CacheParent alike; the most recent of
    /// these calls wins.
    /// </summary>
    Transform m_cachedParent;

    public Vector3 CachedPosition {
        get {
            return m_cachedPosition;
        }
    }

    public Quaternion CachedRotation {
        get {
            return m_cachedRotation;
        }
    }

    public Vector3 CachedLocalPosition {
        get {
            return m_cachedLocalPosition;
        }
    }

    public Quaternion CachedLocalRotation {
        get {
            return m_cachedLocalRotation;
        }
    }

    public Vector3 CachedLocalScale {
        get {
            return m_cachedLocalScale;
        }
    }

    public Vector3 SourcePosition {
        get {
            return m_sourcePosition;
        }
    }

    public Quaternion SourceRotation {
        get {
            return m_sourceRotation;
        }
    }

    public Vector3 SourceLocalPosition {
        get {
            return m_sourceLocalPosition;
        }
    }



    public Vector3 SourceLocalScale {
        get {
            return m_sourceLocalScale;
        }
    }

    public Quaternion SourceLocalRotation {
        get {
            return m_sourceLocalRotation;
        }
    }



    /// <summary>
    /// Runs at Awake, so the pose captured is the one the object has when it is loaded or spawned,
    /// before its own Start or Update moves it.
    /// </summary>
    void Awake() {
        if (m_isCacheWhenAwake) {
            CacheTransform();
        }
        if (m_isSourceCacheWhenAwake) {
            CacheSourceTransform();
        }
    }

    public void CacheTransform() {
        m_cachedPosition = transform.position;
        m_cachedRotation = transform.rotation;
        m_cachedLocalPosition = transform.localPosition;
        m_cachedLocalRotation = transform.localRotation;
        m_cachedLocalScale = transform.localScale;
        m_cachedParent = transform.parent;
    }


    /// <summary>
    /// Mirrors CacheTransform but fills the source slot, which is the one PerformReset reads; it
    /// also overwrites the shared parent field.
    /// </summary>
    public void CacheSourceTransform() {
        m_sourcePosition = transform.position;
        m_sourceRotation = transform.rotation;
        m_sourceLocalPosition = transform.localPosition;
        m_sourceLocalRotation = transform.localRotation;
        m_sourceLocalScale = transform.localScale;
        m_cachedParent = transform.parent;
    }

    public void CacheParent() {
        m_cachedParent = transform.parent;
    }

    public void SetupCachedOrientation() {
        transform.position = m_cachedPosition;
        transform.rotation = m_cachedRotation;
    }

    public void SetupCachedLocalScale() {
        transform.localScale = m_cachedLocalScale;
    }
    /// <summary>
    /// Assigning Transform.parent keeps the current world pose, so the local values change to match
    /// the new parent.
    /// </summary>
    public void SetupCachedParent() {
        transform.parent = m_cachedParent;
    }

    public void SetupCachedSourceOrientation() {
        transform.position = m_sourcePosition;
        transform.rotation = m_sourceRotation;
    }
    
    public void SetupCachedSourceLocalOrientation() {
        transform.localPosition = m_sourceLocalPosition;
        transform.localRotation = m_sourceLocalRotation;
    }

    public void SetupCachedSourceScale() {
        transform.localScale = m_sourceLocalScale;
    }


    /// <summary>
    /// Velocities are zeroed first so the rigidbody does not carry the object away from the
    /// restored pose. The parent is restored before local values because local position and
    /// rotation are relative to the parent in place at that moment. When m_isResetLocal is false,
    /// the world position and rotation are written instead, and scale is left untouched either way.
    /// </summary>
    public virtual void PerformReset() {
        if (GetComponent<Rigidbody>() != null) {
            GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        
        if (m_isResetParent) {
            SetupCachedParent();
        }
        if (m_isResetLocal) {
            SetupCachedSourceLocalOrientation();
        }
        else {
            SetupCachedSourceOrientation();
        }
    }

}
