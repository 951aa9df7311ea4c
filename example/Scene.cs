// The scene that Unity would load: its objects, components, field values, buttons' calls and placeholder art.
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds every object by hand and hands the roots to Engine. Load only builds, while Start also
/// runs time, so a caller that wants no frames yet calls Load.
/// </summary>
public static class Scene
{
    /// <summary>Points Config at GAME_SERVER_URL, builds the scene and loads it (no frame runs yet).</summary>
    public static void Load()
    {
        // An unset or empty variable leaves Config's own addresses untouched.
        string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (!string.IsNullOrEmpty(server))
        {
            // Trailing slashes are trimmed so each join has exactly one slash. BundleURL is built
            // from the DataUrl set just above, so these two lines must stay in this order.
            Config.ApiURL = server.TrimEnd('/') + "/api/" + Config.apiVer + "/";
            Config.DataUrl = server.TrimEnd('/') + "/data/";
            Config.BundleURL = Config.DataUrl + Config.gameId + "/skins/bundles/android/";
        }
        // Engine receives only the root objects that Build returns.
        Engine.Load(Build());
    }

    /// <summary>Loads the scene and runs its first second: loading, the ads and the store, the gift's timer.</summary>
    public static void Start()
    {
        Load();
        Engine.Run(1.1f);
    }

