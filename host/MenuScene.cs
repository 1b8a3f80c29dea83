// Scene 0, the menu: the persistent managers, the world rows, the confirm, seasonal and achievement panels,
// tutorials 0 and 7, loading panel, splash, menu weather, switches, Play Games and link buttons, decoration.
using System.Collections.Generic;
using DigitalRuby.RainMaker;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene 0 entirely in code and holds no state. Build is the only public entry, and every
/// other method runs beneath it, so a new part of the menu is added by calling a new builder from
/// Build or from one of the three group builders.
/// </summary>
public static class MenuScene
{
    // Achievement ids in the index order the scripts use: 0 sign-in, 3 first wood, 4 first stone, 5 town upgrade,
    // 16 world completed, 17 idle prize, 18 double tap, 19 flying miner, 20 seven tutorials seen.
    static readonly string[] AchievementIds =
    {
        GPGSIds.achievement_welcome, GPGSIds.achievement_axe, GPGSIds.achievement_pickaxe, GPGSIds.achievement_wood,
        GPGSIds.achievement_stone, GPGSIds.achievement_the_town, GPGSIds.achievement_bucket,
        GPGSIds.achievement_axe_novice, GPGSIds.achievement_axe_expert, GPGSIds.achievement_axe_master,
        GPGSIds.achievement_pickaxe_novice, GPGSIds.achievement_pickaxe_expert, GPGSIds.achievement_pickaxe_master,
        GPGSIds.achievement_bucket_novice, GPGSIds.achievement_bucket_expert, GPGSIds.achievement_bucket_master,
        GPGSIds.achievement_portal_to_unknown, GPGSIds.achievement_idle_prize, GPGSIds.achievement_double_tap,
        GPGSIds.achievement_unknown_flying_miner, GPGSIds.achievement_the_basics, GPGSIds.achievement_power_crystal,
        GPGSIds.achievement_energy_crystal, GPGSIds.achievement_idle_turrets,
    };

    /// <summary>
    /// Link targets. The website and rate links go through the Links group's OpenURL, privacy goes
    /// through the loading panel, and more games goes through UIManager, so changing one affects
    /// only the button that reads it.
    /// </summary>
    public const string WebsiteUrl = "https://www.example.com/game";
    public const string RateUrl = "https://www.example.com/rate";
    public const string PrivacyUrl = "https://www.example.com/privacy";
    public const string MoreGamesUrl = "https://play.google.com/store/apps/developer?id=ExampleStudio";

    /// <summary>
    /// The three groups share no local objects. The canvas reaches a manager only inside button
    /// lambdas such as PlayGames.info, which is read when the button is pressed, so no wiring here
    /// depends on this order.
    /// </summary>
    public static void Build()
    {
        BuildManagers();
        BuildWorld();
        BuildCanvas();
    }

    // ---- persistent managers (they keep themselves across loads; a rebuilt copy destroys itself) ----

    static void BuildManagers()
    {
        Kit.Add<GameManagerMy>(Kit.Obj("GameManager"));
        Kit.Add<ScoreManagerMy>(Kit.Obj("ScoreManager"));
        Kit.Add<TimeHandler>(Kit.Obj("TimeHandler"));

        // The root gets two AudioSources and its Effects child gets a third before
        // AudioControllerMy is added, so all three exist by the time the controller and its clip
        // lists are attached.
        GameObject audio = Kit.Obj("AudioManager");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioSource>();
        Kit.Obj("Effects", audio.transform).AddComponent<AudioSource>();
        Kit.Add<AudioControllerMy>(audio, a =>
        {
            a.audioClipsStart = Kit.Clips("MenuMusic", 2, 90f);
            a.audioClipsPlay = Kit.Clips("LevelMusic", 3, 90f);
            a.effects = Kit.Clips("Effect", 3, 0.5f);
        });

        // The achievement list copies AchievementIds in order, so an index into it selects the id
        // at that position; for example, 17 gives the idle prize. Inserting an id anywhere but the
        // end shifts every later index.
        Kit.Add<PlayGames>(Kit.Obj("PlayGames"), p =>
        {
            // The store flag is read from Host.Amazon once, while this object is built.
            p.amazon = Host.Amazon;
            p.leaderboards = new List<string> { GPGSIds.leaderboard_maximum_taps };
            p.achievements = new List<string>(AchievementIds);
        });

        Kit.Add<AdmobController>(Kit.Obj("AdmobController"));
        Kit.Add<AdManager>(Kit.Obj("AdManager"));
    }

