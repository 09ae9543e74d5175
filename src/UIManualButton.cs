/*
 * Slides this button in and out with 0.25-second position tweens, using the Awake position as the
 * shown spot and a point 150 units to its left as the hidden one.
 */
using UnityEngine;

public class UIManualButton : MonoBehaviour
{

    private Vector3 m_sourcePosition;

    private bool m_isShow = false;

    private void Awake()
    {
        m_sourcePosition = transform.localPosition;
    }

	void Start ()
    {
	   
	}

    public void Show()
    {
        if (enabled == true)
        {
            m_isShow = true;
            TweenPosition.Begin(gameObject, 0.25f, m_sourcePosition);
        }
    }

    public void Hide()
    {
        // A disabled component still hides if it is marked as shown.
        if (enabled == true || m_isShow == true)
        {
            Vector3 position = m_sourcePosition;
            position.x -= 150;
            TweenPosition tweenPos = TweenPosition.Begin(gameObject, 0.25f, position);
            tweenPos.callWhenFinished = "OnButtonHidden";
            tweenPos.eventReceiver = gameObject;
            m_isShow = false;
        }
    }

    void OnButtonHidden()
    {
        // Only a disabled component deactivates its object once the hide tween ends.
        if (enabled == false)
        {
            gameObject.SetActive(false);
        }
    }
}
