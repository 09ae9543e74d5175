using UnityEngine;

/// <summary>
/// Trajectory aid shown during play (the states activate this object); the option turns its
/// visual, m_trajectory, on or off.
/// </summary>
public class AngleDirectionHelper : Singleton<AngleDirectionHelper>
{
    public GameObject m_trajectory;

    public bool IsEnabled
    {
        set { m_trajectory.SetActive(value); }
    }
}
