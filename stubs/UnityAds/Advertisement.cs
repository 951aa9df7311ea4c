// Stand-in for Unity Ads (UnityEngine.Advertisements): placements are ready once initialized; a shown ad finishes.
using System;

namespace UnityEngine.Advertisements;

public enum ShowResult { Failed, Skipped, Finished }

public class ShowOptions
{
    public Action<ShowResult> resultCallback;
}

public static class Advertisement
{
    static bool initialized;

    public static void Initialize(string gameId, bool testMode) => initialized = true;
    public static bool IsReady(string placementId) => initialized;
    public static void Show(string placementId) => Show(placementId, new ShowOptions());

    public static void Show(string placementId, ShowOptions options)
    {
        Debug.Log("Unity Ads: " + placementId + " played");
        // Finished is reported at once, even without Initialize; real Unity Ads can also report
        // Skipped or Failed.
        options.resultCallback?.Invoke(ShowResult.Finished);
    }
}
