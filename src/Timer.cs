/*
 * Accumulates time passed in by the caller and fires OnElapsed when the period is reached, then
 * restarts from zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Timer {
    public float m_minRandomPeriod;
    public float m_maxRandomPeriod;

    public float m_period;
    public Action OnElapsed;

    float m_time;

    public Timer(float period, float minRandomPeriod = 0f, float maxRandomPeriod = 0f) {
        m_period = period;
        m_minRandomPeriod = minRandomPeriod;
        m_maxRandomPeriod = maxRandomPeriod;
    }

    public void Update(float deltaTime) {
        m_time += deltaTime;

        if(m_time >= m_period) {
            OnElapsed();
            m_time = 0;

            // A nonzero maximum turns on random periods; min 1 and max 3 pick a new period between
            // 1 and 3 after each firing.
            if(!Mathf.Approximately(m_maxRandomPeriod, 0)) {
                m_period = UnityEngine.Random.Range(m_minRandomPeriod, m_maxRandomPeriod);
            }
        }
    }

    public void Reset() {
        m_time = 0;
    }
}
