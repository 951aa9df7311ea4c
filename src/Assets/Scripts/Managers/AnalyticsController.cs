// Reports rewards and purchases to Unity Analytics and clicks on the game's own ads to its server.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking;

public class AnalyticsController : MonoBehaviour
{
    public enum PurchaseType { Reward, DailyReward }
    public enum IAPAction { NoAds, Currency }

    /// <summary>
    /// Only the first controller to wake becomes the instance; any later copy keeps running but is
    /// never reached through instance.
    /// </summary>
    public static AnalyticsController instance;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void SendPurchaseAction(PurchaseType type, string product)
    {
        // The event is named after the enum value, so PurchaseType.DailyReward sends an event
        // "DailyReward" whose "product" key holds the product string.
        Analytics.CustomEvent(type.ToString(), new Dictionary<string, object> { { "product", product } });
    }

    public void SendPurchaseAction(IAPAction action, string product)
    {
        Analytics.CustomEvent(action.ToString(), new Dictionary<string, object> { { "product", product } });
    }

    public void SendAdAction(int adId)
    {
        // The request runs as a coroutine on this behaviour, so deactivating or destroying this
        // GameObject stops the report midway.
        StartCoroutine(PostAdAction(adId));
    }

    IEnumerator PostAdAction(int adId)
    {
        UnityWebRequest www = UnityWebRequest.Post(Game.Network.BuildUrl(Game.Config.AdTrackEP), Game.Network.CreateFormAdTrack(adId));
        yield return www.SendWebRequest();
        // A failed report is only logged and the click is not sent again.
        if (www.isNetworkError || www.isHttpError)
            Debug.Log(www.error);
        // Reached after success and after failure alike, so the request is released either way.
        www.Dispose();
    }
}
