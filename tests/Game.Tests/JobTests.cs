/*
 * Runs the game in-process through scripted player commands and checks the values the game
 * computed. Session holds the shared state. Start deletes the previous temporary save and points
 * the engine at a new one. It then resets the engine, seeds int prefs, saves them and builds a
 * scene. Restart rebuilds the scene on the same save. Do sends each ';'-separated command to
 * Program.Run, first making sure that every click or press target is live. Afterwards it fails if
 * the collected log holds an error, a warning or an untappable-tap line. Tests call Start, then
 * Do, then read results through Session's accessors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the console player in-process: a fresh save file and scene per test, typed commands,
/// and the lines the game printed.
/// </summary>
static class Session
{
    public static readonly List<string> Log = new List<string>();

    // A deterministic first run on a fresh save: three landings, coins, then a bad landing; cut after the first landing.
    public const string FirstLanding = "frames 60;click GUI/Screen/MainMenu/Play;tilt 0.3;frames 19;tilt 0;frames 10;click GUI/Window/Brief/Next;click GUI/Window/Brief/Next;click GUI/Window/Brief/Next;frames 6;tilt -0.3;frames 19;tilt 0;frames 41";
    public const string ToGameOver = ";tilt 0.3;frames 13;tilt 0;frames 14;tilt -0.3;frames 13;tilt 0;frames 80;tilt 0.3;frames 13;tilt 0;frames 14;tilt -0.3;frames 13;tilt 0;frames 78;tilt 0.3;frames 13;tilt 0;frames 14;tilt 0.5;frames 30;tilt 0;frames 200";
    /// <summary>
    /// ToGameOver begins with ';', so appending it to FirstLanding gives one well-formed command
    /// list that plays the whole first run to its bad landing.
    /// </summary>
    public const string FirstRun = FirstLanding + ToGameOver;
    // Into a run on a save that has seen the Brief.
    public const string IntoRun = "frames 60;click GUI/Screen/MainMenu/Play;frames 20";

    static Session()
    {
        // A static constructor runs once per process, so the handler is added once no matter how
        // many tests call Start. Each Restart clears the list, so it holds only lines since the
        // last start.
        Engine.OnLog += line => Log.Add(line);
    }

    /// <summary>A fresh save holding only the seeded int values, then a fresh scene.</summary>
    public static void Start(params (string key, int value)[] seed)
    {
        Engine.Quiet = true;
        // Only a file this class created (its name starts with jobs-) is deleted. The path the
        // engine had before the first Start is left alone.
        if (Path.GetFileName(Engine.PrefsPath).StartsWith("jobs-"))
        {
            File.Delete(Engine.PrefsPath);
        }
        // A GUID in "N" format is 32 hex digits, so each test gets its own empty file, such as
        // jobs- plus 32 digits plus .txt, in the temp folder.
        Engine.PrefsPath = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N") + ".txt");
        Engine.Reset();
        // Seeding comes after the reset and is saved before Restart builds the scene, so the game
        // reads the seeded values on its first start.
        foreach (var s in seed)
        {
            PlayerPrefs.SetInt(s.key, s.value);
        }
        PlayerPrefs.Save();
        Restart();
    }

    /// <summary>A new start of the game on the same save file.</summary>
    public static void Restart()
    {
        // Clearing here means log assertions made after Restart see only what this start printed,
        // not lines from the earlier start.
        Log.Clear();
        Scene.Build();
    }

    /// <summary>Player commands separated by ';'; a tap must reach a live object, and no error or warning is printed.</summary>
    public static void Do(string commands)
    {
        foreach (string line in commands.Split(';'))
        {
            string[] words = line.Split(' ');
            // Only click and press are checked beforehand. Their second word is a scene path:
            // click GUI/Screen/MainMenu/Play requires that object to exist and be active in the
            // hierarchy.
            if (words[0] == "click" || words[0] == "press")
            {
                GameObject go = Scene.Find(words[1]);
                Assert.True(go != null && go.activeInHierarchy, "no live object at " + words[1]);
            }
            Program.Run(line);
        }
        // This is checked once after the whole list, against every line since the last Restart. A
        // warning printed during an earlier Do call of the same test therefore also fails this
        // one.
        Assert.DoesNotContain(Log, l => l.StartsWith("[Error]") || l.StartsWith("[Warning]") || l.Contains("cannot be tapped"));
    }

    public static string State { get { return Singleton<StateMachine>.Instance.CurrentState.m_stateName; } }
    public static Body Body { get { return Singleton<BodyController>.Instance.m_body; } }
    public static PlayerData Data { get { return Singleton<PlayerData>.Instance; } }
    /// <summary>
    /// Names are sorted, so tests compare against alphabetical arrays such as { "Brief", "Game" }
    /// whatever order the views were shown in.
    /// </summary>
    public static string[] Views { get { return Engine.AllComponents<UIView>().Select(v => v.name).OrderBy(n => n).ToArray(); } }
    public static string Label(string path) { return Scene.Find(path).GetComponent<UILabel>().text; }
    public static bool Playing(string music) { return Scene.Find("Music/" + music).GetComponent<AudioSource>().isPlaying; }
    public static IPowerUpController PowerUp(string name) { return Singleton<PowerUpControllerManager>.Instance.GetController(name); }

    /// <summary>The x of every live obstacle of the course but the start stand, left to right.</summary>
    public static float[] Obstacles()
    {
        // The start stand is excluded, so index 0 is the first real obstacle. The spring-ball test
        // compares the landing ball against that index.
        return Engine.AllComponents<LocationObject>().Where(o => o.IsObstacle && o != Singleton<ObjectManager>.Instance.StartStand)
            .Select(o => o.transform.position.x).OrderBy(x => x).ToArray();
    }

    /// <summary>Puts an item from the pool where the body is, for the body's bones to touch it.</summary>
    public static void Drop(string pool)
    {
        // The pooled item is placed on the main bone's current position, so the body overlaps it
        // without having to travel there.
        Singleton<ObjectManager>.Instance.PopObjectFromPull(pool).transform.position = Body.m_mainBone.transform.position;
    }
}

/// <summary>Job tests: each drives the game as the player does and checks what the game computed.</summary>
public class JobTests
{
    [Fact]
    public void Start_ShowsMainMenu()
    {
        Session.Start();
        Session.Do("frames 1");
        Assert.True(Singleton<GuiSystem>.Instance.m_fadeController.gameObject.activeSelf, "the menu fades in");

        // After 120 more frames the fade object is inactive again and only the main menu view
        // remains. A single frame was enough to see it active.
        Session.Do("frames 120");
        Assert.False(Singleton<GuiSystem>.Instance.m_fadeController.gameObject.activeSelf);
        Assert.Equal("MainMenu", Session.State);
        Assert.Equal(new[] { "MainMenu" }, Session.Views);
        Assert.Equal("Play", Session.Label("GUI/Screen/MainMenu/Play"));
        Assert.Equal(GameSystem.GameState.Stop, Singleton<GameSystem>.Instance.State);
        Assert.Equal(Body.State.Start, Session.Body.BodyState);
    }

    [Fact]
    public void Play_StartsRun_AndBriefOnFirstRunOnly()
    {
        Session.Start();
        Session.Do("frames 60;click GUI/Screen/MainMenu/Play;frames 30");

        // On a fresh save the Brief opens over the game view with time stopped (timeScale 0),
        // while the game system already reports Play.
        Assert.Equal("Brief", Session.State);
        Assert.Equal(new[] { "Brief", "Game" }, Session.Views);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GameSystem.GameState.Play, Singleton<GameSystem>.Instance.State);

        // Three Next taps page through the Brief. After them time runs at scale 1 again and the
        // body has left its Start state.
        Session.Do("click GUI/Window/Brief/Next;click GUI/Window/Brief/Next;click GUI/Window/Brief/Next;frames 60");
        Assert.Equal("Play", Session.State);
        Assert.Equal(new[] { "Game" }, Session.Views);
        Assert.Equal(1f, Time.timeScale);
        Assert.NotEqual(Body.State.Start, Session.Body.BodyState);

        Session.Do("quit");
        // Restart keeps the save file, so what the first start stored carries over. The Brief's
        // log line is searched for only among lines printed since this Restart.
        Session.Restart();
        Session.Do("frames 60;click GUI/Screen/MainMenu/Play;frames 60");
        Assert.Equal("Play", Session.State);
        Assert.DoesNotContain("[View] show Brief", Session.Log);
    }

    [Fact]
    public void Tilt_SpinsBody()
    {
        Session.Start(("brief", 1));
        Session.Do(Session.IntoRun);
        Assert.Equal(0f, Session.Body.BodyUp.x, 3);

        // A tilt holds until the next tilt command. Ten frames at 0.3 turn the up vector's x above
        // 0.2 with positive angular velocity, and -0.3 reverses the turn.
        Session.Do("tilt 0.3;frames 10");
        Assert.True(Session.Body.AngularVelocity > 0f);
        Assert.True(Session.Body.BodyUp.x > 0.2f, "tilted right, the body turns clockwise");

        Session.Do("tilt -0.3;frames 20");
        Assert.True(Session.Body.AngularVelocity < 0f);
        Assert.True(Session.Body.BodyUp.x < -0.2f, "tilted left, it turns back and on");

        Vector3 up = Session.Body.BodyUp;
        // With tilt 0 the angular velocity must be exactly zero. The up vector's x then stays the
        // same to three decimals over ten frames.
        Session.Do("tilt 0;frames 10");
        Assert.Equal(0f, Session.Body.AngularVelocity);
        Assert.Equal(up.x, Session.Body.BodyUp.x, 3);
    }

    [Fact]
    public void Body_SquatsPushesAndLandsOnSpringBall()
    {
        Session.Start();
        var events = new List<string>();
        Singleton<BodyController>.Instance.OnBodyEvent += e => events.Add(e);
        // Body events (squat, push) and state changes (Action, Jump, Fall) share one list, so the
        // expected sequence interleaves the two kinds of name.
        Session.Body.OnWillChangedBodyState += s => events.Add(s.ToString());
        Session.Do(Session.FirstLanding);

        // SkipWhile drops everything before the first Action and Take(9) ignores what follows.
        // Only this window of nine entries has to match.
        Assert.Equal(new[] { "Action", "squat", "Action", "push", "Jump", "Fall", "PreparationAction", "Action", "squat" },
            events.SkipWhile(e => e != "Action").Take(9));
        GameObject ball = Session.Body.m_analyzersKeeper.GetComponent<AnalyzerContactWithSpringObject>().InteractionData.pickObject;
        Assert.NotNull(ball.GetComponent<SpringObject>());
        Assert.NotNull(ball.GetComponent<BallObstacle>());
        // The ball the body landed on is a spring-ball obstacle at the x of the first obstacle
        // past the start stand.
        Assert.Equal(Session.Obstacles()[0], ball.transform.position.x);
        Assert.False(Session.Body.IsRagdoll);
        Assert.True(Singleton<BodyController>.Instance.CurrDistance > 2f);

        Session.Do("frames 30");
        // Thirty frames later the most recent of push and squat is push, so after squatting on the
        // ball the body has pushed off again.
        Assert.Equal("push", events.Last(e => e == "push" || e == "squat"));
    }

    [Fact]
    public void BadLanding_EndsInGameOver_FlagAtNewBest()
    {
        Session.Start();
        Session.Do(Session.FirstRun + ";frames 60");

        Assert.Equal("GameOver", Session.State);
        Assert.Equal(new[] { "GameOver" }, Session.Views);
        Assert.True(Session.Body.IsRagdoll);
        float best = Session.Data.BestDistance;
        // A fresh save's best is below any run (its default is under -99999, as the damaged-value
        // test shows), so this first run's distance becomes the best.
        Assert.Equal(Singleton<BodyController>.Instance.CurrDistance, best);
        Assert.True(best > 10f);
        Transform flag = Scene.Find("Flag").transform;
        Assert.True(flag.gameObject.activeSelf);
        // Precision 0 compares after rounding to whole units. The flag stands at the body's
        // rightmost x, at height 1.5 to two decimals.
        Assert.Equal(Session.Body.RightmostPointX, flag.position.x, 0);
        Assert.Equal(1.5f, flag.position.y, 2);
        // The prefix requires 3 coins and a printed distance that starts with 12., meaning a
        // distance of 12 and a fraction.
        Assert.Contains(Session.Log, l => l.StartsWith("[Analytics] game over {coins=3, distance=12."));

        // A shorter run: no new best, the flag stays.
        float flagX = flag.position.x;
        // Tilting fully for 150 frames ends a shorter run in game over. Since the best is not
        // beaten, both the stored best and the flag's x must stay as they were.
        Session.Do("click GUI/Screen/GameOver/Restart;frames 10;tilt 1;frames 150;tilt 0;frames 120");
        Assert.Equal("GameOver", Session.State);
        Assert.True(Singleton<BodyController>.Instance.CurrDistance < best);
        Assert.Equal(best, Session.Data.BestDistance);
        Assert.Equal(flagX, flag.position.x);
    }

    [Fact]
    public void Restart_StartsANewRunThatLands()
    {
        Session.Start();
        Session.Do(Session.FirstRun + ";frames 60;click GUI/Screen/GameOver/Restart;frames 31");
        Assert.Equal("Play", Session.State);
        // The run before picked up 3 coins, yet the new run's session money starts again at 0.
        Assert.Equal(0, Session.Data.MoneyInGameSession);

        // This is FirstLanding's tilt pattern without the Brief taps. Its frames 10 and frames 6
        // around those taps become one frames 16, and the body must land without going ragdoll.
        Session.Do("tilt 0.3;frames 19;tilt 0;frames 16;tilt -0.3;frames 19;tilt 0;frames 41");
        Assert.False(Session.Body.IsRagdoll);
        Assert.True(Singleton<BodyController>.Instance.CurrDistance > 2f);
    }

    [Fact]
    public void Escape_PausesAndResumes_AndShowsQuitInMenu()
    {
        Session.Start(("brief", 1));
        // Forty frames into the run, Escape is pressed and two frames let the pause take effect.
        Session.Do(Session.IntoRun + ";frames 40;key Escape;frames 2");

        Assert.Equal("Pause", Session.State);
        Assert.Equal(new[] { "Game", "Pause" }, Session.Views);
        Assert.Equal(0f, Time.timeScale);
        Vector3 at = Session.Body.m_mainBone.transform.position;
        Session.Do("frames 30");
        // With timeScale 0 the main bone must keep its exact position over 30 frames.
        Assert.Equal(at, Session.Body.m_mainBone.transform.position);

        Session.Do("key Escape;frames 2");
        Assert.Equal("Play", Session.State);
        Assert.Equal(new[] { "Game" }, Session.Views);
        Assert.Equal(1f, Time.timeScale);

        // A second Escape pauses again; so does sending the game to the background.
        Session.Do("frames 20;key Escape;frames 2");
        Assert.Equal("Pause", Session.State);
        // Escape resumes the game, then going to the background pauses it again. Coming back to
        // the foreground leaves the pause open.
        Session.Do("key Escape;frames 2;background;frames 2;foreground;frames 2");
        Assert.Equal("Pause", Session.State);
        Assert.Equal(new[] { "Game", "Pause" }, Session.Views);
        Assert.Equal(0f, Time.timeScale);

        // In the main menu, Escape opens the Quit popup over the menu instead of pausing.
        Session.Do("click GUI/Window/Pause/Menu;frames 60;key Escape;frames 2");
        Assert.Equal("MainMenu", Session.State);
        Assert.Equal(new[] { "MainMenu", "Quit" }, Session.Views);
        // Answering No closes the popup. Going to the background from the menu leaves the state at
        // MainMenu.
        Session.Do("click GUI/Popup/Quit/No;frames 30;background;frames 2");
        Assert.Equal("MainMenu", Session.State);
        Assert.Equal(new[] { "MainMenu" }, Session.Views);
    }

    [Fact]
    public void Course_GeneratedAhead_StartsAgainFromStandAfterReset()
    {
        Session.Start();
        Session.Do("frames 60");
        // Sixty frames in, before any input, the course already holds at least four obstacles past
        // the stand.
        float[] atStart = Session.Obstacles();
        Assert.True(atStart.Length >= 4);

        // "frames 60;" is 10 characters, so the Substring drops the frames already run and plays
        // the rest of the first run.
        Session.Do(Session.FirstRun.Substring("frames 60;".Length));
        float[] atEnd = Session.Obstacles();
        float bodyX = Session.Body.RightmostPointX;
        Assert.True(atEnd.Last() > atStart.Last() + 5f, "generated on as the body moved");
        Assert.True(atEnd.Last() > bodyX + 15f, "generated ahead of the body");
        // Complexity is 1 after this run and back to 0 once the menu resets the course.
        Assert.Equal(1, Singleton<ObjectManager>.Instance.Complexity);

        Session.Do("click GUI/Screen/GameOver/Menu;frames 10");
        float[] afterReset = Session.Obstacles();
        // After the reset the first obstacle is where it was at the start, and the farthest is
        // well short of where it had reached. The course is rebuilt from the stand rather than
        // kept.
        Assert.Equal(atStart[0], afterReset[0]);
        Assert.True(afterReset.Last() < atEnd.Last() - 5f);
        Assert.Equal(0, Singleton<ObjectManager>.Instance.Complexity);
        Assert.Equal(Body.State.Start, Session.Body.BodyState);
        Assert.Equal(SceneCourse.StandX, Session.Body.m_mainBone.transform.position.x, 3);
    }

    [Fact]
    public void Coin_AddsToMoney()
    {
        Session.Start();
        Session.Do(Session.FirstLanding);
        Assert.Equal(0, Session.Data.Money);

        // This runs ToGameOver up to and including its one "frames 80", by which point the first
        // coin has been taken and the run is still in Play.
        Session.Do(Session.ToGameOver.Substring(0, Session.ToGameOver.IndexOf("frames 80") + "frames 80".Length));
        Assert.Equal(1, Session.Data.Money);
        Assert.Equal(1, Session.Data.MoneyInGameSession);
        // Assert.Single requires exactly one coin sound in the log, so the coin was counted once.
        Assert.Single(Session.Log, "[Audio] play coin");
        Assert.Equal("Play", Session.State);
    }

    [Theory]
    [InlineData("MultiCoin", 2f, 1f)]
    [InlineData("AntiGravitation", -8.31f, -9.81f)]
    [InlineData("SlowMotion", 0.82f, 1f)]
    public void PowerUp_ShowsEffectAndEnds(string name, float effect, float normal)
    {
        // Each case seeds a save value named after the power-up as 0, and sets brief so IntoRun
        // reaches play.
        Session.Start((name, 0), ("brief", 1));
        Session.Do(Session.IntoRun);
        GameObject icon = Scene.Find("GUI/Screen/Game/" + name);
        Assert.False(icon.activeSelf);

        Session.Drop(name);
        // Sixty frames after the drop, the pickup has played its sound and shown the power-up's
        // icon.
        Session.Do("frames 60");
        Assert.Contains("[Audio] play powerup", Session.Log);
        Assert.True(icon.activeSelf);
        Assert.True(Session.PowerUp(name).enabled);
        // Effect reads coins added per coin (2 under MultiCoin, 1 normally), gravity y (-8.31
        // against -9.81) or time scale (0.82 against 1). Each is compared to two decimals.
        Assert.Equal(effect, Effect(name), 2);

        // Three hundred more frames outlast the power-up. Its controller is then disabled, its
        // icon is hidden and the measured value is back to normal.
        Session.Do("frames 300");
        Assert.False(Session.PowerUp(name).enabled);
        Assert.False(icon.activeSelf);
        Assert.Equal(normal, Effect(name), 2);
        Assert.Equal("Play", Session.State);
    }

    /// <summary>Coins a picked-up coin adds, the gravity, or the time scale.</summary>
    static float Effect(string powerUp)
    {
        switch (powerUp)
        {
            case "MultiCoin":
                // A coin is dropped on the body and money is read two frames later. The difference
                // is the coins one pickup adds, which is 2 under MultiCoin.
                int money = Session.Data.Money;
                Session.Drop("Coin");
                Session.Do("frames 2");
                return Session.Data.Money - money;
            case "AntiGravitation":
                return Physics.gravity.y;
            default:
                return Time.timeScale;
        }
    }

    [Fact]
    public void Upgrade_PaidWithCoins_NotEnoughCoinsWithout()
    {
        Session.Start(("money", 7));
        Session.Do("frames 60");
        const string box = "GUI/Screen/MainMenu/MultiCoin/Upgrade";
        // The price follows a bracketed tag in the label text. With 7 coins and a price of 5,
        // buying leaves 2.
        Assert.Equal("Buy for [F0E8ADFF]5", Session.Label(box));

        Session.Do("click " + box + ";frames 5");
        // After the first purchase UpgradeIndex is 0 and the next upgrade costs 15. That is more
        // than the 2 coins left, so the second tap only opens NotEnoughCoins.
        Assert.Equal(0, Session.PowerUp("MultiCoin").UpgradeIndex);
        Assert.Equal(2, Session.Data.Money);
        Assert.Equal("Upgrade for [F0E8ADFF]15", Session.Label(box));
        Assert.Equal(new[] { "MainMenu" }, Session.Views);

        Session.Do("click " + box + ";frames 5");
        Assert.Equal(new[] { "MainMenu", "NotEnoughCoins" }, Session.Views);
        Assert.Equal(0, Session.PowerUp("MultiCoin").UpgradeIndex);
        Assert.Equal(2, Session.Data.Money);
    }

    [Fact]
    public void Options_ChangeStoredSettings()
    {
        Session.Start();
        Session.Do("frames 60;click GUI/Screen/MainMenu/Options;frames 5");
        Assert.Equal(new[] { "Options" }, Session.Views);

        Session.Do("slide GUI/Screen/Options/Sensitivity 0.9;slide GUI/Screen/Options/Trajectory 0;slide GUI/Screen/Options/MusicVolume 0.25;slide GUI/Screen/Options/SfxVolume 0.75;slide GUI/Screen/Options/SignIn 1;frames 30");
        Assert.Equal(0.9f, Session.Data.SensitivityControl);
        Assert.False(Session.Data.IsTrajectory);
        Assert.False(Singleton<AngleDirectionHelper>.Instance.m_trajectory.activeSelf);
        Assert.Equal(0.25f, Session.Data.MusicVolume);
        Assert.Equal(0.75f, Session.Data.SfxVolume);
        // Sliding SignIn to 1 starts sign-in through the Social stub, which answers a frame later.
        // The 30 frames leave it time to finish.
        Assert.True(Singleton<ComboSocialPlatform>.Instance.IsAuthenticated);

        Session.Do("click GUI/Screen/Options/Back;frames 5;quit");
        Assert.Equal("MainMenu", Session.State);
        // After Back and quit the values are read straight from SaveSystem with defaults unlike
        // the set values. For example, trajectory is read with default true and must come back
        // false, so a key that was not stored fails.
        Assert.Equal(0.9f, SaveSystem.Get("sensitivityControl", 0f));
        Assert.False(SaveSystem.Get("trajectory", true));
        Assert.Equal(0.25f, SaveSystem.Get("musicVolume", 0f));
        Assert.Equal(0.75f, SaveSystem.Get("sfxVolume", 0f));
    }

    [Fact]
    public void Interstitial_ShowsOnTheSetMenuVisit()
    {
        Session.Start();
        const string visit = ";click GUI/Screen/MainMenu/Options;frames 5;click GUI/Screen/Options/Back;frames 5";
        Session.Do("frames 60" + visit);
        Assert.DoesNotContain("[Ads] admob Interstitial show", Session.Log);

        // The visit string starts with ';' so it can follow "frames 60". Substring(1) drops that
        // ';' when it is the whole command list.
        Session.Do(visit.Substring(1));
        // Exactly one interstitial is shown, on the second menu visit and not the first.
        Assert.Single(Session.Log, "[Ads] admob Interstitial show");
        Assert.True(Singleton<MonetizeController>.Instance.WasOpenedInterstitial);
        // Seventy frames later the ad has closed and the controller no longer reports an open
        // interstitial.
        Session.Do("frames 70");
        Assert.Contains("[Ads] admob Interstitial closed", Session.Log);
        Assert.False(Singleton<MonetizeController>.Instance.WasOpenedInterstitial);
    }

    [Fact]
    public void RewardedAd_PaysItsCoins()
    {
        Session.Start();
        const string button = "GUI/Screen/MainMenu/FreeCoins";
        // Before any frame the free-coins button is disabled, and 60 frames later it is enabled.
        Assert.False(Scene.Find(button).GetComponent<UIButton>().isEnabled);

        Session.Do("frames 60");
        Assert.True(Scene.Find(button).GetComponent<UIButton>().isEnabled);
        // The description's first word is the coin count: "20 …" parses to 20, and only 20 or 60
        // are accepted.
        int coins = int.Parse(Session.Label(button + "/Desc").Split(' ')[0]);
        Assert.Contains(coins, new[] { 20, 60 });

        Session.Do("click " + button + ";frames 70");
        Assert.Contains("[Ads] admob Incentivized rewarded", Session.Log);
        // The save starts with no money, so after the reward money equals the advertised count.
        Assert.Equal(coins, Session.Data.Money);
    }

    [Fact]
    public void Store_RefusalShowsPurchaseFailed()
    {
        Session.Start();
        Session.Do("frames 60;click GUI/Screen/MainMenu/NoAds;frames 5");
        // The purchase stub refuses every purchase unless told otherwise, so each tap ends in
        // PurchaseFailed. Ads stay on and no coins are added.
        Assert.Contains("[Store] purchase no_ads failed", Session.Log);
        Assert.Equal(new[] { "MainMenu", "PurchaseFailed" }, Session.Views);
        Assert.True(Session.Data.IsAdsEnable);

        Session.Do("click GUI/Popup/PurchaseFailed/Ok;frames 30;click GUI/Screen/MainMenu/CoinPack1;frames 5");
        Assert.Contains("[Store] purchase pocket_coins_01 failed", Session.Log);
        Assert.Equal(new[] { "MainMenu", "PurchaseFailed" }, Session.Views);
        Assert.Equal(0, Session.Data.Money);
    }

    [Fact]
    public void Store_PaidPurchaseAddsCoinsAndTurnsAdsOff()
    {
        Session.Start();
        Session.Do("frames 60");
        // The stub clears this flag after one paid purchase, so it is set again before the second
        // purchase.
        UnityEngine.Purchasing.UnityPurchasing.TestPaysNextPurchase = true;
        Session.Do("click GUI/Screen/MainMenu/CoinPack1;frames 5");
        Assert.Contains("[Store] purchase pocket_coins_01 paid", Session.Log);
        Assert.Equal(500, Session.Data.Money); // coinPocketCount_1 of the mediation settings

        UnityEngine.Purchasing.UnityPurchasing.TestPaysNextPurchase = true;
        Session.Do("click GUI/Screen/MainMenu/NoAds;frames 5");
        Assert.Contains("[Store] purchase no_ads paid", Session.Log);
        Assert.False(Session.Data.IsAdsEnable);
        // Buying NoAds turns ads off and leaves only the main menu, with no failure popup.
        Assert.Equal(new[] { "MainMenu" }, Session.Views);
    }

    [Fact]
    public void SoundAndMusic_FollowStates()
    {
        Session.Start(("brief", 1));
        Session.Do("frames 60");
        Assert.True(Session.Playing("Menu"));
        Assert.False(Session.Playing("Game"));

        Session.Do("click GUI/Screen/MainMenu/Play;frames 60");
        Assert.False(Session.Playing("Menu"));
        Assert.True(Session.Playing("Game"));

        // Pausing stops the game music and resuming starts it again. Forty frames are given each
        // time.
        Session.Do("key Escape;frames 40");
        Assert.False(Session.Playing("Game"));
        Session.Do("key Escape;frames 40");
        Assert.True(Session.Playing("Game"));

        // Tilting fully for 60 frames ends the run: the screech plays and the game music stops.
        // Back in the menu, the menu music plays again.
        Session.Do("tilt 1;frames 60;tilt 0;frames 150");
        Assert.Equal("GameOver", Session.State);
        Assert.Contains("[Audio] play screech", Session.Log);
        Assert.False(Session.Playing("Game"));

        Session.Do("click GUI/Screen/GameOver/Menu;frames 60");
        Assert.True(Session.Playing("Menu"));
    }

    [Fact]
    public void Background_GrowsAhead()
    {
        Session.Start();
        Session.Do("frames 60");
        float atStart = Engine.AllComponents<BackgroundObject>().Max(b => b.Right);
        // At the start the farthest background edge is at least 32 units past the body. After the
        // run it has grown and still keeps that lead.
        Assert.True(atStart - Session.Body.transform.position.x >= 32f);

        Session.Do(Session.FirstRun.Substring("frames 60;".Length));
        float atEnd = Engine.AllComponents<BackgroundObject>().Max(b => b.Right);
        Assert.True(atEnd > atStart);
        Assert.True(atEnd - Session.Body.transform.position.x >= 32f);
    }

    [Fact]
    public void SavedValues_SurviveNewStart()
    {
        Session.Start(("money", 10));
        Session.Do(Session.FirstRun + ";click GUI/Screen/GameOver/Menu;frames 60;click GUI/Screen/MainMenu/MultiCoin/Upgrade;click GUI/Screen/MainMenu/Options;slide GUI/Screen/Options/Sensitivity 0.8;click GUI/Screen/Options/Back;frames 5");
        int money = Session.Data.Money;
        float best = Session.Data.BestDistance, flagX = Scene.Find("Flag").transform.position.x;
        // The save was seeded with 10, the run collects 3 and the MultiCoin upgrade costs 5, so 10
        // + 3 - 5 = 8.
        Assert.Equal(10 + 3 - 5, money);
        Assert.True(best > 10f);

        // Sent to the background, the game saves at once.
        Session.Do("background");
        // Going to the background saved everything, so a new start on the same file brings back
        // money, best distance, flag position, upgrade and sensitivity.
        Session.Restart();
        Session.Do("frames 5");
        Assert.Equal(money, Session.Data.Money);
        Assert.Equal(best, Session.Data.BestDistance);
        Assert.True(Scene.Find("Flag").activeSelf);
        Assert.Equal(flagX, Scene.Find("Flag").transform.position.x, 3);
        Assert.Equal(0, Session.PowerUp("MultiCoin").UpgradeIndex);
        Assert.Equal(0.8f, Session.Data.SensitivityControl);

        // A damaged value falls back to its default alone.
        File.WriteAllLines(Engine.PrefsPath, File.ReadAllLines(Engine.PrefsPath)
            .Select(l => l.StartsWith("f\tbestDistance\t") ? "f\tbestDistance\t12,49x" : l));
        // Save lines are tab-separated type, key and value. Only the bestDistance line was
        // replaced, with an unparseable value, before this start reads the file.
        Session.Restart();
        Session.Do("frames 5");
        // The damaged best distance falls back to its default, which is below -99999. Money and
        // sensitivity keep their saved values.
        Assert.True(Session.Data.BestDistance < -99999f);
        Assert.Equal(money, Session.Data.Money);
        Assert.Equal(0.8f, Session.Data.SensitivityControl);
    }

    [Fact]
    public void Localization_FollowsSystemLanguage()
    {
        // LANG is restored in finally, so later tests are not run with the Russian setting even if
        // an assertion fails.
        string lang = Environment.GetEnvironmentVariable("LANG");
        try
        {
            Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
            Session.Start();
            Session.Do("frames 5");
            Assert.Contains("[Localization] language Russian", Session.Log);
            Assert.Equal("Играть", Session.Label("GUI/Screen/MainMenu/Play"));
            Assert.StartsWith("Купить за ", Session.Label("GUI/Screen/MainMenu/MultiCoin/Upgrade"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("LANG", lang);
        }
    }
}
