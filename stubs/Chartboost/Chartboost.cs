// Stand-in for the Chartboost SDK: a cached ad can be shown; shown, it plays through (a rewarded video rewards), then is dismissed.
using System;
using UnityEngine;

namespace ChartboostSDK;

public class CBLocation
{
    public static readonly CBLocation GameScreen = new CBLocation();
}

public static class Chartboost
{
    public static event Action<CBLocation, int> didCompleteRewardedVideo;
    public static event Action<CBLocation> didDismissRewardedVideo;
    static bool rewarded, interstitial;

    public static void cacheRewardedVideo(CBLocation location) => rewarded = true;
    public static bool hasRewardedVideo(CBLocation location) => rewarded;
    public static void cacheInterstitial(CBLocation location) => interstitial = true;
    public static bool hasInterstitial(CBLocation location) => interstitial;

    /// <summary>
    /// Completion (reward 1) and dismissal fire at once inside the call; the real SDK reports them
    /// after playback.
    /// </summary>
    public static void showRewardedVideo(CBLocation location)
    {
        rewarded = false;
        Debug.Log("Chartboost: rewarded video played");
        didCompleteRewardedVideo?.Invoke(location, 1);
        didDismissRewardedVideo?.Invoke(location);
    }

    public static void showInterstitial(CBLocation location)
    {
        interstitial = false;
        Debug.Log("Chartboost: interstitial played");
    }
}
