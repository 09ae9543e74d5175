using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of inactive copies of one prefab, kept under the pool and named after it. Pop grows the
/// pool when no copy is unused; a copy comes back when it is deactivated, a sound-effect copy also
/// when its sound has ended (a paused one stays), and every copy through PushAllObjects.
/// </summary>
public class Pull : MonoBehaviour
{
    public bool m_isGenerateOnAwake;
    public string m_pullName;
    public GameObject m_prefab;
    public int m_numCopies;

    public List<PulledObject> m_activeObjects = new List<PulledObject>();
    public List<PulledObject> m_unusedOjects = new List<PulledObject>();

    void Awake()
    {
        if (m_isGenerateOnAwake)
        {
            Generate();
        }
    }

    public void Generate()
    {
        for (int i = 0; i < m_numCopies; i++)
        {
            m_unusedOjects.Add(CreateCopy());
        }
    }

    void Update()
    {
        // Backwards, as a deactivated copy leaves the list.
        for (int i = m_activeObjects.Count - 1; i >= 0; i--)
        {
            var source = m_activeObjects[i].m_userComponent as AudioSource;
            // A paused source keeps its playback time; an ended or stopped one is back at 0.
            if (source != null && !source.isPlaying && source.time == 0f)
            {
                source.gameObject.SetActive(false);
            }
        }
    }

    public PulledObject Pop()
    {
        if (m_unusedOjects.Count == 0)
        {
            m_unusedOjects.Add(CreateCopy());
        }
        var pulledObject = m_unusedOjects[0];
        m_unusedOjects.RemoveAt(0);
        m_activeObjects.Add(pulledObject);
        pulledObject.gameObject.SetActive(true);
        return pulledObject;
    }

    public void PushAllObjects()
    {
        // Each copy moves itself to the unused list as it is deactivated.
        foreach (var pulledObject in m_activeObjects.ToArray())
        {
            pulledObject.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The copy's main component is its AudioSource if it has one, else its first GameObjectBase
    /// (the Item of an item copy, the BackgroundObject of a background piece).
    /// </summary>
    PulledObject CreateCopy()
    {
        var copy = Instantiate(m_prefab);
        // The copy carries the pool's name, so a LocationObject can tell which pool it came from.
        copy.name = m_pullName;
        copy.transform.parent = transform;
        var pulledObject = copy.AddComponent<PulledObject>();
        pulledObject.m_pull = this;
        pulledObject.m_userComponent = copy.GetComponent<AudioSource>();
        if (pulledObject.m_userComponent == null)
        {
            pulledObject.m_userComponent = copy.GetComponent<GameObjectBase>();
        }
        copy.SetActive(false);
        return pulledObject;
    }
}
