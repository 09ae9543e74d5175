/*
 * Drives endless obstacle generation along X from FixedUpdate. Each new obstacle is placed a
 * random gap past the right edge. It is either restored from objects that left the front, or built
 * from a holder chosen by weight at the current complexity: a single prefab, or a whole container
 * laid out by a coroutine. Cleansing triggers follow the body and return objects through
 * RemoveFrontObject and RemoveBackObject. These deactivate the objects, cache their data for
 * restoration and recompute the edge obstacles. Reset returns pooled objects and restores the
 * starting state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ObjectManager : Singleton<ObjectManager>
{

    #region Fields

    public Transform m_cleansingTriggerRoot;

    [SerializeField]
    public Transform m_bodyTransform;

    [SerializeField]
    public LocationObject[] m_startStands;

    [SerializeField]
    public ObstacleContainer m_beginContainer;

    [SerializeField]
    public int m_maxComplexity;

    [SerializeField]
    public RangeFloat m_startDistanceRangeBeetwenObstacle;

    [SerializeField]
	public RangeFloat m_limitDistanceRangeBeetwenObstacle;

    [SerializeField]
    public RangeFloat m_speedChangeDistanceRangeBeetwenObstacle;

    [SerializeField]
	public float m_distanceBeetwenObstacle;

    [SerializeField]
    public float m_generationDistance;

    /// <summary>
    /// Obstacles currently taken from pools; edges are recomputed from this list when one is
    /// removed.
    /// </summary>
    private List<LocationObject> m_activeObstacles = new List<LocationObject>();

    /// <summary>
    /// Data of objects removed behind the body, restored last-in first-out as the body nears the
    /// left edge.
    /// </summary>
    private List<LocationObject.LocationObjectData> m_cachedBackObjects = new List<LocationObject.LocationObjectData>();

    /// <summary>
    /// Data of objects removed ahead, restored before any new generation happens.
    /// </summary>
    private List<LocationObject.LocationObjectData> m_cachedFrontObjects = new List<LocationObject.LocationObjectData>();
    /// <summary>
    /// The left edge gates restoring back objects; the right edge is where the next gap is measured
    /// from.
    /// </summary>
    private LocationObject m_leftObstacle;
    private LocationObject m_rightObstacle;
    
    private GenerationParametersHolder[] m_generationParamHolders;
    private List<GenerationParametersHolder> m_activeGenerationParamHolders = new List<GenerationParametersHolder>();
    
    private RangeFloat m_distanceRangeBeetwenObstacle;
    /// <summary>
    /// True while a container coroutine runs. This blocks UpdateGenerator from starting another
    /// obstacle until the last child is placed.
    /// </summary>
    private bool m_isCreatingObstaclesFromContainer;

    private int m_complexity;


    public System.Action OnChangeComplexity = () => {};

    #endregion


    #region Enums

    public enum CreationType
    {
        Immediately,
        ByFixedUpdate,
        ByFrame,
    }

    private enum VisibleDirection
    {
        Behind,
        Ahead
    }

    #endregion


    #region Properties

    public int Complexity
    {
        get
        {
            return m_complexity;
        }
        set
        {
            // Every assignment, even of the same value, adds to the gap range again and recomputes
            // holder weights.
            m_complexity = Mathf.Clamp(value, 0, m_maxComplexity);

            OnChangeComplexity();

            UpdateDistanceRangeBeetwenObstacle();
            UpdateGenerationParamHolders();
        }
    }

    public float PositionZForAll
    {
        get
        {
            return m_startStands[0].transform.position.z;
        }
    }

    public LocationObject StartStand
    {
        get
        {
            return m_startStands[0];
        }
    }

    #endregion



    void Awake()
    {
        // The first start stand is the initial right edge, so the first gap is measured from it.
        m_rightObstacle = StartStand;
        m_generationParamHolders = Resources.LoadAll<GenerationParametersHolder>("Prefabs/GenerationParametersHolders");
        m_distanceRangeBeetwenObstacle = m_startDistanceRangeBeetwenObstacle;

        foreach (var standObject in m_startStands)
        {
            standObject.CacheSourceTransform();
        }

        foreach (var holder in m_generationParamHolders)
        {
            holder.Init();
        }

        // Setting complexity here weighs every holder, filling the active list before the first
        // generation.
        Complexity = 0;
    }

    void Start()
    {
    }


    void Update()
    {
        UpdateCleasingTriggerPosition();
    }

    void FixedUpdate()
    {
        UpdateGenerator();
    }


    public void CreateObstacle(float beginPositionX, ObstacleContainer container, CreationType creationType = CreationType.ByFixedUpdate, bool isGeneratedItemBefore = true)
    {
        StartCoroutine(StartCreateObstacle(beginPositionX, container, creationType, isGeneratedItemBefore));
    }

    /// <summary>
    /// Lays out a container's children so that its leftmost obstacle's left edge starts at
    /// beginPositionX. Each child keeps its X offset from that obstacle, plus its own Y and
    /// rotation, at the shared Z. Items go through ItemManager; everything else comes from the pool
    /// named after the child.
    /// </summary>
    private IEnumerator StartCreateObstacle(float beginPositionX, ObstacleContainer container, CreationType creationType, bool isGeneratedItemBefore = true)
    {
        m_isCreatingObstaclesFromContainer = true;

        var containerTransform = container.transform;
        int childCount = containerTransform.childCount;
        var leftmostObstaclePosition = container.m_leftmostObstacle.transform.position;
        float leftmostObstacleHalfWidth = container.m_leftmostObstacle.m_halfWidth;

        bool isGeneratedItem = false;

        for (int i = 0; i < childCount; i++)
        {
            var child = containerTransform.GetChild(i);
            var locObjFromPrefab = child.GetComponent<LocationObject>();
            var locObjectInitialiserFromPrefab = child.GetComponent<LocationObjectInitialiser>();
            LocationObject locationObject = null;
            var position = child.position;
            // With beginPositionX 10, a leftmost half width of 1 and a child 3 units right of the
            // leftmost obstacle, the child lands at X 14.
            float differencePositionX = child.position.x - leftmostObstaclePosition.x;
            position.x = beginPositionX + differencePositionX + leftmostObstacleHalfWidth;
            position.z = PositionZForAll;

            if (locObjFromPrefab.m_objectType == LocationObject.ObjectType.Item)
            {
                // Prefab items not marked as a generation type may only become coins.
                bool onlyCoin = !(locObjFromPrefab as Item).m_isGenerationType;
                locationObject = ItemManager.Instance.GenerateItem(position, onlyCoin);
            }
            else
            {
                locationObject = PopObjectFromPull(child.name);
            }

            if (locationObject.Initialiser != null)
            {
                locationObject.Initialiser.m_isRandomSkinWhenGeneration = locObjectInitialiserFromPrefab.m_isRandomSkinWhenGeneration;
                locationObject.Initialiser.m_isRandomRotationWhenGeneration = locObjectInitialiserFromPrefab.m_isRandomRotationWhenGeneration;
            }

            var ballObstacleFromPrefab = locObjFromPrefab as BallObstacle;
            if (ballObstacleFromPrefab != null)
            {
                var ballObstacle = locationObject as BallObstacle;
                ballObstacle.m_canBurst = ballObstacleFromPrefab.m_canBurst;
            }

            locationObject.transform.position = position;
            locationObject.transform.rotation = child.rotation;

            locationObject.InitialiseWhenGeneration();

			// Generation item
			if (!isGeneratedItem && isGeneratedItemBefore && container.m_leftmostObstacle.transform.Equals(child))
			{
				ItemManager.Instance.GenerateItem(m_rightObstacle, locationObject);
				isGeneratedItem = true;
			}

            if (container.m_rightmostObstacle.transform.Equals(child))
            {
                m_rightObstacle = locationObject;
            }

            // Immediately places every child in one call; the other modes spread the children over
            // physics steps or frames.
            switch (creationType)
            {
                case CreationType.Immediately:
                    break;
                case CreationType.ByFixedUpdate:
                    yield return new WaitForFixedUpdate();
                    break;
                case CreationType.ByFrame:
                    yield return new WaitForEndOfFrame();
                    break;
            }
        }

        m_isCreatingObstaclesFromContainer = false;
        yield return null;
    }

    /// <summary>
    /// Places one pooled copy of the prefab at positionX plus its half width, with Y from the
    /// prefab, after applying the holder's installer.
    /// </summary>
    private LocationObject CreateObstacle(float positionX, LocationObject prefab, ParametersInstaller paramInstaller = null)
    {
        var locationObject = PopObjectFromPull(prefab.name);
        if (paramInstaller != null)
        {
            paramInstaller.InstallParameters(locationObject);
        }
        var position = Vector3.zero;
        position.x = positionX + locationObject.HalfWidth;
        position.y = prefab.transform.position.y;
        position.z = PositionZForAll;
        locationObject.transform.position = position;

        return locationObject;
    }

    /// <summary>
    /// Only obstacles are tracked in m_activeObstacles, so other objects never become edges.
    /// </summary>
    public LocationObject PopObjectFromPull(string pullName)
    {
        var pull = PullManager.Instance.GetPull(pullName);
        var obstacle = pull.Pop();
        var locationObj = obstacle.GetComponent<LocationObject>();
        if (locationObj.IsObstacle)
        {
            m_activeObstacles.Add(locationObj);
        }
        return locationObj;
    }

    /// <summary>
    /// The gap is drawn from [base - range.min, base + range.max]: with base 5 and range 1..2, it
    /// falls between 4 and 7 past the right edge.
    /// </summary>
    public void GenerateNextObstacle(CreationType creationType)
    {
        var minDistance = m_distanceBeetwenObstacle - m_distanceRangeBeetwenObstacle.min;
        var maxDistance = m_distanceBeetwenObstacle + m_distanceRangeBeetwenObstacle.max;
        var randomDistance = Random.Range(minDistance, maxDistance);
        var nextPosition = m_rightObstacle.RightPositionX + randomDistance;
        LocationObject lastCreatedObject = null;
        if (m_cachedFrontObjects.Count == 0)
        {
            var holder = GenerateParametersHolder();
            var prefab = holder.Prefab;
            if (prefab != null)
            {
                lastCreatedObject = CreateObstacle(nextPosition, prefab, holder.ParamInstaller);
                lastCreatedObject.InitialiseWhenGeneration();
                // No item is placed in the gap right after the start stand.
                if (!m_rightObstacle.Equals(StartStand))
                {
                    ItemManager.Instance.GenerateItem(m_rightObstacle, lastCreatedObject);
                }
            }
            else
            {
                // A holder without a prefab supplies a container, whose coroutine updates the
                // right edge itself.
                CreateObstacle(nextPosition, holder.m_obstacleContainer, creationType);
            }
        }
        else
        {
            var locObject = RestoreLocationObject(m_cachedFrontObjects);
            // Only a restored obstacle moves the right edge.
            if (locObject.IsObstacle)
            {
                lastCreatedObject = locObject;
            }
        }
        if (lastCreatedObject != null)
        {
            m_rightObstacle = lastCreatedObject;
        }
    }

    /// <summary>
    /// Takes the most recently cached entry, pops a pooled object by its name, applies the data and
    /// drops the entry. Returns null when the list is empty.
    /// </summary>
    LocationObject RestoreLocationObject(List<LocationObject.LocationObjectData> cachedObjects)
    {
        LocationObject locObject = null;
        if (cachedObjects.Count > 0)
        {
            var objectData = cachedObjects.Last();
            locObject = PopObjectFromPull(objectData.name);
            locObject.RestoreData(objectData);
            cachedObjects.Remove(objectData);
        }
        return locObject;
    }

    /// <summary>
    /// Lays out the begin container at once without a leading item, then adds three obstacles. The
    /// first tracked obstacle becomes the left edge.
    /// </summary>
    public void GenerateBeginObstacles()
    {
        CreateObstacle(-0.2f, m_beginContainer, CreationType.Immediately, false);

        int frontObstacleCount = 3;
        for (int i = 0; i < frontObstacleCount; i++)
        {
            GenerateNextObstacle(CreationType.Immediately);
        }
        m_leftObstacle = m_activeObstacles[0];
    }


    void UpdateGenerator()
    {
		// When the right edge comes within the generation distance of the body, one more obstacle
		// is generated per step, unless a container is still being laid out.
		float distFromRightObsToBodyX = m_rightObstacle.RightPositionX - m_bodyTransform.position.x;
        if (distFromRightObsToBodyX < m_generationDistance && !m_isCreatingObstaclesFromContainer)
        {
            GenerateNextObstacle(CreationType.ByFixedUpdate);
        }

		// While the body is within the generation distance of the left edge, one cached back
		// object is restored per step.
		float distFromBodyToLeftObs = m_bodyTransform.position.x - m_leftObstacle.LeftPositionX;
		if(distFromBodyToLeftObs < m_generationDistance)
		{
			var locObject = RestoreLocationObject(m_cachedBackObjects);
			if(locObject != null && locObject.IsObstacle)
			{
				m_leftObstacle = locObject;
			}
		}
    }

    /// <summary>
    /// Each bound below its limit grows by complexity times its speed and is then clamped: with max
    /// 2, speed 0.5, limit 4 and complexity 3, max becomes 3.5.
    /// </summary>
    void UpdateDistanceRangeBeetwenObstacle()
    {
        if (m_distanceRangeBeetwenObstacle.max < m_limitDistanceRangeBeetwenObstacle.max)
        {
            m_distanceRangeBeetwenObstacle.max += Complexity * m_speedChangeDistanceRangeBeetwenObstacle.max;
            m_distanceRangeBeetwenObstacle.max = Mathf.Clamp(m_distanceRangeBeetwenObstacle.max, 0, m_limitDistanceRangeBeetwenObstacle.max);
        }
        if (m_distanceRangeBeetwenObstacle.min < m_limitDistanceRangeBeetwenObstacle.min)
        {
            m_distanceRangeBeetwenObstacle.min += Complexity * m_speedChangeDistanceRangeBeetwenObstacle.min;
            m_distanceRangeBeetwenObstacle.min = Mathf.Clamp(m_distanceRangeBeetwenObstacle.min, 0, m_limitDistanceRangeBeetwenObstacle.min);
        }
    }

    /// <summary>
    /// Holders with a positive weight are added to the active list once; the others are removed
    /// from it.
    /// </summary>
    void UpdateGenerationParamHolders()
    {
        foreach (var holder in m_generationParamHolders)
        {
            if (holder.CalculateWeight(Complexity))
            {
                if (!m_activeGenerationParamHolders.Contains(holder))
                {
                    m_activeGenerationParamHolders.Add(holder);
                }
            }
            else if (m_activeGenerationParamHolders.Contains(holder))
            {
                m_activeGenerationParamHolders.Remove(holder);
            }
        }
    }

    /// <summary>
    /// Up to 15 times, a random active holder is tested against its weight. If every test fails,
    /// the highest-weight holder is taken.
    /// </summary>
    GenerationParametersHolder GenerateParametersHolder()
    {
        GenerationParametersHolder generatedHolder = null;
        int triesCount = 15;

        for (int i = 0; i < triesCount; i++)
        {
            int index = Random.Range(0, m_activeGenerationParamHolders.Count());

            var holder = m_activeGenerationParamHolders.ElementAt(index);
            if (holder.CalculateRandomByWeight())
            {
                generatedHolder = holder;
                break;
            }
        }

        if (generatedHolder == null)
        {
            var sortedHolders = m_activeGenerationParamHolders.OrderBy((h) => {return h.Weight;});
            generatedHolder = sortedHolders.Last();
        }

        return generatedHolder;
    }


    /// <summary>
    /// Only X follows the body; the triggers keep their Y and Z.
    /// </summary>
    void UpdateCleasingTriggerPosition()
    {
        var pos = m_cleansingTriggerRoot.position;
        pos.x = m_bodyTransform.position.x;
        m_cleansingTriggerRoot.position = pos;
    }

    /// <summary>
    /// Starts from the start stand, which stays the result unless a tracked obstacle lies further
    /// right by transform X.
    /// </summary>
    LocationObject FindRightObstacle()
	{
        var rightObj = StartStand;

        foreach (var obstacle in m_activeObstacles)
        {
            var curPosX = obstacle.MainTransfrom.position.x;
            if (curPosX > rightObj.MainTransfrom.position.x)
            {
                rightObj = obstacle;
            }
        }

        return rightObj;
    }

    /// <summary>
    /// Starts from the right edge and compares left sides, so the right edge is returned when
    /// nothing tracked lies further left.
    /// </summary>
    LocationObject FindLeftObstacle()
	{
        var leftObj = m_rightObstacle;

        foreach (var obstacle in m_activeObstacles)
        {
            var curPosX = obstacle.LeftPositionX;
            if (curPosX < leftObj.LeftPositionX)
            {
                leftObj = obstacle;
            }
        }

        return leftObj;
    }

    /// <summary>
    /// The data goes to the front cache even for non-obstacles; the right edge is recomputed only
    /// when an obstacle leaves.
    /// </summary>
    public void RemoveFrontObject(LocationObject locObject)
    {
        var go = locObject.gameObject;
        go.SetActive(false);
        if (locObject.IsObstacle) 
        {
            m_activeObstacles.Remove(locObject);
            m_rightObstacle = FindRightObstacle();
        }
        m_cachedFrontObjects.Add(locObject.GetData());
    }

    /// <summary>
    /// Mirrors RemoveFrontObject for the back trigger, feeding the back cache and the left edge.
    /// </summary>
    public void RemoveBackObject(LocationObject locObject)
    {
        var go = locObject.gameObject;
        go.SetActive(false);
        if (locObject.IsObstacle)
        {
            m_activeObstacles.Remove(locObject);
            m_leftObstacle = FindLeftObstacle();
        }
        m_cachedBackObjects.Add(locObject.GetData());
    }

    /// <summary>
    /// Stops container coroutines and returns objects to their pools, except those tagged
    /// PullIgnorePushOnReset. It then resets complexity, the gap range and the caches;
    /// m_leftObstacle is set again only by GenerateBeginObstacles.
    /// </summary>
    public void Reset()
    {
        UpdateCleasingTriggerPosition();

        foreach (var standObstacle in m_startStands)
        {
            standObstacle.PerformReset();
        }

        StopAllCoroutines();

        var pulls = PullManager.Instance.Pulls;
        foreach (var pull in pulls)
        {
            if(pull.gameObject.CompareTag("PullIgnorePushOnReset"))
            {
                continue;
            }
            pull.PushAllObjects();
        }

        m_rightObstacle = StartStand;

        Complexity = 0;

        m_isCreatingObstaclesFromContainer = false;
        m_distanceRangeBeetwenObstacle = m_startDistanceRangeBeetwenObstacle;

        m_cachedFrontObjects.Clear();
        m_cachedBackObjects.Clear();
        m_activeObstacles.Clear();
    }



}
