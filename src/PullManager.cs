using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds its pools among its direct children on every call, so pools that CreatePulls adds in its
/// Awake are seen too; the pooled copies below them are not searched.
/// </summary>
public class PullManager : Singleton<PullManager>
{
    public List<Pull> Pulls
    {
        get
        {
            List<Pull> pulls = new List<Pull>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Pull pull = transform.GetChild(i).GetComponent<Pull>();
                if (pull != null)
                {
                    pulls.Add(pull);
                }
            }
            return pulls;
        }
    }

    public Pull GetPull(string pullName)
    {
        return Pulls.Find((p) => { return p.m_pullName == pullName; });
    }
}
