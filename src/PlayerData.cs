/*
 * Keeps lifetime totals and settings in fields that start at defaults, then LoadData passes each
 * field's current value with its key to SaveSystem.Get and stores the result. Static events drive
 * the rest. Item.OnPickUp adds coins, GameSystem.OnReset clears the run counters, and
 * StateMachine.OnWillDisable records the run's distance before "GameOver". SaveSystem.OnWillSave
 * writes the fields back. OnDestroy removes the same four handlers that Awake adds.
 */
using UnityEngine;
using System;

/// <summary>
/// The player's money, best distance and settings, plus the coins and distance of the current run.
/// Loaded at Awake, saved through SaveSystem when the application pauses or quits.
/// </summary>
public class PlayerData : Singleton<PlayerData>, IPlayerDataHandler
{
    /// <summary>
    /// Raised only when a finished run beats the best distance, after m_bestDistance already holds
    /// the new value.
    /// </summary>
    public static Action OnChangeBestDistance = () => { };

    /// <summary>
    /// Scales every coin pickup; an item with m_count 2 and a multiplier of 3 adds 6.
    /// </summary>
    public int m_coinMultiplier = 1;

    private int m_money;
    // Below -99999 while there is no best distance yet.
    private float m_bestDistance = -100000.0f;
    private int m_moneyInGameSession;
    private float m_distanceInGameSession;
    private bool m_isAdsEnable = true;
    private float m_musicVolume = 1.0f;
    private float m_sfxVolume = 1.0f;
    private float m_sensitivityControl = 0.5f;
    private bool m_isTrajectory = true;

    public int Money { get { return m_money; } set { m_money = value; } }
    public float BestDistance { get { return m_bestDistance; } }
    public int MoneyInGameSession { get { return m_moneyInGameSession; } }
    public float DistanceInGameSession { get { return m_distanceInGameSession; } }
    public bool IsAdsEnable { get { return m_isAdsEnable; } set { m_isAdsEnable = value; } }
    public float MusicVolume { get { return m_musicVolume; } set { m_musicVolume = value; } }
    public float SfxVolume { get { return m_sfxVolume; } set { m_sfxVolume = value; } }
    public float SensitivityControl { get { return m_sensitivityControl; } set { m_sensitivityControl = value; } }
    public bool IsTrajectory { get { return m_isTrajectory; } set { m_isTrajectory = value; } }

    void Awake()
    {
        Item.OnPickUp += OnPickUp;
        GameSystem.OnReset += OnReset;
        StateMachine.OnWillDisable += OnStateWillDisable;
        // The fields are handed to SaveSystem when it raises OnWillSave; Pay and OnPickUp change
        // them without saving.
        SaveSystem.OnWillSave += SaveData;

        LoadData();
    }

    void OnDestroy()
    {
        Item.OnPickUp -= OnPickUp;
        GameSystem.OnReset -= OnReset;
        StateMachine.OnWillDisable -= OnStateWillDisable;
        SaveSystem.OnWillSave -= SaveData;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Saves on pausing only, not on resuming.
        if (pauseStatus)
        {
            SaveSystem.Save();
        }
    }

    void OnApplicationQuit()
    {
        SaveSystem.Save();
    }

    public bool Pay(int cost)
    {
        // Fails with no change when funds are short; money 30 and cost 50 returns false, while
        // cost 30 leaves 0.
        if (m_money < cost)
        {
            return false;
        }

        m_money -= cost;
        return true;
    }

    public void LoadData()
    {
        m_money = SaveSystem.Get("money", m_money);
        m_bestDistance = SaveSystem.Get("bestDistance", m_bestDistance);
        m_isAdsEnable = SaveSystem.Get("adsEnable", m_isAdsEnable);
        m_musicVolume = SaveSystem.Get("musicVolume", m_musicVolume);
        m_sfxVolume = SaveSystem.Get("sfxVolume", m_sfxVolume);
        m_sensitivityControl = SaveSystem.Get("sensitivityControl", m_sensitivityControl);
        m_isTrajectory = SaveSystem.Get("trajectory", m_isTrajectory);
    }

    public void SaveData()
    {
        SaveSystem.Set("money", m_money);
        SaveSystem.Set("bestDistance", m_bestDistance);
        SaveSystem.Set("adsEnable", m_isAdsEnable);
        SaveSystem.Set("musicVolume", m_musicVolume);
        SaveSystem.Set("sfxVolume", m_sfxVolume);
        SaveSystem.Set("sensitivityControl", m_sensitivityControl);
        SaveSystem.Set("trajectory", m_isTrajectory);
    }

    private void OnPickUp(Item item)
    {
        if (item.m_itemType == Item.ItemType.Coin)
        {
            // Both the lifetime total and the run total grow by the same amount; non-coin items
            // are ignored.
            int count = item.m_count * m_coinMultiplier;
            m_money += count;
            m_moneyInGameSession += count;
        }
    }

    private void OnReset()
    {
        // Only the run counters clear; money and best distance carry over to the next run.
        m_moneyInGameSession = 0;
        m_distanceInGameSession = 0.0f;
    }

    /// <summary>
    /// A run ends when "GameOver" is about to be entered: its distance is where the body is then,
    /// and the best only changes then, so it stays fixed during a run.
    /// </summary>
    private void OnStateWillDisable(string nextStateName, IState state)
    {
        if (nextStateName == "GameOver")
        {
            // Overwritten on each entry to "GameOver" and put back to 0 by OnReset.
            m_distanceInGameSession = Singleton<BodyController>.Instance.CurrDistance;

            // The comparison is strict, so a tie keeps the old best and raises no event; any
            // distance above the -100000 starting value counts as a new best.
            if (m_distanceInGameSession > m_bestDistance)
            {
                m_bestDistance = m_distanceInGameSession;
                OnChangeBestDistance();
            }
        }
    }
}
