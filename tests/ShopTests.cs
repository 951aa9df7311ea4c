/*
 * Exercises purchases, rewarded videos, the game's own banner and connectivity handling from the
 * settings and shop screens. Purchases end in failure unless
 * UnityPurchasing.ApprovePurchasesForTests is set to true, which the approving tests do right
 * after launch.
 */
using System.Threading.Tasks;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    [Fact]
    public void SettingsShowThePricesAndAnUnpaidPurchaseLeavesTheAds()
    {
        App.Launch();
        string screen = App.Do("click Settings", "wait 1", "screen");
        Assert.Contains("NoAdsPrice: 1.99 USD", screen);
        Assert.Contains("Currency3Price: 2.99 USD", App.Do("click Back", "wait 1", "click Shop", "wait 1", "screen"));
        // With approval off, the no-ads purchase fails within 0.1 s: the processing overlay is
        // gone, the button stays enabled and ads stay on.
        screen = App.Do("click Back", "wait 1", "click Settings", "wait 1", "click NoAds", "wait 0.1", "screen");
        Assert.DoesNotContain("ProcessingText", screen);
        Assert.Contains("[NoAds]", screen);
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'no_ads'", App.Log.ToString());
        Assert.False(AdManager.instance.AdsRemoved());
    }

    [Fact]
    public void OfflineAPurchaseShowsTheConnectionWarning()
    {
        App.Launch();
        // The 5 s wait after going offline comes before the purchase, which then shows the
        // connection warning instead of processing.
        string screen = App.Do("offline", "wait 5", "click Settings", "wait 1", "click NoAds", "screen");
        Assert.DoesNotContain("ProcessingText", screen);
        Assert.Contains("Popup: Warning!: Please, check your internet connection. [OK]", App.Log.ToString());
    }

    [Fact]
    public void ApprovedPurchasesRemoveTheAdsAndAddDonuts()
    {
        App.Launch();
        UnityPurchasing.ApprovePurchasesForTests = true;
        string screen = App.Do("click Settings", "wait 1", "click NoAds", "wait 0.1", "screen");
        // A single no-ads purchase disables both no-ads buttons and leaves ad-free continues for
        // sale.
        Assert.Contains("[NoAds disabled]", screen);
        Assert.Contains("[NoAdsPlus disabled]", screen);
        Assert.Contains("[AdFreeContinues]", screen);
        // Currency1 adds 500 donuts to the starting 300.
        Assert.Contains("Donuts: 800", App.Do("click Back", "wait 1", "click Shop", "wait 1", "click Currency1", "wait 0.1", "screen"));
        Assert.Contains("Sound: buy", App.Log.ToString());
        App.Launch(fresh: false);
        Assert.True(AdManager.instance.AdsRemoved());
    }

    [Fact]
    public void AdFreeContinuesNeedNoVideo()
    {
        App.Launch();
        UnityPurchasing.ApprovePurchasesForTests = true;
        App.Do("click Settings", "wait 1", "click AdFreeContinues", "wait 0.1", "click Back", "wait 1", "click Play", "wait 1");
        App.ReachLevel(3);
        App.Shoot(0);
        string screen = App.Do("wait 1", "screen");
        Assert.Contains("[Continue]", screen);
        Assert.DoesNotContain("VideoMark", screen);
        App.Do("click Continue", "wait 1");
        Assert.DoesNotContain(" played", App.Log.ToString());
        Assert.Equal(MenuController.GameStateEnum.StateIngame, MenuController.instance.GameState);
    }

    [Fact]
    public void RewardOnTheRestartScreenAddsFiftyDonutsButNeedsTheInternet()
    {
        App.Launch();
        App.Do("click Play", "wait 1");
        App.Shoot(0);
        Assert.Contains("Donuts: 350", App.Do("wait 1", "click Reward", "wait 1", "screen"));
        Assert.Contains("Analytics: Reward product=plus50fake", App.Log.ToString());
        // The handler counts only changes to offline, so exactly one such change must arrive
        // during 15 s without internet, while the Reward button is hidden.
        int offline = 0;
        System.Action<bool> count = hasInternet => offline += hasInternet ? 0 : 1;
        NetworkManager.ConnectivityChanged += count;
        Assert.DoesNotContain("[Reward]", App.Do("offline", "wait 15", "screen"));
        NetworkManager.ConnectivityChanged -= count;
        Assert.Equal(1, offline);
        App.Do("online", "wait 5");
        // Once these three components are destroyed, ConnectivityChanged must have no handler
        // left, and a rewarded video finishing afterwards leaves the donuts at 350.
        Object.Destroy(SkinMenu.instance);
        Object.Destroy(MenuController.instance);
        Object.Destroy(AdManager.instance);
        App.Do("wait 0.1");
        Assert.Null(NetworkManager.ConnectivityChanged);
        Chartboost.showRewardedVideo(CBLocation.GameScreen);
        Assert.Equal(350, GameController.instance.Currency);
    }

    [Fact]
    public void TheGamesOwnBannerOpensItsLinkAndIsTracked()
    {
        App.Launch();
        // A chance of 100 makes the game's own banner appear within 10 s; clicking it opens one of
        // two store pages and logs a tracking request with ad id 1 or 2.
        AdManager.instance.InternalAdChance = 100;
        Assert.Matches("InternalAd [ab].png", App.Do("wait 10", "screen"));
        App.Do("click InternalAd");
        Assert.Matches("Open URL: https://play.google.com/store/apps/details\\?id=com.valnelia.(cakerush|donutdrop)", App.Log.ToString());
        Assert.Matches("r=gamead/appaction.* appaction\\[ad_id\\]=[12] ", App.Log.ToString());
        AdManager.instance.InternalAdChance = 0;
        Game.Config.TestMode = true;
        // With the own banner off and test mode on, 30 s of banner rotation must finish within a
        // minute of real time and end on the ADMOB network.
        Assert.True(Task.Run(() => App.Do("wait 30")).Wait(60000), "the banner rotation hangs");
        Assert.Contains("Showing banner from network ADMOB", App.Log.ToString());
    }
}
