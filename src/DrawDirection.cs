/*
 * Draws a debug line every frame from the object's position along its up, right or forward axis,
 * in the chosen color and length.
 */
using UnityEngine;

public class DrawDirection : MonoBehaviour {

    public enum Direction{
        Up,
        Right,
        Forward
    }

    public Direction m_direction = Direction.Up;

    public Color m_color = Color.blue;

    public float m_lenght = 2.0f;

	// Update is called once per frame
	void Update () {

        Vector3 direction = Vector3.zero;
	    switch (m_direction){
            case Direction.Up:
                direction = transform.up;
                break;
            case Direction.Right:
                direction = transform.right;
                break;
            case Direction.Forward:
                direction = transform.forward;
                break;
        }

        Vector3 startPoint = transform.position;
        Vector3 endPoint = startPoint+direction*m_lenght;
        Debug.DrawLine(startPoint, endPoint, m_color);
	}
}
