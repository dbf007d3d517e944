// Reward popups (click to continue), the Rewards screen (6 pages) and the Items page; the popup queue's rules.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact checks the reward popup queue or the Rewards and Items screens, reading labels through
/// Look and private maingame fields through reflection.
/// </summary>
public class RewardTests
{
    /// <summary>
    /// Reads a private instance field of maingame by name; a wrong name makes GetField return null,
    /// and GetValue then throws.
    /// </summary>
    static object F(Host h, string name) { return typeof(maingame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(h.Game); }

    // What the player queues as ChestOpen and PickUpItemText do: a text, then its id.
    static void Message(Host h, string text, int id)
    {
        ((List<string>)F(h, "chestitemtext")).Add(text);
        h.Game.AddReward(id, false);
    }

    /// <summary>
    /// Matches the whole label text between its quotes, so a longer label with the same start does
    /// not count.
    /// </summary>
    static bool Shown(Host h, string text) { return h.Look().Contains("label \"" + text + "\""); }

    /// <summary>
    /// Searches c's children depth-first for the first visible FLabel with exactly this text.
    /// Containers are searched whatever their own visibility, and null means there is no match.
    /// </summary>
    static FLabel Label(FContainer c, string text)
    {
        for (int i = 0; i < c.GetChildCount(); i++)
        {
            FNode n = c.GetChildAt(i);
            if (n is FLabel l && l.text == text && n.isVisible) return l;
            if (n is FContainer sub && Label(sub, text) is FLabel f) return f;
        }
        return null;
    }

    // On-screen labels of a look (the pages off to the side have |x| > 640).
    static string OnScreen(Host h, string text)
    {
        // Parses the x that follows the last " at " in each line.
        return Array.Find(h.Look().Split('\n'), l => l.StartsWith("label \"" + text + "\"") && Math.Abs(float.Parse(l.Substring(l.LastIndexOf(" at ") + 4).Split(',')[0])) < 640);
    }

