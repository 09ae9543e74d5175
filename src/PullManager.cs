using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds its pools among its children on every call, so pools that CreatePulls adds in its Awake
/// are seen too.
/// </summary>
public class PullManager : Singleton<PullManager>
{
    public List<Pull> Pulls
    {
        get
        {
            return new List<Pull>(GetComponentsInChildren<Pull>(true));
        }
    }

    public Pull GetPull(string pullName)
    {
        return Pulls.Find((p) => { return p.m_pullName == pullName; });
    }
}
