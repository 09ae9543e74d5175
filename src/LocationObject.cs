using UnityEngine;
using System;

/// <summary>
/// A generated level object. Its edges come from its world-space collider bounds, as a
/// BackgroundObject's do; its own Awake replaces ResettableObject's, so callers cache its
/// transform themselves.
/// </summary>
public class LocationObject : ResettableObject
{
    public ObjectType m_objectType;
    public float m_halfWidth;

    private LocationObjectInitialiser m_initialiser;

    public enum ObjectType
    {
        Obstacle,
        Item
    }

    /// <summary>
    /// What is needed to pop the object again from the pool named name and put it back.
    /// </summary>
    [Serializable]
    public class LocationObjectData
    {
        public string name;
        public Vector3 position;
        public Quaternion rotation;
    }

    public LocationObjectInitialiser Initialiser
    {
        get { return m_initialiser; }
    }

    public Transform MainTransfrom
    {
        get { return MyTransform; }
    }

    public float HalfWidth
    {
        get { return (RightPositionX - LeftPositionX) * 0.5f; }
    }

    public bool IsObstacle
    {
        get { return m_objectType != ObjectType.Item; }
    }

    public float LeftPositionX
    {
        get { return MyCollider.bounds.min.x; }
    }

    public float RightPositionX
    {
        get { return MyCollider.bounds.max.x; }
    }

    /// <summary>
    /// Replaces ResettableObject's Awake, so it takes over its caching too.
    /// </summary>
    void Awake()
    {
        if (m_isCacheWhenAwake)
        {
            CacheTransform();
        }
        if (m_isSourceCacheWhenAwake)
        {
            CacheSourceTransform();
        }
        Init();
    }

    protected virtual void Init()
    {
        m_initialiser = GetComponent<LocationObjectInitialiser>();
    }

    public void InitialiseWhenGeneration()
    {
        // Only the rotation can be randomised: no skins are set up for these objects.
        if (m_initialiser != null && m_initialiser.m_isRandomRotationWhenGeneration)
        {
            MainTransfrom.Rotate(new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f)));
        }
    }

    public LocationObjectData GetData()
    {
        var data = new LocationObjectData();
        // Pooled copies carry their pool's name.
        data.name = gameObject.name;
        data.position = MainTransfrom.position;
        data.rotation = MainTransfrom.rotation;
        return data;
    }

    public void RestoreData(LocationObjectData data)
    {
        MainTransfrom.position = data.position;
        MainTransfrom.rotation = data.rotation;
    }
}
