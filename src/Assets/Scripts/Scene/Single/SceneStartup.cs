/*
 * Boots the game from the first scene. Start makes a persistent root that survives scene loads,
 * sets up logging, texture quality, frame rate and DOTween, then takes one of two paths. Either it
 * runs a DOTween sequence of splash logos faded through a black overlay, with the heavy manager
 * setup done while a logo is showing, or it creates the managers at once. Both paths end in
 * FinishInitialization, which starts the music and loads the chosen scene, so it must follow
 * InitPersistentObjects.
 */
using DG.Tweening;
using UnityEngine;

public class SceneStartup : SceneBase {

    // --- Public Fields ---
    public tk2dSpriteFromTexture splashSprite;
    public SceneType sceneToLoad;

    // --- Constants ---
    private const float SPLASH_FADE_TWEEN_TIME_SECONDS = 0.5f;
    private const float SPLASH_LOGO_SHOW_DURATION_SECONDS = 1.5f;

    // --- Components ---
    private tk2dSlicedSprite mDarknessOverlay;

    // --- Other ---
    private GameObject mPersistentParent;

    private void Awake() {
        Input.gyro.enabled = false;
        DoubleExtensions.Init();
    }

    protected override void Start() {
        // Every singleton below is parented here, which keeps the managers alive across scene
        // changes.
        mPersistentParent = new GameObject("Persistent");
        DontDestroyOnLoad(mPersistentParent);

        // Session is created first because the calls that follow log through it.
        Singleton<Session>.EnsureExists(mPersistentParent);

        Session.Log("Screen resolution: {0} x {1}", Screen.width, Screen.height);
        SRDebug.Init();

        InitAssetQuality();

        Application.targetFrameRate = 60;

        Session.Log("Init DOTween");
        DOTween.Init();

        FinishStart();

        base.Start();
    }

    /// <summary>
    /// With the splash off, the managers are built and the next scene is loaded in the same frame.
    /// </summary>
    private void FinishStart() {
        Session.Log("SceneStartup.FinishStart Screen: {0} x {1}, Screen.orientation: {2}", Screen.width, Screen.height, Screen.orientation);
        if (Constants.SHOW_SPLASH_SCREEN) {
            HandleSplashLogos();
        } else {
            Session.Log("SceneStartup.FinishStart not showing splash screen");
            InitPersistentObjects();
            FinishInitialization();
        }
    }

    /// <summary>
    /// Uses the PlayerDataManager and scene manager singletons, which only exist after
    /// InitPersistentObjects has run.
    /// </summary>
    private void FinishInitialization() {

        // Begin playing background song/music
        Singleton<PlayerDataManager>.Instance.PlaySong("bg_music");

        string sceneName = sceneToLoad.ToString();
        Singleton<SceneManagerFentatra>.Instance.ChangeScene(sceneName, false);
    }


    private void InitAssetQuality() {
        // Chooses by the shorter screen side: 720x1280 gives 720, so "2x"; 1080x1920 gives 1080,
        // so "4x".
        int smallestDimension = Mathf.Min(Screen.width, Screen.height);
        string quality = string.Empty;
        if (smallestDimension <= 900) 
        {
            quality = "2x";
            Constants.TEXTURE_QUALITY = 2;
        } else {
            quality = "4x";
            Constants.TEXTURE_QUALITY = 4;
        }
        // Picks which tk2d asset variant is loaded; Constants.TEXTURE_QUALITY is set to match so
        // later code can load the right logo size.
        tk2dSystem.CurrentPlatform = quality;
        Session.Log("Asset Quality: {0}", quality);
    }

