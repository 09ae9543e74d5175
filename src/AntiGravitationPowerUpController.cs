/*
 * Raises the vertical part of Physics.gravity while the power-up runs. Init keeps the gravity
 * found at Awake as the baseline and builds one iTween argument table; Begin and Finish each
 * overwrite its "from" and "to" entries before starting a 0.7 second linear ValueTo. iTween then
 * calls OnAntiGravitationUpdate every frame to write the tweened value into gravity's y. Stop
 * cancels the tween and snaps gravity back to the baseline.
 */
using UnityEngine;
using System.Collections;

public class AntiGravitationPowerUpController : IPowerUpController
{
    Vector3 m_sourceGravity;


    Hashtable m_moveValueArgs;


    public AntiGravitationPowerUpController()
    {

    }


    protected override void Init()
    {
        base.Init();
        // Read only once, at Awake, so it must hold the normal gravity then; every later target
        // and reset is measured from it.
        m_sourceGravity = Physics.gravity;
        m_moveValueArgs = iTween.Hash("easetype", iTween.EaseType.linear,
                                      "time", 0.7f,
                                      "onupdatetarget", gameObject,
                                      "onupdate", "OnAntiGravitationUpdate");
    }


    public override bool Begin( bool isDeduct)
    {
        bool isSuccess = base.Begin(isDeduct);
        if (isSuccess)
        {
            // Starting from the live value lets a new ramp continue smoothly from wherever an
            // earlier tween left gravity.
            m_moveValueArgs["from"] = Physics.gravity.y;
            m_moveValueArgs["to"] = CalculateGravity().y;
            iTween.ValueTo(gameObject, m_moveValueArgs);
        }
        return isSuccess;
    }


    public override void Finish()
    {
        base.Finish();
        m_moveValueArgs["from"] = Physics.gravity.y;
        m_moveValueArgs["to"] = m_sourceGravity.y;
        iTween.ValueTo(gameObject, m_moveValueArgs);
    }


    public override void Stop()
    {
        base.Stop();
        // The tween is cancelled first; otherwise its next update would overwrite the reset on the
        // following line.
        iTween.Stop(gameObject);
        Physics.gravity = m_sourceGravity;
    }


    protected override void CalculateParametersRelStrength()
    {

    }


    Vector3 CalculateGravity()
    {
        // Mathf.Lerp clamps Strength to 0..1, so at most 5 is added. Example: source y -9.81 and
        // Strength 0.5 gives -9.81 + 2.5 = -7.31.
        float newY = m_sourceGravity.y + Mathf.Lerp(0.0f, 5.0f, Strength);
        Vector3 newGravity = m_sourceGravity;
        newGravity.y = newY;
        return newGravity;
    }


    void OnAntiGravitationUpdate(float value)
    {
        Vector3 newGravity = Physics.gravity;
        newGravity.y = value;
        Physics.gravity = newGravity;
    }
}
