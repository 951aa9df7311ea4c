/*
 * Checks the faces and projectiles menus: skins listed from the server, buying them with donuts or
 * videos, choosing them, and keeping that state in the data folder across relaunches, offline
 * included. Skin 1 is the default face, so Skin n shows face_(n-1).png.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SkinTests
{
    [Fact]
    public void FacesShowTheServersFacesOnPagesTitledByHowTheyAreBought()
    {
        App.Launch();
        string screen = App.Do("click Faces", "wait 1", "screen");
        foreach (string face in new[] { "face_default", "face_1.png", "face_2.png", "face_3.png", "face_4.png" })
            Assert.Contains("Skin " + face, screen);
        Assert.Contains("PageTitle: Buy for Donuts", App.Do("click NextPage", "screen"));
        // The third page is titled for videos, and one step back returns to the donut page.
        Assert.Contains("PageTitle: Watch Videos", App.Do("click NextPage", "click NextPage", "screen"));
        Assert.Contains("PageTitle: Buy for Donuts", App.Do("click PrevPage", "screen"));
    }

    [Fact]
    public void AChosenFaceAndProjectileShowInTheGame()
    {
        App.Launch();
        App.Do("click Faces", "wait 1", "click Skin 2", "click Back", "wait 1");
        Assert.Contains("Face face_1.png 0 2.3", App.Do("screen"));
        App.Do("click Projectiles", "wait 1", "click Skin 2", "click Back", "wait 1", "click Play", "wait 1");
        Assert.Contains("Projectile projectile_1.png", App.Do("screen"));
        // The chosen face also becomes the sprite of the targets on Line1.
        Assert.Equal("face_1.png", Engine.Find("Line1").First().GetComponentInChildren<Target>().Face.sprite.name);
    }

    [Fact]
    public void AFaceBoughtForDonutsCostsItsPriceAndStaysOwnedAndChosen()
    {
        App.Launch();
        // Skin 4's buy button is disabled at this point; Skin 3 costs 100 of the 300 starting
        // donuts, which leaves 200.
        Assert.Contains("[BuySkin disabled]", App.Do("click Faces", "wait 1", "click Skin 4", "screen"));
        string screen = App.Do("click Skin 3", "screen");
        Assert.Contains("SkinPrice: 100", screen);
        screen = App.Do("click BuySkin", "screen");
        Assert.Contains("Donuts: 200", screen);
        Assert.DoesNotContain("[BuySkin", screen);
        Assert.Contains("Sound: unlock", App.Log.ToString());
        App.Launch(fresh: false);
        // After the relaunch the bought face is still the chosen one, and its buy button stays
        // gone.
        Assert.Contains("Face face_2.png 0 2.3", App.Do("screen"));
        Assert.DoesNotContain("[BuySkin", App.Do("click Faces", "wait 1", "click Skin 3", "screen"));
    }

    [Fact]
    public void AFaceBoughtWithVideosCountsThemDownAcrossRestarts()
    {
        App.Launch();
        Assert.Contains("VideosLeft: 2 VIDEOS LEFT", App.Do("click Faces", "wait 1", "click Skin 5", "screen"));
        Assert.Contains("VideosLeft: 1 VIDEOS LEFT", App.Do("click WatchVideo", "screen"));
        // Each watched video lowers VideosLeft in the saved skins.dat, so the count of 1 survives
        // the relaunch, and the second video then unlocks and selects face_4.
        Assert.Contains("\"id\":4,\"category\":\"faces\",\"file\":\"face_4.png\",\"PriceType\":2,\"Price\":0,\"VideosLeft\":1", App.DataFile("skins.dat"));
        App.Launch(fresh: false);
        App.Do("click Faces", "wait 1", "click Skin 5", "click WatchVideo");
        Assert.Contains("Face face_4.png 0 2.3", App.Do("click Back", "wait 1", "screen"));
    }

    [Fact]
    public void PlusFiftyGivesDonutsForAVideo()
    {
        App.Launch();
        Assert.Contains("Donuts: 350", App.Do("click Faces", "wait 1", "click Plus50", "screen"));
        var results = new List<bool>();
        for (int network = 0; network < 4; network++)
            AdManager.instance.ShowRewardBasedVideo(() => { }, results.Add);
        Assert.Equal(new[] { true, true, true, true }, results);
    }

    [Fact]
    public void SkinsFromAnEarlierStartAreListedOffline()
    {
        App.Launch();
        App.Launch(fresh: false, online: false);
        // The first, online launch saves five skins, and the offline relaunch must list all five,
        // counted as occurrences of [Skin].
        Assert.Equal(5, App.Do("click Faces", "wait 1", "screen").Split("[Skin]").Length - 1);
    }

    [Fact]
    public void AFirstStartOfflineHasNoSkinsButKeepsTheDefaultFace()
    {
        App.Launch(online: false);
        // With no saved list and no connection the menu shows this notice, while the home scene
        // still shows face_default.
        Assert.Contains("NoSkins: Connect to the internet to get new skins.", App.Do("click Faces", "wait 1", "screen"));
        Assert.Contains("Face face_default 0 2.3", App.Do("screen"));
    }
}
