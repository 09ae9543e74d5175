/*
 * Describes one generation option and how likely it is to be picked at a given complexity. The
 * option is either a single obstacle prefab with an optional parameter installer, or an obstacle
 * container. CalculateWeight ramps the weight up across the start complexity range and down across
 * the final range. ObjectManager keeps holders with a positive weight active and uses
 * CalculateRandomByWeight to accept or reject a random pick among them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GenerationParametersHolder : MonoBehaviour
{
    [Serializable]
    public struct Range
    {
        public int min;
        public int max;
    }


    public LocationObject m_locationObject;

    public ObstacleContainer m_obstacleContainer;

    public Range m_startComplexityRange;
    public Range m_finalComplexityRange;

    [SerializeField]
    public List<LocationObject.LocationObjectData> m_parameters;

    private float m_weight;
    public float m_maxWeight = 1.0f;

    
    /// <summary>
    /// The setter clamps to [0, m_maxWeight], so the value 1 set in CalculateWeight becomes
    /// m_maxWeight when that is lower.
    /// </summary>
    public float Weight
    {
        get
        {
            return m_weight;
        }
        set
        {
            m_weight = Mathf.Clamp(value, 0, m_maxWeight);
        }
    }

    public LocationObject Prefab
    {
        get
        {
            return m_locationObject;
        }
    }

    public ParametersInstaller ParamInstaller
    {
        get
        {
            return GetComponent<ParametersInstaller>();
        }
    }


    public void Init()
    {
        m_weight = 0;
    }

    // 0 - 1 range
    public bool CalculateWeight(int complexity)
    {
        bool result = false;

        // occurrence of obstacles
        if (complexity < m_startComplexityRange.min)
        {
            Weight = 0;
        }
        else if (complexity < m_startComplexityRange.max)
        {
            float maxLimit = m_startComplexityRange.max - m_startComplexityRange.min;
            // The +1 makes the first complexity of the range already non-zero: with min 2, max 6
            // and complexity 2, the weight is 1/4.
            float currComplexity = complexity + 1 - m_startComplexityRange.min;
            Weight = currComplexity / maxLimit;
        }
        else if(complexity >= m_startComplexityRange.max)
        {
            Weight = 1;
        }

        // disappearance of obstacles
        if (complexity >= m_finalComplexityRange.min)
        {
            if (complexity >= m_finalComplexityRange.max)
            {
                Weight = 0;
            }
            else
            {
                float maxLimit = m_finalComplexityRange.max - m_finalComplexityRange.min;
                float currComplexity = complexity + 1 - m_finalComplexityRange.min;
                // The fade-out overrides the ramp-up: with a final range of 10..14 and complexity
                // 11, the weight becomes 1 - 2/4 = 0.5.
                Weight = 1 - Mathf.Clamp(currComplexity / maxLimit, 0, 1);
            }
        }

        if (Weight > 0.000000000000001f)
        {
            result = true;
        }

        return result;
    }

    public bool CalculateRandomByWeight()
    {
        bool result = false;
        var minWeight = 0.05f;
        var maxWeight = 1f;
        // Weight is floored at 0.05, so even a barely active holder passes about one random test
        // in twenty.
        var currWeight = Mathf.Clamp(Weight, minWeight, maxWeight);
        var randomValue = UnityEngine.Random.Range(0.0f, 1.0f);
        if (randomValue <= currWeight)
        {
            result = true;
        }
        return result;
    }


}
