/*
 * Generation flags for a LocationObject; its InitialiseWhenGeneration reads only the
 * random-rotation flag.
 */
using UnityEngine;

public class LocationObjectInitialiser : MonoBehaviour
{
    public bool m_isRandomSkinWhenGeneration;
    public bool m_isRandomRotationWhenGeneration;
}
