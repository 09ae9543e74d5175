/*
 * Creates the pooled prefabs and the course objects that the game's managers read as they wake.
 * The pool parameters list four Resources paths with copy counts; Ball, ItemPrefab and the
 * background piece register prefabs under those paths, while Holder and the ItemParam loop
 * register generation holders and item parameters. The ObjectManager root holds the start stand, a
 * begin container, two cleansing triggers and the ground, laid out from StandX, StandTop and the
 * ball radius so that ball tops meet the stand top. PowerUps is set before the three power-up
 * controllers are added under it, and each controller loads an ItemParam registered earlier in
 * Build.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The course: the pools and the Resources prefabs they are made from (spring balls, the fire ball,
/// coins, power-up items, background pieces), the generation holders and item params, the object
/// manager with the start stand, begin container, cleansing triggers and ground, the item manager,
/// background, flag and the power-up controllers.
/// </summary>
public static class SceneCourse
{
    /// <summary>Where the body starts: the stand's centre x and top y.</summary>
    public const float StandX = -2f, StandTop = 3f;
    /// <summary>Coins for buying a power-up and for its four upgrades (for the GUI's power-up boxes).</summary>
    public static readonly int[] UpgradeCosts = { 5, 15, 30, 60, 100 };
    /// <summary>The root of the power-up controllers "MultiCoin", "AntiGravitation", "SlowMotion".</summary>
    public static GameObject PowerUps;

    /// <summary>
    /// BallY = 3 - 0.9 = 2.1 places a ball's centre so that its top, 2.1 + 0.9 = 3.0, is level with
    /// the stand's top; Copy and the pair's coin are placed relative to it.
    /// </summary>
    const float BallRadius = 0.9f, BallY = StandTop - BallRadius;
    /// <summary>
    /// Ball registers obstacle prefabs under the first path and ItemPrefab item prefabs under the
    /// second; the pool parameters below name both.
    /// </summary>
    const string Obstacles = "Prefabs/Pulls/Obstacles", Items = "Prefabs/Pulls/Items";

    public static void Build()
    {
        var pools = Scene.Root("Pools");
        pools.AddComponent<PullManager>();
        // Each entry pairs a Resources path with a copy count: 8 obstacles, 10 items, 8 sound
        // effects and 8 background pieces. The sound prefabs come from SceneAudio.RegisterPrefabs,
        // which Scene.Build calls before this method.
        pools.AddComponent<CreatePulls>().m_parameters = new[] {
            Pulls(Obstacles, 8), Pulls(Items, 10), Pulls("Prefabs/Pulls/Sounds", 8), Pulls("Prefabs/Pulls/Background", 8) };

        // Obstacles: the spring ball, a higher one from complexity 2 on, and (in the pair below)
        // a burning ball that makes the body limp.
        var ball = Ball("Ball", BallRadius, BallY, "SpringObject");
        // One unit higher than the plain ball: centre 3.1, top 4.0.
        var high = Ball("BallHigh", BallRadius, BallY + 1f, "SpringObject");
        // The fire ball has radius 0.4, a placement height of 0 and the Obstacle layer, so Ball
        // gives it a Renderer rather than a SpringObject.
        Ball("FireBall", 0.4f, 0f, "Obstacle").gameObject.AddComponent<SoundFXFire>();
        // Holder's two numbers form the start complexity range: 0 to 1 for the plain ball, 2 to 5
        // for the high one, 4 to 7 for the pair.
        Holder("Ball", 0, 1).m_locationObject = ball;
        var highHolder = Holder("BallHigh", 2, 5);
        highHolder.m_locationObject = high;
        var install = highHolder.gameObject.AddComponent<BallObstacleParamInstaller>();
        install.m_isRandomRotationWhenGeneration = true;
        // From complexity 4: two balls with a coin between them under a burning ball.
        var pairHolder = Holder("Pair", 4, 7);
        var pair = pairHolder.gameObject;
        pairHolder.m_obstacleContainer = Container(pair, Copy(pair, "Ball", 0f, 0f), Copy(pair, "FireBall", 1.4f, 5.6f), Copy(pair, "Ball", 2.8f, 0f));
        // The coin sits at x 1.4, y 2.1 + 3.3 = 5.4, between the balls and the fire ball above
        // them.
        var coin = Scene.Child(pair, "Coin", new Vector3(1.4f, BallY + 3.3f, 0f)).AddComponent<Item>();
        coin.m_objectType = LocationObject.ObjectType.Item;
        coin.m_isGenerationType = false;

        ItemPrefab("Coin", Item.ItemType.Coin);
        // These ItemParam prefabs must be registered before PowerUp below loads them with First,
        // which throws when no pull name matches.
        foreach (var name in new[] { "MultiCoin", "AntiGravitation", "SlowMotion" })
        {
            ItemPrefab(name, Item.ItemType.PowerUp);
            var param = Engine.CreatePrefab(name + "Param").AddComponent<ItemParam>();
            param.m_pullName = param.m_name = name;
            param.m_maxAppearanceDistanceRange = new RangeFloat { min = 15f, max = 30f };
            param.m_minAppearanceDistanceRange = new RangeFloat { min = 8f, max = 15f };
            Engine.RegisterPrefab("Prefabs/ItemParam", param);
        }

        // One pooled background piece: a 10 by 1 by 1 trigger box at the stand's x, 4 up and 20
        // deep.
        var piece = Engine.CreatePrefab("Background");
        piece.transform.position = new Vector3(StandX, 4f, 20f);
        piece.AddComponent<BackgroundObject>();
        piece.AddComponent<ResettableObject>().m_isCacheWhenAwake = true;
        Box(piece, new Vector3(10f, 1f, 1f), true);
        Engine.RegisterPrefab("Prefabs/Pulls/Background", piece);

        var objects = Scene.Root("Objects");
        var manager = objects.AddComponent<ObjectManager>();
        // The stand's centre is 1.5 below StandTop and its box is 3 high, so it spans y 0 to 3:
        // its top is StandTop and its bottom meets the ground's top.
        var stand = Scene.Child(objects, "StartStand", new Vector3(StandX, StandTop - 1.5f, 0f));
        stand.layer = LayerMask.NameToLayer("SpringObject");
        Box(stand, new Vector3(2f, 3f, 2f), false);
        stand.AddComponent<SpringObject>();
        manager.m_startStands = new[] { stand.AddComponent<LocationObject>() };
        var begin = Scene.Child(objects, "BeginContainer");
        begin.SetActive(false);
        manager.m_beginContainer = Container(begin, Copy(begin, "Ball", 0f, 0f));
        manager.m_maxComplexity = 10;
        manager.m_distanceBeetwenObstacle = 1f;
        manager.m_startDistanceRangeBeetwenObstacle = new RangeFloat { min = 0.2f, max = 0.2f };
        manager.m_limitDistanceRangeBeetwenObstacle = new RangeFloat { min = 0.5f, max = 1f };
        manager.m_speedChangeDistanceRangeBeetwenObstacle = new RangeFloat { min = 0.05f, max = 0.1f };
        manager.m_generationDistance = 20f;
        var triggers = Scene.Child(objects, "CleansingTriggers");
        manager.m_cleansingTriggerRoot = triggers.transform;
        // Front and back triggers stand 45 units to either side of the object root, each a 1 by 40
        // by 10 trigger box.
        Cleansing(triggers, CleansingTrigger.TriggerType.Front, 45f);
        Cleansing(triggers, CleansingTrigger.TriggerType.Back, -45f);
        // The centre at y -0.5 and a height of 1 put the ground's top at y 0; its 100000 width
        // covers the course along x.
        var ground = Scene.Child(objects, "Ground", new Vector3(0f, -0.5f, 0f));
        ground.layer = LayerMask.NameToLayer("Ground");
        Box(ground, new Vector3(100000f, 1f, 10f), false);

        Scene.Root("Items").AddComponent<ItemManager>();
        var background = Scene.Root("Background");
        background.AddComponent<BackgroundManager>();
        // 30 below and 30 behind the background root; Show prints this object's z rotation.
        Scene.Child(background, "Circle", new Vector3(0f, -30f, 30f)).AddComponent<BackgroundCircle>();

        var flag = Scene.Root("Flag");
        flag.transform.position = new Vector3(0f, 1.5f, 0.5f);
        flag.AddComponent<Renderer>().localBounds = new Bounds(Vector3.zero, new Vector3(0.5f, 3f, 0.1f));
        flag.AddComponent<FlagController>();

        // It must be set before PowerUp<T> parents the controllers under it, and SceneFlow later
        // finds the controllers here by name.
        PowerUps = Scene.Root("PowerUps");
        PowerUps.AddComponent<PowerUpControllerManager>();
        // Names match the ItemParam pull names registered above; the types pair MultiCoin with
        // MultiCoin, AntiGravitation with Aircraft and SlowMotion with Superpower.
        var multi = PowerUp<MultiCoinPowerUpController>("MultiCoin", PowerUpType.MultiCoin);
        multi.m_coinPullName = "Coin";
        multi.m_sourceCoinScale = Vector3.one;
        multi.m_maxCoinScale = Vector3.one * 1.5f;
        PowerUp<AntiGravitationPowerUpController>("AntiGravitation", PowerUpType.Aircraft);
        PowerUp<SlowMotionPowerUpController>("SlowMotion", PowerUpType.Superpower).m_minTimeScale = 0.4f;
    }

    static CreatePulls.PullParams Pulls(string path, int copies)
    {
        return new CreatePulls.PullParams { prefabPath = path, numCopies = copies };
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>A pooled ball on layer: the y of the prefab is the height it is placed at.</summary>
    static BallObstacle Ball(string name, float radius, float y, string layer)
    {
        var go = Engine.CreatePrefab(name);
        go.transform.position = new Vector3(0f, y, 0f);
        // The radius is also the half width, so a 0.9 ball spans 1.8 along x.
        go.AddComponent<SphereCollider>().radius = radius;
        var ball = go.AddComponent<BallObstacle>();
        ball.m_halfWidth = radius;
        go.AddComponent<LocationObjectInitialiser>();
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<CleanableObject>().m_locationObject = ball;
        // Balls on the SpringObject layer get a SpringObject; any other layer gets a Renderer
        // bounded by the ball's diameter, 0.8 for the fire ball.
        if (layer == "SpringObject")
        {
            go.AddComponent<SpringObject>();
        }
        else
        {
            go.AddComponent<Renderer>().localBounds = new Bounds(Vector3.zero, Vector3.one * (2f * radius));
        }
        Engine.RegisterPrefab(Obstacles, go);
        return ball;
    }

    /// <summary>A container's stand-in for a ball of the pool name, dx right of the first, dy above a ball.</summary>
    static BallObstacle Copy(GameObject container, string name, float dx, float dy)
    {
        var go = Scene.Child(container, name, new Vector3(dx, BallY + dy, 0f));
        go.AddComponent<LocationObjectInitialiser>();
        var copy = go.AddComponent<BallObstacle>();
        copy.m_halfWidth = BallRadius;
        return copy;
    }

    /// <summary>
    /// Needs at least one ball: the first argument becomes the leftmost obstacle and the last the
    /// rightmost, the same object when only one is given.
    /// </summary>
    static ObstacleContainer Container(GameObject go, params BallObstacle[] balls)
    {
        var container = go.AddComponent<ObstacleContainer>();
        container.m_leftmostObstacle = balls[0];
        container.m_rightmostObstacle = balls[balls.Length - 1];
        return container;
    }

    static GenerationParametersHolder Holder(string name, int from, int full)
    {
        var holder = Engine.CreatePrefab(name + "Holder").AddComponent<GenerationParametersHolder>();
        holder.m_startComplexityRange = new GenerationParametersHolder.Range { min = from, max = full };
        // The final range, 1000 to 1001, lies far above the manager's m_maxComplexity of 10.
        holder.m_finalComplexityRange = new GenerationParametersHolder.Range { min = 1000, max = 1001 };
        Engine.RegisterPrefab("Prefabs/GenerationParametersHolders", holder);
        return holder;
    }

    static void ItemPrefab(string name, Item.ItemType type)
    {
        // Items are triggers of radius 0.6 on the Item layer with a count of 1; only coins get an
        // Animator.
        var go = Engine.CreatePrefab(name);
        go.layer = LayerMask.NameToLayer("Item");
        var sphere = go.AddComponent<SphereCollider>();
        sphere.radius = 0.6f;
        sphere.isTrigger = true;
        var item = go.AddComponent<Item>();
        item.m_objectType = LocationObject.ObjectType.Item;
        item.m_itemType = type;
        item.m_count = 1;
        if (type == Item.ItemType.Coin)
        {
            go.AddComponent<Animator>();
        }
        go.AddComponent<CleanableObject>().m_locationObject = item;
        Engine.RegisterPrefab(Items, go);
    }

    static void Cleansing(GameObject root, CleansingTrigger.TriggerType type, float x)
    {
        var go = Scene.Child(root, type.ToString(), new Vector3(x, 0f, 0f));
        go.layer = LayerMask.NameToLayer("\u0421leanableTrigger");
        Box(go, new Vector3(1f, 40f, 10f), true);
        // Unity reports trigger contacts only when one of the two colliders has a Rigidbody, so
        // each trigger carries a kinematic one.
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<CleansingTrigger>().m_triggerType = type;
    }

    /// <summary>A controller under PowerUps: five levels, a few seconds each, ending when limp.</summary>
    static T PowerUp<T>(string name, PowerUpType type) where T : IPowerUpController
    {
        // Each controller gets five upgrade levels, matching the five UpgradeCosts entries, and
        // finishes when the ragdoll is enabled.
        var controller = Scene.Child(PowerUps, name).AddComponent<T>();
        controller.m_name = name;
        controller.m_powerUpType = type;
        controller.m_itemParam = Resources.LoadAll<ItemParam>("Prefabs/ItemParam").First(p => p.m_pullName == name);
        controller.m_finishWhenEnabledRagdoll = true;
        controller.m_upgradeParams = new IPowerUpController.UpgradeParam[5];
        for (int i = 0; i < 5; i++)
        {
            // Level i gets strength 0.3 + 0.175i, appearance coefficient 0.3 + 0.1i and duration 4
            // + i: level 0 gives 0.3, 0.3 and 4, level 4 gives 1.0, 0.7 and 8.
            controller.m_upgradeParams[i] = new IPowerUpController.UpgradeParam {
                m_strength = 0.3f + 0.175f * i, m_appearanceCoef = 0.3f + 0.1f * i, m_duration = 4f + i };
        }
        return controller;
    }
}
