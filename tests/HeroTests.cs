// Recruiting heroes, the party, hero upgrades and abilities; then the hero rules of save and ichar.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact builds its own game, most through Dispersed, and drives it with clicks, keys and waits
/// on the Host. It then checks the lines Look returns or the save's fields, and the UI facts end by
/// asserting that Engine.exceptions stayed empty.
/// </summary>
public class HeroTests
{
    // Closes a help popup if one is up.
    static void Ok(Host h)
    {
        // Two frames run first, so a popup raised by the call before has time to appear. Only the
        // first matching label is pressed, so one call closes at most one popup.
        h.Step(2);
        foreach (string b in new[] { "Okay", "Thanks", "Close", "Exit" })
            if (h.Look().Contains("label \"" + b + "\"")) { Play.Press(h, b); return; }
    }

    // A new game taken to level 5 and dispersed through the dialog: Heroes unlocked.
    static Host Dispersed(double stones)
    {
        Host h = Play.Start();
        // From curlevel 4, one StoneLevelUp reaches level 5, and Ok clears its popup before the
        // clicks that follow.
        h.Game.S.curlevel = 4; h.Game.S.StoneLevelUp(); Ok(h);
        h.Run("click -310 335"); h.Run("click 220 -150"); Ok(h);
        // The balance is set last, so every caller starts with exactly the amount it passes.
        h.Game.S.chargestone = stones;
        return h;
    }

    /// <summary>
    /// Each purchase goes straight to save.BuyHero, with Ok after each so a popup from one purchase
    /// is gone before the next.
    /// </summary>
    static void Buy(Host h, params int[] ids) { foreach (int i in ids) { h.Game.S.BuyHero(i); Ok(h); } }

