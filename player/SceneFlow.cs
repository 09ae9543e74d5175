/*
 * Builds the flow and GUI objects in two passes, which Scene.Build calls before and after the
 * course, body and audio builders. BuildCore names the physics layers that the other builders look
 * up. It also creates the camera rig, the GameSystem root and the data, social, localization and
 * angle-helper roots, and prepares the two rotate buttons before BodyController exists. BuildGui
 * then adds the state machine with its named states, the GUI with Screen, Window and Popup groups
 * whose buttons switch states by those names, and the ads and store objects, and it finally adds
 * the GameSystem component. The static fields carry the camera, the GameSystem root and the rotate
 * buttons from the first pass to the second.
 */
using System;
using System.Collections.Generic;
using DataSetObjects;
using UnityEngine;
using Velralix.Monetize;

/// <summary>
/// The game's flow objects: camera, game system, saves, sign-in, language, the state machine,
/// the NGUI views with their buttons, labels and sliders, and the ads and store objects.
/// </summary>
public static class SceneFlow
{
    /// <summary>
    /// Set in BuildCore and handed to the joystick in BuildGui.
    /// </summary>
    static Camera s_camera;
    /// <summary>
    /// Created as a root in BuildCore, so it wakes early; its GameSystem component is added only at
    /// the end of BuildGui.
    /// </summary>
    static GameObject s_gameSystem;
    /// <summary>
    /// Made in BuildCore, then parented under the Game view and activated in BuildGui.
    /// </summary>
    static GameObject[] s_rotateButtons;

    /// <summary>Layer names, then the objects everything else looks up while it wakes.</summary>
    public static void BuildCore()
    {
        // These names must exist before any builder calls LayerMask.NameToLayer, which is why
        // Scene.Build calls BuildCore first; layer 5 is also set directly on the free-coins
        // button.
        Engine.SetLayerName(5, "UI");
        Engine.SetLayerName(8, "SpringObject");
        Engine.SetLayerName(9, "Item");
        Engine.SetLayerName(10, "\u0421leanableTrigger");
        Engine.SetLayerName(11, "Obstacle");
        Engine.SetLayerName(12, "Ground");
        Engine.SetLayerName(13, "Bone");
        Engine.SetLayerName(14, "BoneTrigger");

        Scene.Root("Layers").AddComponent<Layers>();

        // With the rig at (0, 2, 0) and the camera 15 units back locally, the camera sits at (0,
        // 2, -15) in the world.
        GameObject rig = Scene.Root("CameraRig");
        rig.transform.position = new Vector3(0f, 2f, 0f);
        rig.AddComponent<CameraController>().m_offsetX = 2f;
        rig.AddComponent<Animator>();
        GameObject camera = Scene.Child(rig, "Main Camera", new Vector3(0f, 0f, -15f));
        camera.tag = "MainCamera";
        s_camera = camera.AddComponent<Camera>();

        s_gameSystem = Scene.Root("GameSystem");
        Scene.Root("PlayerData").AddComponent<PlayerData>();
        Scene.Root("Social").AddComponent<ComboSocialPlatform>();
        Scene.Root("Localization").AddComponent<SetupLocalization>();
        GameObject helper = Scene.Root("AngleDirectionHelper");
        // The trajectory object is created as a child of the helper and assigned to it before
        // anything wakes.
        helper.AddComponent<AngleDirectionHelper>().m_trajectory = Scene.Child(helper, "Trajectory");

        // Each ButtonBodyRotate writes the body's spin every Update; made before BodyController, it
        // updates first, so a tilt still steers the body while the buttons are shown. Kept inactive
        // and unparented here, they are moved into the Game view by BuildGui.
        s_rotateButtons = new GameObject[] { RotateButton("RotateLeft", -6f), RotateButton("RotateRight", 6f) };
    }

