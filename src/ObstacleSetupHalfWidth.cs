/*
 * In editor or play, stores the obstacle's computed half width, then removes itself.
 */
using UnityEngine;


[ExecuteInEditMode]
public class ObstacleSetupHalfWidth : MonoBehaviour
{
    void Start()
    {
        var obstacle = GetComponent<LocationObject>();
        obstacle.m_halfWidth = obstacle.HalfWidth;

        DestroyImmediate(this);
    }
}
