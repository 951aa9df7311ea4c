/*
 * Rotates banner, interstitial and rewarded video ads across the Google Mobile Ads, Unity Ads,
 * Chartboost and RevMob SDKs, plus in-house banners fetched from the game's server. InitAds runs
 * once loading reports completion. It gives each ad kind a random starting network, initializes
 * the SDKs and, unless an ad-removal purchase is stored, starts a timer that calls RotateAds. Show
 * calls walk the networks round-robin through IncrementNetwork until one has an ad ready. Rewarded
 * results from every SDK go back through the onRewardStart and onRewardComplete fields that
 * ShowRewardBasedVideo stores, so only one rewarded request is tracked at a time.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityEngine.UI;

using ChartboostSDK;

/// <summary>
/// Singleton component that is also the RevMob listener, so RevMob session and video events arrive
/// on the methods near the end of the class.
/// </summary>
public class AdManager : MonoBehaviour, IRevMobListener  {

    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static AdManager instance;

    /// <summary>
    /// Parsed server list of in-house ads; it stays null until RequestInternalAds succeeds, which
    /// is why RotateAds checks adsLoaded before indexing it.
    /// </summary>
    InternalAdContainer gameAds;
    /// <summary>
    /// True once the in-house list was received, even when it was empty.
    /// </summary>
    bool adsLoaded = false;
    /// <summary>
    /// Last value passed to ConnectivityChanged; RotateAds hides every banner while it is false,
    /// and it starts false.
    /// </summary>
    bool connected = false;

    /// <summary>
    /// Index into gameAds.data of the in-house ad shown last; ExecuteBanner opens that entry's
    /// link.
    /// </summary>
    int SelectedAd = 0;
    public GameObject InternalGameAd;
    Image InternalAdImage;
    /// <summary>
    /// Percentage chance, 0 to 100, that a rotation shows an in-house ad; with 20, a Random.value
    /// below 0.2 picks it.
    /// </summary>
    public float InternalAdChance = 20;

    /// <summary>
    /// Keys are platform names handed to RevMob.Start; values are read from the game config when
    /// the component is constructed.
    /// </summary>
    private Dictionary<string, string> REVMOB_APP_IDS = new Dictionary<string, string>
    {
        {"Android", Game.Config.RevMobAndroidId},
        {"IOS", Game.Config.RevMobIOSId},
    };

    /// <summary>
    /// Next network to try for each ad kind; each one advances on its own.
    /// </summary>
    AdNetworks currentNetworkRewarded;
    AdNetworks currentNetworkInterstitial;
    AdNetworks currentNetworkBanner;
    
    BannerView bannerView;
    RewardBasedVideoAd rewardBasedVideo;
    InterstitialAd interstitial;
    RevMob revmob;
    RevMobFullscreen rmInterstitial;
    RevMobFullscreen rmReward;
    RevMobBanner rmBanner;

    RectTransform bannerRect;

    /// <summary>
    /// Callbacks from the latest ShowRewardBasedVideo call; every SDK's reward handlers invoke
    /// them, and a new call replaces the previous pair.
    /// </summary>
    Action onRewardStart;
    Action<bool> onRewardComplete;
    /// <summary>
    /// Set when Chartboost reports a completed reward, so the dismissal that follows does not also
    /// report failure.
    /// </summary>
    bool chartboostRewarded;

    /// <summary>
    /// Values must stay contiguous from 0, because IncrementNetwork and RandomizeNetworks convert
    /// between index and network using the member count.
    /// </summary>
    enum AdNetworks
    {
        ADMOB = 0,
        UNITYADS = 1,
        CHARTBOOST = 2,
        REVMOB = 3,
    };

    /// <summary>
    /// Every AdMob load uses a plain request with no targeting options.
    /// </summary>
    private AdRequest GenerateRequestAdmob()
    {
        return new AdRequest.Builder().Build();
    }

    void Awake()
    {
        Debug.Log("AdMan Awake" + Time.realtimeSinceStartup.ToString());
        if (instance == null)
        {
            instance = this;
        }
    }

	// Use this for initialization
	void Start () {
        Debug.Log("AdMan Start" + Time.realtimeSinceStartup.ToString());
        // Subscribing here defers all SDK setup until loading finishes; CheckPurchase runs after
        // each purchase so an ad-removal buy stops banners at once.
        Loading.instance.LoadingComplete += InitAds;
        Purchaser.instance.PurchasePerformed += CheckPurchase;
    }

    void OnDestroy()
    {
        // Chartboost events are static, so without unsubscribing they would keep calling into this
        // destroyed component.
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didDismissRewardedVideo -= didFailRewardedVideo;
    }

    /// <summary>
    /// Advances to the next network in declaration order and wraps: with four members, REVMOB (3)
    /// becomes 4, which resets to 0, ADMOB. In test mode it pins the network to ADMOB instead.
    /// </summary>
    private void IncrementNetwork(ref AdNetworks network)
    {
        if (!Game.Config.TestMode)
        {
            int count = Enum.GetNames(typeof(AdNetworks)).Length;
            int index = (int)network;
            index++;
            if (index >= count)
                index = 0;
            network = (AdNetworks)index;
        }
        else
        {
            network = AdNetworks.ADMOB;
        }
    }

    private void RandomizeNetworks(ref AdNetworks network)
    {
        if (!Game.Config.TestMode)
        {
            int count = Enum.GetNames(typeof(AdNetworks)).Length;
            // Random.value 0.6 times 4 gives 2.4, floored to 2, which is CHARTBOOST.
            network = (AdNetworks)(int)(Math.Floor(UnityEngine.Random.value * count));
        }
        else
        {
            network = AdNetworks.ADMOB;
        }
    }

    private void InitAds()
    {
        string appId = "ADMOB_APP_ID";
        // Each ad kind starts on its own random network, or on ADMOB in test mode.
        RandomizeNetworks(ref currentNetworkBanner);
        RandomizeNetworks(ref currentNetworkRewarded);
        RandomizeNetworks(ref currentNetworkInterstitial);
        bannerRect = InternalGameAd.GetComponent<RectTransform>();
        // The in-house ad object stays hidden until RotateAds picks it; preserveAspect keeps
        // downloaded images undistorted whatever their size.
        InternalGameAd.SetActive(false);
        InternalAdImage = InternalGameAd.GetComponent<Image>();
        InternalAdImage.preserveAspect = true;
        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);
        MobileAds.SetiOSAppPauseOnBackground(true);

        //UnityAds
        Advertisement.Initialize(Game.Config.unityAdsId, Game.Config.TestMode);

        //REVMOB
        revmob = RevMob.Start(REVMOB_APP_IDS, "GameManager");

        // With ads removed, banners, the rotation timer and interstitials are never set up, while
        // rewarded video is still initialized below.
        if (!AdsRemoved())
        {
            InitBanner();
            // First rotation after 10 seconds, then every 15 seconds until CancelInvoke in
            // CheckPurchase.
            InvokeRepeating("RotateAds", 10, 15);
            RequestInterstitial();
            RequestBanner();
        }

        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDismissRewardedVideo += didFailRewardedVideo;

        // InitRewarded must run before RequestRewardedVideo, which calls LoadAd on the
        // rewardBasedVideo reference that InitRewarded sets.
        InitRewarded();
        RequestRewardedVideo();
    }

    /// <summary>
    /// On a connection, fetches the in-house list if it never loaded and reloads the AdMob banner.
    /// The new state is stored last, so RotateAds starts or stops showing banners on its next tick.
    /// </summary>
    void ConnectivityChanged(bool hasInternet)
    {
        if (hasInternet && !AdsRemoved())
        {
            if (!adsLoaded)
            {
                
                StartCoroutine(RequestInternalAds());
            }
            RequestBanner();
        }
       
        connected = hasInternet;
    }

    /// <summary>
    /// Zero means not measured yet. The first call after the banner exists asks AdMob for its pixel
    /// height, and later calls return that cached value.
    /// </summary>
    float BannerHeight = 0;
    public float GetBannerHeight()
    {
        if(BannerHeight == 0 && bannerView != null)
        {
            BannerHeight = bannerView.GetHeightInPixels();
        }
        return BannerHeight;
    }

    void CheckPurchase(string id)
    {
        if (AdsRemoved())
        {
            // CancelInvoke stops the RotateAds timer. Passing UNITYADS, which owns no banner,
            // makes HideBanner hide the AdMob, RevMob and in-house banners alike.
            CancelInvoke();
            HideBanner(AdNetworks.UNITYADS);
        }
    }

    public bool AdsRemoved()
    {
        // Either the no-ads or the no-ads-plus product counts, stored as the string "1"; missing
        // keys default to "0".
        return SPlayerPrefs.GetString(Purchaser.kProductNoAds, "0") == "1" || SPlayerPrefs.GetString(Purchaser.kProductNoAdsPlus, "0") == "1";
    }
    /// <summary>
    /// Continues are ad-free with either the no-ads-plus or the ad-free-continues product.
    /// </summary>
    public bool AdFreeContinues()
    {
        return SPlayerPrefs.GetString(Purchaser.kProductNoAdsPlus, "0") == "1" || SPlayerPrefs.GetString(Purchaser.kProductAdFreeContinues, "0") == "1";
    }

    void RotateAds()
    {
        if (connected)
        {
            // An in-house ad needs the list loaded and a roll below InternalAdChance; the network
            // banners are hidden first so only the in-house one shows.
            if (adsLoaded && UnityEngine.Random.value * 100 < InternalAdChance)
            {
                HideBanner(AdNetworks.UNITYADS);
                InternalGameAd.SetActive(true);
                // Random.value times the list length, floored, picks an entry; with 3 entries, 0.5
                // gives index 1.
                SelectedAd = (int)Math.Floor(UnityEngine.Random.value * gameAds.data.Length);
                StartCoroutine(DownloadBanner(Game.Config.DataUrl + "/" + gameAds.data[SelectedAd].file));
            }
            else
            {
                // Outside test mode this loop skips UNITYADS, CHARTBOOST and ADMOB, so it always
                // lands on REVMOB, the only remaining member. In test mode the network is already
                // ADMOB and the loop does not run.
                while (!Game.Config.TestMode && (currentNetworkBanner == AdNetworks.UNITYADS || currentNetworkBanner == AdNetworks.CHARTBOOST || currentNetworkBanner == AdNetworks.ADMOB))
                {
                    IncrementNetwork(ref currentNetworkBanner);
                }
                Debug.Log("Showing banner from network " + currentNetworkBanner.ToString());
                switch (currentNetworkBanner)
                {
                    case AdNetworks.ADMOB:
                        // Hides every banner except the one about to show.
                        HideBanner(AdNetworks.ADMOB);
                        if(bannerView != null)
                            bannerView.Show();
                        break;
                    case AdNetworks.REVMOB:
                        HideBanner(AdNetworks.REVMOB);
                        if(rmBanner != null)
                            rmBanner.Show();
                        break;
                }
                // Moves past the shown network; outside test mode the loop above brings it back to
                // REVMOB on the next tick.
                IncrementNetwork(ref currentNetworkBanner);
            }
            
        }
        else
        {
            // While offline, all banners and the in-house ad are hidden.
            HideBanner(AdNetworks.UNITYADS);
        }
    }

    IEnumerator RequestInternalAds()
    {
        // Posts the game's standard form fields to the ad endpoint and expects JSON whose data
        // array holds InternalAd entries.
        List<IMultipartFormSection> formData = Game.Network.CreateFormData();

        UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post(Game.Network.BuildUrl(Game.Config.AdEP), formData);
        yield return www.SendWebRequest();

        // On failure adsLoaded stays false, so the next ConnectivityChanged with a connection
        // retries.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            gameAds = JsonUtility.FromJson<InternalAdContainer>(www.downloadHandler.text);
            // An empty list sets the chance to 0, so RotateAds never indexes an empty array.
            if (gameAds.data == null || gameAds.data.Length == 0)
            {
                InternalAdChance = 0;
            }
            adsLoaded = true;
        }
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Fetches the image at url and sets it as the in-house banner sprite, pivoted at its center,
    /// but only when the download had no error; otherwise the previous sprite stays.
    /// </summary>
    IEnumerator DownloadBanner(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (String.IsNullOrEmpty(www.error))
        {
            Rect rect = new Rect(0, 0, www.texture.width, www.texture.height);
            Sprite sprite = Sprite.Create(www.texture, rect, new Vector2(0.5f, 0.5f));
            InternalAdImage.sprite = sprite;
        }
        www.Dispose();
        www = null;
    }

    void InitBanner()
    {
        string bannerId = "ADMOB_BANNER_AD_UNIT_ID";
        if (Game.Config.TestMode)
            bannerId = Game.Config.BannerAdUnitTestId;

        // One AdMob banner is created here and reused; RequestBanner only reloads its content.
        bannerView = new BannerView(bannerId, AdSize.SmartBanner, AdPosition.Bottom);
    }

    /// <summary>
    /// Hides every banner not belonging to newBanner and always hides the in-house ad; passing
    /// UNITYADS, which has no banner here, hides all of them.
    /// </summary>
    void HideBanner(AdNetworks newBanner)
    {
        if (newBanner != AdNetworks.ADMOB && bannerView != null)
        {
            bannerView.Hide();
        }

        if (newBanner != AdNetworks.REVMOB && rmBanner != null)
        {
            rmBanner.Hide();
        }
        InternalGameAd.SetActive(false);
    }

    /// <summary>
    /// Does nothing before InitBanner creates the view, as when ads are removed.
    /// </summary>
    void RequestBanner()
    {
        Debug.Log("Requesting banner!");
        AdRequest request = this.GenerateRequestAdmob();
        if (bannerView != null)
        {
            bannerView.LoadAd(request);
        }
    }

    public void ExecuteBanner()
    {
        // Opens the iOS link on iPhone and the Android link elsewhere, for the entry RotateAds
        // last picked, then reports its id to analytics. gameAds must be loaded, since SelectedAd
        // indexes its data.
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? gameAds.data[SelectedAd].link_ios : gameAds.data[SelectedAd].link_android);
        AnalyticsController.instance.SendAdAction(gameAds.data[SelectedAd].id);
    }

    void InitRewarded()
    {
        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        // The AdMob rewarded object is a shared instance, so these handlers are attached once
        // here.
        this.rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
    }

    void RequestRewardedVideo()
    {
        string adUnitId = "ADMOB_REWARDED_AD_UNIT_ID";
        if (Game.Config.TestMode)
            adUnitId = Game.Config.RewardedVideoTestId;

        // When an AdMob video is already loaded this returns early, which also skips the
        // Chartboost caching and RevMob creation below.
        if (this.rewardBasedVideo != null && this.rewardBasedVideo.IsLoaded())
        {
            return;
        }
        AdRequest request = this.GenerateRequestAdmob();
        // Load the rewarded video ad with the request.
        this.rewardBasedVideo.LoadAd(request, adUnitId);

        // ShowRewardBasedVideo later checks hasRewardedVideo for this same location.
        Chartboost.cacheRewardedVideo(CBLocation.GameScreen);

        if(revmob != null)
            this.rmReward = this.revmob.CreateRewardedVideo();
    }

    /// <summary>
    /// Tries up to 10 times, starting at currentNetworkRewarded. A network with nothing ready
    /// passes to the next, and ADMOB, CHARTBOOST and REVMOB also request a reload, so four networks
    /// get two or three tries each; in test mode all ten tries are AdMob. Success advances once
    /// more so the next call starts on the following network. Failure shows an error popup, and
    /// this method invokes neither callback.
    /// </summary>
    public void ShowRewardBasedVideo(Action onStart, Action<bool> onComplete)
    {
        this.onRewardStart = onStart;
        this.onRewardComplete = onComplete;

        bool success = false;
        for (int i = 0; i < 10; i++)
        {
            if (currentNetworkRewarded == AdNetworks.ADMOB)
            {
                Debug.Log("Trying admob...");
                if (this.rewardBasedVideo.IsLoaded())
                {
                    Debug.Log("Showing admob");
                    this.rewardBasedVideo.Show();
                    success = true;
                    break;
                }
                else
                {
                    Debug.Log("Admob not ready");
                    RequestRewardedVideo();
                    IncrementNetwork(ref currentNetworkRewarded);
                }
            }
            else if (currentNetworkRewarded == AdNetworks.UNITYADS)
            {
                Debug.Log("Trying unityads...");
                if (Advertisement.IsReady("rewardedVideo"))
                {
                    Debug.Log("Showing unityads");
                    ShowOptions options = new ShowOptions();
                    options.resultCallback = HandleShowResult;
                    Advertisement.Show("rewardedVideo", options);
                    success = true;
                    break;
                }
                else
                {
                    Debug.Log("Unityads not ready");
                    IncrementNetwork(ref currentNetworkRewarded);
                }
            }
            else if (currentNetworkRewarded == AdNetworks.CHARTBOOST)
            {
                Debug.Log("Trying chartboost...");
                if (Chartboost.hasRewardedVideo(CBLocation.GameScreen))
                {
                    Debug.Log("Showing chartboost");
                    Chartboost.showRewardedVideo(CBLocation.GameScreen);
                    success = true;
                    break;
                }
                else
                {
                    Debug.Log("Chartboost not ready");
                    RequestRewardedVideo();
                    IncrementNetwork(ref currentNetworkRewarded);
                }
            }
            else if (currentNetworkRewarded == AdNetworks.REVMOB)
            {
                Debug.Log("Trying revmob...");
                // A RevMob video counts as ready as soon as the object exists; it is not checked
                // for loaded content.
                if (rmReward != null)
                {
                    Debug.Log("Showing revmob");
                    rmReward.ShowRewardedVideo();
                    success = true;
                    break;
                }
                else
                {
                    Debug.Log("revmob not ready");
                    RequestRewardedVideo();
                    IncrementNetwork(ref currentNetworkRewarded);
                }
            }
        }
        if (!success)
        {
            MNPopup PopUp = new MNPopup("Error", "Failed to load ad");
            PopUp.AddAction("OK", () => { });
            PopUp.AddDismissListener(() => { });
            PopUp.Show();
        }
        else
        {
            IncrementNetwork(ref currentNetworkRewarded);
        }
    }

    /// <summary>
    /// AdMob reports the reward here; amount and type are only logged, and the caller learns only
    /// success.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
        if (onRewardComplete != null)
            onRewardComplete(true);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        if (onRewardStart != null)
            onRewardStart();
        MonoBehaviour.print("Reward video opened");
    }

    /// <summary>
    /// Loads the next AdMob video once this one closes, so one is ready for the next request.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("Reward video closed" );
        RequestRewardedVideo();
    }

    /// <summary>
    /// Fires for any failed AdMob load, including reloads started in the background, and reports
    /// false to the most recently stored callback.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoad(object sender, EventArgs args)
    {
        Debug.Log("Reward video failed");
        if (onRewardComplete != null)
            onRewardComplete(false);
    }

    /// <summary>
    /// Finished counts as a reward; Skipped and Failed both report false.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            onRewardComplete(true);
        }
        else if (result == ShowResult.Skipped)
        {
            onRewardComplete(false);
        }
        else if (result == ShowResult.Failed)
        {
            onRewardComplete(false);
        }
    }

    private void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        chartboostRewarded = true;
        onRewardComplete(true);
    }

    /// <summary>
    /// A dismissal after completion finds the flag set and reports nothing more; the flag is then
    /// cleared for the next video.
    /// </summary>
    private void didFailRewardedVideo(CBLocation location)
    {
        if (!chartboostRewarded)
            onRewardComplete(false);
        chartboostRewarded = false;
    }

    /// <summary>
    /// Keeps one AdMob interstitial: a loaded one is left as is, while an unloaded one is destroyed
    /// and replaced by a fresh object carrying the close handler.
    /// </summary>
    void RequestInterstitial()
    {
        string adUnitId = "ADMOB_INTERSTITIAL_AD_UNIT_ID";
        if (Game.Config.TestMode)
            adUnitId = Game.Config.InterstitialTestId;

        if(interstitial != null && interstitial.IsLoaded())
        {
            return;
        }
        if (interstitial != null)
            interstitial.Destroy();
        interstitial = new InterstitialAd(adUnitId);
        interstitial.OnAdClosed += HandleOnAdClosed;
        AdRequest request = this.GenerateRequestAdmob();
        interstitial.LoadAd(request);

        // As in the rewarded path, Chartboost and RevMob refresh only when AdMob needed a new
        // interstitial.
        Chartboost.cacheInterstitial(CBLocation.GameScreen);

        if (revmob != null)
        {
            rmInterstitial = revmob.CreateVideo();
        }
    }

    /// <summary>
    /// Destroys the closed interstitial and loads a replacement for the next ShowInterstitial.
    /// </summary>
    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        interstitial.Destroy();
        RequestInterstitial();
    }

    /// <summary>
    /// Same round-robin as ShowRewardBasedVideo but with the Unity Ads "video" placement. Failure
    /// after 10 tries is silent and leaves the network where the tries ended.
    /// </summary>
    public void ShowInterstitial()
    {
        bool success = false;
        for (int i = 0; i < 10; i++)
        {
            if (currentNetworkInterstitial == AdNetworks.ADMOB)
            {
                Debug.Log("Trying admob...");
                if (interstitial != null && interstitial.IsLoaded())
                {
                    Debug.Log("Showing admob");
                    interstitial.Show();
                    success = true;
                    break;
                }
                else
                {
                    Debug.Log("Admob not ready");
                    RequestInterstitial();
                    IncrementNetwork(ref currentNetworkInterstitial);
                }
            }
            else if (currentNetworkInterstitial == AdNetworks.UNITYADS)
            {
                Debug.Log("Trying unityads...");
                if (Advertisement.IsReady("video"))
                {
                    Debug.Log("Showing unityads");
                    Advertisement.Show("video");
                    success = true;
                    break;
                }
                else
                {
                    Debug.Log("Unityads not ready");
                    IncrementNetwork(ref currentNetworkInterstitial);
                }
            }
            else if (currentNetworkInterstitial == AdNetworks.CHARTBOOST)
            {
                Debug.Log("Trying chartboost...");
                if (Chartboost.hasInterstitial(CBLocation.GameScreen))
                {
                    Debug.Log("Showing chartboost");
                    Chartboost.showInterstitial(CBLocation.GameScreen);
                    success = true;
                    break;
                }
                else
                {
                    Debug.Log("Chartboost not ready");
                    RequestInterstitial();
                    IncrementNetwork(ref currentNetworkInterstitial);
                }
            }
            else if (currentNetworkInterstitial == AdNetworks.REVMOB)
            {
                Debug.Log("Trying revmob...");
                if (rmInterstitial != null)
                {
                    Debug.Log("Showing revmob");
                    rmInterstitial.ShowVideo();
                    success = true;
                    break;
                }
                else
                {
                    RequestInterstitial();
                    Debug.Log("Revmob not ready");
                    IncrementNetwork(ref currentNetworkInterstitial);
                }
            }
        }
        if (success)
        {
            IncrementNetwork(ref currentNetworkInterstitial);
        }
    }

    /// <summary>
    /// RevMob calls this when its session starts; it creates the banner, rewarded and fullscreen
    /// video objects whose presence the show methods test.
    /// </summary>
    public void SessionIsStarted()
    {
        Debug.Log("REVMOB: Session started.");
        if (revmob != null)
            rmBanner = revmob.CreateBanner();
        rmReward = revmob.CreateRewardedVideo();
        rmInterstitial = revmob.CreateVideo();
    }

    /// <summary>
    /// The remaining listener callbacks only log, apart from RewardedVideoCompleted and
    /// VideoFinished.
    /// </summary>
    public void SessionNotStarted(string revMobAdType)
    {
        Debug.Log("REVMOB: Session not started.");
    }

    public void AdDidReceive(string revMobAdType)
    {
        Debug.Log("REVMOB: Ad did receive.");
    }

    public void AdDidFail(string revMobAdType)
    {
        Debug.Log("REVMOB: Ad did fail.");
    }

    public void AdDisplayed(string revMobAdType)
    {
        Debug.Log("REVMOB: Ad displayed.");
    }

    public void UserClickedInTheAd(string revMobAdType)
    {
        Debug.Log("REVMOB: Ad clicked.");
    }

    public void UserClosedTheAd(string revMobAdType)
    {
        Debug.Log("REVMOB: Ad closed.");
    }

    public void RewardedVideoLoaded()
    {
        Debug.Log("REVMOB: RewardedVideoLoaded.");
    }

    public void RewardedVideoNotCompletelyLoaded()
    {
        Debug.Log("REVMOB: RewardedVideoNotCompletelyLoaded.");
    }

    public void RewardedVideoStarted()
    {
        Debug.Log("REVMOB: RewardedVideoStarted.");
    }

    public void RewardedVideoFinished()
    {
        Debug.Log("REVMOB: RewardedVideoFinished.");
    }

    public void RewardedVideoCompleted()
    {
        // A RevMob completion counts as a reward for the stored callback.
        onRewardComplete(true);
        Debug.Log("REVMOB: RewardedVideoCompleted.");
    }

    public void RewardedPreRollDisplayed()
    {
        Debug.Log("REVMOB: RewardedPreRollDisplayed.");
    }

    public void VideoLoaded()
    {
        Debug.Log("REVMOB: VideoLoaded.");
    }

    public void VideoNotCompletelyLoaded()
    {
        Debug.Log("REVMOB: VideoNotCompletelyLoaded.");
    }

    public void VideoStarted()
    {
        Debug.Log("REVMOB: VideoStarted.");
    }

    public void VideoFinished()
    {
        // Clearing the reference makes ShowInterstitial treat RevMob as not ready until
        // RequestInterstitial creates another video.
        rmInterstitial = null;
        Debug.Log("REVMOB: VideoFinished.");
    }

    /// <summary>
    /// Shapes for JsonUtility: field names must match the JSON keys, and Serializable is needed for
    /// it to fill them.
    /// </summary>
    [Serializable]
    private class InternalAdContainer
    {
        public InternalAd[] data;
    }

    [Serializable]
    private class InternalAd
    {
        /// <summary>
        /// file is a path appended to the data URL for the banner image, link_android and link_ios
        /// are opened on tap, and id is sent to analytics.
        /// </summary>
        public int id;
        public int type;
        public string name = String.Empty;
        public string file = String.Empty;
        public string link_android = String.Empty;
        public string link_ios = String.Empty;
    }
}