    /// <summary>The states, the GUI with its three view groups, the ads and store objects.</summary>
    public static void BuildGui()
    {
        // The names given to these states are the same strings that the buttons below pass to
        // Enable.
        GameObject machine = Scene.Root("StateMachine");
        machine.AddComponent<StateMachine>();
        State<MainMenuState>(machine, "MainMenu");
        PlayState play = State<PlayState>(machine, "Play");
        State<PauseState>(machine, "Pause");
        State<GameOverState>(machine, "GameOver");
        State<BriefState>(machine, "Brief");
        State<OptionsState>(machine, "Options");
        State<RestartState>(machine, "Restart");

        // Far below the course, so the one UI collider never meets the body.
        GameObject gui = Scene.Root("GUI");
        gui.transform.position = new Vector3(0f, -1000f, 0f);
        GuiSystem system = gui.AddComponent<GuiSystem>();
        gui.AddComponent<GuiManager>();
        GameObject fade = Scene.Child(gui, "Fade");
        system.m_fadeController = fade.AddComponent<UIFadeController>();
        fade.AddComponent<UIWidget>();
        // Each group is named after itself, and each view below is created inactive inside one of
        // the groups.
        GameObject screen = Group(gui, "Screen");
        GameObject window = Group(gui, "Window");
        GameObject popup = Group(gui, "Popup");

        // Screen: MainMenu
        GameObject menu = View<UIView>(screen, "MainMenu", null).gameObject;
        Button(menu, "Play", "Play", () => Enable("Play"));
        Button(menu, "Options", "Options", () => Enable("Options"));
        // No callback is passed here; the click is wired below to MonetizeController along with
        // the purchase component.
        UIButton noAds = Button(menu, "NoAds", "NoAds", null);
        UIPurchaseButton noAdsPurchase = Purchase(noAds.gameObject, InAppPurchaseManager.ProductID.NoAds);
        // With auto-purchase off, the button's own purchase is left to the controller called in
        // the click handler.
        noAdsPurchase.m_autoPurchaseWhenClick = false;
        EventDelegate.Add(noAds.onClick, () => Singleton<MonetizeController>.Instance.OnClickNoAds(noAdsPurchase));
        // The same manual button is given to MonetizeController as m_noAdButton further down.
        UIManualButton noAdsSlide = noAds.gameObject.AddComponent<UIManualButton>();
        Purchase(Label(Scene.Child(menu, "CoinPack1"), "Coins"), InAppPurchaseManager.ProductID.PocketCoin_1);
        Purchase(Label(Scene.Child(menu, "CoinPack2"), "Coins"), InAppPurchaseManager.ProductID.PocketCoin_2);
        // Its key is null, so the label gets no UILocalize; the incentivized view sets the text
        // from its survey, video and unavailable keys.
        UIButton freeCoinsButton = Button(menu, "FreeCoins", null, null);
        GameObject freeCoins = freeCoinsButton.gameObject;
        // The BoxCollider on the UI layer is added beside the button.
        freeCoins.layer = 5;
        freeCoins.AddComponent<BoxCollider>();
        UIIncentivizedView incentivized = freeCoins.AddComponent<UIIncentivizedView>();
        incentivized.m_button = freeCoinsButton;
        incentivized.m_buttonLable = freeCoins.GetComponent<UILabel>();
        incentivized.m_descLable = Label(Scene.Child(freeCoins, "Desc"), null).GetComponent<UILabel>();
        incentivized.m_canChangeText = true;
        incentivized.m_buttonSurveyKey = "TakeSurvey";
        incentivized.m_buttonVideoKey = "WatchVideo";
        incentivized.m_buttonUnavailableKey = "NotAvailable";
        // The button calls the view's handler; the view also keeps the button and both labels so
        // it can change their text.
        EventDelegate.Add(freeCoinsButton.onClick, () => incentivized.OnClickButton());
        string[] powerUps = { "MultiCoin", "AntiGravitation", "SlowMotion" };
        foreach (string name in powerUps)
        {
            PowerupBox(menu, name);
        }

        // Screen: Game
        GameObject game = View<UIView>(screen, "Game", null).gameObject;
        Button(game, "Pause", "Pause", () => Enable("Pause"));
        GameObject remaining = Scene.Child(game, "Remaining");
        // The remaining label shares its object with the RemainingLebel component that PlayState
        // reads.
        play.m_remainingLabel = remaining.AddComponent<RemainingLebel>();
        play.m_remainingLabel.m_label = remaining.AddComponent<UILabel>();
        // The buttons were kept inactive and unparented until here; each is parented first, reset
        // to the view's origin, and only then activated.
        foreach (GameObject rotate in s_rotateButtons)
        {
            rotate.transform.parent = game.transform;
            rotate.transform.localPosition = Vector3.zero;
            rotate.SetActive(true);
        }
        GameObject stick = Scene.Child(game, "Joystick");
        JoystickController joystick = stick.AddComponent<JoystickController>();
        joystick.circle = stick.AddComponent<UISprite>();
        joystick.joystick = Scene.Child(stick, "Knob").AddComponent<UISprite>();
        // The knob may move at most one unit from the circle's centre.
        joystick.maxLengthFromCenter = 1f;
        joystick.m_camera = s_camera;
        foreach (string name in powerUps)
        {
            GameObject icon = Scene.Child(game, name);
            // Controller(name) finds the power-up controller of the same name under
            // SceneCourse.PowerUps, so the course has to be built before this runs.
            icon.AddComponent<UIPowerUp>().m_powerUpType = Controller(name).m_powerUpType;
            Scene.Child(icon, "Circle").AddComponent<UISprite>();
        }

        // Screen: GameOver, Options
        GameObject over = View<UIView>(screen, "GameOver", "GameOver").gameObject;
        Button(over, "Restart", "Restart", () => Enable("Restart"));
        Button(over, "Menu", "Menu", () => Enable("MainMenu"));
        UIViewOptions options = View<UIViewOptions>(screen, "Options", "Options");
        GameObject opt = options.gameObject;
        // Each slider callback forwards the slider's new value to the matching handler on the
        // options view.
        options.m_sliderSensCtrl = Slider(opt, "Sensitivity", "Sensitivity", v => options.OnChangeValueSliderSensCtrl(v));
        options.m_sliderTrajectory = Slider(opt, "Trajectory", "Trajectory", v => options.OnChangeValueSliderTrajectory(v));
        options.m_sliderMusic = Slider(opt, "MusicVolume", "Music", v => options.OnChangeValueSliderMusic(v));
        options.m_sliderSoundFX = Slider(opt, "SfxVolume", "Sound", v => options.OnChangeValueSliderSfx(v));
        // The sign-in slider has no localization key, so its label is left for the game to fill.
        options.m_sliderSocialPlatfom = Slider(opt, "SignIn", null, v => options.OnChangeValueSliderSocialPlatfom(v));
        // Toggle gives the button the sprite names "sound_on" and "sound_off" (and
        // "music_on"/"music_off" on the next line), starting on the "_on" sprite.
        options.m_soundButton = Toggle(Button(opt, "Sound", "Sound", () => options.OnClickSound()), "sound");
        options.m_musicButton = Toggle(Button(opt, "Music", "Music", () => options.OnClickMusic()), "music");
        Button(opt, "Back", "Back", () => Enable("MainMenu"));

        // Window: Pause, Brief
        GameObject pause = View<UIView>(window, "Pause", "Pause").gameObject;
        Button(pause, "Resume", "Resume", () => Enable("Play"));
        Button(pause, "Menu", "Menu", () => Enable("MainMenu"));
        UIViewBrief brief = View<UIViewBrief>(window, "Brief", null);
        // Three pages, labelled with keys Brief1 to Brief3; the Next button steps through them
        // with NextBrief.
        brief.m_briefList = new GameObject[3];
        for (int i = 0; i < 3; ++i)
        {
            brief.m_briefList[i] = Label(Scene.Child(brief.gameObject, "Page" + (i + 1)), "Brief" + (i + 1));
        }
        Button(brief.gameObject, "Next", "Next", () => brief.NextBrief());

        // Popup: Quit, NotEnoughCoins, PurchaseFailed
        GameObject quit = View<UIView>(popup, "Quit", "QuitQuestion").gameObject;
        Button(quit, "Yes", "Yes", () => Application.Quit());
        // No and both Ok buttons close whatever popup is showing rather than a particular view.
        Button(quit, "No", "No", HidePopup);
        Button(View<UIView>(popup, "NotEnoughCoins", "NotEnoughCoins").gameObject, "Ok", "Ok", HidePopup);
        Button(View<UIView>(popup, "PurchaseFailed", "PurchaseFailed").gameObject, "Ok", "Ok", HidePopup);

        // Ads: rewarded by video first, then survey; interstitial and banner from admob.
        GameObject monetize = Scene.Root("Monetize");
        monetize.AddComponent<MonetizeSystem>();
        // Incentivized ads use the Sequence strategy with two networks, admob with number 0 and
        // pollfish with number 1, each limited to one impression.
        Mediator(monetize, AdType.Incentivized, "Sequence", "admob", "number=0;impressions=1", "pollfish", "number=1;impressions=1");
        Mediator(monetize, AdType.Interstitial, "Random", "admob", "percentage=100");
        Mediator(monetize, AdType.Banner, "Random", "admob", "percentage=100");
        MonetizeController controller = Scene.Root("MonetizeController").AddComponent<MonetizeController>();
        // The free-coins view built above is the only incentivized view the controller gets.
        controller.m_incentivizedViews = new UIIncentivizedView[] { incentivized };
        controller.m_noAdButton = noAdsSlide;
        Scene.Root("InAppPurchaseManager").AddComponent<InAppPurchaseManager>();
        Scene.Root("FPSDisplay").AddComponent<FPSDisplay>();

        // GameSystem enters the main menu in its Start; added last, its Start runs after every other
        // one (e.g. PowerUpControllerManager loads the upgrade levels the menu's boxes show). It still
        // wakes early, with its root.
        s_gameSystem.AddComponent<GameSystem>().m_increaseComplexityInterval = 10f;
    }

