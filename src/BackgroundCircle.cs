/*
 * Rolls this object about its z axis as the body moves sideways, and pins its x to the camera's x
 * each frame.
 */
using UnityEngine;

public class BackgroundCircle : MonoBehaviour
{
    public Camera m_backgroundCamera;

    private Vector3 m_previousBodyPosition;

    void Start()
    {
        m_previousBodyPosition = Singleton<BodyController>.Instance.m_body.m_mainBone.transform.position;
    }
    void LateUpdate()
    {
        Transform bodyTransform = Singleton<BodyController>.Instance.m_body.m_mainBone.transform;
        Vector3 newBodyPosition = bodyTransform.position;

        // Each unit the body moves right turns it 1.5 degrees the other way: a move from x 4 to x
        // 6 rotates it by -3.
        Vector3 deltaRotation = new Vector3(0, 0, (newBodyPosition.x - m_previousBodyPosition.x) * -1.5f);
        transform.Rotate(deltaRotation);

        Vector3 cameraPosition = Singleton<CameraController>.Instance.transform.position;
        Vector3 myPos = transform.position;
        myPos.x = cameraPosition.x;
        transform.position = myPos;

        m_previousBodyPosition = bodyTransform.position;
    }
}
