using UnityEngine;

public class PulledObject : MonoBehaviour
{
    public Component m_userComponent;
    public Pull m_pull;

    /// <summary>
    /// A copy that is deactivated goes back to its pool's unused list.
    /// </summary>
    void OnDisable()
    {
        if (m_pull.m_activeObjects.Remove(this))
        {
            m_pull.m_unusedOjects.Add(this);
        }
    }
}
