/*
 * Each frame traces one rectangle of the chosen component's world-space bounds with debug lines:
 * the face at the minimum z. Start caches the renderer and collider, and GetBounds looks them up
 * again when a cache is empty.
 */
using UnityEngine;

public class DrawBounds : MonoBehaviour {

    public enum BoundsType{
        Renderer,
        Collider
    }

    public BoundsType m_boundsType = BoundsType.Renderer;

    Renderer m_renderer;
    Collider m_collider;

    Color m_color;

    // Use this for initialization
    void Start () {
        m_renderer = GetComponent<Renderer>();
        m_collider = GetComponent<Collider>();

        m_color = Color.red;
    }
	
    // Update is called once per frame
    void Update () {
        // Corners traced: min, then (min.x, max.y, min.z), (max.x, max.y, min.z), (max.x, min.y,
        // min.z), back to min.
        Vector3 p1 = GetBounds().min;

        Vector3 p2 = p1;
        p2.y = GetBounds().max.y;
        Debug.DrawLine(GetBounds().min, p2, m_color);

        Vector3 p3 = GetBounds().max;
        p3.z = GetBounds().min.z;
        Debug.DrawLine(p2, p3, m_color);

        Vector3 p4 = GetBounds().max;
        p4.z = GetBounds().min.z;
        p4.y = GetBounds().min.y;
        Debug.DrawLine(p3, p4, m_color);

        Debug.DrawLine(p4, GetBounds().min, m_color);
    }

    /// <summary>
    /// Returns a zero-size box at the origin if the type matches neither case; the selected
    /// component must exist on this object.
    /// </summary>
    Bounds GetBounds (){
        Bounds bounds = new Bounds();
        switch(m_boundsType){
            case BoundsType.Collider:
                if(m_collider == null){
                    m_collider = GetComponent<Collider>();
                }
                bounds = m_collider.bounds;
                break;
            case BoundsType.Renderer:
                if(m_renderer == null){
                    m_renderer = GetComponent<Renderer>();
                }
                bounds = m_renderer.bounds;
                break;
        }

        return bounds;
    }
}
