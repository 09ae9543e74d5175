/*
 * Base behaviour for power-ups, where the component's enabled flag means "running". Begin resets
 * the live time, raises DidBegin and enables Update; Update adds pause-scaled time and calls
 * Finish once that time passes m_duration or, if m_finishWhenEnabledRagdoll is set, once the body
 * is a ragdoll. Finish and Stop both disable the component and raise DidEnd; subclasses override
 * them to apply or undo their effect after calling the base. Awake runs Init, which subscribes to
 * StateMachine events that OnDestroy removes, and entering "GameOver" finishes the power-up.
 */
using UnityEngine;
using System;

public enum PowerUpType
{
    MultiCoin = 0,
    Magnet,
    Aircraft,
    Shield,
    Superman,
    Arrow,
    Superpower,
    Blast,
}


public abstract class IPowerUpController : MonoBehaviour , IPlayerDataHandler
{
    /// <summary>
    /// Empty default handlers let Begin, Finish and Stop invoke these events with no subscribers
    /// without a null check.
    /// </summary>
    public System.Action<IPowerUpController> DidBegin = (a) => { };
    public System.Action<IPowerUpController> DidEnd = (a) => { };

    int m_upgradeIndex;
    int m_countInInventory;

    float m_strength;
    float m_liveTime;

    public ItemParam m_itemParam;
    public string m_name;
    public float m_duration;
    public bool m_canSaveInInventory;
    public bool m_finishWhenEnabledRagdoll;
    public PowerUpType m_powerUpType;
    [SerializeField]
    public UpgradeParam[] m_upgradeParams;

    [Serializable]
    public struct UpgradeParam
    {
        public float m_strength;
        public float m_appearanceCoef;
        public float m_duration;
    }

    public int UpgradeIndex
    {
        get { return m_upgradeIndex; }
        set
        {
            // Example: with 3 upgrade entries the index is clamped to -1..2, so 5 becomes 2. With
            // an empty array the result is always -1.
            m_upgradeIndex = Mathf.Clamp(value, -1, m_upgradeParams.Length - 1);
            if (m_upgradeIndex == -1)
            {
                // Index -1 leaves Strength and m_duration unchanged and marks only the appearance
                // coefficient as -1.
                m_itemParam.AppearanceCoef = -1;
            }
            else
            {
                // This goes through the Strength property, so the subclass's
                // CalculateParametersRelStrength runs for the new value.
                Strength = m_upgradeParams[m_upgradeIndex].m_strength;
                m_duration = m_upgradeParams[m_upgradeIndex].m_duration;
                m_itemParam.AppearanceCoef = m_upgradeParams[m_upgradeIndex].m_appearanceCoef;
            }
        }
    }

    public float Duration { get { return m_duration; } }

    public int CountInInventory
    {
        get { return m_countInInventory; }
        set
        {
            m_countInInventory = value;
        }
    }

    public virtual float Strength
    {
        get { return m_strength; }
        set 
        { 
            m_strength = value; 
            CalculateParametersRelStrength(); 
        }
    }


    void Awake()
    {
        Init();
    }


    void Update()
    {
        // The live time advances by frame time multiplied by GameSystem's TimeScaleForPause.
        m_liveTime += Time.deltaTime * GameSystem.Instance.TimeScaleForPause;
        bool needFinish = false;
        if (m_liveTime > m_duration)
            needFinish = true;
        else
        if (m_finishWhenEnabledRagdoll && BodyController.Instance.m_body.IsRagdoll)
            needFinish = true;

        // Finish disables the component, so Update stops running and Finish is called only once
        // per Begin from here.
        if (needFinish)
            Finish();
    }


    protected virtual void Init()
    {
        // Handlers are added on Awake and removed on destroy.
        StateMachine.OnChangedState += OnChangedState;
        StateMachine.OnWillDisable += OnStateWillDisable;
    }


    void OnDestroy()
    {
        StateMachine.OnChangedState -= OnChangedState;
        StateMachine.OnWillDisable -= OnStateWillDisable;
    }


    protected virtual void CalculateParametersRelStrength()
    {
        ;
    }

    void OnChangedState(IState prevState, IState nextState)
    {
        if (nextState.m_stateName == "Play")
        {
            if (m_canSaveInInventory && CountInInventory > 0)
            {
            }
        }
        else if (nextState.m_stateName == "GameOver")
        {
            // This runs on every switch to "GameOver" whether or not the power-up is active, so
            // DidEnd is raised then too.
            Finish();
        }
    }


    void OnStateWillDisable(string nextState, IState currState)
    {
        if (nextState == "MainMenu")
        {
        }
    }


    public virtual bool Begin(bool isDeduct)
    {
        // Only a power-up that can be stored, started with isDeduct set, uses up one from its
        // count.
        if (m_canSaveInInventory && isDeduct)
            CountInInventory--;

        DidBegin(this);
        m_liveTime = 0.0f;
        enabled = true;
        // The base always succeeds; overrides apply their effect only when this returns true.
        return true;
    }

    public virtual void Finish()
    {
        enabled = false;
        if (m_canSaveInInventory)
        {
            if (CountInInventory > 0)
            {
            }
        }
        if(BodyController.Instance.m_body.IsRagdoll)
        {
        }

        DidEnd(this);
    }

    public void UpdateButton()
    {
    }


    public virtual void Stop()
    {
        enabled = false;
        if (m_canSaveInInventory)
        {
            if (CountInInventory > 0)
            {
            }
        }

        DidEnd(this);
    }

    public virtual void LoadData()
    {
        if (m_canSaveInInventory)
        {
        }
    }


    public virtual void SaveData()
    {
        if (m_canSaveInInventory)
        {
        }
    }
}
