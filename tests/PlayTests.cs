/*
 * Plays the slingshot game through commands and App.Shoot, checking score, levels, indicators,
 * sounds, game over, continues, restart and interstitials. Later levels are reached by hitting
 * every face of each earlier level, so each one costs its shots. One test sets
 * GameController.instance.Level and another reskins a target, to reach their case without that
 * play.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    [Fact]
    public void StartShowsTheHomeScreenWithItsDonutsGiftTimerAndPlay()
    {
        App.Launch();
        string screen = App.Do("screen");
        Assert.Contains("Donuts: 300", screen);
        Assert.Matches("GiftTimer: [89]:[0-5][0-9]:[0-5][0-9]", screen);
        Assert.Contains("[Play]", screen);
        Assert.Contains("Notification 1 in 32400 s: Doooughnuts!", App.Log.ToString());
        // A wait without a duration and a click with an extra word both print the command list in
        // reply.
        Assert.Contains("commands: ", App.Do("wait"));
        Assert.Contains("commands: ", App.Do("click Play x"));
    }

    [Fact]
    public void AHitScoresAndFillsAnIndicator()
    {
        App.Launch();
        string screen = App.Do("click Play", "wait 1", "screen");
        Assert.Contains("Level: 1", screen);
        Assert.Equal(8, Engine.Find("Indicator").Count());
        Assert.True(App.Shoot().IsBroken());
        Assert.Contains("Score: 1", App.Do("screen"));
        // Exactly one of the eight indicators drops its red channel below 0.5 after one hit.
        Assert.Single(Engine.Find("Indicator"), i => i.GetComponent<Image>().color.r < 0.5f);
        Assert.Contains("Sound: splash", App.Log.ToString());
        // Replacing the first clip of the splash effect makes the next hit log drip, so the hit
        // sound is taken from that list when the hit happens.
        App.Find<ParticleEffect>("SplashEffect").sounds[0] = new AudioClip { name = "drip" };
        App.Shoot();
        Assert.Contains("Sound: drip", App.Log.ToString());
    }

    [Fact]
    public void AMissEndsTheGameAndTheHighScoreIsUploadedAndKept()
    {
        App.Launch();
        App.Do("click Play", "wait 1");
        App.Shoot();
        App.Shoot(0);
        // One hit then a miss gives a score of 1, which is reported to the leaderboard, shown as a
        // new best and still shown as BestScore after a relaunch.
        string screen = App.Do("wait 1", "screen");
        Assert.Contains("[Restart]", screen);
        Assert.Contains("NewBest: New best!", screen);
        Assert.Contains("Social: score 1 reported to smash_friends_high_score", App.Log.ToString());
        Assert.Contains("Vibrate", App.Log.ToString());
        App.Launch(fresh: false);
        Assert.Contains("BestScore: 1", App.Do("screen"));
    }

    [Fact]
    public void ClearingEveryFaceStartsTheNextLevel()
    {
        App.Launch();
        App.Do("click Play", "wait 1");
        App.ReachLevel(2);
        Assert.Contains("Level: 2", App.Do("screen"));
        // Level 1 has eight faces and ReachLevel shoots once per face, so clearing it scores 8.
        Assert.Equal(8, GameController.instance.Score);
    }

    [Fact]
    public void FromLevelSixTheSecondLineGetsItsOwnSpecial()
    {
        App.Launch();
        App.Do("click Play", "wait 1");
        GameController.instance.Level = 6;
        App.ReachLevel(7);
        Transform line = Engine.Find("Line2").First().transform;
        // The first child of Line2 is sampled 60 times, 0.5 s apart; the test needs at least one
        // negative step and one positive step under 10, so at level 7 that line moves both ways.
        var steps = Enumerable.Range(0, 60).Select(_ =>
        {
            float x = line.Cast<Transform>().First().localPosition.x;
            App.Do("wait 0.5");
            return line.Cast<Transform>().First().localPosition.x - x;
        }).ToList();
        Assert.Contains(steps, s => s < 0);
        Assert.Contains(steps, s => s > 0 && s < 10);
    }

    [Fact]
    public void ABonusFromLevelFourGivesFiveDonuts()
    {
        App.Launch();
        App.Do("click Play", "wait 1");
        App.ReachLevel(4);
        App.Shoot(2);
        // A type 2 target, the bonus, adds five donuts to the 300 of a fresh install.
        Assert.Contains("Donuts: 305", App.Do("screen"));
        Assert.Contains("Sound: bonus", App.Log.ToString());
    }

    [Fact]
    public void ABombHitEndsTheGame()
    {
        App.Launch();
        App.Do("click Play", "wait 1");
        Target bomb = Engine.Find("Line1").First().GetComponentInChildren<Target>();
        // The first target on Line1 is reskinned as type 3, so Shoot(3) aims at it, and
        // Assert.Same checks that this very target was hit.
        bomb.UpdateSkin(3);
        Assert.Same(bomb, App.Shoot(3));
        Assert.Contains("[Restart]", App.Do("wait 1", "screen"));
    }

    [Fact]
    public void LosingFromLevelThreeOffersOneContinuePaidByAVideo()
    {
        App.Launch();
        App.Do("click Play", "wait 1");
        App.ReachLevel(3);
        App.Shoot(0);
        string screen = App.Do("wait 1", "screen");
        Assert.Contains("[Continue]", screen);
        Assert.Contains("VideoMark video", screen);
        App.Do("click Continue", "wait 1");
        Assert.Contains(" played", App.Log.ToString());
        App.Shoot();
        // Clearing levels 1 and 2 scores 16, so 17 after one more hit shows the continue kept the
        // score.
        Assert.Equal(17, GameController.instance.Score);
        App.Shoot(0);
        screen = App.Do("wait 1", "screen");
        Assert.DoesNotContain("[Continue]", screen);
        Assert.Contains("[Restart]", screen);
    }

    [Fact]
    public void AContinueNotTakenRunsOutToTheRestartScreen()
    {
        App.Launch();
        App.Do("click Play", "wait 1");
        App.ReachLevel(3);
        App.Shoot(0);
        Assert.Contains("[NoThanks]", App.Do("wait 1", "screen"));
        // With no choice made, the continue offer ends within six seconds and falls through to the
        // restart screen.
        string screen = App.Do("wait 6", "screen");
        Assert.DoesNotContain("[Continue]", screen);
        Assert.Contains("[Restart]", screen);
    }

    [Fact]
    public void RestartPlaysAgainFromLevelOne()
    {
        App.Launch();
        App.Do("click Play", "wait 1");
        App.ReachLevel(2);
        App.Shoot(0);
        string screen = App.Do("wait 1", "click Restart", "wait 1", "screen");
        Assert.Contains("Level: 1", screen);
        Assert.Contains("Score: 0", screen);
        App.Shoot();
        Assert.Equal(1, GameController.instance.Score);
    }

    [Fact]
    public void EveryThirdGameLostShowsAnInterstitialUnlessAdsAreRemoved()
    {
        App.Launch();
        App.Do("click Play", "wait 1");
        for (int game = 1; game <= 6; game++)
        {
            if (game == 4)
                SPlayerPrefs.SetString(Purchaser.kProductNoAds, "1");
            App.Shoot(0);
            App.Do("wait 1", "click Restart", "wait 1");
            // The log is only replaced by Launch, so the count is a running total: 0 after games 1
            // and 2, then 1, because the no-ads key set before game 4 stops any further
            // interstitial.
            Assert.Equal(game >= 3 ? 1 : 0, App.Log.ToString().Split('\n').Count(l => l.StartsWith("Showing interstitial")));
        }
    }
}