    [Fact]
    public void HeroesOfferInfoRecruitShuffleHelpAndEveryHero()
    {
        // Three stones pay for one shuffle at 1 but not a recruit at 5, so heroesowned stays 0 and
        // the shuffle leaves 3 - 1 = 2.
        Host h = Dispersed(3);
        save S = h.Game.S;
        h.Run("click -120 335");
        Assert.Contains("label \"Click a hero for more info\"", h.Look());
        foreach (int i in S.herotobuy) Assert.Contains("label \"" + S.gamechars[i].displayname + "\"", h.Look());
        // The test expects this click to select the first offer, whose early skill text then
        // shows.
        h.Run("click -500 305");
        Assert.Contains("label \"" + S.gamechars[S.herotobuy[0]].skilltextearly + "\"", h.Look());
        Play.Press(h, "Recruit - 5$");
        Assert.Equal(0, S.heroesowned);
        Play.Press(h, "Help");
        Assert.Contains("label \"Active skills can only be used while a hero is in the party.\"", h.Look());
        Play.Press(h, "Shuffle - 1$");
        Assert.Equal(2, S.chargestone);
        S.chargestone = 100;
        int pick = S.herotobuy[1];
        // The test expects this click to select the second offer, the one saved in pick; the
        // recruit then leaves 100 - 5 = 95.
        h.Run("click -200 305");
        Play.Press(h, "Recruit - 5$");
        Assert.True(S.gamechars[pick].isbought);
        Assert.Equal(95, S.chargestone);
        Assert.DoesNotContain(pick, S.herotobuy);
        Assert.Contains("label \"Party\"", h.Look());
        Assert.Contains("hero " + S.gamechars[pick].internalname, h.Look());
        // No purchase can fail at this balance, and the loop ends only when herotobuy is empty, so
        // it relies on each BuyHero dropping the hero from the offers.
        S.chargestone = 1e9;
        while (S.herotobuy.Count > 0) Buy(h, S.herotobuy[0]);
        h.Run("click -120 335");
        Assert.Contains("label \"You have every hero!\"", h.Look());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void PartyTakesTwoClicksHoldsFourAndSwappedInHeroesCoolDown()
    {
        Host h = Dispersed(1000);
        save S = h.Game.S;
        // Bought in this order, the first four fill the party and hero 9 stays out; each slot i
        // must stand at herostandspot i.
        Buy(h, 1, 6, 7, 8, 9);
        Assert.Equal(new[] { 1, 6, 7, 8 }, S.activechars);
        for (int i = 0; i < 4; i++)
            Assert.Equal(h.Game.herostandspot[i].position.x, h.Game.shownchars.Find(x => x.mychartype == S.gamechars[S.activechars[i]].internalname).transform.parent.position.x);
        igchar2 tear = h.Game.shownchars.Find(x => x.mychartype == "tear");
        bool swung = false, arrow = false;
        // Waits at most 60 x 0.1 = 6 seconds, stopping early once tear has been seen in its swing
        // animation and with its miscitem active.
        for (int i = 0; i < 60 && !(swung && arrow); i++) { h.Run("wait 0.1"); swung |= tear.astatus == "swing"; arrow |= tear.miscitem.activeSelf; }
        Assert.True(swung && arrow);
        h.Run("click 240 335");
        Assert.Contains("label \"Click twice to Add to / Remove from party (max: 4)\"", h.Look());
        // With four already in the party, the first click on hero 9 shows its info and the second
        // leaves it out.
        h.Run("click 65 70");
        Assert.Contains("label \"Active Skill: Eagerness\"", h.Look());
        h.Run("click 65 70");
        Assert.DoesNotContain(9, S.activechars);
        // Two clicks on the first slot remove hero 1, then two on hero 9 append it, giving 6, 7,
        // 8, 9.
        h.Run("click -375 235"); h.Run("click -375 235");
        h.Run("click 65 70"); h.Run("click 65 70");
        Assert.Equal(new[] { 6, 7, 8, 9 }, S.activechars);
        // A hero swapped in starts near 600 seconds of cooldown, which one second later reads as
        // 9m 5x; tear, hero 1, is then no longer drawn.
        Assert.InRange(S.gamechars[9].activecdremain, 598, 600);
        h.Run("key Escape");
        h.Run("wait 1");
        string look = h.Look();
        Assert.Contains("hero ludendi", look);
        Assert.DoesNotContain("hero tear", look);
        Assert.Contains("label \"Eagerness\"", look);
        Assert.Contains("label \" (9m 5", look);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void HeroUpgradesBuyLevelsCycleAmountsStopAtMaxAndReset()
    {
        Host h = Dispersed(1000);
        save S = h.Game.S;
        // The two recruits cost 5 and then 8, so 1000 leaves 987 before any level is bought.
        Buy(h, 1, 7);
        h.Run("click 60 335"); Ok(h);
        h.Run("click -375 235");
        string look = h.Look();
        Assert.Contains("label \"Level 1\"", look);
        Assert.Contains("label \"2$\"", look);
        Assert.Contains("label \"65$\"", look);
        Assert.Contains("label \"DPS after 10: ", look);
        // These two clicks take hero 1 from level 1 to level 12 for 987 - 910 = 77 stones; the
        // click after them buys nothing more.
        h.Run("click -285 -320"); h.Run("click -45 -320");
        Assert.Equal(12, S.gamechars[1].passivelevel);
        Assert.Equal(910, S.chargestone);
        Assert.Contains("label \"Golden enemies give 60% more gemstones.\"", h.Look());
        h.Run("click 195 -320");
        Assert.Equal(12, S.gamechars[1].passivelevel);
        // Each LeftControl moves the DPS preview to the next amount: from 10 to 500, then to 1m,
        // then to 50.
        h.Run("key LeftControl");
        Assert.Contains("label \"DPS after 500: ", h.Look());
        h.Run("key LeftControl");
        Assert.Contains("label \"DPS after 1m: ", h.Look());
        h.Run("key LeftControl");
        Assert.Contains("label \"DPS after 50: ", h.Look());
        // At level 25 the hero shows as maxed, with no cost or DPS-now rows.
        S.gamechars[7].passivelevel = 25;
        h.Run("click -375 70");
        look = h.Look();
        Assert.Contains("label \"Level 25 (max!)\"", look);
        Assert.DoesNotContain("Cost:", look);
        Assert.DoesNotContain("DPS now", look);
        h.Run("key Escape"); h.Run("click 60 335");
        // So far 13 went on recruits and 77 on levels, 90 in all. The reset offers 81 back, so 910
        // + 81 = 991, and it also empties the party.
        Play.Press(h, "Reset Heroes");
        Assert.Contains("label \"81$\"", h.Look());
        h.Run("click 220 -150");
        Assert.Equal(991, S.chargestone, 3);
        Assert.Equal(0, S.heroesowned);
        Assert.Empty(S.activechars);
        Assert.DoesNotContain("\nhero ", h.Look());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SkillBarUsesReadySkillsByClickAndKeysAndCountsDown()
    {
        Host h = Dispersed(1000);
        maingame m = h.Game;
        save S = m.S;
        Buy(h, 16, 2, 11, 7);
        h.Run("wait 1");
        // Hovering over the bar lists the four skills and one tooltip. The click then uses the
        // first slot, and keys 2 to 4 use the rest.
        h.Run("move -590 130");
        string look = h.Look();
        foreach (string n in new[] { "Abilities", "Pain Shield", "Mysterious Power", "Wind Up", "Gold Touch", "Absorbs all damage for your Nexus for 30 seconds.(12m)" })
            Assert.Contains("label \"" + n + "\"", look);
        h.Run("click -590 130");
        h.Run("key 2"); h.Run("key 3"); h.Run("key 4");
        h.Run("wait 2");
        look = h.Look();
        // After about two of its 30 seconds, Pain Shield shows 28, or 27 if one more tick fell in;
        // a 12m cooldown reads 11m 5x.
        Assert.Matches("label \"Pain Shield\\(2[78]\\)\"", look);
        Assert.Contains("label \" (11m 5", look);
        Assert.Contains("label \"Nexus - Shielded\"", look);
        Assert.True(m.hasskill("aliceh") && m.trevorspreestarted > 0 && S.gamechars[7].activecdremain > 590);
        // Pressing 1 again while that skill runs must not restart it, so its remaining seconds
        // stay the same.
        int left = m.skillsup[0].activeseconds;
        h.Run("key 1");
        Assert.Equal(left, m.skillsup[0].activeseconds);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void BuyHeroChargesRisingCostAndFillsPartyToFour()
    {
        Host h = Dispersed(100);
        save S = h.Game.S;
        double[] costs = { 5, 8, 11, 17, 25 };
        for (int i = 0; i < 5; i++)
        {
            // Each recruit costs HeroCost at that moment, which is 5, 8, 11, 17 and 25 for the
            // first five, and that price is also booked as the hero's spentonpassive.
            Assert.Equal(costs[i], S.HeroCost);
            double before = S.chargestone;
            S.BuyHero(i);
            Assert.Equal(costs[i], before - S.chargestone);
            Assert.Equal(costs[i], S.gamechars[i].spentonpassive);
        }
        Assert.Equal(new[] { 0, 1, 2, 3 }, S.activechars);
    }

    [Fact]
    public void RerollOffersOnlyUnboughtHeroesThatMinherocAllowsAndCharges()
    {
        Host h = Dispersed(1000);
        save S = h.Game.S;
        foreach (int i in new[] { 0, 1, 2, 4, 5, 6, 7 }) S.gamechars[i].isbought = true;
        HashSet<int> seen = new HashSet<int>();
        // Forty rerolls of four never offer a bought hero, and hero 14 never shows although this
        // test does not mark it bought.
        for (int i = 0; i < 40; i++) { S.heroreroll(false); Assert.Equal(4, S.herotobuy.Count); seen.UnionWith(S.herotobuy); }
        Assert.True(seen.SetEquals(new[] { 3, 8, 9, 10, 11, 12, 13, 15, 16 }));
        // The default reroll charges, here 1000 - 128 = 872.
        S.heroreroll();
        Assert.Equal(1000 - 128, S.chargestone);
    }

    [Fact]
    public void PassiveCostGrowsWithLevelAndScale()
    {
        Host h = Play.Start();
        List<ichar> c = h.Game.S.gamechars;
        Assert.Equal(2, c[1].GetPassiveCost(1));
        Assert.Equal(6, c[16].GetPassiveCost(1));
        c[8].passivelevel = 10;
        Assert.Equal(57, c[8].GetPassiveCost(1));
    }

    [Fact]
    public void AllDpsAddsPartyHeroesGearPassivesAndDpsRewards()
    {
        Host h = Dispersed(0);
        save S = h.Game.S;
        S.stoneautolevel = 10; S.stoneautomulti = 1; S.aceared.Clear();
        Assert.Equal(10, S.AllDps(), 6);
        ichar ellen = S.gamechars[0];
        ellen.isbought = true; S.activechars.Add(0);
        // With ellen in the party the expected total is 10 + 15.9 + 5 = 30.9; gear 3 and passive 2
        // raise it to 10 + 26.5 + 10 = 46.5.
        Assert.Equal(10 + 10 * 1.06 * 1.5 + 5, S.AllDps(), 6);
        ellen.gearlevel = 3; ellen.passivelevel = 2;
        Assert.Equal(10 + 10 * 1.06 * 2.5 + 10, S.AllDps(), 6);
        S.activechars.Clear();
        S.gamechars[6].isbought = true; S.gamechars[6].passivelevel = 2;
        // Hero 6 is outside the party but still adds through its passive, taking 10 to 11; reward
        // 0 then adds 5%, giving about 11.55.
        Assert.Equal(11, S.AllDps(), 6);
        S.aceared.Add(0);
        Assert.Equal(11 * (1 + 0.05f), S.AllDps(), 6);
    }

    [Fact]
    public void LudendiShortensCooldownsDownToFiveMinutes()
    {
        Host h = Play.Start();
        ichar ellen = h.Game.S.gamechars[0], lud = h.Game.S.gamechars[9];
        Assert.Equal(720, ellen.ActiveCdMax);
        lud.isbought = true; lud.passivelevel = 100;
        // Passive 100 on ludendi takes 720 down to 520, and at passive 300 it gives 300.
        Assert.Equal(520, ellen.ActiveCdMax);
        lud.passivelevel = 300;
        Assert.Equal(300, ellen.ActiveCdMax);
        Assert.Equal(2100, lud.ActiveCdMax);
    }

    [Fact]
    public void SkillsReachTheCodeThatReadsThem()
    {
        Host h = Dispersed(0);
        maingame m = h.Game;
        save S = m.S;
        // Clearing skillsup first leaves only the named skill active for each check.
        System.Func<string, ichar> use = n => { m.skillsup.Clear(); ichar c = S.gamechars.Find(x => x.internalname == n); m.useskill(c); return c; };
        double hp = S.nexushp;
        use("ellen"); S.HitNexus();
        use("ellenalt"); S.HitNexus();
        // skillsup is cleared before this hit, so the nexus must stay unharmed even with no skill
        // listed.
        use("barry"); S.AddMKill(false); m.skillsup.Clear(); S.HitNexus();
        Assert.Equal(hp, S.nexushp);
        S.stoneautolevel = 10;
        S.NewMonsterHp();
        double dps = S.AllDps(), gems = S.AddMKill(true), exp = S.getexp(S.curlevel, true), mhp = S.MHpmax;
        use("aliceh"); Assert.Equal(2 * dps, S.AllDps(), 6);
        use("brendon"); Assert.Equal(2 * gems, S.AddMKill(true), 6);
        use("galvin"); Assert.Equal(2 * exp, S.getexp(S.curlevel, true), 6);
        use("seb"); Assert.Equal(2.5 * mhp, S.MHpmax, 6); Assert.Equal(5 * exp, S.getexp(S.curlevel, true), 6);
        use("ralph"); S.NewMonsterHp(); Assert.Equal(mhp / 2, S.MHp, 6);
        use("tear"); S.NewMonsterHp(); Assert.Equal(1, S.mspecialtype);
        // use cleared amadeo's entry, so skillsup[0] is cereth's, with 40 seconds.
        use("amadeo"); use("cereth"); Assert.Equal(40, m.skillsup[0].activeseconds);
        S.gamechars[0].activecdremain = 500;
        // ludendi zeroes the other heroes' cooldowns and starts its own at full.
        ichar lud = use("ludendi");
        Assert.Equal(0, S.gamechars[0].activecdremain);
        Assert.Equal(lud.ActiveCdMax, lud.activecdremain);
        use("sycamore");
        for (int i = 0; i < 30 && !h.Look().Contains("Executed!"); i++) h.Run("click 325 0");
        Assert.Contains("label \"Executed!\"", h.Look());
    }

    [Fact]
    public void SpreesGrowWhileTheirSkillsRunAndResetAfter()
    {
        Host h = Dispersed(0);
        maingame m = h.Game;
        save S = m.S;
        foreach (string n in new[] { "cereth", "ally", "trevor", "kilroy" }) m.useskill(S.gamechars.Find(x => x.internalname == n));
        S.mspecialtype = 1;
        S.AddMKill(false); S.AddMKill(false);
        // Two kills with the four spree skills running give 1.2 x 3 x 1.02 = 3.672.
        Assert.Equal(1.2 * 3 * 1.02, S.spreebonus, 6);
        Assert.Equal(1.004, S.kilroyspree, 6);
        // The huge nexus HP keeps it alive through the 91-second wait. After that, one kill resets
        // both sprees, but kilroyspree stays at 1.004 until the next dispersion.
        S.nexushp = S.nexusmaxhp = 1e9;
        h.Run("wait 91");
        S.AddMKill(false);
        Assert.Equal(1, S.spreebonus);
        Assert.Equal(1, m.cerethspreebonus);
        Assert.Equal(1, m.allyspreebonus);
        Assert.Equal(1.004, S.kilroyspree, 6);
        S.curlevel = 4; S.StoneLevelUp(); Ok(h);
        h.Run("click -310 335"); h.Run("click 220 -150");
        Assert.Equal(1, S.kilroyspree);
    }
}
