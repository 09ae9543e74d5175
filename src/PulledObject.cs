using UnityEngine;

public class PulledObject : MonoBehaviour
{
    public Component m_userComponent;
}
