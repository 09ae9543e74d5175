using UnityEngine;

/// <summary>
/// Camera rig: follows the target along x; the main camera is its child, moved by the rig's
/// Animator ("Empty", "MenuToGame").
/// </summary>
public class CameraController : Singleton<CameraController>
{
    public Transform m_target;
    public float m_offsetX;

    private bool m_isMenuOrientationSaved;
    private Vector3 m_menuPosition;
    private Quaternion m_menuRotation;

    public Camera MainCamera { get { return Camera.main; } }

    void LateUpdate()
    {
        Follow();
    }

    public void Reset()
    {
        Follow();
    }

    public void PlayAnimation(string animationName)
    {
        GetComponent<Animator>().Play(animationName);
    }

    /// <summary>
    /// The first call (entering the menu at start) keeps the camera's menu pose; later calls restore it.
    /// </summary>
    public void ResetOrientationToMenuState()
    {
        Transform cameraTransform = MainCamera.transform;
        if (!m_isMenuOrientationSaved)
        {
            m_isMenuOrientationSaved = true;
            m_menuPosition = cameraTransform.localPosition;
            m_menuRotation = cameraTransform.localRotation;
        }

        cameraTransform.localPosition = m_menuPosition;
        cameraTransform.localRotation = m_menuRotation;
    }

    private void Follow()
    {
        Vector3 position = transform.position;
        position.x = m_target.position.x + m_offsetX;
        transform.position = position;
    }
}
