// The Golden Reaper, the chest and items, and the crystal's orbits: AddGold, killgold, TurnOnChest and ChestOpen through the player.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game through a Host made by Play.Start, mixing host commands (wait, click, hold,
/// release) with direct writes to save fields that jump to a wanted state, then checks both those
/// fields and the text Look returns. Reaper reads the Golden Reaper's position out of that text so
/// ClickReaper can click it. Dropper prepares a game whose kills may drop items, and Loot queues
/// items in wtodrop, shows the chest and opens it with a click at 0,125. Each test starts its own
/// Host, and several finish by requiring Engine.exceptions to be empty, so errors thrown inside a
/// frame fail them.
/// </summary>
public class ChestTests
{
    // Where look shows the Reaper, or null when it is not on the screen.
    static string Reaper(Host h)
    {
        // Only the first line naming the Reaper as a clickable counts; with no such line l is null
        // and so is the result.
        string l = h.Look().Split('\n').FirstOrDefault(x => x.StartsWith("clickable \"Golden Reaper\" at "));
        // The text after the last " at " has its comma swapped for a space, so a line ending "at
        // 120,-40" yields "120 -40", ready to follow "click ".
        return l == null ? null : l.Substring(l.LastIndexOf(" at ") + 4).Replace(',', ' ');
    }

    // Brings the Reaper on its cooldown, waits until it is on the screen and clicks it `clicks` times.
    static void ClickReaper(Host h, int clicks)
    {
        // A cooldown of 1 runs out during the wait below, and the assert that follows expects the
        // Reaper on screen by the end of those seven seconds.
        h.Game.S.goldrcd = 1;
        h.Run("wait 7");
        string at = Reaper(h);
        Assert.NotNull(at);
        // The position is read once, before the loop, and every click goes there.
        for (int i = 0; i < clicks; i++) h.Run("click " + at);
    }

    // A game after a Dispersion at level 20 with one hero; its next kill drops an item if `drop`.
    static Host Dropper(bool drop = false)
    {
        Host h = Play.Start();
        save S = h.Game.S;
        // dpforever = 1 and level 20 meet both conditions DropItem checks (see DropItemTimer); a
        // timer of 1 drops on the next kill, while 1000 needs far more kills than any test here
        // makes.
        S.dpforever = 1; S.curlevel = 20; S.wdroptimer = drop ? 1 : 1000;
        // Hero 0 is the one the gear items land on, as DisplayGear shows in the tests below.
        S.BuyHero(0);
        return h;
    }

    static void Loot(Host h, params int[] items)
    {
        // AddRange puts the items after anything already waiting, so they open in the order given
        // here.
        h.Game.S.wtodrop.AddRange(items);
        h.Game.TurnOnChest();
        h.Run("click 0 125");
    }

