/*
 * Turns a drag on an on-screen stick into a direction and a clamped length. OnPress grabs the
 * touch. While that touch stays pressed, Update moves the stick to it and raises
 * OnPressJoystickEvent every frame. After release, Update raises OnReleasedJoystickEvent once,
 * drops the touch and tweens the stick back to its start with iTween.
 */
using UnityEngine;
using System.Collections;

public class JoystickController : MonoBehaviour {

    public UISprite joystick;
    public UISprite circle;
    /// <summary>
    /// The largest distance, in world units, the stick may move from its start; CurrentLength is
    /// clamped to it.
    /// </summary>
    public float maxLengthFromCenter;
    public Camera m_camera;

	public System.Action<Vector3, float> OnPressJoystickEvent;
	public System.Action OnReleasedJoystickEvent;

    private Vector3 beginJoystickPosition;
    private UICamera.MouseOrTouch currentTouch;

    private float m_currentLength;
    public float CurrentLength
    {
        get { return m_currentLength; }
    }

    private Vector3 m_currentDirrection;
    public Vector3 CurrentDirrection
    {
        get { return m_currentDirrection; }
    }
    public bool IsPressed
    {
        get
        {
            if (currentTouch != null && currentTouch.pressed != null)
            {
                return true;
            }
            return false;
        }
    }


    //Ez valamilyen rossz kod, iTween-t lehet nem lenne mindenhova jo megoldas.
    System.Collections.Hashtable ht = new System.Collections.Hashtable();
    

	// Use this for initialization
	void Start () 
    {
        beginJoystickPosition = joystick.transform.position;

        // Settings for the return tween: back to the start position in 0.25 seconds with an
        // ease-out curve, played once.
        ht.Add("position", beginJoystickPosition);
        ht.Add("time", 0.25f);
        ht.Add("looptype", iTween.LoopType.none);
        ht.Add("easetype", iTween.EaseType.easeOutCirc);

	}


    void Update()
    {
        //kozepre visszatero jatek
        if (currentTouch != null)
        {
            //meg nyomjuk
            if (currentTouch.pressed != null)
            {
                SetJoystickPosition(currentTouch.pos);

			   if(OnPressJoystickEvent != null)
			   {
					OnPressJoystickEvent(CurrentDirrection, CurrentLength);
			   }
			}
			else
			{
				//funkciók felszabadításakor
				if(OnReleasedJoystickEvent != null)
				{
					OnReleasedJoystickEvent();
				}
				
				currentTouch = null;
				iTween.MoveTo(joystick.gameObject, ht);
			}
		}

    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            // Stopping a running return tween keeps it from pulling the stick away from the
            // finger.
            iTween.Stop(joystick.gameObject);
            currentTouch = UICamera.currentTouch;
            SetJoystickPosition(UICamera.lastTouchPosition);
        }
        else
        {
            if (currentTouch == UICamera.currentTouch)
            {
               
            }
        }
    }


    public void SetJoystickPosition(Vector3 screenPosition)
    {
        Vector3 newposition = joystick.transform.position;

        // Sets the screen point's depth to the stick's distance from the camera, so
        // ScreenToWorldPoint lands in the stick's plane.
        screenPosition.z = newposition.z - m_camera.transform.position.z;
        Vector3 touchPosition = m_camera.ScreenToWorldPoint(screenPosition);


        newposition.x = touchPosition.x;
        newposition.y = touchPosition.y;

        float distance = Vector3.Distance(beginJoystickPosition, newposition);
        // The direction is taken before clamping, and it is zero when the touch is exactly at the
        // start point.
        m_currentDirrection = (newposition - beginJoystickPosition).normalized;

        // Clamp example: with the start at (0, 0), a touch at (3, 4) is 5 away. With a maximum of
        // 2, the stick is pulled back 3 along (0.6, 0.8) to (1.2, 1.6), and the length becomes 2.
        if (distance > maxLengthFromCenter)
        {
            float distanceToMove = distance - maxLengthFromCenter;

            newposition -= m_currentDirrection * distanceToMove;

            distance = maxLengthFromCenter;
        }
        m_currentLength = distance;
        joystick.transform.position = newposition;
    }
}
