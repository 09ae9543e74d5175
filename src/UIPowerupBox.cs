/*
 * Shows one power-up's upgrade level with a progress bar, a description and a buy or upgrade
 * button. The state index is the controller's UpgradeIndex plus one, running from 0 (not bought)
 * to 5 (fully upgraded), and it indexes both m_costs and m_powerupDescKeys. A click pays through
 * PlayerData, raises UpgradeIndex and redraws the row, or opens the not-enough-coins popup.
 */
using UnityEngine;


public class UIPowerupBox : MonoBehaviour
{
    public IPowerUpController m_powerUpController;
    public UISlider m_progressBar;
    public UIButton m_button;
    public UILabel m_buttonLabel;
    public UILabel m_powerupLabel;
    public int[] m_costs;
    public string[] m_powerupDescKeys;

    private int m_currState;

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    private void OnEnable()
    {
        SetStateIndex(m_powerUpController.UpgradeIndex + 1);
    }

    public void SetStateIndex(int index)
    {
        m_currState = index;

        // The bar fills in fifths: state 3 gives 0.6 and state 5 a full bar.
        float progressPercent = m_currState / 5f;
        bool isEnabled = true;
        string buttonDesc = string.Empty;
        string powerupDesc = string.Empty;
        string powerupCost = string.Empty;
        // An NGUI color tag, so the cost placed after it is drawn in that color.
        string colorOrange = "[F0E8ADFF]";

        // States 5 and above read no cost or description entry; case 5 sets its own texts.
        if(m_currState < 5)
        {
            powerupCost = m_costs[m_currState].ToString();
            powerupDesc = Localization.Get(m_powerupDescKeys[m_currState]);
        }

        switch (m_currState)
        {
            case 0:
                buttonDesc = Localization.Get("BuyFor") + " " + colorOrange + powerupCost;
                break;

            case 1:
            case 2:
            case 3:
            case 4:
                buttonDesc = Localization.Get("UpgradeFor") + " " + colorOrange + powerupCost;
                break;

            case 5:
                buttonDesc = Localization.Get("Upgraded");
                powerupDesc = Localization.Get("FullUpgrade");
                isEnabled = false;
                break;

            default:
                break;
        }

        m_buttonLabel.text = buttonDesc;
        m_powerupLabel.text = powerupDesc;
        m_progressBar.value = progressPercent;
        
        // This method only ever disables the button, at full upgrade; lower states leave its
        // enabled flag as it was.
        if(isEnabled == false)
        {
            m_button.isEnabled = false;
            m_buttonLabel.color = m_button.disabledColor;
        }

    }

    public void OnClickUpgradeButton()
    {
        if (m_powerUpController.UpgradeIndex < 5)
        {
            // The charge is the entry for the next state, the same cost the button shows. For
            // example, UpgradeIndex 1 displays state 2 and charges m_costs[2].
            if (Singleton<PlayerData>.Instance.Pay(m_costs[m_powerUpController.UpgradeIndex + 1]) == true)
            {
                m_powerUpController.UpgradeIndex += 1;
                SetStateIndex(m_powerUpController.UpgradeIndex + 1);
            }
            else
            {
                Singleton<GuiManager>.Instance.ShowView(GuiManager.ViewType.Popup, "NotEnoughCoins");
            }
        }
    }
}