    /// <summary>
    /// Switches the state machine to the state with this name.
    /// </summary>
    static void Enable(string state)
    {
        Singleton<StateMachine>.Instance.EnableState(state);
    }

    /// <summary>
    /// Hides the view in the Popup group.
    /// </summary>
    static void HidePopup()
    {
        Singleton<GuiManager>.Instance.HideView(GuiManager.ViewType.Popup);
    }

    /// <summary>
    /// Uses new GameObject rather than Scene.Root, so Scene.Build's wake loop does not activate it;
    /// BuildGui activates it after parenting.
    /// </summary>
    static GameObject RotateButton(string name, float speed)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<ButtonBodyRotate>().m_speed = speed;
        return go;
    }

    /// <summary>
    /// Each state is a child of the machine, and its m_stateName is the name it is created with.
    /// </summary>
    static T State<T>(GameObject machine, string name) where T : IState
    {
        T state = Scene.Child(machine, name).AddComponent<T>();
        state.m_stateName = name;
        return state;
    }

    static GameObject Group(GameObject gui, string name)
    {
        GameObject go = Scene.Child(gui, name);
        UIViewGroup group = go.AddComponent<UIViewGroup>();
        group.m_groupName = name;
        // With an empty prefab path, the group's views are the children built below.
        group.m_pathToViewPrefabs = "";
        return go;
    }

    /// <summary>An inactive view (shown by its group), titled by the label of key if any.</summary>
    static T View<T>(GameObject group, string name, string key) where T : UIView
    {
        // The view starts inactive, and its title label is added before the view component.
        GameObject go = Scene.Child(group, name);
        go.SetActive(false);
        if (key != null)
        {
            Label(go, key);
        }
        return go.AddComponent<T>();
    }

    /// <summary>A label; with a key, its text in the language chosen at start (else the game sets it).</summary>
    static GameObject Label(GameObject go, string key)
    {
        // Without a key the label gets no UILocalize, and its text is left to other code.
        go.AddComponent<UILabel>();
        if (key != null)
        {
            go.AddComponent<UILocalize>().key = key;
        }
        return go;
    }

    /// <summary>
    /// The onClick callback is optional; passing null leaves a button for the caller to wire.
    /// </summary>
    static UIButton Button(GameObject parent, string name, string key, EventDelegate.Callback onClick)
    {
        UIButton button = Label(Scene.Child(parent, name), key).AddComponent<UIButton>();
        if (onClick != null)
        {
            EventDelegate.Add(button.onClick, onClick);
        }
        return button;
    }

    static UIPurchaseButton Purchase(GameObject go, InAppPurchaseManager.ProductID product)
    {
        UIPurchaseButton purchase = go.AddComponent<UIPurchaseButton>();
        purchase.m_productId = product;
        return purchase;
    }

    static UISlider Slider(GameObject parent, string name, string key, Action<float> onChange)
    {
        UISlider slider = Label(Scene.Child(parent, name), key).AddComponent<UISlider>();
        // The callback reads UIProgressBar.current, which NGUI sets to the widget raising
        // onChange, so the handler gets the slider's new value.
        EventDelegate.Add(slider.onChange, () => onChange(UIProgressBar.current.value));
        return slider;
    }

    /// <summary>
    /// The sprite starts on the enabled name, "&lt;sprite&gt;_on".
    /// </summary>
    static UIToggleButton Toggle(UIButton button, string sprite)
    {
        UIToggleButton toggle = button.gameObject.AddComponent<UIToggleButton>();
        toggle.m_enableSpriteName = sprite + "_on";
        toggle.m_disableSpriteName = sprite + "_off";
        button.gameObject.AddComponent<UISprite>().spriteName = toggle.m_enableSpriteName;
        return toggle;
    }

    /// <summary>
    /// Looks up the child of this name under SceneCourse.PowerUps; that field is set by
    /// SceneCourse.Build, which has to run before this.
    /// </summary>
    static IPowerUpController Controller(string name)
    {
        return SceneCourse.PowerUps.transform.Find(name).GetComponent<IPowerUpController>();
    }

    /// <summary>A box in the main menu that buys and upgrades one power-up with coins.</summary>
    static void PowerupBox(GameObject menu, string name)
    {
        GameObject go = Label(Scene.Child(menu, name), name);
        UIPowerupBox box = go.AddComponent<UIPowerupBox>();
        box.m_powerUpController = Controller(name);
        box.m_costs = SceneCourse.UpgradeCosts;
        // Five description keys, one per upgrade level, matching the five UpgradeCosts entries;
        // all five use the same key.
        box.m_powerupDescKeys = new string[] { name + "Desc", name + "Desc", name + "Desc", name + "Desc", name + "Desc" };
        box.m_powerupLabel = Scene.Child(go, "Desc").AddComponent<UILabel>();
        box.m_progressBar = Scene.Child(go, "Progress").AddComponent<UISlider>();
        // The upgrade button has no localization key, and its label is kept in m_buttonLabel.
        box.m_button = Button(go, "Upgrade", null, () => box.OnClickUpgradeButton());
        box.m_buttonLabel = box.m_button.GetComponent<UILabel>();
    }

    /// <summary>One ad type: its fetch strategy and, per network, "name=value;..." parameters.</summary>
    static void Mediator(GameObject monetize, AdType type, string strategy, params string[] networks)
    {
        // The child is named after the ad type, and it carries the strategy name along with one
        // parameter holder per network.
        GameObject go = Scene.Child(monetize, type.ToString());
        go.AddComponent<HolderFetchStrategyName>().m_strategyName = strategy;
        // Networks come in pairs of network name and parameter string, so the array must have an
        // even length.
        for (int i = 0; i < networks.Length; i += 2)
        {
            HolderFetchStrategyParams holder = go.AddComponent<HolderFetchStrategyParams>();
            holder.m_networkName = networks[i];
            holder.m_internalAdType = type;
            holder.m_parameters = new List<HolderFetchStrategyParams.Parameter>();
            // "number=0;impressions=1" splits at ';' into "number=0" and "impressions=1", then
            // each part at '=' into name and value, which gives two parameters; every part must
            // contain '='.
            foreach (string pair in networks[i + 1].Split(';'))
            {
                string[] nameValue = pair.Split('=');
                holder.m_parameters.Add(new HolderFetchStrategyParams.Parameter { name = nameValue[0], value = nameValue[1] });
            }
        }
    }
}
