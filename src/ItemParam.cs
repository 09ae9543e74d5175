/*
 * A spacing rule for one power-up type, measured along X since its last spawn. The appearance
 * coefficient interpolates the current distance window between the max and min ranges. Once
 * clamped, the coefficient also serves as the spawn chance. A negative coefficient disables the
 * type.
 */
using UnityEngine;

public class ItemParam : MonoBehaviour
{
    public string m_pullName;
    public string m_name;

    public RangeFloat m_maxAppearanceDistanceRange,
        m_minAppearanceDistanceRange;

    float m_appearanceCoef;
    RangeFloat m_currAppearanceDistanceRange;
    float m_lastPositionOnX;

	private float ClampAppearanceCoef
	{
		get
		{
			return Mathf.Clamp(m_appearanceCoef, 0.2f, 0.5f);
		}
	}

	public float AppearanceCoef
	{
		get{ return m_appearanceCoef; }
		set
		{
			m_appearanceCoef = value;

            // Coefficient 0 gives the max ranges and 1 gives the min ranges: with max.min 40,
            // min.min 20 and a coefficient of 0.5, the window minimum is 30.
            m_currAppearanceDistanceRange.min = m_maxAppearanceDistanceRange.min - (m_maxAppearanceDistanceRange.min - m_minAppearanceDistanceRange.min) * m_appearanceCoef;
            m_currAppearanceDistanceRange.max = m_maxAppearanceDistanceRange.max - (m_maxAppearanceDistanceRange.max - m_minAppearanceDistanceRange.max) * m_appearanceCoef;
		}
	}


    public float LastPositionOnX
    {
        get{ return m_lastPositionOnX; }
        set
        {
            m_lastPositionOnX = value;
        }
    }

	public bool IsActive
	{
		get
		{
            if(m_appearanceCoef < 0)
            {
                return false;
            }
			return true;
		}
	}


    public void ResetData()
    {
        // The last spawn is placed behind the origin, so the first spawn becomes possible after
        // 0.3 of the current minimum distance.
        LastPositionOnX = m_currAppearanceDistanceRange.min * -0.7f;
    }

	public bool Generate(float currPositionOnX)
	{
		bool result = false;

		if(IsActive)
		{
            var distance = currPositionOnX - LastPositionOnX;
			if(distance > m_currAppearanceDistanceRange.min)
			{
                // Past the maximum distance the spawn is forced. Between min and max it happens
                // with the chance clamped to 0.2..0.5.
                if (IsBeyondMaxDistance(currPositionOnX))
                {
                    result = true;
                }
                else
                {
                    float randomValue = Random.Range(0, 1f);
                    if (randomValue < ClampAppearanceCoef)
                    {
                        result = true;
                    }
                }
			}
		}
		return result;
	}


    public bool IsBeyondMaxDistance(float currPositionOnX)
    {
        var distance = currPositionOnX - LastPositionOnX;
        if (distance > m_currAppearanceDistanceRange.max)
        {
            return true;
        }
        return false;
    }

}