    [Fact]
    public void ReaperComesOnCooldownAndClicksBeatIt()
    {
        Host h = Play.Start();
        save S = h.Game.S;
        // Fourteen clicks leave the Reaper standing with no kill counted; the single click below
        // is the fifteenth and defeats it.
        ClickReaper(h, 14);
        Assert.NotNull(Reaper(h));
        Assert.Equal(0, S.goldkill);
        h.Run("click " + Reaper(h));
        string look = h.Look();
        Assert.Contains("label \"Golden Reaper defeated!\"", look);
        Assert.Matches("label \"Double (damage|experience) for 60 seconds!\"", look);
        Assert.Equal(1, S.goldkill);
        // The reward is either double damage or double experience, so only the sum of the two
        // timers is fixed at 60.
        Assert.Equal(60, S.golddouble + S.golddoubleexp);
        // The cooldown restarts at 20 minutes, counted in seconds: 20 * 60 = 1200.
        Assert.Equal(20 * 60, S.goldrcd);
        h.Run("wait 1");
        Assert.Null(Reaper(h));
        Assert.False(h.Game.goldscoopup);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ReaperLeftAloneLeaves()
    {
        Host h = Play.Start();
        ClickReaper(h, 0);
        // Forty seconds without a click are long enough for the Reaper to leave by itself.
        h.Run("wait 40");
        Assert.Null(Reaper(h));
        Assert.False(h.Game.goldscoopup);
        Assert.Equal(0, h.Game.S.goldkill);
        Assert.DoesNotContain("defeated", h.Look());
        // The cooldown set when the Reaper arrived has been counting down since and no kill has
        // set it back to the full 1200.
        Assert.True(h.Game.S.goldrcd < 20 * 60);
    }

    [Fact]
    public void MareemsGoldTouchBringsReaperAndKeepsTheTimer()
    {
        Host h = Play.Start();
        save S = h.Game.S;
        S.BuyHero(7);
        S.goldrcd = 500;
        Play.Press(h, "Gold Touch");
        Assert.True(h.Game.goldscoopup);
        h.Run("wait 7");
        Assert.NotNull(Reaper(h));
        // The Gold Touch brought the Reaper without resetting the cooldown: goldrcd stays within
        // one of the 500 set above.
        Assert.InRange(S.goldrcd, 499, 500);
        Assert.True(S.gamechars[7].activecdremain > 0);
        // Clearing the hero's active cooldown lets Gold Touch be pressed again straight after the
        // kill.
        S.gamechars[7].activecdremain = 0;
        h.Run("wait 1");
        // The position is read again before each click here, and fifteen clicks defeat the Reaper
        // as in the first test.
        for (int i = 0; i < 15; i++) h.Run("click " + Reaper(h));
        Play.Press(h, "Gold Touch");
        h.Run("wait 7");
        Assert.True(h.Game.goldscoopup);
        Assert.NotNull(Reaper(h));
    }

    [Fact]
    public void DropShowsChestAndClicksLootItemAfterItem()
    {
        Host h = Dropper(true);
        Assert.DoesNotContain("chest ", h.Look());
        // A near-zero monster HP turns the next click into a kill, and with wdroptimer at 1 that
        // kill drops an item.
        h.Game.S.MHp = 0.001;
        h.Run("click 350 0");
        // The drop brings the chest up as chest0 with a warning, together with an Items notice.
        Assert.Contains("chest chest0 warning", h.Look());
        Assert.Contains("label \"Items\"", h.Look());
        // 0,-150 is the spot these tests click to close a notice such as this one.
        h.Run("click 0 -150");
        // The dropped item is replaced by item 0 and item 11 is queued behind it, so both items
        // opened below are known.
        h.Game.S.wtodrop[0] = 0;
        h.Game.S.wtodrop.Add(11);
        int n = h.Game.S.wtodrop.Count;
        // One click opens one item: the queue shrinks by one and the chest turns to chest1 with a
        // loot line.
        h.Run("click 0 125");
        Assert.Contains("chest chest1", h.Look());
        Assert.Contains("loot ", h.Look());
        Assert.Equal(n - 1, h.Game.S.wtodrop.Count);
        h.Run("wait 1.5");
        Assert.Contains("chest chest1", h.Look());
        // Item 0 opened as Common Gear that gives hero 0 one Attack.
        Assert.Contains("label \"Found Common Gear! +1 Attack!\"", h.Look());
        Assert.Equal("(1 Attack)", h.Game.S.gamechars[0].DisplayGear);
        // After the message is clicked past at 0,-200 and 1.5 seconds pass, the chest shows as
        // chest0 again for the queued item 11.
        h.Run("click 0 -200");
        h.Run("click 0 -200");
        h.Run("wait 1.5");
        Assert.Contains("chest chest0 warning", h.Look());
        h.Run("click 0 125");
        Assert.Contains("loot lightning", h.Look());
        h.Run("wait 1.5");
        h.Run("click 0 -200");
        h.Run("wait 1.5");
        // Once the queue is empty, clicking past the last message removes the chest altogether.
        Assert.DoesNotContain("chest ", h.Look());
        Assert.Empty(h.Game.S.wtodrop);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ShiftLootsAllAtOnce()
    {
        Host h = Dropper();
        // With Shift held, a single click opens every queued item, giving one loot line each.
        h.Run("hold LeftShift");
        Loot(h, 0, 11, 12, -2);
        h.Run("release LeftShift");
        string look = h.Look();
        Assert.Empty(h.Game.S.wtodrop);
        Assert.DoesNotContain("chest ", look);
        Assert.Equal(4, look.Split('\n').Count(l => l.StartsWith("loot ")));
        Assert.Contains("orbits 2", look);
    }

    [Fact]
    public void HeldChargedBoltRaisesTheDps()
    {
        Host h = Dropper();
        // A large Imbue level gives automatic damage, so the DPS label has a value that item 11
        // can then change.
        h.Game.S.stoneautolevel = 1000;
        h.Run("wait 0.2");
        // The DPS line is found by its fixed place on the stage, -190,-350.
        string dps = h.Look().Split('\n').First(l => l.EndsWith(" DPS\" at -190,-350"));
        Loot(h, 11);
        h.Run("wait 0.2");
        string dps2 = h.Look().Split('\n').First(l => l.EndsWith(" DPS\" at -190,-350"));
        Assert.NotEqual(dps, dps2);
        // Opening item 11 leaves an entry 1 among the Nexus's held items.
        Assert.Contains(1, h.Game.S.nexushelditems);
    }

    [Fact]
    public void EssenceAddsAnOrbit()
    {
        Host h = Dropper();
        Assert.Contains("orbits 0", h.Look());
        // Item -3 is the essence; after 1.2 seconds its orbit shows and deepbonus holds a single
        // 0.
        Loot(h, -3);
        h.Run("wait 1.2");
        Assert.Contains("orbits 1", h.Look());
        Assert.Equal(new[] { 0 }, h.Game.S.deepbonus);
    }

    // AddGold: 20 minutes, less 5% for each reaper achievement earned and Mareem's passive percent.
    [Fact]
    public void AddGoldCooldownShortenedByAchievementsAndMareem()
    {
        Host h = Play.Start();
        save S = h.Game.S;
        // Only two of these three achievements shorten the cooldown, as the two 0.95 factors below
        // show; achievement 0 leaves it alone.
        S.aceared.AddRange(new[] { 21, 22, 0 });
        S.BuyHero(7);
        S.gamechars[7].passivelevel = 10;
        S.goldrcd = 1;
        h.Run("wait 1.2");
        Assert.True(h.Game.goldscoopup);
        // 1200 * 0.95 * 0.95 * 0.9 = 974.7, which the int cast truncates to 974; the 0.9 comes
        // with hero 7's passive at level 10.
        Assert.Equal((int)(1200 * 0.95 * 0.95 * 0.9), S.goldrcd);
    }

    // killgold: the fifth kill earns "Gold for Days"; the double it gives counts down each second.
    [Fact]
    public void KillgoldCountsKillsAndItsDoubleRunsOut()
    {
        Host h = Play.Start();
        save S = h.Game.S;
        // Starting from four kills, the Reaper defeated below is the fifth kill, which earns
        // achievement 21.
        S.goldkill = 4;
        ClickReaper(h, 15);
        Assert.Equal(5, S.goldkill);
        Assert.Contains(21, S.aceared);
        h.Run("wait 5");
        // Five seconds into the 60-second double, 54 to 56 seconds remain, allowing a second of
        // slack either way.
        Assert.InRange(S.golddouble + S.golddoubleexp, 54, 56);
        h.Run("wait 60");
        // Sixty-five seconds after the kill both timers stop at zero rather than going negative.
        Assert.Equal(0, S.golddouble + S.golddoubleexp);
    }

    // DropItem: only after a Dispersion above level 10 or from a blue monster; counts down, then drops and resets to 5..20.
    [Fact]
    public void DropItemTimer()
    {
        Host h = Dropper(true);
        save S = h.Game.S;
        // Without a Dispersion or a blue monster a call changes nothing: the timer stays at 1 and
        // nothing drops.
        S.dpforever = 0;
        S.DropItem();
        Assert.Equal(1, S.wdroptimer);
        Assert.Empty(S.wtodrop);
        // With a Dispersion each call takes one off the timer, 3 to 2, and drops nothing while it
        // stays above zero.
        S.dpforever = 1; S.wdroptimer = 3;
        S.DropItem();
        Assert.Equal(2, S.wdroptimer);
        Assert.Empty(S.wtodrop);
        // At 1 the call drops an item and draws a fresh timer between 5 and 20.
        S.wdroptimer = 1;
        S.DropItem();
        Assert.InRange(S.wdroptimer, 5, 20);
        Assert.Single(S.wtodrop);
        Assert.Contains("chest chest0 warning", h.Look());
        h.Run("click 0 -150");
        h.Run("click 0 125");
        // A blue monster (mspecialtype 2) counts even without a Dispersion: the timer goes from 7
        // to 6 and nothing new drops.
        S.dpforever = 0; S.mspecialtype = 2; S.wdroptimer = 7;
        S.DropItem();
        Assert.Equal(6, S.wdroptimer);
        Assert.Single(S.wtodrop);
        // The chest line ends right after chest1, without the warning that comes with a fresh
        // drop.
        Assert.Contains("chest chest1\n", h.Look());
    }

    // ChestOpen, each kind (Ctrl: all at once): gear to the hero, Divine Salve doubles it, Nexus items held, essences orbit, a rare one first alone.
    [Fact]
    public void ChestOpenEffectOfEachKind()
    {
        Host h = Dropper();
        save S = h.Game.S;
        // Calling GetNexusMaxHp first makes hp the maximum before any item raises it.
        S.GetNexusMaxHp();
        double hp = S.nexusmaxhp, gear = S.gamechars[0].gearlevel;
        h.Run("hold LeftControl");
        // With Control held the whole batch should open, but the rare item 1002 opens first and
        // alone: after this click it is the only held item and veryrarefound counts it.
        Loot(h, 0, 500, 11, 12, 15, 21, -3, 1002);
        h.Run("release LeftControl");
        Assert.Equal(new[] { 1002 }, S.nexushelditems);
        Assert.Equal(1, S.veryrarefound);
        h.Run("wait 1.2");
        h.Run("hold LeftControl");
        // A second Control click opens everything left in the queue.
        h.Run("click 0 125");
        h.Run("release LeftControl");
        Assert.Empty(S.wtodrop);
        // The expected value is the starting gear doubled plus the one level item 0 gives: a
        // starting 3 would end at 7.
        Assert.Equal(gear * 2 + 1, S.gamechars[0].gearlevel, 6);
        // Damage for ids 0 to 10 and 600 to 605; Skip(1).Zip pairs each value with the one before
        // it, so every step must rise and every value be a whole number.
        double[] tiers = Enumerable.Range(0, 11).Concat(Enumerable.Range(600, 6)).Select(values.GetItemDmg).ToArray();
        Assert.All(tiers.Skip(1).Zip(tiers), t => Assert.True(t.First > t.Second && t.First % 1 == 0));
        // Held items are listed in the order they were opened, with the rare item first.
        Assert.Equal(new[] { 1002, 1, 2, 15, 11 }, S.nexushelditems);
        // The batch raises the Nexus's maximum HP by 5%, compared to three decimal places.
        Assert.Equal(hp * 1.05, S.nexusmaxhp, 3);
        Assert.Equal(new[] { 0 }, S.deepbonus);
        Assert.Contains("orbits 2", h.Look());
    }
}
