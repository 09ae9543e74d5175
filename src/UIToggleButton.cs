using UnityEngine;

/// <summary>
/// Two-state button whose IsEnabled flag swaps the UIButton's normal sprite between the two
/// configured sprite names.
/// </summary>
public class UIToggleButton : MonoBehaviour
{
    public string m_enableSpriteName;
    public string m_disableSpriteName;

    private UIButton m_button;
    private bool m_isEnabled = true;

    public bool IsEnabled
    {
        get
        {
            return m_isEnabled;
        }

        set
        {
            // Setting the flag changes only the sprite; nothing else on the button follows it.
            m_isEnabled = value;

            if (m_isEnabled == true)
            {
                Button.normalSprite = m_enableSpriteName;
            }
            else
            {
                Button.normalSprite = m_disableSpriteName;
            }
        }
    }

    private UIButton Button
    {
        get
        {
            // The UIButton on this object is looked up on first access and then cached.
            m_button = m_button == null ? GetComponent<UIButton>() : m_button;
            return m_button;
        }
    }
}
