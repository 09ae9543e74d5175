using UnityEngine;

/// <summary>
/// Copies a UISlider's value into this object's UISprite fill amount on enable or whenever
/// UpdateSliderValue is called.
/// </summary>
public class UISliderForeground : MonoBehaviour {

    public UISlider m_slider;
    private UISprite m_sprite;

    private UISprite Sprite
    {
        get
        {
            // The sprite is fetched on first use, and a slider left unassigned is then taken from
            // the parent object.
            if(m_sprite == null)
            {
                m_sprite = GetComponent<UISprite>();
                if(m_slider == null)
                {
                    m_slider = transform.parent.GetComponent<UISlider>();
                }
            }

            return m_sprite;
        }
    }

	void Start ()
    {
	
	}

    void OnEnable()
    {
        UpdateSliderValue();
    }

    public void UpdateSliderValue()
    {
        Sprite.fillAmount = m_slider.value;
    }
	
}
