using System.Linq;
using UnityEngine;

/// <summary>
/// Shows a series of brief panels one at a time. After the last one, it records "brief" in
/// SaveSystem and switches the state machine to Play.
/// </summary>
public class UIViewBrief : UIView 
{
    public GameObject[] m_briefList;

    private int m_currIndex;

    public override void Show()
    {
        base.Show();


        // All is used only to visit each panel; the lambda returns true so no element is skipped.
        m_briefList.All(g =>
            {
                g.SetActive(false);
                return true;
            });

        // m_currIndex is not reset here, so reopening the view resumes at the brief last shown.
        m_briefList[m_currIndex].SetActive(true);

    }

    public void NextBrief()
    {
        int prevIndex = m_currIndex;
        ++m_currIndex;

        if (m_currIndex < m_briefList.Length)
        {
            m_briefList[prevIndex].SetActive(false);
            m_briefList[m_currIndex].SetActive(true);
        }
        else
        {
            SaveSystem.Set("brief", true);
            Singleton<StateMachine>.Instance.EnableState("Play");
        }
    }
}