    /// <summary>
    /// SetParent with false keeps x, y and z local to the parent. For example, Point at (0, 4)
    /// under Slingshot at (0, -35) ends up at world (0, -31). A ui object gets a RectTransform in
    /// place of a plain Transform.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool ui = false)
    {
        var go = new GameObject(name, ui ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Ui(string name, GameObject parent, float x = 0, float y = 0)
    {
        return Obj(name, parent, x, y, 0, true);
    }

    static TMP_Text Text(string name, GameObject parent, string text = "", float x = 0, float y = 0)
    {
        TMP_Text t = Ui(name, parent, x, y).AddComponent<TMP_Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// With no art the sprite stays null, so PrintScreen prints no sprite line for the picture.
    /// </summary>
    static Image Picture(string name, GameObject parent, string art = null, float x = 0, float y = 0)
    {
        Image i = Ui(name, parent, x, y).AddComponent<Image>();
        i.sprite = art == null ? null : Art(art);
        return i;
    }

    /// <summary>
    /// Each button gets an Image as its graphic. The args are stored with the listener and passed
    /// on each click, as Faces passes Config.FacesCategory. A null call adds no listener, so one
    /// can be added later.
    /// </summary>
    static Button Click(string name, GameObject parent, Delegate call, params object[] args)
    {
        Button b = Ui(name, parent).AddComponent<Button>();
        b.gameObject.AddComponent<Image>();
        if (call != null)
            b.onClick.AddPersistentListener(call, args);
        return b;
    }

    /// <summary>
    /// Adds the component and hands it to the second overload to fill.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        return Add(go.AddComponent<T>(), set);
    }

    /// <summary>
    /// Also fills components added earlier. Build uses this to set the controllers' fields at the
    /// end, once the labels and screens they point at exist.
    /// </summary>
    static T Add<T>(T c, Action<T> set) where T : Component
    {
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// Every call makes a new sprite and a 128 by 128 texture, both named after the art. Two calls
    /// with one name give separate objects that print alike.
    /// </summary>
    static Sprite Art(string name)
    {
        return new Sprite { name = name, texture = new Texture2D(128, 128) { name = name } };
    }

    static SpriteRenderer Renderer(GameObject go, string art)
    {
        return Add<SpriteRenderer>(go, r => r.sprite = art == null ? null : Art(art));
    }

    /// <summary>
    /// The Splash child starts inactive until Target.SetBroken turns it on. Face starts with no
    /// sprite until UpdateSkin sets one. SplashColors follows TargetType order (face, bonus, bomb),
    /// because SplashColor reads index TargetType - 1.
    /// </summary>
    static Target TargetObject(string name, GameObject parent, float x, float y)
    {
        GameObject go = Obj(name, parent, x, y);
        GameObject splash = Obj("Splash", go);
        splash.SetActive(false);
        return Add<Target>(go, t =>
        {
            t.Face = Renderer(go, null);
            t.Splash = Renderer(splash, "splash");
            t.BonusSprite = Art("donut");
            t.BombSprite = Art("bomb");
            t.SplashColors = new[] { new Color(0.93f, 0.85f, 0.7f), new Color(0.9f, 0.5f, 0.7f), new Color(0.2f, 0.2f, 0.2f) };
        });
    }

    /// <summary>
    /// Sits at (0, 2.31, 30), the same place as Conveyor1. Its Element child has a renderer with no
    /// sprite, and its sound list holds the single clip passed in.
    /// </summary>
    static ParticleEffect Effect(string name, GameObject parent, AudioClip sound)
    {
        GameObject go = Obj(name, parent, 0, 2.31f, 30);
        Add<Animation>(go);
        GameObject element = Obj("Element", go);
        Renderer(element, null);
        return Add<ParticleEffect>(go, e =>
        {
            e.Particles = go.AddComponent<ParticleSystem>();
            e.element = element;
            e.sounds = new List<AudioClip> { sound };
        });
    }

    static GameObject[] Build()
    {
        // Clips are used by position: 0 shoot, 1 bonus, 2 lose, 3 splash, 4 click, 5 unlock, 6
        // buy. Sounds takes every clip but 3, which both effects share.
        var clips = new[] { "shoot", "bonus", "lose", "splash", "click", "unlock", "buy" }.Select(n => new AudioClip { name = n }).ToArray();

        // Managers
        GameObject controllers = Obj("Controllers");
        // The three controllers are added first so that buttons can bind their methods. Their
        // fields are filled near the end of Build.
        GameController game = Add<GameController>(controllers);
        MenuController menu = Add<MenuController>(controllers);
        MenuAnimator animator = Add<MenuAnimator>(controllers);
        GameObject gameManager = Obj("GameManager");
        Add<NetworkManager>(gameManager);
        AdManager ads = Add<AdManager>(gameManager);
        Add<Purchaser>(gameManager);
        GameObject managers = Obj("Managers");
        Add<Loading>(managers);
        // Ids 100 and 200 are the free defaults, one per category. face_default and cake_default
        // name their art, and the Projectile renderer also starts on cake_default.
        Add<SkinManager>(managers, s => s.DefaultSkins = new List<SkinManager.Skin>
        {
            new SkinManager.Skin { id = 100, category = Config.FacesCategory, SkinPreview = Art("face_default") },
            new SkinManager.Skin { id = 200, category = Config.ProjectilesCategory, SkinPreview = Art("cake_default") }
        });
        Add<AudioSource>(managers);
        Add<Sounds>(managers, s =>
        {
            s.ShootClip = clips[0];
            s.BonusClip = clips[1];
            s.LoseClip = clips[2];
            s.ClickClip = clips[4];
            s.UnlockClip = clips[5];
            s.BuyClip = clips[6];
        });
        Add<AnalyticsController>(managers);
        // Leaderboards.UploadScore reports high scores under this id.
        Add<Leaderboards>(managers, l => l.LeaderboardId = "smash_friends_high_score");
        GameObject camera = Obj("Main Camera", null, 0, 0, -10);
        Add<Camera>(camera, c => c.orthographicSize = 20);
        GameObject eventSystem = Obj("EventSystem");
        Add<EventSystem>(eventSystem);
        Add<DragTresholdUtil>(eventSystem);

        // The world: slingshot, projectile, targets, conveyors and effects
        GameObject world = Obj("Gameplay");
        // Point sits 4 units above the slingshot, and the Projectile's PointFollower copies
        // Point's position every Update.
        GameObject slingshot = Obj("Slingshot", world, 0, -35);
        GameObject point = Obj("Point", slingshot, 0, 4);
        // One clip named animation, 0.5 seconds long, with a launch event at 0.2 seconds.
        SkeletonAnimation skeleton = Add<SkeletonAnimation>(slingshot, s => s.skeletonDataAsset = new SkeletonDataAsset
        {
            animations = { ["animation"] = new SkeletonDataAsset.Clip { duration = 0.5f, events = { ["launch"] = 0.2f } } }
        });
        Add<SlingshotResizer>(slingshot);
        GameObject projectile = Obj("Projectile", world);
        Add<PointFollower>(projectile, p => p.Point = point.transform);
        Renderer(projectile, "cake_default");
        // Three static targets at x -7, 0 and 7, at the 2.31 height later given to Gameplay. All
        // are named Face and have no Selectable, so click can't reach them.
        var statics = new List<Target> { TargetObject("Face", world, -7, 2.31f), TargetObject("Face", world, 0, 2.31f), TargetObject("Face", world, 7, 2.31f) };
        GameObject conveyor1 = Obj("Conveyor1", world, 0, 2.31f, 30);
        GameObject conveyor2 = Obj("Conveyor2", world, 0, 3.5f, 35);
        var lines = new List<GameObject> { Obj("Line1", conveyor1), Obj("Line2", conveyor2) };
        ParticleEffect win = Effect("WinEffect", world, clips[3]);
        ParticleEffect splashEffect = Effect("SplashEffect", world, clips[3]);

        // The canvas
        GameObject canvas = Ui("Canvas", null);
        // MenuController receives mainGroup as mainCG. While its blocksRaycasts is off,
        // Program.Click refuses every button under Main: Home, Restart and Continue.
        GameObject main = Ui("Main", canvas);
        CanvasGroup mainGroup = Add<CanvasGroup>(main);
        GameObject home = Ui("Home", main, 540, 960);
        TMP_Text title = Text("Title", home, "Smash Friends", 0, 600);
        // The casts to Action pick the overload the listener stores. Commands refer to these
        // buttons by their object names, as in click Play.
        Button play = Click("Play", home, (Action)menu.StartGame);
        Button gift = Click("Gift", home, (Action)menu.CollectReward);
        gift.GetComponent<Image>().sprite = Art("gift");
        TMP_Text giftTimer = Text("GiftTimer", gift.gameObject);
        // Faces and Projectiles call the same method and differ only in the category passed.
        Button faces = Click("Faces", home, (Action<string>)menu.ShowSkinPanel, Config.FacesCategory);
        Button projectiles = Click("Projectiles", home, (Action<string>)menu.ShowSkinPanel, Config.ProjectilesCategory);
        GameObject best = Ui("Best", home, 0, -400);
        TMP_Text bestScore = Text("BestScore", best), bestLevel = Text("BestLevel", best);

        GameObject restart = Ui("Restart", main, 540, 960);
        // These share the names Score and Level with the in-game labels made below, so PrintScreen
        // shows both pairs under the same names.
        TMP_Text restartScore = Text("Score", restart), restartLevel = Text("Level", restart);
        GameObject newBest = Text("NewBest", restart, "New best!").gameObject;
        GameObject restartButtons = Ui("Buttons", restart);

        GameObject continueScreen = Ui("Continue", main, 540, 960);
        Image cake = Picture("Cake", continueScreen);
        Slider progress = Add<Slider>(Ui("ContinueProgress", continueScreen));

        GameObject topBar = Ui("TopBar", canvas, 540, 1850);
        TMP_Text donuts = Text("Donuts", topBar);

        GameObject ingame = Ui("Ingame", canvas);
        TMP_Text score = Text("Score", ingame, "", 540, 1700), level = Text("Level", ingame, "", 540, 1750);
        GameObject targetCount = Ui("TargetCount", ingame, 540, 1650);
        Image redOverlay = Picture("RedOverlay", ingame);
        redOverlay.color = new Color(1, 0, 0, 0);
        TMP_Text plusFive = Text("PlusFive", ingame, "+5", 540, 1200);

        GameObject secondary = Ui("Secondary", canvas, 540, 960);
        // The names skins, noskins and settings become SecondaryPanel.Name through p.name. The
        // top-bar buttons pass "settings" to ShowSecondaryPanelTop, so renaming a panel breaks
        // that match.
        GameObject skinsPanel = Ui("skins", secondary), noSkinsPanel = Ui("noskins", secondary), settingsPanel = Ui("settings", secondary);
        Text("NoSkins", noSkinsPanel, "Connect to the internet to get new skins.");

        // The skins panel: SkinMenu holds the pages, ScrollSnapRect moves them
        TMP_Text pageTitle = Text("PageTitle", skinsPanel, "", 0, 800);
        Image skinImage = Picture("SkinImage", skinsPanel, null, 0, 500);
        GameObject view = Ui("View", skinsPanel);
        ((RectTransform)view.transform).sizeDelta = new Vector2(900, 1000);
        GameObject pages = Ui("Pages", view);
        // The NextPage and PrevPage buttons move the scroller through the children of Pages.
        ScrollSnapRect scroller = Add<ScrollSnapRect>(view, s => s.Content = pages.transform);
        GameObject pagination = Ui("Pagination", skinsPanel, 0, -550);
        // The four info panels follow SkinManager.SkinPrices order: real, donuts, video,
        // challenge.
        var infoPanels = new List<GameObject> { Ui("RealInfo", skinsPanel, 0, -700), Ui("DonutsInfo", skinsPanel, 0, -700), Ui("VideoInfo", skinsPanel, 0, -700), Ui("ChallengeInfo", skinsPanel, 0, -700) };
        Text("RealText", infoPanels[0], "In the shop");
        Text("ChallengeText", infoPanels[3], "Win a challenge to unlock it");
        // SkinMenu is created before the buttons that bind its methods, because each binding needs
        // the instance.
        SkinMenu skinMenu = pages.AddComponent<SkinMenu>();
        Button buySkin = Click("BuySkin", infoPanels[1], (Action)skinMenu.BuyWithCurrency);
        TMP_Text buySkinText = Text("SkinPrice", buySkin.gameObject);
        Button watchVideo = Click("WatchVideo", infoPanels[2], (Action)skinMenu.BuyWithVideo);
        TMP_Text videosLeft = Text("VideosLeft", watchVideo.gameObject);
        Button plus50 = Click("Plus50", skinsPanel, (Action)skinMenu.RewardCurrency);
        Click("NextPage", skinsPanel, (Action)scroller.NextScreen);
        Click("PrevPage", skinsPanel, (Action)scroller.PreviousScreen);

        // The page, skin button and bullet are made with no parent and are not among the roots
        // Build returns. SkinMenu receives them as prefabs.
        GameObject pagePrefab = Ui("Page", null);
        Add<AutoGrid>(pagePrefab);
        // Made with no call, because its listener needs the SkinButton added below. PreviewImage
        // is the Image that Click put on the button.
        Button skinButton = Click("Skin", null, null);
        GameObject selection = Picture("Selected", skinButton.gameObject, "frame").gameObject;
        SkinButton skinButtonScript = Add<SkinButton>(skinButton.gameObject, b =>
        {
            b.PreviewImage = skinButton.GetComponent<Image>();
            b.SelectionRect = selection;
        });
        skinButton.onClick.AddPersistentListener((Action)skinButtonScript.OnClick);
        GameObject bulletPrefab = Picture("Bullet", null).gameObject;

        // The settings and shop panel
        SettingsManager settings = settingsPanel.AddComponent<SettingsManager>();
        Add<ScrollRect>(settingsPanel);
        GameObject settingsFrame = Ui("SettingsFrame", settingsPanel), purchasesFrame = Ui("PurchasesFrame", settingsPanel), currencyFrame = Ui("CurrencyFrame", settingsPanel);
        // Each list holds one toggle; GameController receives the lists, and each toggle's changes
        // are bound to it below.
        var sounds = new List<Toggle> { Add<Toggle>(Ui("Sounds", settingsFrame)) };
        var vibration = new List<Toggle> { Add<Toggle>(Ui("Vibration", settingsFrame)) };
        GameObject offers = Ui("Offers", purchasesFrame), packs = Ui("Packs", currencyFrame);
        Button noAds = Click("NoAds", offers, (Action)settings.BuyNoAds);
        TMP_Text noAdsPrice = Text("NoAdsPrice", offers);
        Button noAdsPlus = Click("NoAdsPlus", offers, (Action)settings.BuyNoAdsPlus);
        TMP_Text noAdsPlusPrice = Text("NoAdsPlusPrice", offers);
        Button adFree = Click("AdFreeContinues", offers, (Action)settings.BuyAdFree);
        TMP_Text adFreePrice = Text("AdFreeContinuesPrice", offers);
        var packPrices = new List<TMP_Text>();
        var packAmounts = new List<TMP_Text>();
        // Tiers run 1 to 3 and BuyCurrency receives the tier. The price and amount lists are
        // indexed tier - 1, so Currency1Price sits at index 0.
        for (int tier = 1; tier <= 3; tier++)
        {
            Click("Currency" + tier, packs, (Action<int>)settings.BuyCurrency, tier);
            packAmounts.Add(Text("Currency" + tier + "Amount", packs));
            packPrices.Add(Text("Currency" + tier + "Price", packs));
        }
        // Both texts are named NoNetwork, one in each shop frame.
        var noNetwork = new List<GameObject> { Text("NoNetwork", purchasesFrame, "The shop needs an internet connection.").gameObject, Text("NoNetwork", currencyFrame, "The shop needs an internet connection.").gameObject };
        Button restore = Click("RestorePurchases", settingsPanel, (Action)settings.RestorePurchasesIOS);
        // Each of the three panels gets its own Back button, so click Back 2 and click Back 3
        // reach the later ones.
        foreach (GameObject panel in new[] { skinsPanel, noSkinsPanel, settingsPanel })
            Click("Back", panel, (Action)menu.BackToMain);
        foreach (string shop in new[] { "Settings", "Shop" })
        {
            // Settings and Shop both open the settings panel. The second listener, added after the
            // first, passes true only for Settings to ShowSettingsPanelMode.
            Button b = Click(shop, topBar, (Action<string>)menu.ShowSecondaryPanelTop, "settings");
            b.onClick.AddPersistentListener((Action<bool>)settings.ShowSettingsPanelMode, shop == "Settings");
        }

        // Popups, the game's own banner and the donut effect
        GameObject processing = Ui("Processing", canvas, 540, 960);
        Text("ProcessingText", processing, "Processing...");
        GameObject quit = Ui("Quit", canvas, 540, 960);
        GameObject quitPopup = Ui("QuitPopup", quit);
        Text("QuitText", quitPopup, "Quit the game?");
        Click("QuitYes", quitPopup, (Action)menu.QuitGame);
        Click("QuitNo", quitPopup, (Action)menu.ToggleQuit);
        // The banner is moved to (540, 120) after creation, and AdManager receives it as
        // InternalGameAd.
        Button banner = Click("InternalAd", canvas, (Action)ads.ExecuteBanner);
        banner.transform.localPosition = new Vector3(540, 120);
        ads.InternalGameAd = banner.gameObject;
        GameObject effect = Ui("CurrencyEffect", canvas, 540, 1200);
        // The effect writes into its own text and takes the Donuts label as its Target. The object
        // starts inactive.
        Add<CurrencyEffect>(effect, e =>
        {
            e.Text = effect.AddComponent<TMP_Text>();
            e.Target = donuts.transform;
        });
        effect.SetActive(false);

        // The restart and continue screens' buttons
        GameObject rewardButton = Click("Reward", restartButtons, (Action)menu.RequestAdCurrency).gameObject;
        Click("Restart", restartButtons, (Action)menu.RestartGame);
        Click("Home", restartButtons, (Action)menu.Home);
        Click("Share", restartButtons, (Action)menu.ShareScreenshot);
        // VideoMark is a child of the continue button, and the ContinueButton component receives
        // it.
        Button continueButton = Click("Continue", continueScreen, (Action)menu.RequestAdContinue);
        GameObject videoMark = Picture("VideoMark", continueButton.gameObject, "video").gameObject;
        Add<ContinueButton>(continueButton.gameObject, c => c.VideoMark = videoMark);
        Click("NoThanks", continueScreen, (Action)menu.ContinueToRestart);

        // The scripts' fields, as the scene sets them
        Add(game, g =>
        {
            g.CurrencyLabel = donuts;
            g.ScoreLabels = new List<TMP_Text> { score, restartScore };
            g.HighScoreLabels = new List<TMP_Text> { bestScore };
            g.LevelLabels = new List<TMP_Text> { level, restartLevel };
            g.HighLevelLabels = new List<TMP_Text> { bestLevel };
            g.FirstTimeHidden = new List<GameObject> { best };
            g.SoundsOption = sounds;
            g.VibroOption = vibration;
            g.currencyEffect = effect.GetComponent<CurrencyEffect>();
        });
        // Toggling a setting passes the new isOn value to GameController.
        sounds[0].onValueChanged.AddPersistentListener((Action<bool>)game.SetSounds);
        vibration[0].onValueChanged.AddPersistentListener((Action<bool>)game.SetVibration);
        Add(menu, m =>
        {
            m.MainMenu = main;
            m.SecondaryContainer = secondary;
            m.Ingame = ingame;
            m.HomeScreen = home;
            m.RestartScreen = restart;
            m.ContinueScreen = continueScreen;
            // Builds one SecondaryPanel per panel object, with Name taken from the object's name.
            m.Panels = new[] { skinsPanel, noSkinsPanel, settingsPanel }.Select(p => new MenuController.SecondaryPanel { Name = p.name, Panel = p }).ToArray();
            m.HighScore = newBest;
            m.ContinueProgress = progress;
            m.RewardButton = rewardButton;
            m.ContinueButton = continueButton.gameObject;
            m.CakeImage = cake;
            m.QuitPanel = quit;
            m.QuitPopup = quitPopup;
            m.ProcessingPanel = processing;
            m.mainCG = mainGroup;
            m.RewardTimer = giftTimer;
            m.GiftButton = gift.GetComponent<Image>();
        });
        Add(animator, a =>
        {
            a.MainParts = new[] { title.transform, play.transform, gift.transform, faces.transform, projectiles.transform, best.transform };
            a.CurrencySettings = topBar;
            a.Buttons = restartButtons;
        });
        // The height 2.31 matches the static targets and Conveyor1.
        Add<Gameplay>(world, g =>
        {
            g.slingshot = skeleton;
            g.Projectile = projectile;
            g.height = 2.31f;
            g.StaticTargets = statics;
            g.Conveyor1 = conveyor1;
            g.Conveyor2 = conveyor2;
            g.Lines = lines;
            // One more Target, with no parent and not among the roots, goes to Gameplay as Target.
            g.Target = TargetObject("Face", null, 0, 0).gameObject;
            g.TargetCount = targetCount;
            g.TargetIndicator = Picture("Indicator", null, "indicator").gameObject;
            g.RedOverlay = redOverlay;
            g.winEffect = win;
            g.splashEffect = splashEffect;
            g.PlusFive = plusFive;
        });
        skinMenu.Container = (RectTransform)view.transform;
        skinMenu.PagePrefab = pagePrefab;
        skinMenu.ButtonPrefab = skinButton.gameObject;
        skinMenu.BulletPrefab = bulletPrefab;
        skinMenu.PaginationContainer = pagination;
        skinMenu.scroller = scroller;
        skinMenu.PageTitle = pageTitle;
        skinMenu.SkinImage = skinImage;
        skinMenu.BuySkinButton = buySkin;
        skinMenu.buySkinButtonText = buySkinText;
        // VideoButton receives the VideosLeft text, while ButtonWatchVideo below receives the
        // button itself.
        skinMenu.VideoButton = videosLeft;
        skinMenu.Button50Currency = plus50;
        skinMenu.ButtonWatchVideo = watchVideo;
        skinMenu.InfoPanels = infoPanels;
        settings.NoAds = noAds;
        settings.AdFreeCont = adFree;
        settings.NoAdsPlus = noAdsPlus;
        settings.NoAdsPrice = noAdsPrice;
        settings.AdFreeContPrice = adFreePrice;
        settings.NoAdsPlusPrice = noAdsPlusPrice;
        settings.CurrencyPrice = packPrices;
        settings.CurrencyAmount = packAmounts;
        settings.RestorePurchases = restore.gameObject;
        settings.productsPanels = new List<GameObject> { offers, packs };
        settings.noNetworkPanels = noNetwork;
        settings.SettingsFrame = settingsFrame;
        settings.CurrencyFrame = currencyFrame;
        settings.PurchasesFrame = purchasesFrame;
        // Only these seven roots reach Engine, along with their children.
        return new[] { gameManager, managers, camera, eventSystem, controllers, world, canvas };
    }
}
