/*
 * Tests that call the game's rule classes directly, with no scene or menus in the way. They cover
 * ad fetch strategies, generation weights, item spawn distances, UI view groups and their
 * animations, tweening, power-ups, sound volume, the state machine, object pooling and string
 * encoding. Most tests first call Fresh to reset the engine's shared statics, and Hooks swaps the
 * game's static delegates out for one test. Session-based tests start a full game and drive it
 * with command strings such as "frames 5" or "key Escape". All of these share static state, so the
 * assembly attribute below makes them run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Velralix.Monetize;
using Xunit;

// xunit.runner.json is not copied to the output, so the engine's statics are guarded here.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Rule tests: the classes holding the rules the jobs rest on, called directly.
public class RuleTests
{
    /// <summary>
    /// Each call gets its own GUID-named preferences file under the temp folder, so preferences one
    /// test saves are never read by the next. Engine.Reset then runs with that path already set.
    /// </summary>
    static void Fresh()
    {
        Engine.Quiet = true;
        Engine.PrefsPath = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N") + ".txt");
        Engine.Reset();
    }

    // Empties the game's static hooks for one test and gives the old handlers back afterwards.
    sealed class Hooks : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so these fields hold the handlers
        /// that were attached before the constructor empties them.
        /// </summary>
        readonly Action<Item> m_pickUp = Item.OnPickUp;
        readonly Action m_reset = GameSystem.OnReset, m_save = SaveSystem.OnWillSave;
        readonly Action<IState, IState> m_changed = StateMachine.OnChangedState;
        readonly Action<string, IState> m_willDisable = StateMachine.OnWillDisable;

        public Hooks()
        {
            // Empty lambdas are used rather than nothing at all. A test that later uses += on a
            // hook then adds to a no-op, so the hook raises only that test's handlers.
            Item.OnPickUp = a => { };
            // The chained assignment gives both hooks the same empty lambda.
            GameSystem.OnReset = SaveSystem.OnWillSave = () => { };
            StateMachine.OnChangedState = (a, b) => { };
            StateMachine.OnWillDisable = (a, b) => { };
        }

        /// <summary>
        /// Meant for a using block, so the old handlers come back even when an assertion inside it
        /// throws.
        /// </summary>
        public void Dispose()
        {
            Item.OnPickUp = m_pickUp;
            GameSystem.OnReset = m_reset;
            SaveSystem.OnWillSave = m_save;
            StateMachine.OnChangedState = m_changed;
            StateMachine.OnWillDisable = m_willDisable;
        }
    }

    // ---- RandomFetchStrategy ----

    static AdConfig[] RandomConfigs(string weights)
    {
        // RemoveEmptyEntries turns "" into zero configs. "0,25,75" gives three configs with
        // adapters named n0, n1 and n2.
        return weights.Split(',', StringSplitOptions.RemoveEmptyEntries).Select((w, i) =>
        {
            // Declared as the interface type because a ref argument must match the parameter's
            // declared type exactly.
            IFetchStrategyParams p = new RandomFetchStrategy.RandomStrategyParams();
            RandomFetchStrategy.SetupParameters(ref p, new Dictionary<string, string> { { "percentage", w } });
            return new AdConfig(new AdNetworkAdapter("n" + i), p);
        }).ToArray();
    }

    static AdConfig RandomFetch(RandomFetchStrategy strategy, AdConfig[] configs)
    {
        // A new mediator is built around the same configs on every call. Only the strategy object
        // carries over between fetches.
        return strategy.Fetch(new AdMediator(AdType.Interstitial, strategy, configs.ToList()), configs);
    }

    [Fact]
    public void RandomFetch_PicksByPercentage_NeverAZeroWeight()
    {
        // A fixed seed keeps the counts repeatable from run to run.
        UnityEngine.Random.seed = 11;
        AdConfig[] configs = RandomConfigs("0,25,75");
        var strategy = new RandomFetchStrategy();
        int[] counts = new int[3];
        // IndexOf maps the returned config to its weight's slot. A null result would give -1 and
        // throw on the array index.
        for (int i = 0; i < 4000; i++)
            counts[Array.IndexOf(configs, RandomFetch(strategy, configs))]++;

        Assert.Equal(0, counts[0]);
        // Weight 25 out of 100 over 4000 fetches expects about 1000 picks, with 100 either way
        // allowed.
        Assert.InRange(counts[1], 900, 1100);
        // Slots 1 and 2 together taking all 4000 means no fetch returned null.
        Assert.Equal(4000, counts[1] + counts[2]);
    }

    [Theory]
    [InlineData("")]
    [InlineData("0,0")]
    public void RandomFetch_NothingToPick_ReturnsNull(string weights)
    {
        // "" gives no configs at all and "0,0" gives only zero weights. Both must yield null.
        Assert.Null(RandomFetch(new RandomFetchStrategy(), RandomConfigs(weights)));
    }

    // ---- SequenceFetchStrategy ----

    // configs "number:impressions[:skipImpressionNumber]"; each config's network is named A, B, C by number.
    [Theory]
    [InlineData("2:1,0:2,1:1", 8, "AABCAABC")]
    [InlineData("0:1:2,1:1,2:1", 9, "ABCBCABCB")]
    public void SequenceFetch_OrderQuotaSkipAndWrap(string spec, int fetches, string expected)
    {
        // A spec entry "2:1" becomes number 2 with one impression. The optional third field is
        // added only when present.
        List<AdConfig> configs = spec.Split(',').Select(c =>
        {
            string[] v = c.Split(':');
            var d = new Dictionary<string, string> { { "number", v[0] }, { "impressions", v[1] } };
            if (v.Length > 2)
                d["skipImpressionNumber"] = v[2];
            IFetchStrategyParams p = new SequenceFetchStrategy.SequenceStrategyParams();
            SequenceFetchStrategy.SetupParameters(ref p, d);
            // The network name is 'A' plus the number, so number 2 is named C. Configs can be
            // listed in any order and still come out by number.
            return new AdConfig(new AdNetworkAdapter(((char)('A' + int.Parse(v[0]))).ToString()), p);
        }).ToList();
        var strategy = new SequenceFetchStrategy();
        var mediator = new AdMediator(AdType.Interstitial, strategy, configs);

        string got = "";
        for (int i = 0; i < fetches; i++)
        {
            // The same strategy and mediator are reused, so the position in the sequence carries
            // from one call to the next. In the second case, A is absent from the second pass (BC)
            // and back in the third.
            AdConfig c = strategy.Fetch(mediator, configs.ToArray());
            // A null pick is written as "-", so a missing pick shows in the string instead of
            // throwing.
            got += c == null ? "-" : c.m_network.m_networkName;
        }
        Assert.Equal(expected, got);
    }

    // ---- GenerationParametersHolder ----

    [Theory]
    [InlineData(5, 0f, false)]    // before the start range
    [InlineData(10, 0.1f, true)]  // rising: the first complexity already counts one step
    [InlineData(20, 1f, true)]    // full between the ranges
    [InlineData(30, 0.9f, true)]  // falling
    [InlineData(40, 0f, false)]   // after the final range
    public void GenerationWeight_FollowsComplexityRanges(int complexity, float weight, bool present)
    {
        // The ranges give a rise from 10 to 20, full weight from 20 to 30, and a fall from 30 to
        // 40.
        Fresh();
        var holder = new GameObject("holder").AddComponent<GenerationParametersHolder>();
        holder.m_startComplexityRange = new GenerationParametersHolder.Range { min = 10, max = 20 };
        holder.m_finalComplexityRange = new GenerationParametersHolder.Range { min = 30, max = 40 };

        // CalculateWeight reports presence, and the Weight it stores is read only after that call.
        Assert.Equal(present, holder.CalculateWeight(complexity));
        Assert.Equal(weight, holder.Weight, 4);
    }

    // ---- ItemParam ----

    static ItemParam Param(float coef)
    {
        // The coef moves the min distance from 40 toward 20 and the max distance from 60 toward
        // 30. For coef 0.25 that is 40 - 20*0.25 = 35 and 60 - 30*0.25 = 52.5.
        var p = new GameObject("param").AddComponent<ItemParam>();
        p.m_maxAppearanceDistanceRange = new RangeFloat { min = 40, max = 60 };
        p.m_minAppearanceDistanceRange = new RangeFloat { min = 20, max = 30 };
        p.AppearanceCoef = coef;
        return p;
    }

    [Fact]
    public void ItemParam_CoefNarrowsDistanceFromMaxRangeTowardMinRange()
    {
        Fresh();
        ItemParam p = Param(0.25f); // distances 35..52.5

        p.ResetData();
        // After ResetData the last position sits at -0.7 times the min distance: -0.7 * 35 =
        // -24.5.
        Assert.Equal(-0.7f * 35f, p.LastPositionOnX, 3);
        // Zeroed so the max-distance check measures from the origin. 52.5 is not beyond the limit
        // and 52.6 is.
        p.LastPositionOnX = 0;
        Assert.False(p.IsBeyondMaxDistance(52.5f));
        Assert.True(p.IsBeyondMaxDistance(52.6f));
    }

    [Theory]
    [InlineData(-1f, 1000f, false)] // not bought: never appears
    [InlineData(0f, 40f, false)]    // not past the min distance
    [InlineData(0f, 60.5f, true)]   // past the max distance: always
    public void ItemParam_GenerateByDistance(float coef, float x, bool expected)
    {
        Fresh();
        // With coef 0 the distances are 40..60. So x = 40 is not yet past the min distance and
        // 60.5 is past the max.
        ItemParam p = Param(coef);
        p.LastPositionOnX = 0;
        Assert.Equal(expected, p.Generate(x));
    }

    [Fact]
    public void ItemParam_BetweenDistances_ChanceIsCoefClampedTo02And05()
    {
        Fresh();
        // A fixed seed makes the hit rates repeatable.
        UnityEngine.Random.seed = 5;
        ItemParam low = Param(0.05f), high = Param(0.9f); // distances 39..58.5 and 22..33
        low.LastPositionOnX = high.LastPositionOnX = 0;
        int lowHits = 0, highHits = 0;
        for (int i = 0; i < 4000; i++)
        {
            // Both positions fall between their two distances: 45 lies within 39..58.5, and 27
            // lies within 22..33.
            lowHits += low.Generate(45f) ? 1 : 0;
            highHits += high.Generate(27f) ? 1 : 0;
        }
        // Coef 0.05 is raised to a 0.2 chance, and coef 0.9 is lowered to 0.5.
        Assert.InRange(lowHits / 4000f, 0.18f, 0.22f);
        Assert.InRange(highHits / 4000f, 0.47f, 0.53f);
    }

    // ---- UIViewGroup ----

    sealed class HeldHide : UIViewAnimation
    {
        /// <summary>
        /// Show ends at once, but hide never ends by itself. Only Finish completes it, which lets a
        /// test hold a view in the middle of hiding.
        /// </summary>
        public override void Init(UIView view) { Init<TweenParamBase>(view); }
        public override void PlayShow(bool withAnimation) { NotifyShowAnimationFinished(); }
        public override void PlayHide(bool withAnimation) { }
        public void Finish() { NotifyHideAnimationFinished(); }
    }

    /// <summary>
    /// The group object stays inactive until both views, and the optional HeldHide, are attached,
    /// and it is switched on last. Whatever the group does on becoming active then finds both
    /// children in place.
    /// </summary>
    static UIViewGroup Group(out UIView a, out UIView b, bool heldHide = false)
    {
        Fresh();
        var go = new GameObject("group");
        go.SetActive(false);
        var group = go.AddComponent<UIViewGroup>();
        group.m_pathToViewPrefabs = "";
        a = View(go, "A");
        b = View(go, "B");
        if (heldHide)
            a.gameObject.AddComponent<HeldHide>();
        go.SetActive(true);
        return group;
    }

    /// <summary>
    /// Views start inactive, so activeSelf in the tests shows whether the group has shown them.
    /// </summary>
    static UIView View(GameObject group, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = group.transform;
        go.SetActive(false);
        return go.AddComponent<UIView>();
    }

    [Fact]
    public void ViewGroup_QueuedViewShowsWhenCurrentHides()
    {
        UIViewGroup group = Group(out UIView a, out UIView b);

        group.ShowView(a);
        Assert.True(a.gameObject.activeSelf);
        Assert.Same(a, group.CurrentView);
        Assert.True(group.Activated);

        // The true argument queues B behind the current view instead of replacing it.
        group.ShowView(b, true);
        group.ShowView(b, true);
        Assert.False(b.gameObject.activeSelf);
        Assert.Same(a, group.CurrentView);

        // Hiding A is what takes B off the queue and shows it.
        a.HideWithAnimation();
        Assert.False(a.gameObject.activeSelf);
        Assert.True(b.gameObject.activeSelf);
        Assert.Same(b, group.CurrentView);

        b.HideWithAnimation(); // queued once only
        Assert.Null(group.CurrentView);
        Assert.False(group.Activated);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ViewGroup_ReplaceWaitsForHideOnlyWhenRequired(bool requireClosed)
    {
        // A's hide is held open, so B's behaviour during A's hide can be observed.
        UIViewGroup group = Group(out UIView a, out UIView b, true); // A's hide ends when told
        HeldHide hide = a.GetComponent<HeldHide>();
        b.m_requireClosedPreviousView = requireClosed;

        group.ShowView(a);
        group.ShowView(b);
        Assert.True(a.gameObject.activeSelf);
        // Without the requirement, B shows while A is still mid-hide. With it, B waits and A stays
        // current.
        Assert.Equal(!requireClosed, b.gameObject.activeSelf);
        Assert.Same(requireClosed ? a : b, group.CurrentView);

        // Once A's hide ends, B is current in both cases.
        hide.Finish();
        Assert.False(a.gameObject.activeSelf);
        Assert.True(b.gameObject.activeSelf);
        Assert.Same(b, group.CurrentView);
    }

    [Fact]
    public void ViewGroup_ShowNull_HidesAndDeactivates()
    {
        UIViewGroup group = Group(out UIView a, out UIView b);
        int deactivated = 0;
        // Counts deactivations, which must happen exactly once for one hide.
        group.OnDeactivate = g => deactivated++;

        group.ShowView(a);
        group.ShowView(null);

        Assert.False(a.gameObject.activeSelf);
        Assert.Null(group.CurrentView);
        Assert.False(group.Activated);
        Assert.Equal(1, deactivated);
    }

    // ---- view animations ----

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ViewAnimation_SkipsOtherParamsAndReportsShown(bool transformAnimation)
    {
        Fresh();
        var go = new GameObject("view");
        go.SetActive(false);
        UIView view = go.AddComponent<UIView>();
        if (transformAnimation)
            go.AddComponent<UIViewTransformAnimation>(); // no main tween set
        else
            go.AddComponent<UIViewPositionAnimation>();
        // The alpha child is a second tween param on the view. The assertions need the move to
        // finish and the view to report shown once despite it.
        Scene.Child(go, "fade").AddComponent<AlphaTweenParam>();
        var move = Scene.Child(go, "move").AddComponent<TransformTweenParam>();
        move.m_show = new Vector3(0f, 10f, 0f);
        // The delay and duration total 1 s of tweening before the move reaches y = 10.
        move.m_showDuration = move.m_showDelay = 0.5f;
        // Init runs before the show.
        view.Init(null);
        int shown = 0;
        view.OnShowedView = v => shown++;

        view.ShowWithAnimation();
        Engine.Frames(65);
        Assert.Equal(10f, move.transform.localPosition.y, 3);
        Assert.Equal(1, shown);
    }

    // ---- Tweener ----

    [Fact]
    public void Tweener_RotatesWithTheEaseAskedFor()
    {
        Fresh();
        Tweener tweener = new GameObject("tweened").AddComponent<Tweener>();
        tweener.RotateTo(new Vector3(0f, 0f, 90f), true, 1f, iTween.EaseType.linear);
        Engine.Frames(31);
        // 43 to 47 brackets 45 degrees, half of the 90-degree turn, which is what a linear ease
        // gives halfway through.
        Assert.InRange(tweener.transform.localEulerAngles.z, 43f, 47f);
    }

    // ---- power-ups ----

    [Fact]
    public void PowerUps_StrongMultiCoinTriples_InventoryStoresUpToItsMaximum()
    {
        Session.Start();
        Session.Do("frames 1");
        var multiCoin = (MultiCoinPowerUpController)Session.PowerUp("MultiCoin");
        // The multiplier of 3 is checked against upgrade index 2.
        multiCoin.UpgradeIndex = 2; // strength 0.65
        Assert.Equal(3, multiCoin.Multiplier);

        PowerUpControllerManager manager = Singleton<PowerUpControllerManager>.Instance;
        multiCoin.m_canSaveInInventory = true;
        // Three pickups against a limit of two must leave two in the inventory, and the controller
        // must not be switched on.
        manager.m_maxPowerUpCountInInventory = 2;
        for (int i = 0; i < 3; i++)
            manager.NotifyPickUpPowerUp("MultiCoin");
        Assert.Equal(2, multiCoin.CountInInventory);
        Assert.False(multiCoin.enabled);
    }

    // ---- static hooks ----

    [Fact]
    public void SceneUnload_LeavesNoDestroyedObjectInTheStaticHooks()
    {
        Session.Start();
        Session.Do("frames 60;click GUI/Screen/MainMenu/Options;frames 5"); // a view's OnDestroy comes only once it was active
        // Reads the private static root list through reflection, so renaming s_roots breaks this
        // line at run time.
        var roots = (List<GameObject>)typeof(Scene).GetField("s_roots", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
        foreach (GameObject root in roots) // the hidden flag among them
        {
            // Destroys every root except the one holding InAppPurchaseManager.
            if (root.GetComponent<InAppPurchaseManager>() == null) // kept across scene loads
                UnityEngine.Object.DestroyImmediate(root);
        }

        // A destroyed UnityEngine.Object compares as false, so !o finds handlers left on destroyed
        // objects. Every hook must be non-null here, or GetInvocationList throws.
        foreach (var field in Scene.StaticHooks())
            Assert.DoesNotContain(((Delegate)field.GetValue(null)).GetInvocationList(), d => d.Target is UnityEngine.Object o && !o);
    }

    // ---- SoundController ----

    [Fact]
    public void SoundVolume_SliderMapsToDecibels()
    {
        Fresh();
        // Hooks keeps save and reset handlers from running while the volumes change.
        using (new Hooks())
        {
            PlayerData data = new GameObject("data").AddComponent<PlayerData>();
            var sound = Engine.CreatePrefab("sound").AddComponent<SoundController>();
            sound.m_audioMixer = new AudioMixer();
            // Each row pairs a slider value with the mixer decibels expected for it, for example
            // 0.5 maps to -8 dB.
            float[,] map = { { 0f, -70f }, { 0.25f, -11.875f }, { 0.5f, -8f }, { 0.75f, -4f }, { 1f, 0f } };
            for (int i = 0; i < map.GetLength(0); i++)
            {
                sound.MusicVolume = map[i, 0];
                sound.SfxVolume = map[i, 0];
                // GetFloat returning true also shows the exposed parameter exists on the mixer.
                Assert.True(sound.m_audioMixer.GetFloat("masterMusicVol", out float music));
                Assert.True(sound.m_audioMixer.GetFloat("masterSfxVol", out float sfx));
                Assert.Equal(map[i, 1], music, 3);
                Assert.Equal(map[i, 1], sfx, 3);
                Assert.Equal(map[i, 0], data.MusicVolume); // the raw slider value is what is saved
                Assert.Equal(map[i, 0], data.SfxVolume);
            }
        }
    }

    // ---- StateMachine ----

    sealed class RecState : IState
    {
        /// <summary>
        /// Each override logs to the shared list and then calls base, so enabling and disabling
        /// still take effect. WillDisable only logs.
        /// </summary>
        public List<string> m_log;
        public override void Enable(IState previousState) { m_log.Add(m_stateName + ".Enable(" + Name(previousState) + ")"); base.Enable(previousState); }
        public override void Disable(IState nextState = null) { m_log.Add(m_stateName + ".Disable(" + Name(nextState) + ")"); base.Disable(nextState); }
        public override void NotifyWillDisable(string nextStateName, bool useAnimation) { m_log.Add(m_stateName + ".WillDisable(" + nextStateName + ")"); }
    }

    /// <summary>
    /// A null state is logged as "null", as on the first enable.
    /// </summary>
    static string Name(IState s) { return s == null ? "null" : s.m_stateName; }

    [Fact]
    public void StateMachine_HandsPreviousAndNext()
    {
        Fresh();
        using (new Hooks())
        {
            var log = new List<string>();
            // += adds to the empty handler that Hooks installed, so only this test's entries reach
            // the log.
            StateMachine.OnWillDisable += (next, s) => log.Add("OnWillDisable(" + next + "," + Name(s) + ")");
            StateMachine.OnChangedState += (p, n) => log.Add("OnChangedState(" + Name(p) + "," + Name(n) + ")");
            var machine = new GameObject("states").AddComponent<StateMachine>();
            var states = new Dictionary<string, RecState>();
            foreach (string name in new[] { "A", "B" })
            {
                var go = new GameObject(name);
                go.transform.parent = machine.transform;
                states[name] = go.AddComponent<RecState>();
                states[name].m_stateName = name;
                states[name].m_log = log;
            }

            machine.EnableState("A");
            // The first enable has no previous state, so no will-disable step appears.
            Assert.Equal(new[] { "A.Enable(null)", "OnChangedState(null,A)" }, log);

            log.Clear();
            machine.EnableState("B");
            // The required order is: the machine's hook, then the old state's WillDisable and
            // Disable, then the new state's Enable, and finally the change hook.
            Assert.Equal(new[] { "OnWillDisable(B,A)", "A.WillDisable(B)", "A.Disable(B)", "B.Enable(A)", "OnChangedState(A,B)" }, log);
            Assert.Same(states["B"], machine.CurrentState);
            Assert.False(states["A"].enabled);
            Assert.True(states["B"].enabled);
        }
    }

    // ---- Pull ----

    [Fact]
    public void Pull_TakesBackDeactivatedCopies_ResumeStartsOnlyPausedEffects()
    {
        Session.Start(("brief", 1));
        Session.Do(Session.IntoRun);
        Pull coins = Singleton<PullManager>.Instance.GetPull("Coin");
        // The pool's total copies, active plus unused, taken before the drop.
        int copies = coins.m_activeObjects.Count + coins.m_unusedOjects.Count;
        Session.Drop("Coin");
        Session.Do("frames 2");
        // The dropped coin, taken back two frames later, is the last unused entry and is inactive.
        PulledObject picked = coins.m_unusedOjects.Last();
        Assert.False(picked.gameObject.activeSelf);
        // The bound is read once, so popping does not shrink the loop.
        for (int i = coins.m_unusedOjects.Count; i > 0; i--)
            Singleton<ObjectManager>.Instance.PopObjectFromPull("Coin");
        Assert.True(picked.gameObject.activeSelf);
        // Popping every unused copy leaves all copies active, including the one taken back.
        Assert.Equal(copies, coins.m_activeObjects.Count);

        SoundController sound = Singleton<SoundController>.Instance;
        sound.PlayFX("coin");
        Session.Do("frames 40"); // the 0.5 s coin effect ends
        sound.PlayFX("spring");
        // The first Escape pauses, with both effects played before it.
        Session.Do("key Escape;frames 30");
        // Cleared so only the second Escape's log lines are checked: the paused spring resumes and
        // the finished coin does not restart.
        Session.Log.Clear();
        Session.Do("key Escape;frames 2");
        Assert.Contains("[Audio] resume spring", Session.Log);
        Assert.DoesNotContain("[Audio] play coin", Session.Log);
    }

    // ---- BackgroundManager ----

    [Fact]
    public void Background_KeepsItsPieceCountWhileBodyBouncesOnStand()
    {
        Session.Start(("brief", 1));
        Session.Do(Session.IntoRun + ";tilt 0.1;frames 5;tilt 0;frames 60"); // a small lean: the body drifts right on the stand
        // The piece count is taken after the body has settled, and every later frame must keep it.
        int pieces = Engine.AllComponents<BackgroundObject>().Count();
        for (int i = 0; i < 120; i++)
        {
            Session.Do("frames 1");
            Assert.Equal(pieces, Engine.AllComponents<BackgroundObject>().Count());
        }
    }

    // ---- CryptString ----

    [Theory]
    [InlineData("")]
    [InlineData("k3y")]
    public void CryptString_DecodesWhatItEncodes(string key)
    {
        // The text mixes ASCII and Cyrillic, so the round trip must keep characters outside ASCII
        // intact with either key.
        const string text = "best=12.5; Привет";
        Assert.Equal(text, CryptString.Decode(CryptString.Encode(text, key), key));
    }
}
