/*
 * Chooses and spawns the item placed between obstacles. A coin is the default; a power-up from the
 * ItemParam assets loaded from Resources is tried once the last power-up lies more than 20 units
 * behind. The manager tracks the last power-up position and a growing coin animation offset. Both
 * are cleared on game reset, along with each ItemParam's data.
 */
using UnityEngine;

public class ItemManager : Singleton<ItemManager>
{

    public System.Action<Item> OnGeneratedItem = (a) => { };

    public static string m_itemParamPath = "Prefabs/ItemParam";

    private ItemParam[] m_itemParamArray;
    private Vector3 m_lastPowerUpPosition;
    private float m_coinSeekAnimation;


    void Awake()
    {
        SaveSystem.OnWillSave += OnWillSave;
        GameSystem.OnReset += OnReset;

        m_itemParamArray = Resources.LoadAll<ItemParam>(m_itemParamPath);
        foreach(var param in m_itemParamArray)
        {
        }

        m_lastPowerUpPosition = Vector3.zero;
        // Starting at -10 lets a power-up appear once X passes 10.
        m_lastPowerUpPosition.x = -10f;
    }

    void OnDestroy()
    {
        SaveSystem.OnWillSave -= OnWillSave;
        GameSystem.OnReset -= OnReset;
    }

    void Start()
    {
        
    }


    void Update()
    {
    }

    public void GenerateItem(LocationObject leftObstacle, LocationObject rightObstacle, bool onlyCoin = false)
    {
        var distanceBeetwenObs = rightObstacle.MainTransfrom.position - leftObstacle.MainTransfrom.position;
        var normalizeDirectionBeetwenObs = distanceBeetwenObs.normalized;
        var posBetwenObs = leftObstacle.MainTransfrom.position + normalizeDirectionBeetwenObs * (distanceBeetwenObs.magnitude * 0.5f);
		// Closer obstacles raise the item higher: a 3-unit gap adds 3.25 above the midpoint, and
		// the lift is clamped between 1.6 and 3.6.
		posBetwenObs.y += Mathf.Clamp(6.25f - distanceBeetwenObs.magnitude, 1.6f, 3.6f);
        var locObject = GenerateItem(posBetwenObs, onlyCoin);
        locObject.MainTransfrom.position = posBetwenObs;
    }

    public LocationObject GenerateItem(Vector3 position, bool onlyCoin = false)
    {
        string pullName = "Coin";
        var distanceFromPrevPowerUp = position.x - m_lastPowerUpPosition.x;
		if (distanceFromPrevPowerUp > 20 && !onlyCoin)
        {
            bool isGenerated = false;
            // One random parameter gets a chance to roll. If it declines, the first active one
            // overdue past its maximum distance is forced instead.
            var randomIndex = Random.Range(0, m_itemParamArray.Length);
            var param = m_itemParamArray[randomIndex];
            if (param.IsActive && param.Generate(position.x))
            {
                pullName = param.m_pullName;
                isGenerated = true;
            }
            if (!isGenerated)
            {
                foreach(var p in m_itemParamArray)
                {
                    if(p.IsActive && p.IsBeyondMaxDistance(position.x))
                    {
                        pullName = p.m_pullName;
                        param = p;
                        isGenerated = true;
                        break;
                    }
                }
            }
            if (isGenerated)
            {
                // Recording the spawn restarts both this parameter's spacing and the global
                // 20-unit gap from here.
                param.LastPositionOnX = position.x;
                m_lastPowerUpPosition = position;
            }
        }
        var result = ObjectManager.Instance.PopObjectFromPull(pullName);
        // The cast requires the popped object to be an Item.
        var item = (Item)result;
        if (item.m_itemType == Item.ItemType.Coin)
        {
            item.SetSeekAnimation(m_coinSeekAnimation);
            // Each coin starts its rotation 0.05 further along than the previous one, so
            // consecutive coins spin out of phase.
            m_coinSeekAnimation += 0.05f;
        }
        OnGeneratedItem(item);
        return result;
    }

    void OnWillSave()
    {
        
    }

    void OnReset()
    {
        foreach(var param in m_itemParamArray)
        {
            param.ResetData();
        }

        m_lastPowerUpPosition.x = -10f;
        m_coinSeekAnimation = 0;
    }
}
