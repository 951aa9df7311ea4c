// Stand-in for AdMob (GoogleMobileAds.Api): an ad is ready once requested; shown, it plays at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api;

public static class MobileAds
{
    public static void Initialize(string appId) { }
    public static void SetiOSAppPauseOnBackground(bool pause) { }
}

public class AdRequest
{
    public class Builder
    {
        public AdRequest Build() => new AdRequest();
    }
}

public class AdSize
{
    public static readonly AdSize SmartBanner = new AdSize();
}

public enum AdPosition { Bottom }

public class Reward
{
    public string Type;
    public double Amount;
}

public class BannerView
{
    public BannerView(string adUnitId, AdSize size, AdPosition position) { }
    public void LoadAd(AdRequest request) { }
    public void Show() { }
    public void Hide() { }

    // A smart banner is 32, 50 or 90 dp high, by the screen's height in dp.
    public float GetHeightInPixels()
    {
        float density = Screen.dpi / 160, dp = Screen.height / density;
        return (dp > 720 ? 90 : dp > 400 ? 50 : 32) * density;
    }
}

public class RewardBasedVideoAd
{
    static RewardBasedVideoAd instance;
    public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());
    public event EventHandler<EventArgs> OnAdFailedToLoad, OnAdOpening, OnAdClosed;
    public event EventHandler<Reward> OnAdRewarded;
    bool loaded;

    public bool IsLoaded() => loaded;
    /// <summary>
    /// Ready at once with no network, unlike AdMob, which loads in the background and may raise
    /// OnAdFailedToLoad; this stub never raises that event.
    /// </summary>
    public void LoadAd(AdRequest request, string adUnitId) => loaded = true;

    public void Show()
    {
        loaded = false;
        Debug.Log("AdMob: rewarded video played");
        OnAdOpening?.Invoke(this, EventArgs.Empty);
        // All three events fire inside Show with a fixed reward of 10 "coins", whereas AdMob
        // raises them later while the user watches.
        OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 10 });
        OnAdClosed?.Invoke(this, EventArgs.Empty);
    }
}

public class InterstitialAd
{
    public event EventHandler<EventArgs> OnAdClosed;
    bool loaded;

    public InterstitialAd(string adUnitId) { }
    public bool IsLoaded() => loaded;
    public void LoadAd(AdRequest request) => loaded = true;
    public void Destroy() => loaded = false;

    public void Show()
    {
        loaded = false;
        Debug.Log("AdMob: interstitial played");
        OnAdClosed?.Invoke(this, EventArgs.Empty);
    }
}
