/*
 * Tracks which colliders currently overlap this object's trigger so IsCollided can report contact.
 * Entries are added on enter and removed on exit. Each LateUpdate also prunes entries that are
 * destroyed, disabled or inactive. Colliders in m_ignoreColliders have collision with this
 * object's collider turned off at Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerHandler : MonoBehaviour {

    public bool m_isIgnoreTrigger;

    public Collider[] m_ignoreColliders;
    List<Collider> m_colliders = new List<Collider>();
    
    public bool IsCollided {
        get {
            if (m_colliders.Count > 0) {
                return true;
            }

            return false;
        }
    }

    void Awake() {
        foreach(Collider col in m_ignoreColliders) {
            Physics.IgnoreCollision(GetComponent<Collider>(), col);
        }
    }

    void OnDisable() {
        m_colliders.Clear();
    }

    void OnTriggerEnter(Collider other) {

        if (m_isIgnoreTrigger && other.isTrigger){
            return;
        }

        if (!m_colliders.Contains(other)) {
            m_colliders.Add(other);
        }
    }

    void OnTriggerExit(Collider other) {
        m_colliders.Remove(other);
    }

    void LateUpdate() {

        for (int i = 0; i < m_colliders.Count; i++) {
            bool isRemove = false;

            if (m_colliders[i] == null) {
                isRemove = true;
            }
            else if (!m_colliders[i].enabled || !m_colliders[i].gameObject.activeSelf || !m_colliders[i].gameObject.activeInHierarchy) {
                isRemove = true;
            }

            if (isRemove) {
                m_colliders.RemoveAt(i);
                // Steps back after RemoveAt so the element that shifted into slot i is still
                // checked.
                i--;
            }
        }
    }
}
