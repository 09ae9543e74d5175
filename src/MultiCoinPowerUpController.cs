/*
 * While the power-up is active, it raises the player's coin multiplier and enlarges every coin of
 * one named pool. Init resolves that pool once, at Awake. Begin scales the coins to a size based
 * on Strength over 0.7 seconds and sets the multiplier. Finish animates them back to the source
 * scale and sets the multiplier to 1. Stop does the same with zero time.
 */
using UnityEngine;

public class MultiCoinPowerUpController : IPowerUpController
{
    Pull m_coinPull;
    public string m_coinPullName;
    public Vector3 m_sourceCoinScale;
    public Vector3 m_maxCoinScale;


    public MultiCoinPowerUpController()
    {

    }


    /// <summary>
    /// Strength 0.2 or less gives 1, above 0.2 up to 0.6 gives 2, above 0.6 gives 3.
    /// </summary>
    public int Multiplier
    {
        get
        {
            int count = 1;
            if (Strength > 0.2f && Strength <= 0.6f)
                count = 2;
            else if (Strength > 0.6f)
                count = 3;
            return count;
        }
    }


    protected override void Init()
    {
        base.Init();
        m_coinPull = PullManager.Instance.GetPull(m_coinPullName);
    }


    public override bool Begin(bool isDeduct)
    {
        bool isSuccess = base.Begin(isDeduct);
        if(isSuccess)
        {
            StartScaleAnimation(CalculateScale(), 0.7f);
            // The multiplier is read once at Begin; a later change of Strength does not affect a
            // running power-up.
            PlayerData.Instance.m_coinMultiplier = Multiplier;
        }
        return isSuccess;
    }


    public override void Finish()
    {
        base.Finish();
        StartScaleAnimation(m_sourceCoinScale, 0.7f);
        PlayerData.Instance.m_coinMultiplier = 1;
    }


    public override void Stop()
    {
        base.Stop();
        StartScaleAnimation(m_sourceCoinScale, 0);
        PlayerData.Instance.m_coinMultiplier = 1;
    }


    protected override void CalculateParametersRelStrength()
    {
        
    }


    Vector3 CalculateScale()
    {
        Vector3 newScale = m_sourceCoinScale;
        // Only the x components set the growth, and it is added equally to every axis. Example:
        // source x 1, max x 2 and Strength 0.5 give delta 0.5, so a source of (1,1,1) becomes
        // (1.5,1.5,1.5).
        float newDelta = (m_maxCoinScale.x - m_sourceCoinScale.x) * Strength;
        Vector3 deltaScale = new Vector3(newDelta, newDelta, newDelta);
        newScale += deltaScale;

        return newScale;
    }


    void StartScaleAnimation(Vector3 scale, float time)
    {
        // Unused pool objects are scaled too, so coins spawned during the power-up already have
        // the current size.
        foreach (var i in m_coinPull.m_activeObjects)
        {
            Item coin = i.m_userComponent as Item;
            coin.SetScale(scale, time);
        }
        foreach (var i in m_coinPull.m_unusedOjects)
        {
            Item coin = i.m_userComponent as Item;
            coin.SetScale(scale, time);
        }
    }
}
