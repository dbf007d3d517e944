// Mobile players: taps, Tap texts, buy-amount buttons, the Android Bonus (ad, 3 hours of +50%), Rate and Buy.
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Each fact starts a game on a handheld platform and checks taps, buy-amount buttons, the ad bonus
/// and store links through Look and the save's fields.
/// </summary>
public class MobileTests
{
    [Fact]
    public void TapHitsMonsterAndButtonsWithTapTexts()
    {
        Host h = Play.Start(RuntimePlatform.Android);
        double hp = h.Game.S.MHp;
        // On Android a tap on the monster hurts it and floats a "-1" text.
        h.Run("click 350 0");
        Assert.True(h.Game.S.MHp < hp);
        Assert.Contains("label \"-1\"", h.Look());
        Play.Press(h, "Nexus Upgrades");
        Assert.Contains("label \"Increases Tap Damage.\"", h.Look());
        Assert.Equal("stone", h.Game.extracon);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void BuyAmountButtonsShowAndWork()
    {
        Host h = Play.Start(RuntimePlatform.WP8Player);
        h.Game.S.resource0 = 1000;
        Play.Press(h, "Nexus Upgrades");
        Assert.Contains("sprite buy10x at -440,135", h.Look());
        Assert.DoesNotContain("Left-Shift", h.Look());
        // Selecting buy10x makes the next upgrade click buy ten levels at once.
        h.Run("click -440 135");
        h.Run("click 535 345");
        Assert.Equal(10, h.Game.S.stoneclicklevel);
        h.Run("click 580 135");
        h.Game.S.chargestone = 1e6;
        h.Game.S.BuyHero(1);
        Play.Press(h, "Hero Upgrades");
        h.Run("click 0 -150");
        h.Run("click -375 255");
        Assert.Contains("sprite buy10x at -45,-320", h.Look());
        // The button cycles the buy amount, after which the hero panel shows buy5000.
        Play.Press(h, "Change Buy Amounts");
        Assert.Contains("sprite buy5000 at -45,-320", h.Look());
        Assert.True(wpvalues.istrialmode);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void BonusWatchGivesFiftyPercentAndDontWatchCloses()
    {
        Host h = Play.Start(RuntimePlatform.Android);
        h.Game.S.stoneautolevel = 5;
        double d = h.Game.S.AllDps(false);
        h.Run("click -580 -225");
        Play.Press(h, "Don't Watch");
        Assert.DoesNotContain("\"Bonus\"", h.Look());
        // Advertisement.result is static and tests run one at a time, so finally restores Finished
        // even if the steps throw, and later tests still see a finished ad.
        Advertisement.result = ShowResult.Failed;
        try
        {
            h.Run("click -580 -225");
            Play.Press(h, "Watch");
        }
        finally { Advertisement.result = ShowResult.Finished; }
        // A failed ad grants no timer, and the bonus icon stays.
        Assert.Equal(0, h.Game.S.secondtimer);
        Assert.Contains("sprite iconmore", h.Look());
        int shown = Advertisement.shown;
        h.Run("click -580 -225");
        Play.Press(h, "Watch");
        // One watched ad counts one showing and sets the timer to 3 x 60 x 60 = 10800 seconds; DPS
        // then shows as d x 1.5.
        Assert.Equal(shown + 1, Advertisement.shown);
        Assert.Equal(3 * 60 * 60, h.Game.S.secondtimer);
        h.Run("wait 1");
        string look = h.Look();
        Assert.DoesNotContain("sprite iconmore", look);
        Assert.DoesNotContain("\"Bonus\"", look);
        Assert.Contains("label \"" + values.pn(d * 1.5, false) + " DPS\"", look);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void BonusIsOfferedEvery750Seconds()
    {
        Host h = Play.Start(RuntimePlatform.Android);
        // The bonus is not offered by 745 seconds but is offered by 755, which brackets 750.
        h.Run("wait 745");
        Assert.DoesNotContain("\"Bonus\"", h.Look());
        h.Run("wait 10");
        Assert.Contains("label \"You can also tap the Bonus button on the left.\"", h.Look());
    }

    [Fact]
    public void RateOpensTheMarketOrTheStoreAndTheTrialStays()
    {
        Host h = Play.Start(RuntimePlatform.Android);
        Play.Press(h, "System");
        Play.Press(h, "Rate");
        Assert.Contains("market://details?id=com.calteren.BrazenClicker", Application.openedURLs);
        Assert.DoesNotContain("\"Trial\"", h.Look());
        // The game is started with keepHelp, and opened is cleared so only this test's calls are
        // recorded.
        h = Play.Start(RuntimePlatform.WP8Player, true);
        wpvalues.opened.Clear();
        Assert.DoesNotContain("\"Trial\"", h.Look());
        h.Run("click 0 -150");
        Play.Press(h, "Buy");
        Assert.DoesNotContain("\"Trial\"", h.Look());
        Play.Press(h, "System");
        Play.Press(h, "Rate");
        Play.Press(h, "Buy");
        // Buy, Rate and Buy each record one entry in order, and trial mode stays on.
        Assert.Equal(new[] { "buy", "rate", "buy" }, wpvalues.opened);
        Assert.True(wpvalues.istrialmode);
        h.Run("click 400 190");
        h.Game.S.curlevel = 4; h.Game.S.StoneLevelUp();
        h.Run("click 0 -150");
        h.Run("click -310 335"); h.Run("click 220 -150");
        h.Run("click 0 -150");
        // After the level-up and the dispersion clicks, a Trial label shows, and Escape hides it.
        Assert.Contains("label \"Trial\"", h.Look());
        h.Run("key Escape");
        Assert.DoesNotContain("\"Trial\"", h.Look());
    }

    // save.cs: while secondtimer is above 0, DPS, experience and gemstones are x1.5; TickE counts it down each second.
    [Fact]
    public void SecondTimerGivesHalfMoreAndCountsDown()
    {
        Host h = Play.Start(RuntimePlatform.Android);
        save S = h.Game.S;
        S.stoneautolevel = 5;
        double d = S.AllDps(false), e = S.getexp(S.curlevel, false), g = S.AddMKill(true);
        // With three seconds on the timer, each of the three gains is 1.5 times its base.
        S.secondtimer = 3;
        Assert.Equal(1.5, S.AllDps(false) / d, 6);
        Assert.Equal(1.5, S.getexp(S.curlevel, false) / e, 6);
        Assert.Equal(1.5, S.AddMKill(true) / g, 6);
        // After 1.5 s the timer is between 1 and 2; after 3.5 s in all it has reached 0 and DPS is
        // back to d.
        h.Run("wait 1.5");
        Assert.InRange(S.secondtimer, 1, 2);
        h.Run("wait 2");
        Assert.Equal(0, S.secondtimer);
        Assert.Equal(d, S.AllDps(false));
    }
}
