// Stand-in for the RevMob SDK: the session starts on the next frame; shown ads play at once. Its listener's
// messages go by SendMessage to the GameObject named in RevMob.Start.
using System.Collections.Generic;
using UnityEngine;

public interface IRevMobListener
{
    void SessionIsStarted();
    void SessionNotStarted(string revMobAdType);
    void AdDidReceive(string revMobAdType);
    void AdDidFail(string revMobAdType);
    void AdDisplayed(string revMobAdType);
    void UserClickedInTheAd(string revMobAdType);
    void UserClosedTheAd(string revMobAdType);
    void RewardedVideoLoaded();
    void RewardedVideoNotCompletelyLoaded();
    void RewardedVideoStarted();
    void RewardedVideoFinished();
    void RewardedVideoCompleted();
    void RewardedPreRollDisplayed();
    void VideoLoaded();
    void VideoNotCompletelyLoaded();
    void VideoStarted();
    void VideoFinished();
}

public class RevMob
{
    readonly string listener;

    RevMob(string gameObjectName) { listener = gameObjectName; }

    public static RevMob Start(Dictionary<string, string> appIds, string gameObjectName)
    {
        var revmob = new RevMob(gameObjectName);
        int frame = Time.frameCount;
        // Always starts the session on the next frame, whatever the ids; the real SDK contacts its
        // servers and can fail.
        Engine.AddTicker(() =>
        {
            if (Time.frameCount == frame)
                return true;
            revmob.Send("SessionIsStarted");
            return false;
        });
        return revmob;
    }

    internal void Send(params string[] messages)
    {
        foreach (string m in messages)
            GameObject.Find(listener).SendMessage(m);
    }

    public RevMobBanner CreateBanner() { return new RevMobBanner(); }
    public RevMobFullscreen CreateVideo() { return new RevMobFullscreen { revmob = this }; }
    public RevMobFullscreen CreateRewardedVideo() { return new RevMobFullscreen { revmob = this }; }
}

public class RevMobBanner
{
    /// <summary>
    /// Nothing appears, unlike a real banner.
    /// </summary>
    public void Show() { }
    public void Hide() { }
}

public class RevMobFullscreen
{
    internal RevMob revmob;

    public void ShowVideo()
    {
        Debug.Log("RevMob: video played");
        // Sent at once, within the call; the real video plays first.
        revmob.Send("VideoStarted", "VideoFinished");
    }

    public void ShowRewardedVideo()
    {
        Debug.Log("RevMob: rewarded video played");
        revmob.Send("RewardedVideoStarted", "RewardedVideoFinished", "RewardedVideoCompleted");
    }
}
