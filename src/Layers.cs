/*
 * Caches the numbers of seven named layers in static fields when this component wakes, so other
 * code, such as the camera culling masks set in the menu and play states, can use them.
 * LayerMask.NameToLayer returns -1 for an undefined name, and the fields read 0 until this Awake
 * has run.
 */
using UnityEngine;

public class Layers : MonoBehaviour
{
    public static int m_springObjectLayer;
    public static int m_itemLayer;
    public static int m_cleanableTriggerLayer;
    public static int m_obstacleLayer;
    public static int m_groundLayer;
    public static int m_boneLayer;
    public static int m_boneTriggerLayer;

	void Awake ()
    {
        m_springObjectLayer = LayerMask.NameToLayer("SpringObject");
        m_itemLayer = LayerMask.NameToLayer("Item");
        m_cleanableTriggerLayer = LayerMask.NameToLayer("СleanableTrigger");
        m_obstacleLayer = LayerMask.NameToLayer("Obstacle");
        m_groundLayer = LayerMask.NameToLayer("Ground");
        m_boneLayer = LayerMask.NameToLayer("Bone");
        m_boneTriggerLayer = LayerMask.NameToLayer("BoneTrigger");
	}	
}
