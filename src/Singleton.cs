/*
 * Gives a MonoBehaviour subclass a static Instance, found once in the scene by type and then
 * reused.
 */
using UnityEngine;

#region Singleton
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
    protected static T m_instance;

    public static T Instance {
        get {
            if (m_instance == null) {
                m_instance = (T)FindObjectOfType(typeof(T));
            }

            return m_instance;
        }
    }
}
#endregion
