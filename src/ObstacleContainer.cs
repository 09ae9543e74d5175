/*
 * Names a container's leftmost and rightmost obstacle as two public LocationObject references.
 */
using UnityEngine;

public class ObstacleContainer : MonoBehaviour
{
    public LocationObject m_leftmostObstacle;
    public LocationObject m_rightmostObstacle;
}
