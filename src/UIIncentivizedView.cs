/*
 * Drives an incentivized-reward button and its description label from three values set through
 * SetupParameters: whether the reward is ready, whether it is a survey rather than a video, and a
 * coin count. Awake resolves all localized strings once, so later refreshes only choose among
 * cached text. UpdateView runs on enable and after each SetupParameters call, and a click hands
 * off to MonetizeController to show the reward.
 */
using UnityEngine;

public class UIIncentivizedView : MonoBehaviour
{
    public UIButton m_button;
    public UILabel m_buttonLable;
    public UILabel m_descLable;
    public bool m_canChangeText = false;
    public string m_buttonSurveyKey;
    public string m_buttonVideoKey;
    public string m_buttonUnavailableKey;

    private string m_buttonSurveyText;
    private string m_buttonVideoText;
    private string m_buttonUnavailableText;
    private string m_descCoinsText;
    private string m_descFreeCoinsText;

    private bool m_isIncentivizedReady = false;
    private bool m_isSurvey = false;
    private int m_coinCount = 0;
    private float m_animButtonLabelTime;
    
    private void Awake()
    {
        m_buttonSurveyText = Localization.Get(m_buttonSurveyKey);
        m_buttonVideoText = Localization.Get(m_buttonVideoKey);
        m_descCoinsText = Localization.Get("DescCoins");
        m_descFreeCoinsText = Localization.Get("FreeCoins");

        // An empty unavailable key falls back to a literal dotted placeholder instead of a
        // localization lookup.
        if (m_buttonUnavailableKey.Length == 0)
        {
            m_buttonUnavailableText = ". . .";
        }
        else
        {
            m_buttonUnavailableText = Localization.Get(m_buttonUnavailableKey);
        }

    }

    private void OnEnable()
    {
        UpdateView();
    }

    private void OnDisable()
    {
    }

    public void SetupParameters(bool isIncentivizedReady, bool isSurvey, int coinCount= 0)
    {

        m_isIncentivizedReady = isIncentivizedReady;
        m_isSurvey = isSurvey;
        m_coinCount = coinCount;

        UpdateView();
    }

    private void UpdateView()
    {
        // The refresh is skipped while the object is inactive, and OnEnable repeats it, so values
        // set in the meantime appear once the view is shown.
        if(gameObject.activeSelf == true)
        { 
            m_button.isEnabled = m_isIncentivizedReady;
            // The collider is toggled along with the button, so a not-ready button also stops
            // receiving touches.
            m_button.GetComponent<Collider>().enabled = m_isIncentivizedReady;

            m_buttonLable.color = m_isIncentivizedReady == true ? m_button.defaultColor : m_button.disabledColor;
            // Text is rewritten only when m_canChangeText is set; otherwise the label keeps its
            // authored text, and only its color follows readiness.
            if(m_buttonLable != null && m_canChangeText == true)
            {
                string strLable = string.Empty;
                if (m_isIncentivizedReady == true)
                {
                    strLable = m_isSurvey == true ? m_buttonSurveyText : m_buttonVideoText;
                }
                else
                {
                    strLable = m_buttonUnavailableText;
                }

                m_buttonLable.text = strLable;
            }

            if(m_descLable != null)
            {
                if(m_isIncentivizedReady == true)
                {
                    // For example, 50 coins gives "50 " followed by the localized coins text.
                    m_descLable.text = m_coinCount.ToString() + " " + m_descCoinsText;
                }
                else
                {
                    m_descLable.text = m_descFreeCoinsText;
                }
            }
        }
    }

    public void OnClickButton()
    {
        Singleton<MonetizeController>.Instance.ShowIncentivized();
    }

}
