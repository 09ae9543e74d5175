/*
 * Exposes a background piece's horizontal extent in world space, read from its collider's bounds,
 * so pieces can be lined up edge to edge.
 */
using UnityEngine;

public class BackgroundObject : GameObjectBase
{
    public Collider m_mainCollider;

    public float Left
    {
        get { return m_mainCollider.bounds.min.x; }
    }

    public float Right
    {
        get { return m_mainCollider.bounds.max.x; }
    }

    public float HalfLength
    {
        get { return (Right - Left) * 0.5f; }
    }

    public float Length
    {
        get { return Right - Left; }
    }

    void Awake()
    {
        // Falls back to this object's own collider when none is assigned.
        if (m_mainCollider == null)
        {
            m_mainCollider = GetComponent<Collider>();
        }
    }

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
