// Fighting, auto battle, Nexus Upgrades, Dispersion, the window and the crystal through the player's host, then the rules they rest on.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the game through a Host made by Play.Start, using clicks at stage coordinates, held keys,
/// waits and window resizes, and checks both the save fields and the text Look returns. The later
/// tests call the save's rules (upgrade costs, experience, monster HP, Nexus hits, Dispersion, the
/// save encryption) directly and compare them against numbers worked out inside each test. Kill
/// clicks the monster until the lifetime kill count rises, so a test can get a kill without knowing
/// the monster's HP. Each test makes its own Host.
/// </summary>
public class CoreTests
{
    static void Kill(Host h)
    {
        int kills = h.Game.S.mkilledforever;
        // 350,0 is where the monster is clicked; after 200 clicks without a kill the loop stops
        // and the assert below fails.
        for (int i = 0; i < 200 && h.Game.S.mkilledforever == kills; i++) h.Run("click 350 0");
        Assert.True(h.Game.S.mkilledforever > kills);
    }

    [Fact]
    public void ClicksDamageKillPayGemsAndLevel()
    {
        Host h = Play.Start();
        maingame g = h.Game;
        h.Run("click 350 0");
        // At the start a click deals 1 damage, shown as a floating "-1" label.
        Assert.Contains("label \"-1\"", h.Look());
        bool crit = false;
        // A critical hit shows as a label ending in "!"; up to 150 clicks are tried, since a crit
        // is not guaranteed on any given click.
        for (int i = 0; i < 150 && !crit; i++) { h.Run("click 350 0"); crit = h.Look().Contains("!\" at"); }
        Assert.True(crit);
        Kill(h);
        Assert.Contains("gems flying", h.Look());
        double before = g.S.resource0;
        // The gems fly to the counter first; three seconds later resource0 has grown.
        h.Run("wait 3");
        Assert.True(g.S.resource0 > before);
        // The gem counter shows resource0 formatted by values.pn with its second argument false,
        // after an "@".
        Assert.Contains("label \"@" + values.pn(g.S.resource0, false) + "\"", h.Look());
        Assert.Contains(" - " + values.pn(g.S.MHpmax) + " HP\"", h.Look());
        // Experience one hundredth short of the maximum makes the next kill a level up.
        g.S.stonecurexp = g.S.stonemaxexp - 0.01;
        Kill(h);
        Assert.Equal(2, g.S.curlevel);
        Assert.Contains("\"New Max Level!\"", h.Look());
        Assert.Contains("\"Upgrades\"", h.Look());
        h.Run("click 0 -150");
        // With maxlevelever already at 10, the next level is not a new maximum, so the message
        // reads "Level Up!" instead.
        g.S.maxlevelever = 10;
        g.S.stonecurexp = g.S.stonemaxexp - 0.01;
        Kill(h);
        Assert.Contains("\"Level Up!\"", h.Look());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ImbueKillsMonstersHitTheNexusWhichRepairs()
    {
        Host h = Play.Start();
        maingame g = h.Game;
        g.S.resource0 = 1e6;
        // A million gems buy 40 Imbue levels, whose automatic damage kills monsters within five
        // seconds without clicks.
        g.S.UpgradeAuto(40);
        h.Run("wait 5");
        Assert.True(g.S.mkilledforever > 0);
        Assert.Contains(values.pn(g.S.AllDps(), false) + " DPS\"", h.Look());
        // With 1 HP left, the next monster hit destroys the Nexus.
        g.S.nexushp = 1;
        h.Run("wait 1");
        Assert.False(g.S.nexusalive);
        Assert.Contains("\"Nexus - Repairing\"", h.Look());
        Assert.Contains("\"The Nexus\"", h.Look());
        // While it repairs, the crystal is drawn grey.
        Assert.Contains("crystal color 0.5,0.5,0.5", h.Look());
        h.Run("click 0 -150");
        h.Run("wait 15");
        Assert.True(g.S.nexusalive);
        Assert.Contains("\"Nexus - " + values.pn(g.S.nexushp) + " HP\"", h.Look());
        // An active "tear" skill for 30 seconds makes the next monster a special one: type 1,
        // coloured yellow.
        g.skillsup.Add(new usedskill("tear", 30));
        Kill(h);
        h.Run("wait 1");
        Assert.Equal(1, g.S.mspecialtype);
        Assert.Equal(Color.yellow, g.monsters[g.activemonster].defaultcolor);
    }

    [Fact]
    public void NexusUpgradesBuyWithShiftAndCtrlAmounts()
    {
        Host h = Play.Start();
        maingame g = h.Game;
        // The click at -540,335 opens the upgrades, where the next click level costs 5 and the
        // player has no gems yet.
        h.Run("click -540 335");
        Assert.Contains("\"Upgrade Cost: 5\"", h.Look());
        h.Run("click 535 345");
        Assert.Equal(0, g.S.stoneclicklevel);
        g.S.resource0 = 1000;
        h.Run("hold LeftShift");
        // Holding Shift switches the buttons to ten levels, priced by ClickCost(10).
        Assert.Contains("\"Upgrade Cost: " + values.pn(g.S.ClickCost(10), false) + "\"", h.Look());
        h.Run("click 535 345");
        Assert.Equal(10, g.S.stoneclicklevel);
        // 74 is ten levels at once: 5 * (1.07 + 1.07^2 + ... + 1.07^10) is about 73.9, rounded
        // once as ClickCost does.
        Assert.Equal(1000 - g.S.ClickCost(0) - 74, g.S.resource0);
        h.Run("release LeftShift");
        h.Run("hold LeftControl");
        // With Control held the button at 490,240 buys 50 levels, which the remaining gems cannot
        // pay for, so Imbue stays at 0.
        Assert.Contains("sprite buy50x at 490,240", h.Look());
        h.Run("click 490 240");
        Assert.Equal(0, g.S.stoneautolevel);
        h.Run("release LeftControl");
        // Without a modifier, 580,240 buys as many Imbue levels as the gems allow, leaving less
        // than the next level costs.
        h.Run("click 580 240");
        Assert.True(g.S.stoneautolevel > 10 && g.S.resource0 < g.S.AutoCost(1));
        Assert.Contains("\"Imbue Level " + g.S.stoneautolevel + "\"", h.Look());
        h.Run("click 580 135");
        Assert.Contains("\"Nexus Upgrades\"", h.Look());
        Assert.DoesNotContain("Imbue", h.Look());
    }

    [Fact]
    public void DispersionUnlocksAtFiveAndResetsTheNexus()
    {
        Host h = Play.Start();
        maingame g = h.Game;
        // Level 4 with near-full experience: the next kill reaches level 5, where Dispersion
        // unlocks.
        g.S.curlevel = 4;
        g.S.stonecurexp = g.S.stonemaxexp - 0.01;
        Kill(h);
        Assert.Contains("\"Dispersion\"", h.Look());
        h.Run("click 0 -150");
        // -310,335 opens the Dispersion offer, worth 5 stones at level 5.
        h.Run("click -310 335");
        Assert.Contains("\"Disperse for 5 Charged Gemstones (+50% DPS)\"", h.Look());
        // Cancel closes the offer and leaves the level at 5.
        Play.Press(h, "Cancel");
        Assert.Equal(5, g.S.curlevel);
        Assert.DoesNotContain("Disperse for", h.Look());
        int map = g.S.maplevel;
        h.Run("click -310 335");
        // Confirming resets to level 1 and zero gems, gives 5 charged stones and moves to a
        // different map whose land object is active.
        h.Run("click 220 -150");
        Assert.Equal(1, g.S.curlevel);
        Assert.Equal(5, g.S.chargestone);
        Assert.Equal(0, g.S.resource0);
        Assert.NotEqual(map, g.S.maplevel);
        Assert.True(g.alllands[g.S.maplevel].gameObject.activeSelf);
        Assert.Contains("\"Heroes\"", h.Look());
        h.Run("click 0 -150");
        // The Heroes panel prices its hero at 5, and a hero icon appears at -120,335.
        Assert.Contains("\"$5 (+50% DPS)\"", h.Look());
        Assert.Contains("sprite iconhero at -120,335", h.Look());
    }

    [Fact]
    public void WindowKeepsMinimumAndAspectAndInterfaceScales()
    {
        Host h = Play.Start();
        // resize answers with the window size it settled on.
        Assert.Equal("window 1920x1080", h.Run("resize 1920 1080"));
        Assert.Contains("\"Nexus Level 1 - 0%\" at 952,-525", h.Look());
        // 500x300 is raised to the 640x360 minimum, and the label's y shrinks by the same third,
        // from -525 to -175.
        Assert.Equal("window 640x360", h.Run("resize 500 300"));
        Assert.Contains("\"Nexus Level 1 - 0%\" at 318,-175", h.Look());
        // A square 1000x1000 request comes back as 1000x750, so the height is cut to a 4:3 shape.
        Assert.Equal("window 1000x750", h.Run("resize 1000 1000"));
        h.Run("resize 1920 1080");
        // At 1920x1080, 1.5 times the default 1280 width, the monster is hit at 525,0 instead of
        // 350,0.
        h.Run("click 525 0");
        Assert.Contains("label \"-1\"", h.Look());
    }

    [Fact]
    public void CrystalColourFollowsImbueAndBobs()
    {
        Host h = Play.Start();
        maingame g = h.Game;
        // The crystal is white without Imbue, red after the first Imbue buy, and green after a
        // Control buy of 50 more.
        Assert.Contains("crystal color 1,1,1", h.Look());
        g.S.resource0 = 1e9;
        h.Run("click -540 335");
        h.Run("click 490 240");
        Assert.Contains("crystal color 1,0,0", h.Look());
        h.Run("hold LeftControl");
        h.Run("click 490 240");
        Assert.Contains("crystal color 0,1,0", h.Look());
        // Over 150 frames the crystal's world height is tracked; its bob must span between 0.2 and
        // 0.25 units.
        float y = g.mainc.transform.position.y, low = y, high = y;
        for (int i = 0; i < 150; i++) { h.Step(); y = g.mainc.transform.position.y; low = Math.Min(low, y); high = Math.Max(high, y); }
        Assert.InRange(high - low, 0.2f, 0.25f);
    }

    [Fact]
    public void UpgradeCostsSumEachLevelAndAchievementsDiscount()
    {
        save S = Play.Start().Game.S;
        // ClickCost(n) sums the next n levels and rounds once: 5.35 + 5.7245 = 11.0745, rounded to
        // 11.
        Assert.Equal(Math.Round(5 * 1.07 + 5 * 1.07 * 1.07), S.ClickCost(2));
        S.resource0 = 100;
        S.UpgradeClick(1);
        // After one level is bought, the next costs 5 * 1.07^2 = 5.7245, rounded to 6.
        Assert.Equal(Math.Round(5 * Math.Pow(1.07, 2)), S.ClickCost(1));
        Assert.Equal(Math.Round(10 * 1.07), S.AutoCost(1));
        S.aceared.Add(32);
        // Achievement 32 takes its bonus fraction off the cost before the rounding.
        Assert.Equal(Math.Round(10 * 1.07 * (1 - values.mm.allac[32].bonus)), S.AutoCost(1));
    }

    [Fact]
    public void ExperienceLevelsTheNexusAndHealsIt()
    {
        save S = Play.Start().Game.S;
        S.nexushp = 1;
        // 4.9 experience falls short of the first level's 5 and returns false; 0.2 more crosses it
        // and returns true.
        Assert.False(S.addexp(4.9));
        Assert.True(S.addexp(0.2));
        Assert.Equal(2, S.curlevel);
        Assert.Equal(0, S.stonecurexp);
        // At level 2 the experience needed is 5 * 1.3^2 = 8.45 and the maximum HP 1000 * 1.12^2 =
        // 1254.4.
        Assert.Equal(5 * 1.3 * 1.3, S.stonemaxexp, 6);
        Assert.Equal(1000 * 1.12 * 1.12, S.nexusmaxhp, 6);
        // The level up also heals the Nexus to its new maximum.
        Assert.Equal(S.nexusmaxhp, S.nexushp);
        Assert.Equal(2, S.maxlevelever);
        // getexp at level 2 is 1.15^2 = 1.3225.
        Assert.Equal(1.15 * 1.15, S.getexp(2, false), 6);
    }

    [Fact]
    public void MonsterHpGrowsAndEarlyLevelsAreEasier()
    {
        save S = Play.Start().Game.S;
        S.NewMonsterHp();
        // HP is 10 times the level times 1.15 to the power of the level: at level 1, 11.5; damage
        // 3 * 1.1 is cut by 0.6 to 1.98.
        Assert.Equal(11.5, S.MHp, 6);
        Assert.Equal(3 * 1.1 * 0.6, S.MDps, 6);
        S.curlevel = 3;
        S.NewMonsterHp();
        // Level 3 keeps a smaller cut of 0.8: 30 * 1.520875 * 0.8 is about 36.5.
        Assert.Equal(30 * Math.Pow(1.15, 3) * 0.8, S.MHp, 4);
        S.curlevel = 5;
        S.NewMonsterHp();
        // By level 5 the cut is gone: 50 * 1.15^5 is about 100.57, and damage is 3 * 1.1^5.
        Assert.Equal(50 * Math.Pow(1.15, 5), S.MHp, 4);
        Assert.Equal(3 * Math.Pow(1.1, 5), S.MDps, 6);
    }

    [Fact]
    public void NexusTakesHitsUnlessGuardedIsDestroyedAndRepairs()
    {
        maingame g = Play.Start().Game;
        save S = g.S;
        S.nexushp = 100;
        S.MDps = 30;
        // A positive barryguardtick blocks the hit; at -1 the 30 damage lands, taking 100 to 70.
        g.barryguardtick = 5;
        S.HitNexus();
        Assert.Equal(100, S.nexushp);
        g.barryguardtick = -1;
        S.HitNexus();
        Assert.Equal(70, S.nexushp);
        S.stonecurexp = 3;
        S.nexushp = 10;
        // 30 damage against 10 HP destroys the Nexus and clears the current experience.
        S.HitNexus();
        Assert.False(S.nexusalive);
        Assert.Equal(0, S.stonecurexp);
        S.nexushp = S.nexusmaxhp - 1;
        // Healing from one below the maximum brings the Nexus back alive at full HP.
        S.HealNexus();
        Assert.True(S.nexusalive);
        Assert.Equal(S.nexusmaxhp, S.nexushp);
    }

    [Fact]
    public void DispersionGivesAtLeastFiveAndGrowsWithLevelAndUpgrades()
    {
        save S = Play.Start().Game.S;
        // At level 1 with no upgrades dpcalc is 5.
        Assert.Equal(5, S.dpcalc);
        S.curlevel = 20;
        S.stoneclicklevel = 6;
        S.stoneautolevel = 4;
        Assert.Equal(42, S.dpcalc);
        S.deepbonus.Add(2);
        // An entry of 2 in deepbonus multiplies the 42 by 1 + deepgembonus / 2, rounded.
        Assert.Equal(Math.Round(42 * (1 + values.deepgembonus / 2)), S.dpcalc);
    }

    [Fact]
    public void SaveTextIsEncryptedAndDecryptsBack()
    {
        string text = "BRSave 1 2 3 some text";
        // Encrypt hides the plain "BRSave" text; Decrypt restores it exactly and throws on text
        // that is not an encrypted save.
        string secret = maingame.Encrypt(text);
        Assert.DoesNotContain("BRSave", secret);
        Assert.Equal(text, maingame.Decrypt(secret));
        Assert.ThrowsAny<Exception>(() => maingame.Decrypt("not a save"));
    }

    [Fact]
    public void ButtonsAreHitInsideTheirPictureOrTextAndNotWhenOff()
    {
        Host h = Play.Start();
        FCon c = new FCon(true);
        c.AddBut("iconx", "iconx", 100, 100, -1, "pic", true, 0.5f);
        c.AddBut("iconx", "iconx", -200, 0, -1, "text", true, 0.5f);
        c.AddButText(true, "Words", "font", Color.yellow);
        bool mo;
        // press moves the mouse to the stage point, holds the left button for one frame and reads
        // GetButton during it, then releases and steps again so the next press starts a fresh
        // click.
        Func<string, float, float, bool> press = (name, x, y) =>
        {
            Input.mousePosition = Host.ToScreen(x, y);
            Input.SetMouseButton(0, true);
            h.Step();
            bool hit = c.GetButton(name, out mo);
            Input.SetMouseButton(0, false);
            h.Step();
            return hit;
        };
        // A point 60 off on each axis still lies inside the picture; 70 to the side does not.
        Assert.True(press("pic", 100 + 60, 100 - 60));
        Assert.False(press("pic", 100 + 70, 100));
        // The text button is hit 55 to the left of its position but not 30 above it.
        Assert.True(press("text", -200 - 55, 0));
        Assert.False(press("text", -200, 30));
        c.TurnOffB("pic");
        // A button that is turned off ignores a press even at its centre.
        Assert.False(press("pic", 100, 100));
        h.Run("resize 1920 1080");
        c.TurnOnB("pic");
        // After resizing to 1920x1080 everything scales by 1.5: the button at 100,100 sits at
        // 150,150 and the 60 margin becomes 90, so the old point 30 lower now misses.
        Assert.True(press("pic", 150 + 90, 150 - 90));
        Assert.False(press("pic", 100 + 60, 100 - 60 - 30));
    }
}
