/*
 * HUD icon for one PowerUpType. Awake finds the matching controller through the manager's
 * PowerUpList and subscribes to it. DidBegin shows the icon and starts a countdown of the
 * controller's Duration, and DidEnd fades it out. While the icon is active, each frame adds
 * pause-scaled time and sets the circle sprite's fill to the remaining fraction. Hide fades every
 * sprite's alpha to zero over 0.3 seconds and then deactivates the object.
 */
using UnityEngine;
using System.Linq;

public class UIPowerUp : MonoBehaviour
{
    bool m_isActive;
    float m_currTimeSinceStartTimer;
    float m_duration;
    UISprite[] m_sprites;
    Vector3 m_position;
    Color m_showColor;

    public PowerUpType m_powerUpType;
    public UISprite m_timerSprite;


    public bool IsActive { get { return true; } }
    public Vector3 ToPosition { get { return m_position; } set { m_position = value; } }


    void Awake()
    {
        // When no sprite is assigned, the child named "Circle" supplies it.
        m_timerSprite = m_timerSprite == null ? transform.Find("Circle").GetComponent<UISprite>() : m_timerSprite;
        m_sprites = GetComponentsInChildren<UISprite>();
        // The first sprite's colour at Awake becomes the visible colour that StartTimer restores
        // after a fade.
        m_showColor = m_sprites[0].color;
        // First throws if no controller has this power-up type.
        IPowerUpController controller = Singleton<PowerUpControllerManager>.Instance.PowerUpList.First(p => p.m_powerUpType == m_powerUpType);
        controller.DidBegin += (c) => { gameObject.SetActive(true); StartTimer(c.Duration); };
        controller.DidEnd += (c) => Hide();
        // The icon stays hidden until its power-up begins.
        gameObject.SetActive(false);
    }


    void OnEnable()
    {

    }


    void OnDisable()
    {

    }


    void Update()
    {
        UpdateTimer();
    }


    public void ResetToStart()
    {

    }


    public void StartTimer(float time)
    {
        m_isActive = true;
        m_currTimeSinceStartTimer = 0;
        m_duration = time;

        // All is used only to visit each sprite; the lambda returns true, so none is skipped.
        m_sprites.All(s =>
        {
            s.color = m_showColor;
            TweenColor tween = s.GetComponent<TweenColor>();
            if (tween != null)
            {
                tween.ResetToBeginning();
                // Any fade left on the sprite by Hide is rewound and disabled so it cannot hide
                // the sprite again.
                tween.enabled = false;
            }
                
            return true;
        });
    }


    public void StopTimer()
    {

    }


    public void MoveToPostion(Vector3 toPosition, iTween.EaseType easeType, float speed )
    {
        iTween.Stop(gameObject);
        iTween.MoveTo(gameObject, iTween.Hash("position", toPosition, "speed", speed, "easetype", easeType, "islocal", true));
    }


    public void Hide()
    {
        // Repeated DidEnd calls do nothing once the icon is already fading or hidden.
        if (!m_isActive)
            return;
        
        m_isActive = false;
        m_sprites.All(s =>
        {
            Color newColor = s.color;
            newColor.a = 0;
            TweenColor.Begin(s.gameObject, 0.3f, newColor);
            return true;
        });
        
        // The delay equals the 0.3 second fade, so the object is deactivated only after the
        // sprites have become transparent.
        Invoke("Unactive", 0.3f);
    }


    void Unactive()
    {
        gameObject.SetActive(false);
    }


    public void UpdateTimer()
    {
        if (m_isActive)
        {
            float deltaTime = Time.deltaTime * GameSystem.Instance.TimeScaleForPause;
            m_currTimeSinceStartTimer += deltaTime;

            if (m_currTimeSinceStartTimer >= m_duration)
                StopTimer();
            UpdateSlider();
        }
    }


    void UpdateSlider()
    {
        // Example: duration 10 and 2.5 seconds elapsed give fill 0.75.
        float t = (m_duration - m_currTimeSinceStartTimer) / m_duration;
        m_timerSprite.fillAmount = t;
    }
}