    // ---- the 3D menu world: camera, light, weather, trees, ground, fire ----

    static void BuildWorld()
    {
        GameObject cam = Kit.Obj("Main Camera");
        cam.transform.localPosition = new Vector3(0f, 4.55f, -9.26f);
        cam.AddComponent<Camera>();
        // Each of the five arrays holds two entries, and entry k of one goes with entry k of the
        // others, so a third stop needs a value added to all five.
        Kit.Add<CinematicCamController>(cam, c =>
        {
            c.targetPos = new[] { new Vector3(2f, 4f, -8f), new Vector3(-2f, 5f, -9f) };
            c.targetRot = new[] { new Vector3(10f, -10f, 0f), new Vector3(14f, 10f, 0f) };
            c.moveSpeed = new[] { 0.5f, 0.5f };
            c.rotSpeed = new[] { 0.5f, 0.5f };
            c.waitTimes = new[] { 2f, 2f };
        });

        Light sun = Kit.Obj("Directional Light").AddComponent<Light>();

        GameObject weather = Kit.Obj("MenuWeather");
        // Each season list here has four entries in index order 0 to 3: these rain makers, the
        // materials SeasonMaterials makes in Spring-to-Winter order, and dirLightCols.
        string[] seasons = { "Spring", "Summer", "Autumn", "Winter" };
        RainScript2D[] rain = new RainScript2D[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject maker = Kit.Obj("Rain" + seasons[i], weather.transform);
            rain[i] = maker.AddComponent<RainScript2D>();
            // Only index 3, winter, gets a Snow particle child; the other three get Drops.
            Kit.Obj(i == 3 ? "Snow" : "Drops", maker.transform).AddComponent<ParticleSystem>();
        }

        GameObject trees = Kit.Obj("Trees");
        GameObject green = Kit.Obj("GreenTrees", trees.transform);
        // Green trees sit 3 units apart: i = 0, 1 and 2 give x = -3, 0 and 3, all at z = 4.
        for (int i = 0; i < 3; i++)
        {
            GameObject tree = Kit.Obj("Tree" + (i + 1), green.transform);
            tree.transform.localPosition = new Vector3(-3f + 3f * i, 0f, 4f);
            Kit.Add<WavingObject>(tree);
            SeasonMaterials(Kit.Obj("Leaves", tree.transform), "Leaves");
        }
        GameObject autumn = Kit.Obj("AutumnTrees", trees.transform, false);
        // Unlike the green trees, these two keep their default position, and their leaves get a
        // bare MeshRenderer with no JustMaterials.
        for (int i = 0; i < 2; i++)
        {
            GameObject tree = Kit.Obj("Tree" + (i + 1), autumn.transform);
            Kit.Add<WavingObject>(tree);
            Kit.Obj("Leaves", tree.transform).AddComponent<MeshRenderer>();
        }

        // Ground and sky are the two season-swapped surfaces handed to the weather. The leaves'
        // JustMaterials, though made the same way, is not passed on.
        JustMaterials ground = SeasonMaterials(Kit.Obj("Ground"), "Ground");
        JustMaterials background = SeasonMaterials(Kit.Obj("Background"), "Sky");

        GameObject windmill = Kit.Obj("Windmill");
        windmill.transform.localPosition = new Vector3(5f, 0f, 8f);
        Kit.Add<RotateAround>(Kit.Obj("Blades", windmill.transform), r => r.parent = true);

        // The fire pit sits at z = 2, nearer the camera than the trees at z = 4; its smoke and
        // light are handed to the weather below.
        GameObject fire = Kit.Obj("FirePit");
        fire.transform.localPosition = new Vector3(0f, 0f, 2f);
        ParticleSystem smoke = Kit.Obj("Smoke", fire.transform).AddComponent<ParticleSystem>();
        Light fireLight = Kit.Obj("FireLight", fire.transform).AddComponent<Light>();

        // MainMenuWeather is added last so the callback can assign every object made above; the
        // rain array is the same instance filled in the season loop.
        Kit.Add<MainMenuWeather>(weather, w =>
        {
            w.weatherMakers = rain;
            w.treeHolder = trees.transform;
            w.groundMat = ground;
            w.bgMat = background;
            w.firePit = fire.transform;
            w.smokeParticles = smoke;
            w.fireLight = fireLight;
            w.dirLight = sun;
            w.dirLightCols = new[] { new Color(1f, 0.95f, 0.85f), new Color(1f, 1f, 0.9f), new Color(1f, 0.8f, 0.6f), new Color(0.8f, 0.9f, 1f) };
        });
    }