    [Fact]
    public void Level9ShowsGettingSomewhereAndAClickDismissesIt()
    {
        Host h = Play.Start();
        h.Game.S.curlevel = 8;
        h.Game.S.stonecurexp = h.Game.S.stonemaxexp;
        // Full experience and a monster at 0.1 HP let one tap kill it and take the game to level
        // 9.
        h.Game.S.MHp = 0.1;
        h.Run("click 350 0");
        h.Run("wait 2");
        Assert.Equal(9, h.Game.S.curlevel);
        // The Dispersion help (level 5 and up) comes first; the reward waits until it is closed.
        Assert.True(Shown(h, "Dispersion"));
        Assert.False(Shown(h, "Getting Somewhere"));
        h.Run("click 0 -150");
        h.Run("wait 0.5");
        Assert.True(Shown(h, "Getting Somewhere"), h.Look());
        Assert.True(Shown(h, "DPS increased by 5%."));
        Assert.Contains("sprite clickwarning", h.Look());
        // Earning reward 0 records it in aceared and puts up the click warning, which a click
        // anywhere then clears.
        Assert.Contains(0, h.Game.S.aceared);
        Assert.True(Shown(h, "Rewards"));
        h.Run("click 0 -200");
        h.Run("wait 0.5");
        Assert.False(Shown(h, "Getting Somewhere"));
        Assert.DoesNotContain("clickwarning", h.Look());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SeveralRewardsComeOneAfterTheOther()
    {
        Host h = Play.Start();
        // Two rewards queued together show one at a time, in queue order.
        h.Game.AddReward(1);
        h.Game.AddReward(2);
        h.Run("wait 0.5");
        Assert.True(Shown(h, "Basic Clicker"));
        Assert.False(Shown(h, "Intermediate Clicker"));
        h.Run("click 0 -200");
        h.Run("wait 0.5");
        Assert.False(Shown(h, "Basic Clicker"));
        Assert.True(Shown(h, "Intermediate Clicker"));
        Assert.True(Shown(h, "DPS increased by 15%."));
        // The click that dismisses a popup still reaches what is under it.
        Play.Press(h, "Nexus Upgrades");
        h.Run("wait 0.5");
        Assert.False(Shown(h, "Intermediate Clicker"));
        Assert.DoesNotContain("clickwarning", h.Look());
        Assert.True(Shown(h, "Click Power"));
    }

    [Fact]
    public void RewardsScreenShowsSixPagesThatTurnOnClicksAndWrap()
    {
        Host h = Play.Start();
        h.Game.AddReward(0);
        h.Run("click 0 -200");
        Play.Press(h, "Rewards");
        Assert.True(Shown(h, "Page 1 / 6"));
        Assert.NotNull(OnScreen(h, "Getting Somewhere"));
        Assert.NotNull(OnScreen(h, "Reached level 9"));
        Assert.Null(OnScreen(h, "Nexus Upgrades"));
        // Reward 0 is earned, so its title on page 1 is yellow while the unearned one beside it is
        // gray.
        Assert.Equal(Color.yellow, Label(Futile.stage, "Getting Somewhere").color);
        Assert.Equal(Color.gray, Label(Futile.stage, "Basic Clicker").color);
        string first = OnScreen(h, "Getting Somewhere");
        // Each click turns one page and waits for the slide. Five more turns from page 2 pass page
        // 6 and wrap to page 1, with the label back at the same line.
        h.Run("click 0 100");
        h.Run("wait 1");
        Assert.True(Shown(h, "Page 2 / 6"));
        Assert.Null(OnScreen(h, "Getting Somewhere"));
        Assert.NotNull(OnScreen(h, h.Game.allac[11].title));
        for (int i = 0; i < 5; i++) { h.Run("click 0 100"); h.Run("wait 1"); }
        Assert.True(Shown(h, "Page 1 / 6"));
        Assert.Equal(first, OnScreen(h, "Getting Somewhere"));
        Play.Press(h, "Back");
        Assert.NotNull(OnScreen(h, "Nexus Upgrades"));
        Assert.False(Shown(h, "Page 1 / 6"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ItemsPageListsWhatTheNexusHoldsAndLeadsBack()
    {
        Host h = Play.Start();
        save S = h.Game.S;
        S.nexushelditems.AddRange(new[] { 1, 1, 15, 1003 });
        S.deepbonus.Add(2);
        S.veryrarefound = 1;
        h.Game.AddReward(0);
        h.Run("click 0 -200");
        Play.Press(h, "Rewards");
        Play.Press(h, "Items");
        // The Items page is reached from the Rewards screen and hides the page counter.
        Assert.True(Shown(h, "Charged Bolt x2"), h.Look());
        Assert.True(Shown(h, "Shiny Award x1"));
        Assert.True(Shown(h, "Magic Patch x0"));
        Assert.True(Shown(h, "Essence of Serenity x1"));
        Assert.True(Shown(h, "Very Rare Items (1 / 9)"));
        Assert.True(Shown(h, "Rare Strong Gel"));
        Assert.False(Shown(h, "Rare Juice"));
        Assert.False(Shown(h, "Page 1 / 6"));
        // From Items, Rewards returns to page 1, and Back from Items goes to the main screen even
        // when Items was entered from page 2.
        Play.Press(h, "Rewards");
        Assert.True(Shown(h, "Page 1 / 6"));
        Assert.False(Shown(h, "Charged Bolt x2"));
        h.Run("click 0 100");
        h.Run("wait 1");
        Play.Press(h, "Items");
        Play.Press(h, "Back");
        Assert.False(Shown(h, "Charged Bolt x2"));
        Assert.NotNull(OnScreen(h, "Nexus Upgrades"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AnAchievementIsEarnedAndShownOnce()
    {
        Host h = Play.Start();
        h.Game.AddReward(3);
        // Adding the same id again while the first is queued shows nothing more, and aceared keeps
        // one entry; an id already earned shows no popup at all.
        h.Game.AddReward(3);
        h.Run("wait 0.5");
        Assert.True(Shown(h, h.Game.allac[3].title));
        h.Run("click 0 -200");
        h.Run("wait 0.5");
        Assert.False(Shown(h, h.Game.allac[3].title));
        Assert.DoesNotContain("clickwarning", h.Look());
        Assert.Single(h.Game.S.aceared);
        h.Game.AddReward(3);
        h.Run("wait 0.5");
        Assert.False(Shown(h, h.Game.allac[3].title));
    }

    [Fact]
    public void MessagesComeInTheOrderQueuedAndAClearedPopupMakesWay()
    {
        Host h = Play.Start();
        Message(h, "Found Magic Mitten! +5 Attack!", -30);
        Message(h, "Ellen took the Magic Mitten.", -31);
        h.Game.AddReward(-1, false);
        Message(h, "Found Rare Crate! Item drop rate +10%", -66);
        h.Game.AddReward(-25, true);
        string[] seen = { "While you were away", "Found Magic Mitten! +5 Attack!", "Ellen took the Magic Mitten.", "Found Essence of Wisdom!", "Very Rare Item!" };
        h.Run("wait 0.5");
        for (int i = 0; i < seen.Length; i++)
        {
            Assert.True(Shown(h, seen[i]), seen[i] + "\n" + h.Look());
            // the next one takes the place at once: the backdrop that ChestOpen waits on never drops in between
            Input.SetMouseButton(0, true);
            h.Step();
            Assert.Equal(i < seen.Length - 1, h.Game.popupbackercon.isvisible);
            Input.SetMouseButton(0, false);
            h.Step();
        }
        h.Run("wait 0.5");
        Assert.DoesNotContain("clickwarning", h.Look());
        // ChestOpen's fast loot clears the popup shown and queues its summary: the summary comes without a click.
        Message(h, "Ellen took the Wraithblade.", -31);
        h.Run("wait 0.5");
        // The popup is cleared in code, with no click, before the summary is queued.
        h.Game.popupbackercon.ClearPopUp();
        Message(h, "Items: Wraithblade(3) ", -51);
        h.Run("wait 0.5");
        Assert.True(Shown(h, "Items: Wraithblade(3) "), h.Look());
        Assert.False(Shown(h, "Ellen took the Wraithblade."));
    }

    [Fact]
    public void TheCycleTimerDelaysTheNextPopupByItsFrames()
    {
        Host h = Play.Start();
        // With rcycletimer at 10, the popup is absent after 9 frames and present after 11, so it
        // shows around the tenth.
        typeof(maingame).GetField("rcycletimer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(h.Game, 10);
        h.Game.AddReward(-2, false);
        h.Step(9);
        Assert.False(Shown(h, "Found Essence of Strength!"));
        h.Step(2);
        Assert.True(Shown(h, "Found Essence of Strength!"));
    }
}