    /// <summary>
    /// Without the publisher logo the steps after the logo callback take 0.1 + 0.5 + 1.5 + 0.5 =
    /// 2.6 s, plus whatever time the manager setup takes.
    /// </summary>
    private void HandleSplashLogos() {
        Session.Log("SceneStartup.HandleSplashLogos");
        CreateDarknessOverlay();

        Sequence splashSequence = DOTween.Sequence();
        splashSequence.AppendCallback(InitCompanyLogo);
        splashSequence.AppendInterval(0.1f); // Wait a tiny bit for the splash logo to be initialized, positioned, etc.
        splashSequence.Append(DOTween.To(() => mDarknessOverlay.color, x => mDarknessOverlay.color = x, Color.clear, SPLASH_FADE_TWEEN_TIME_SECONDS)); // Fade out dark overlay, so that we see the splash logo
        // Runs while the overlay is clear, so any frame stall from setup falls while the logo is
        // on screen.
        splashSequence.AppendCallback(InitPersistentObjects); // Initialize much of the heavy stuff now while the splash is showing
        splashSequence.AppendInterval(SPLASH_LOGO_SHOW_DURATION_SECONDS); // Wait for player to see the company logo for a moment
        splashSequence.Append(DOTween.To(() => mDarknessOverlay.color, x => mDarknessOverlay.color = x, Color.black, SPLASH_FADE_TWEEN_TIME_SECONDS)); // Fade back in the darkness overlay
        if (Constants.SHOW_PUBLISHER_LOGO) {
            // Show publisher logo also
            splashSequence.AppendCallback(InitPublisherLogo); // Delaying this load until necessary because it's not used by default, and this greatly helps reduce startup time
            splashSequence.Append(DOTween.To(() => mDarknessOverlay.color, x => mDarknessOverlay.color = x, Color.clear, SPLASH_FADE_TWEEN_TIME_SECONDS)); // Fade out dark overlay, so that we see the splash logo
            splashSequence.AppendInterval(SPLASH_LOGO_SHOW_DURATION_SECONDS); // Wait for player to see the company logo for a moment
            splashSequence.Append(DOTween.To(() => mDarknessOverlay.color, x => mDarknessOverlay.color = x, Color.black, SPLASH_FADE_TWEEN_TIME_SECONDS)); // Fade back in the darkness overlay
        }

        // Runs with the overlay black again, so the scene change happens behind it.
        splashSequence.AppendCallback(FinishInitialization); // Start playing the game!
    }

    private void CreateDarknessOverlay() {
        mDarknessOverlay = Helpers.CreateInstance<tk2dSlicedSprite>("SplashScreenDarknessOverlay", this.transform);
        // The 4-unit size and -2 offset overhang each screen edge by 2, leaving no gap along the
        // borders.
        mDarknessOverlay.dimensions = new Vector2(Helpers.ScreenExtentsWidth + 4, Helpers.ScreenExtentsHeight + 4);
        mDarknessOverlay.transform.SetLocalPositionXY(-2, -2);
        mDarknessOverlay.gameObject.SetActive(true);
    }

    private void InitCompanyLogo() {

        Texture logoTexture = null;
        // Quality 1 or 2 uses the 2x texture at 2 pixels per meter; anything else uses 4x at 4.
        if (Constants.TEXTURE_QUALITY == 1 || Constants.TEXTURE_QUALITY == 2) {
            splashSprite.spriteCollectionSize.pixelsPerMeter = 2;
            logoTexture = Resources.Load("company_logo_2x") as Texture;
        } else {
            splashSprite.spriteCollectionSize.pixelsPerMeter = 4;
            logoTexture = Resources.Load("company_logo_4x") as Texture;
        }

        splashSprite.texture = logoTexture;
        // ForceBuild rebuilds the sprite from the newly assigned texture before it is centered.
        splashSprite.ForceBuild();

        splashSprite.transform.SetPositionXY(Helpers.ScreenCenterX, Helpers.ScreenCenterY);
    }

