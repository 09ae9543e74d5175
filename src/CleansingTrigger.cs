/*
 * A trigger volume that, when a CleanableObject enters it, hands that object's LocationObject to
 * ObjectManager. It is removed as a front or back object depending on which side this trigger is
 * set to.
 */
using UnityEngine;


public class CleansingTrigger : MonoBehaviour
{
    public TriggerType m_triggerType;

    void Awake()
    {
    }

    public enum TriggerType
    {
        Front,
        Back,
    }

    void OnTriggerEnter(Collider other)
    {
        var otherCleansingObj = other.GetComponent<CleanableObject>();
        if (otherCleansingObj != null)
        {
            switch (m_triggerType)
            {
                case TriggerType.Front:
                    ObjectManager.Instance.RemoveFrontObject(otherCleansingObj.m_locationObject);
                    break;
                case TriggerType.Back:
                    ObjectManager.Instance.RemoveBackObject(otherCleansingObj.m_locationObject);
                    break;
            }
        }
    }
}
