/*
 * Slows GameSystem's TimeScale while the power-up is active. Begin tweens it linearly over 0.7
 * seconds from its current value to a target based on Strength, using a shared iTween argument
 * table, and OnTimeScaleUpdate applies each step. Finish tweens back to 1, and Stop cancels the
 * tween and sets 1 at once.
 */
using UnityEngine;
using System.Collections;

public class SlowMotionPowerUpController : IPowerUpController 
{
    public float m_minTimeScale;

    Hashtable m_moveValueArgs;
    float m_sourceTimeScale;
    

    public SlowMotionPowerUpController()
    {

    }


    protected override void Init()
    {
        base.Init();
        m_moveValueArgs = iTween.Hash("easetype", iTween.EaseType.linear,
                                                "time", 0.7f,
                                                "onupdatetarget", gameObject,
                                                "onupdate", "OnTimeScaleUpdate",
                                                "ignoretimescale",false);
        // The baseline is fixed at 1; it is not read from GameSystem.
        m_sourceTimeScale = 1.0f;
    }


    public override bool Begin(bool isDeduct)
    {
        bool isSuccess = base.Begin(isDeduct);
        if(isSuccess)
        {
            m_moveValueArgs["from"] = GameSystem.Instance.TimeScale;
            m_moveValueArgs["to"] = CalculateTimeScale();
            iTween.ValueTo(gameObject, m_moveValueArgs);
        }
        return isSuccess;
    }


    public override void Finish()
    {
        base.Finish();
        m_moveValueArgs["from"] = GameSystem.Instance.TimeScale;
        m_moveValueArgs["to"] = m_sourceTimeScale;
        iTween.ValueTo(gameObject, m_moveValueArgs);
    }


    public override void Stop()
    {
        base.Stop();
        // The tween is cancelled first so a pending update cannot overwrite the reset.
        iTween.Stop(gameObject);
        GameSystem.Instance.TimeScale = m_sourceTimeScale;
    }


    protected override void CalculateParametersRelStrength()
    {
        
    }


    float CalculateTimeScale()
    {
        // Example: m_minTimeScale 0.3 and Strength 0.5 give 1 - 0.7 × 0.5 = 0.65; at Strength 1 it
        // reaches 0.3. Strength is not clamped, so values above 1 go below m_minTimeScale.
        return m_sourceTimeScale - (1- m_minTimeScale) * Strength;
    }

    
    void OnTimeScaleUpdate(float value)
    {
        GameSystem.Instance.TimeScale = value;
    }
}
