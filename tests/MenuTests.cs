/*
 * Drives the home, settings, quit, gift and share screens through typed commands, then checks the
 * printed screen text and the captured log. App.Launch empties the data folder unless fresh is
 * false, so anything that survives a relaunch here comes from what the game saved itself.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void HomeAfterALossBringsBackTheHomeScreen()
    {
        App.Launch();
        App.Do("click Play", "wait 1");
        // Shoot(0) taps only when no target will land near the slingshot, so this shot misses and
        // ends the game; that is how these tests reach the restart screen.
        App.Shoot(0);
        string screen = App.Do("wait 1", "click Home", "wait 1", "screen");
        foreach (string button in new[] { "[Play]", "[Gift]", "[Faces]", "[Projectiles]", "[Settings]", "[Shop]" })
            Assert.Contains(button, screen);
        Assert.DoesNotContain("[Restart]", screen);
        Assert.DoesNotContain("\nLevel: ", screen);
    }

    [Fact]
    public void BackClosesPanelsLeavesTheRestartScreenAndAsksBeforeQuitting()
    {
        App.Launch();
        Assert.Contains("[Back]", App.Do("click Settings", "wait 1", "screen"));
        Assert.DoesNotContain("[Back]", App.Do("back", "wait 1", "screen"));
        App.Do("click Play", "wait 1");
        App.Shoot(0);
        Assert.Contains("[Play]", App.Do("wait 1", "back", "wait 1", "screen"));
        // From the restart screen, back returns home, and a second back opens the quit question
        // instead of quitting.
        Assert.Contains("QuitText: Quit the game?", App.Do("back", "wait 1", "screen"));
        Assert.DoesNotContain("QuitText", App.Do("click QuitNo", "wait 1", "screen"));
        App.Do("back", "wait 1", "click QuitYes");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TheGiftGivesDonutsOnlyOnceItsTimeIsUp()
    {
        App.Launch();
        Assert.Contains("Donuts: 300", App.Do("click Gift", "wait 1", "screen"));
        // Writing the stored time ten hours back, in the invariant month-first format, makes the
        // gift ready on the relaunch; claiming it adds 150 donuts and restarts the timer at nine
        // hours, 32400 s, or 8:59:59 if a second has passed.
        SPlayerPrefs.SetString("LTR", DateTime.Now.AddHours(-10).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
        App.Launch(fresh: false);
        Assert.DoesNotContain("GiftTimer", App.Do("screen"));
        string screen = App.Do("click Gift", "wait 2", "screen");
        Assert.Contains("Donuts: 450", screen);
        Assert.Matches("GiftTimer: (9:00:00|8:59:59)", screen);
        Assert.Contains("Notification 1 in 32400 s", App.Log.ToString());
    }

    [Fact]
    public void ShareSharesAScreenshot()
    {
        App.Launch();
        App.Do("click Play", "wait 1");
        App.Shoot(0);
        App.Do("wait 1", "click Share", "wait 0.5");
        Assert.Contains("Share: " + Path.Combine(Application.persistentDataPath, "screenshot.png"), App.Log.ToString());
    }

    [Fact]
    public void SoundsAndVibrationSwitchedOffStayOff()
    {
        App.Launch();
        // Both switches are flipped off before a relaunch that keeps the data, so the later hit
        // and miss would log a sound and a vibration only if the settings were not saved.
        Assert.Contains("[Sounds off]", App.Do("click Settings", "wait 1", "click Sounds", "click Vibration", "screen"));
        App.Launch(fresh: false);
        Assert.Contains("[Vibration off]", App.Do("click Settings", "wait 1", "screen"));
        App.Do("click Back", "wait 1", "click Play", "wait 1");
        App.Shoot();
        App.Shoot(0);
        Assert.DoesNotContain("Sound: ", App.Log.ToString());
        Assert.DoesNotContain("Vibrate", App.Log.ToString());
    }
}
