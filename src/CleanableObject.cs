/*
 * Links a collider's object to the LocationObject that cleansing triggers remove.
 */
using UnityEngine;


public class CleanableObject : MonoBehaviour
{
    public LocationObject m_locationObject;
}