    /// <summary>
    /// Gives go a MeshRenderer and a JustMaterials holding four materials named name plus a season.
    /// For example, Ground gives GroundSpring, GroundSummer, GroundAutumn and GroundWinter in that
    /// order. It returns the JustMaterials so the caller can hand it to the weather.
    /// </summary>
    static JustMaterials SeasonMaterials(GameObject go, string name)
    {
        go.AddComponent<MeshRenderer>();
        return Kit.Add<JustMaterials>(go, j => j.mats = new[]
        {
            Kit.Material(name + "Spring"), Kit.Material(name + "Summer"), Kit.Material(name + "Autumn"), Kit.Material(name + "Winter"),
        });
    }

    // ---- the canvas ----

    static void BuildCanvas()
    {
        // UIManager sits on the canvas root; its panel and holder arrays are filled only at the
        // end, once the panels exist.
        GameObject canvas = Kit.Ui("Canvas");
        UIManager ui = canvas.AddComponent<UIManager>();
        Transform c = canvas.transform;

        // The gradient runs from blue at 0 to orange at 1, with alpha 1 at both keys, so the
        // background stays fully opaque along its whole length.
        Kit.Add<GradientImageMy>(Kit.Img("Background", c).gameObject, g =>
        {
            g.grad = new Gradient();
            g.grad.SetKeys(
                new[] { new GradientColorKey(new Color(0.2f, 0.4f, 0.8f), 0f), new GradientColorKey(new Color(0.9f, 0.5f, 0.3f), 1f) },
                new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
        });
        // Kept so BuildConfirm can hand it to AreYouSureStartMenu as versionTxt.
        Text version = Kit.Label("Version", c);
        Kit.Add<FpsIndicatorMy>(Kit.Label("Fps", c).gameObject);

        // Built before the confirm panel, which needs the LevelManager's transform for its panels
        // list.
        LevelManager levels = BuildLevels(c);

        // Type 0 makes the Music switch and 1 the Sound switch; each button carries its own
        // AudioController with that type and the on and off sprites.
        foreach (int type in new[] { 0, 1 })
        {
            Button sw = Kit.Btn(type == 0 ? "Music" : "Sound", c);
            AudioController ac = Kit.Add<AudioController>(sw.gameObject, a =>
            {
                a.type = type;
                a.audioSprites = new[] { Kit.Sprite("AudioOn"), Kit.Sprite("AudioOff") };
            });
            // Listeners run in the order they are added, so the audio setting is switched before
            // effect 0 plays.
            sw.onClick.AddListener(ac.SwitchAudio);
            sw.onClick.AddListener(() => ac.PlaySoundEffect(0));
            Named(sw, type == 0 ? "Music" : "Sound");
        }

        Named(Kit.Btn("Quit", c, ui.InitializeQuitApplication), "Quit");

        // The 0 and 1 passed to OpenPanel index ui.uiPanels as set at the end of this method. Both
        // button objects also go to BuildConfirm, and the Days label starts with empty text.
        Button seasonal = Kit.Btn("SeasonalButton", c, () => ui.OpenPanel(0), false);
        Kit.Img("Icon", seasonal.transform);
        Kit.Label("Days", seasonal.transform, "", false);
        Named(seasonal, "December Prizes");
        Button achievementsButton = Kit.Btn("AchievementsButton", c, () => ui.OpenPanel(1), false);
        Named(achievementsButton, "Achievements");

        GameObject playGames = Kit.Ui("PlayGamesButtons", c);
        PlayGamesOpen pgo = playGames.AddComponent<PlayGamesOpen>();
        Named(Kit.Btn("Leaderboard", playGames.transform, pgo.ShowLeaderboards), "Leaderboard");
        Named(Kit.Btn("Achievements", playGames.transform, pgo.ShowAchievements), "Google achievements");
        // Reads PlayGames.info only when pressed, so it relies on the PlayGames manager from
        // BuildManagers at that moment, not while building.
        Named(Kit.Btn("PostScore", playGames.transform, () => PlayGames.info.ShowLeaderboards()), "Post score");
        // The whole PlayGamesButtons group is the single object given to DisablePlayGamesStuff.
        Kit.Add<DisablePlayGamesStuff>(canvas, d => d.stuffToDisable = new[] { playGames });

        GameObject links = Kit.Ui("Links", c);
        // This one OpenURL serves the website button here and the rate button in tutorial 7.
        OpenURL openUrl = links.AddComponent<OpenURL>();
        Named(Kit.Btn("Website", links.transform, () => openUrl.OpenUrl(WebsiteUrl)), "Website");
        // Tweet and Privacy are made without a callback. Tweet's listener needs the TwitterButton
        // added just below, and Privacy's needs the loading panel, so it is attached only after
        // BuildLoading.
        Button tweet = Named(Kit.Btn("Tweet", links.transform), "Tweet");
        TwitterButton twitter = tweet.gameObject.AddComponent<TwitterButton>();
        tweet.onClick.AddListener(twitter.Tweet);
        Button privacy = Named(Kit.Btn("Privacy", links.transform), "Privacy");
        Named(Kit.Btn("MoreGames", links.transform, () => ui.OpenURL(MoreGamesUrl)), "More games");

        // The order here matters: the confirm builder needs the levels, the version label and the
        // two buttons made above, and BuildLoading must run before the privacy listener that calls
        // it.
        Animator christmas = BuildChristmas(c, ui);
        Animator achievements = BuildAchievements(c, ui);
        Animator confirm = BuildConfirm(c, ui, levels, version, seasonal.gameObject, achievementsButton.gameObject);
        BuildTutorials(c, openUrl);
        LoadingPanel loading = BuildLoading(c);
        privacy.onClick.AddListener(() => loading.OpenURL(PrivacyUrl));

        // Built after every other canvas child, so as the last sibling it draws over them.
        GameObject splash = Kit.Ui("Splash", c);
        Image black = Kit.Img("Black", splash.transform);
        black.color = Color.black;
        Kit.Add<SplashScr>(splash, s => s.blackScreen = black.gameObject);

        // 0 seasonal prizes, 1 achievements, 2 confirm; the menu has no level panels.
        ui.uiPanels = new[] { christmas, achievements, confirm };
        // The menu's other UIManager arrays are zero length rather than unset, so a loop over any
        // of them runs no times.
        ui.mainButtons = new GameObject[0];
        ui.machineHolders = new Transform[0];
        ui.specialTimers = new Text[0];
        ui.bottomUIs = new Transform[0];
        ui.bottomUIsPosReal = new Transform[0];
        ui.bottomUIsPoswithBanner = new Transform[0];
    }

    /// <summary>
    /// Canvas/Levels/Worlds/WorldN: 0 name, 1 play button (child 0 lock with its "score / cost" text),
    /// 2 save marker holding the reset button.
    /// </summary>
    static LevelManager BuildLevels(Transform c)
    {
        GameObject panel = Kit.Ui("Levels", c);
        ScrollRect scroll = panel.AddComponent<ScrollRect>();
        LevelManager lm = panel.AddComponent<LevelManager>();
        GameObject worlds = Kit.Ui("Worlds", panel.transform);
        Slider slider = Kit.Ui("Slider", panel.transform).AddComponent<Slider>();
        // One world row per entry: World 1 costs 0 and World 2 costs 20, and each new entry adds a
        // row whose level is its index.
        int[] tapCosts = { 0, 20 };
        for (int i = 0; i < tapCosts.Length; i++)
        {
            // A C# for loop shares one i across iterations, so capturing i would leave both
            // buttons seeing its final value, 2; level is a fresh copy per row.
            int level = i;
            GameObject row = Kit.Ui("World" + (i + 1), worlds.transform);
            Kit.Label("Name", row.transform, "World " + (i + 1));
            Button play = Kit.Btn("Play", row.transform, () => lm.LoadLevel(level));
            GameObject lockImg = Kit.Img("Lock", play.transform).gameObject;
            Kit.Label("Text", lockImg.transform);
            // Named runs after the lock is made, so the caption comes after it and the lock stays
            // child 0 of the play button.
            Named(play, "Play");
            GameObject saved = Kit.Img("Saved", row.transform).gameObject;
            Kit.Label("Text", saved.transform, "Saved game");
            Named(Kit.Btn("Reset", saved.transform, () => lm.InitializeLevelReset(level)), "Reset");
            Kit.Add<LevelImgStartMenu>(row, l =>
            {
                l.tapCost = tapCosts[level];
                // Sprite names use the 0-based level while row names use i + 1, so World1 gets
                // WorldOpen0 and WorldLocked0.
                l.imgs = new[] { Kit.Sprite("WorldOpen" + level), Kit.Sprite("WorldLocked" + level) };
            });
        }
        lm.levelHolder = worlds.transform;
        lm.scrollRect = scroll;
        lm.slider = slider;
        // Scenes 1 and 2, one per row; scene 0 is this menu.
        lm.sceneNumbers = new List<int> { 1, 2 };
        return lm;
    }

    /// <summary>Canvas/Christmas/Days/DayN: 0 prize icon, 1 lock, 2 day number.</summary>
    static Animator BuildChristmas(Transform c, UIManager ui)
    {
        // The Animator on this panel is entry 0 of ui.uiPanels, which OpenPanel(0) and
        // ClosePanel(0) address.
        GameObject panel = Kit.Ui("Christmas", c, false);
        Animator anim = panel.AddComponent<Animator>();
        Kit.Label("Title", panel.transform, "December Prizes");
        GameObject days = Kit.Ui("Days", panel.transform);
        ChristmasPrizes cp = panel.AddComponent<ChristmasPrizes>();
        List<int> prizes = new List<int>();
        // There are 31 days: i runs from 0 to 30, naming Day1 to Day31, while GetPrize receives
        // the 0-based day.
        for (int i = 0; i < 31; i++)
        {
            // Copied for the same reason as level in BuildLevels: each lambda needs its own day,
            // not the loop's final i of 31.
            int day = i;
            // power, energy, helper, double tap, 3 power, 3 energy, in turn
            prizes.Add(i % 6);
            Button b = Kit.Btn("Day" + (i + 1), days.transform, () => cp.GetPrize(day));
            Kit.Img("Icon", b.transform);
            Kit.Img("Lock", b.transform);
            Kit.Label("Text", b.transform);
        }
        cp.prizes = prizes;
        cp.butholder = days.transform;
        // Six sprites, Prize0 to Prize5, cover every value i % 6 can produce.
        cp.prizeImgs = PrizeSprites(6);
        Named(Kit.Btn("Close", panel.transform, () => ui.ClosePanel(0)), "Close");
        return anim;
    }

    /// <summary>Canvas/AchievementsPanel/Scroll/Goals: one row per goal, made from the row prefab.</summary>
    static Animator BuildAchievements(Transform c, UIManager ui)
    {
        // Its Animator is entry 1 of ui.uiPanels, matching ClosePanel(1) below.
        GameObject panel = Kit.Ui("AchievementsPanel", c, false);
        Animator anim = panel.AddComponent<Animator>();
        Kit.Label("Title", panel.transform, "Achievements");
        GameObject scroll = Kit.Ui("Scroll", panel.transform);
        ScrollRect sr = scroll.AddComponent<ScrollRect>();
        GameObject goals = Kit.Ui("Goals", scroll.transform);
        Slider slider = Kit.Ui("Slider", panel.transform).AddComponent<Slider>();
        Named(Kit.Btn("Close", panel.transform, () => ui.ClosePanel(1)), "Close");

        // Row prefab: button; 0 icon (0 multiplier text, 1 done mark), 1 progress text.
        Button row = Kit.Btn("Goal", null);
        Image icon = Kit.Img("Icon", row.transform);
        Kit.Label("Multiplier", icon.transform);
        Kit.Label("Text", Kit.Img("Done", icon.transform, false).transform, "Claimed");
        Kit.Label("Progress", row.transform);
        Kit.Prefab(row.gameObject);

        // One goal of each prize type: power crystal, energy crystal, helper, double tap, streak x2, no ads.
        int[] prizes = { 0, 1, 2, 3, 4, 5, 6 };
        // n is 7, so each unlock array below is seven zeros, one per goal, in the same order as
        // prizes.
        int n = prizes.Length;
        Kit.Add<AchievementManager>(panel, a =>
        {
            a.objPrefab = row.gameObject;
            a.achievementHolder = goals.transform;
            // Seven sprites, Prize0 to Prize6, one for each prize value 0 to 6; that is one more
            // than the seasonal panel loads.
            a.prizeImgs = PrizeSprites(7);
            a.prizes = prizes;
            a.multiplier = new int[n];
            a.playDaysInRowToUnlock = new int[n];
            a.tapsToUnlock = new int[n];
            a.UFMsToUnlock = new int[n];
            a.doubleTapsToUnlock = new int[n];
            a.UnlockLevelsToUnlock = new int[n];
            a.completeLevelsToUnlock = new int[n];
            a.slider = slider;
            a.scrollRect = sr;
        });
        return anim;
    }

    /// <summary>A caption as the button's last child, so that `show` lists the buttons on screen.</summary>
    static Button Named(Button b, string caption)
    {
        // Made after the caller's other children, so it never moves an earlier child index.
        // Returning b lets a call wrap Kit.Btn inline and still be assigned, as for Tweet and
        // Privacy.
        Kit.Label("Label", b.transform, caption);
        return b;
    }

    static Sprite[] PrizeSprites(int count)
    {
        // Sprite i is loaded from Prize plus i, so a prize number indexes its own sprite; a count
        // of 0 gives an empty array.
        Sprite[] s = new Sprite[count];
        for (int i = 0; i < count; i++) { s[i] = Kit.Sprite("Prize" + i); }
        return s;
    }

    /// <summary>Canvas/AreYouSure: child 0 the popup (0 question, 1 yes, 2 no); panels[0] the world list.</summary>
    static Animator BuildConfirm(Transform c, UIManager ui, LevelManager levels, Text version, GameObject seasonal, GameObject achievements)
    {
        GameObject holder = Kit.Ui("AreYouSure", c);
        GameObject popup = Kit.Ui("Panel", holder.transform, false);
        // The Animator goes on the popup child, not the holder, so entry 2 of ui.uiPanels and
        // ClosePanel(2) act on the popup.
        Animator anim = popup.AddComponent<Animator>();
        Kit.Label("Question", popup.transform);
        Named(Kit.Btn("Yes", popup.transform), "Yes");
        Named(Kit.Btn("No", popup.transform, () => ui.ClosePanel(2)), "No");
        Kit.Add<AreYouSureStartMenu>(holder, a =>
        {
            // The only panel listed is the Levels panel from BuildLevels.
            a.panels = new[] { levels.transform };
            a.cols = new[] { Color.white, Color.black, new Color(0.9f, 0.3f, 0.2f), new Color(0.9f, 0.6f, 0.1f) };
            a.versionTxt = version;
            a.christmasButton = seasonal;
            a.achievementsButton = achievements;
        });
        return anim;
    }

    /// <summary>Canvas/Tutorials: child 0 the ray block, then tutorial 0 (pages) and tutorial 7 (rate us).</summary>
    static void BuildTutorials(Transform c, OpenURL openUrl)
    {
        GameObject holder = Kit.Ui("Tutorials", c);
        // Made first so the ray block is child 0, ahead of both tutorials.
        Kit.Img("RayBlock", holder.transform, false);

        GameObject t0 = Kit.Ui("Tutorial0", holder.transform, false);
        t0.AddComponent<Animator>();
        TutorialItem item0 = Kit.Add<TutorialItem>(t0, t => t.myNum = 0);
        GameObject pages = Kit.Ui("Pages", t0.transform);
        ChooseNextChild pager = pages.AddComponent<ChooseNextChild>();
        string[] texts =
        {
            "Welcome! Tap trees, rocks and water to gather resources.",
            "Craft tools with what you gather, and build up your town.",
            "Idle machines keep working while you are away. Pick a world to start!",
        };
        // Pages follow the texts array in order, so a new page is made by adding a string.
        for (int i = 0; i < texts.Length; i++) { Kit.Label("Page" + (i + 1), pages.transform, texts[i], i == 0); }
        Named(Kit.Btn("Previous", t0.transform, pager.ChoosePrevious), "Previous");
        Named(Kit.Btn("Next", t0.transform, pager.ChooseNext), "Next");
        // Closing calls CloseThis and then hides the tutorial object itself; Rate and Later in
        // tutorial 7 end the same way.
        Named(Kit.Btn("Close", t0.transform, () => { item0.CloseThis(); t0.SetActive(false); }), "Close");

        GameObject t7 = Kit.Ui("Tutorial7", holder.transform, false);
        t7.AddComponent<Animator>();
        TutorialItem item7 = Kit.Add<TutorialItem>(t7, t => t.myNum = 7);
        Kit.Label("Text", t7.transform, "Enjoying the game? Please rate us!");
        // The rate link opens before the tutorial is closed and hidden.
        Named(Kit.Btn("Rate", t7.transform, () => { openUrl.OpenUrl(RateUrl); item7.CloseThis(); t7.SetActive(false); }), "Rate");
        Named(Kit.Btn("Close", t7.transform, () => { item7.CloseThis(); t7.SetActive(false); }), "Later");

        // Added after both tutorials are children of the holder.
        holder.AddComponent<TutorialManager>();
    }

    static LoadingPanel BuildLoading(Transform c)
    {
        GameObject holder = Kit.Ui("Loading", c);
        GameObject panel = Kit.Ui("Panel", holder.transform, false);
        Text text = Kit.Label("Text", panel.transform);
        Slider slider = Kit.Ui("Slider", panel.transform).AddComponent<Slider>();
        // The LoadingPanel sits on the holder and gets the inner panel, its text and its slider.
        // The returned component is what the privacy button calls.
        return Kit.Add<LoadingPanel>(holder, l =>
        {
            l.loadingPanel = panel;
            l.loadingTXT = text;
            l.slider = slider;
        });
    }
}