    private void InitPublisherLogo() {
        // The company logo texture is kept here so it can be unloaded once the sprite no longer
        // points at it.
        Texture currentTexture = splashSprite.texture;

        Texture logoTexture = null;
        // Leaves pixelsPerMeter as InitCompanyLogo set it, so the publisher textures are drawn at
        // the same scale.
        if (Constants.TEXTURE_QUALITY == 1 || Constants.TEXTURE_QUALITY == 2) {
            logoTexture = Resources.Load("publisher_logo_2x") as Texture;
        } else {
            logoTexture = Resources.Load("publisher_logo_4x") as Texture;
        }
        splashSprite.texture = logoTexture;
        splashSprite.ForceBuild();

        splashSprite.transform.SetPositionXY(Helpers.ScreenCenterX, Helpers.ScreenCenterY);

        Resources.UnloadAsset(currentTexture);
    }

    /// <summary>
    /// Creation order matters: SpriteCollectionManager comes before the UI collection load, and
    /// PlayerDataManager comes before the analytics setting reads it.
    /// </summary>
    private void InitPersistentObjects() {
        Session.Log("Creating ErrorHandler");
        Singleton<ErrorHandler>.EnsureExists(mPersistentParent);

        Session.Log("Creating AdMediationManager");
        Singleton<AdMediationManagerBase>.EnsureExists(mPersistentParent);

        tk2dUIManager tk2dUiManager = Helpers.CreateInstance<tk2dUIManager>("tk2dUiManagerCustom");

        Session.Log("Creating SpriteCollectionManager");
        Singleton<SpriteCollectionManager>.EnsureExists(mPersistentParent);
        
        Session.Log("Creating DefDataManager");
        Singleton<DefDataManager>.EnsureExists(mPersistentParent);

        // The early return skips every manager created after this point.
        if (Singleton<PlayerDataManager>.exists) {
            Debug.LogError("SceneStartup - attempted to init PlayerDataManager, but it already exists -> this is likely due to someone accessing it somewhere before this point, which should not be happening!");
            return;
        }

        Session.Log("Creating PlayerDataManager");
        Singleton<PlayerDataManager>.EnsureExists(mPersistentParent);

        Session.Log("Creating all UI managers");
        Singleton<ModalDialogManager>.EnsureExists(mPersistentParent);
        Singleton<PopupManager>.EnsureExists(mPersistentParent);
        Singleton<CalloutManager>.EnsureExists(mPersistentParent);
        Singleton<NotificationManager>.EnsureExists(mPersistentParent);
        Singleton<TutorialManager>.EnsureExists(mPersistentParent);

        if (Constants.ALLOW_ANALYTICS) {
            Session.Log("Creating AnalyticsManager");
            Singleton<AnalyticsManager>.EnsureExists(mPersistentParent);
            // Analytics logging follows the player's saved preference, which is why
            // PlayerDataManager must already exist.
            Constants.LOG_ANALYTICS = Singleton<PlayerDataManager>.Instance.allowAnalytics;
        } else {
            Constants.LOG_ANALYTICS = false;
        }

        Session.Log("Creating SceneManagerFentatra");
        Singleton<SceneManagerFentatra>.EnsureExists(mPersistentParent);

        Session.Log("Creating GameCenterManagerBase");
        Singleton<GameCenterManagerBase>.EnsureExists(mPersistentParent);

        Session.Log("Creating IapManager");
        Singleton<IapManager>.EnsureExists(mPersistentParent);

        Session.Log("Creating PlayFabManager");
        Singleton<PlayFabManager>.EnsureExists(mPersistentParent);

        Session.Log("Loading UiSpriteCollection");
        Singleton<SpriteCollectionManager>.Instance.LoadSpriteCollection(SpriteCollectionType.Ui, "UiSpriteCollection", "white", "GameHud", "2dUi");

        Session.Log("Creating DiggerDetailsSpineManager");
        Singleton<DiggerDetailsSpineManager>.EnsurePrefab("DiggerDetailsSpineManager", mPersistentParent);

        Session.Log("Creating TapjoyManager");
        Singleton<TapjoyManager>.EnsureExists(mPersistentParent);

        Session.Log("Done initializing persistent objects");
    }

    private void OnDestroy() {
        
    }
}
