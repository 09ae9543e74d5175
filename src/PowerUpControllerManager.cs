/*
 * Singleton that holds every power-up controller found among its children. It loads and saves each
 * controller's upgrade index through SaveSystem and starts power-ups when items are picked up. The
 * list is filled lazily, either on first PowerUpList access or at Start, and every controller is
 * disabled then so none counts time before Begin. m_currPowerUpCountInInventory caches the sum of
 * inventory counts; it is refreshed after starts and pickups, and IncreaseCountInInventory checks
 * it against m_maxPowerUpCountInInventory. A game reset stops every power-up immediately.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpControllerManager : Singleton<PowerUpControllerManager>, IPlayerDataHandler
{
    public int m_maxPowerUpCountInInventory;
    int m_currPowerUpCountInInventory;
    List<IPowerUpController> m_powerUpList = new List<IPowerUpController>();


    public int AllPowerUpCountInInventory
    {
        get
        {
            int count = 0;
            m_powerUpList.ForEach(p => { count += p.CountInInventory; });
            return count;
        }
    }

    public List<IPowerUpController> PowerUpList
    {
        get
        {
            // The list is filled on access, so callers such as UIPowerUp's Awake get the
            // controllers even before this object's Start runs.
            InitPowerUpList();
            return m_powerUpList;
        }
    }


    void Awake()
    {
        GameSystem.OnReset += OnGameReset;
        StateMachine.OnChangedState += OnChangedState;
        SaveSystem.OnWillSave += OnWillSave;
        Item.OnPickUp += OnPickUpItem;
    }


    void OnDestroy()
    {
        GameSystem.OnReset -= OnGameReset;
        StateMachine.OnChangedState -= OnChangedState;
        SaveSystem.OnWillSave -= OnWillSave;
        Item.OnPickUp -= OnPickUpItem;
    }


    void OnPickUpItem(Item item)
    {
        if (item.m_itemType == Item.ItemType.PowerUp)
            NotifyPickUpPowerUp(item.name);
    }


    void Start()
    {
        Init();
    }


    void Update()
    {

    }


    public void LoadData()
    {
        foreach(IPowerUpController powerUp in m_powerUpList)
        {
            // The save key is the controller's m_name; a missing key gives -1, which UpgradeIndex
            // treats as no upgrade.
            powerUp.UpgradeIndex = SaveSystem.Get(powerUp.m_name, -1);            
        }
    }


    public void SaveData()
    {
        foreach (var powerUp in m_powerUpList)
        {
            SaveSystem.Set(powerUp.m_name, powerUp.UpgradeIndex);
        }
    }


    void InitPowerUpList()
    {
        // Filling only when the list is empty stops repeated calls from adding duplicates; with no
        // child controllers, the search runs again on each call.
        if(m_powerUpList.Count == 0)
        {
            IPowerUpController[] powerUps = GetComponentsInChildren<IPowerUpController>();
            m_powerUpList.AddRange(powerUps);
            foreach(var p in m_powerUpList)
                p.enabled = false;
        }
    }


    void Init()
    {
        InitPowerUpList();
        LoadData();
        // The cached total is taken after loading, so it reflects the counts the controllers hold
        // at that point.
        m_currPowerUpCountInInventory = AllPowerUpCountInInventory;
    }


    void OnWillSave()
    {
        SaveData();
    }


    public void EnablePowerUp(string powerUpName)
    {
        foreach (IPowerUpController controller in m_powerUpList)
        {
            if (controller.m_name == powerUpName)
            {
                // Passing true takes one from inventory for a storable power-up; only the first
                // controller with that name is started.
                controller.Begin(true);
                m_currPowerUpCountInInventory = AllPowerUpCountInInventory;
                break;
            }
        }
    }


    public void DisableAllPowerUps()
    {
        m_powerUpList.ForEach(p => p.Finish());
    }


    public void StopAllPowerUps()
    {
        m_powerUpList.ForEach(p => p.Stop());
    }


    void OnGameReset()
    {
        StopAllPowerUps();
    }


    void OnChangedState(IState previousState, IState nextState)
    {
        if (nextState.m_stateName == "GameOver")
        {
        }
    }


    public IPowerUpController GetController(string contollerName)
    {
        // Returns null when no controller has that name; the first match wins.
        IPowerUpController controller = null;
        foreach (var c in m_powerUpList)
        {
            if (c.m_name == contollerName)
            {
                controller = c;
                break;
            }
        }

        return controller;
    }


    public void NotifyPickUpPowerUp(string controllerName)
    {
        // The picked-up item's GameObject name is used as the controller's m_name.
        IPowerUpController controller = GetController(controllerName);
        if(controller.m_canSaveInInventory)
        {
            if (!IncreaseCountInInventory(controllerName))
            {
            }
        }
        else
        {
            // A power-up that cannot be stored starts at once, and nothing is taken from
            // inventory.
            controller.Begin(false);
        }
        

        controller.UpdateButton();
        m_currPowerUpCountInInventory = AllPowerUpCountInInventory;
    }


    public bool IncreaseCountInInventory(string controllerName)
    {
        return IncreaseCountInInventory(GetController(controllerName));
    }


    public bool IncreaseCountInInventory(IPowerUpController controller)
    {
        // Example: with a maximum of 3 and a cached total of 3, this returns false and nothing
        // changes.
        if (controller.m_canSaveInInventory && m_currPowerUpCountInInventory < m_maxPowerUpCountInInventory)
        {
            ++m_currPowerUpCountInInventory;
            ++controller.CountInInventory;
            return true;
        }
        else
            return false;
    }
}
