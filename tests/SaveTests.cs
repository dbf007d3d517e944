// Save and load, the System menu, quit; then the save string's round trip, the failsafe and offline gains.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SaveTests
{
    static object Field(Host h, string name)
    {
        return typeof(maingame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(h.Game);
    }

    // Levels, gems, a hero in the party, a Nexus item, an essence.
    static void Progress(Host h)
    {
        save S = h.Game.S;
        S.curlevel = 7; S.maxlevelever = 9; S.stoneautolevel = 10; S.stoneclicklevel = 4;
        // stonemaxexp is set far above curexp.
        S.resource0 = 12345; S.chargestone = 678; S.stonemaxexp = 1e12;
        S.gamechars[2].isbought = true; S.gamechars[2].passivelevel = 5; S.activechars.Add(2);
        S.nexushelditems.Add(1); S.deepbonus.Add(2);
    }

    static void Resumed(Host h)
    {
        save S = h.Game.S;
        Assert.Equal(new[] { 7, 9, 10, 4 }, new[] { S.curlevel, S.maxlevelever, S.stoneautolevel, S.stoneclicklevel });
        // resource0 can grow while the game runs, so only a lower bound is checked; chargestone
        // must be exact.
        Assert.True(S.resource0 >= 12345 && S.chargestone == 678);
        Assert.True(S.gamechars[2].isbought && S.gamechars[2].passivelevel == 5);
        Assert.Equal(new List<int> { 2 }, S.activechars);
        Assert.Equal(new List<int> { 1 }, S.nexushelditems);
        Assert.Equal(new List<int> { 2 }, S.deepbonus);
        Assert.Contains("label \"Nexus Level 7 - ", h.Look());
    }

    // The fight goes on: Imbue kills monsters.
    static void Running(Host h)
    {
        int kills = h.Game.S.mkilledforever;
        h.Run("wait 2");
        Assert.True(h.Game.S.mkilledforever > kills);
    }

    static void Load(Host h, string text, string key = "Return")
    {
        Play.Press(h, "System");
        Play.Press(h, "Load");
        Assert.True(h.Game.savefield.enabled);
        h.Run("type " + text);
        h.Run("key " + key);
    }

    [Fact]
    public void AutosaveQuitRestartSaveAndLoad()
    {
        string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Host h = Play.Start(prefs: prefs);
        Progress(h);
        // The autosave is due at 30 s, and the extra 0.2 s lets the frame that fires it run.
        h.Run("wait 30.2");
        Assert.Contains("label \"Game Saved\"", h.Look());
        // The trailing space keeps "slevel:7" from matching a longer number.
        Assert.Contains("slevel:7 ", maingame.Decrypt(PlayerPrefs.GetString("save")));
        Play.Press(h, "System");
        Play.Press(h, "Save");
        Assert.Contains("label \"Save data copied to clipboard\"", h.Look());
        string copied = h.Run("clipboard").Substring(11);
        Assert.Contains("BRSave ", maingame.Decrypt(copied));
        Assert.Equal("bye", h.Run("quit"));

        // A new host on the same prefs file, without Play.Start, resumes the save written at quit.
        h = new Host(RuntimePlatform.LinuxPlayer, prefs, 1);
        Resumed(h);

        h = Play.Start();
        Load(h, copied);
        Assert.False(h.Game.savefield.enabled);
        Resumed(h);
        Assert.Contains("label \"System\"", h.Look());

        // Empty, garbled and truncated strings are each rejected and leave the loaded level-7 game
        // in place.
        foreach (string bad in new[] { "", "garbled!", copied.Substring(0, 40) })
        {
            Load(h, bad);
            Assert.Contains("label \"Invalid data\"", h.Look());
            Assert.Equal(7, h.Game.S.curlevel);
        }
        Running(h);

        h = Play.Start();
        // Escape cancels the load, so the fresh level-1 game stays.
        Load(h, copied, "Escape");
        Assert.False(h.Game.savefield.enabled);
        Assert.Equal(1, h.Game.S.curlevel);
        Assert.Contains("label \"Nexus Level 1 - ", h.Look());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void MusicSoundKeptAndDeleteSave()
    {
        string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Host h = Play.Start(prefs: prefs);
        Progress(h);
        Assert.True(h.Game.mainsound.isPlaying);
        Play.Press(h, "System");
        Assert.DoesNotContain("label \"Nexus Level", h.Look());
        Play.Press(h, "Music: On");
        Play.Press(h, "Sound: On");
        Assert.False(h.Game.mainsound.isPlaying);
        // With Sound off, saving plays no one-shot.
        int shots = h.Game.mainsound.oneShots;
        Play.Press(h, "Save");
        Assert.Equal(shots, h.Game.mainsound.oneShots);
        // The click at 400,190 closes the System menu.
        h.Run("click 400 190");
        Assert.Contains("label \"Nexus Level 7 - ", h.Look());
        h.Run("quit");

        h = new Host(RuntimePlatform.LinuxPlayer, prefs, 1);
        Assert.False(h.Game.mainsound.isPlaying);
        Play.Press(h, "System");
        string look = h.Look();
        Assert.Contains("label \"Music: Off\"", look);
        Assert.Contains("label \"Sound: Off\"", look);
        // The desktop System menu has no Quit; the mobile one does.
        Assert.DoesNotContain("label \"Quit\"", look);
        Play.Press(h, "Music: Off");
        Assert.True(h.Game.mainsound.isPlaying);
        Assert.Contains("label \"Music: On\"", h.Look());

        Play.Press(h, "Delete Save");
        Assert.Contains("label \"Delete your save and start a new game?\"", h.Look());
        Play.Press(h, "No");
        Assert.Contains("label \"Delete Save\"", h.Look());
        Assert.Equal(7, h.Game.S.curlevel);
        maingame old = h.Game;
        Play.Press(h, "Delete Save");
        Play.Press(h, "Yes");
        // Deleting swaps in a new maingame over the next steps.
        h.Step(3);
        Assert.NotSame(old, h.Game);
        Assert.Equal(1, h.Game.S.curlevel);
        Assert.Contains("label \"Brazen Clicker\"", h.Look());
        // The deleted save is stored as "del".
        Assert.Equal("del", PlayerPrefs.GetString("save"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void EscapeAndSystemQuitOnMobile()
    {
        string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Host h = Play.Start(RuntimePlatform.Android, prefs: prefs);
        Progress(h);
        h.Run("key Escape");
        Assert.Contains("label \"Your game will be saved before you go.\"", h.Look());
        double hp = h.Game.S.nexushp;
        h.Run("wait 2");
        // Nexus HP stays the same for 2 s while the quit dialog is up.
        Assert.Equal(hp, h.Game.S.nexushp);
        Play.Press(h, "Cancel");
        Assert.Contains("label \"Nexus Level 7 - ", h.Look());
        Play.Press(h, "System");
        Assert.Contains("label \"Rate\"", h.Look());
        Play.Press(h, "Quit");
        Assert.Equal("quit", h.Game.extracon);
        // The click at 320,-130 confirms the quit, and the save written first is what the next
        // host resumes.
        h.Run("click 320 -130");
        Assert.True(h.Quit);
        Resumed(new Host(RuntimePlatform.Android, prefs, 1));
    }

    [Fact]
    public void SaveStringRoundTripFailsafeAndOfflineGains()
    {
        // round trip: a fresh game loading the string writes it back the same (but the date and what the offline run moves)
        Host h = Play.Start();
        Progress(h);
        h.Game.S.musicon = false;
        h.Game.S.wtodrop.Add(3);
        h.Game.S.aceared.Add(9);
        string before = h.Game.CreateSaveString();
        h = Play.Start();
        h.Game.LoadFromString(maingame.Encrypt(before));
        string after = h.Game.CreateSaveString();
        // These fields change during the offline run on load, so they and the date are left out of
        // the comparison.
        string[] moved = { "curexp", "r0", "r0earnedall", "goldrcd", "mkilledforever" };
        Func<string, string> nodate = s => s.Substring(0, s.IndexOf(" date:"));
        // Tokens are "name:value" pairs separated by spaces.
        Func<string, string[]> kept = s => Array.FindAll(nodate(s).Split(' '), t => Array.IndexOf(moved, t.Split(':')[0]) < 0);
        Assert.Equal(kept(before), kept(after));

        // failsafe: a save failing half-way gives the game back as it was, still running
        double r0 = h.Game.S.resource0;
        // Loading fails at slevel:x after r0:1 has been read, so resource0 must not have dropped
        // to 1.
        Load(h, maingame.Encrypt("BRSave r0:1 slevel:x"));
        Assert.Contains("label \"Invalid data\"", h.Look());
        Assert.True(h.Game.S.resource0 >= r0);
        Assert.Equal(7, h.Game.S.curlevel);
        Running(h);

        // offline gains: a save an hour old gives gems and queues the -25 message
        string old = nodate(before) + " date:" + DateTime.UtcNow.AddHours(-1).ToString().Replace(" ", "_").Replace(":", "*");
        string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        // The path is set before writing, so the new host reads this hour-old save.
        PlayerPrefs.path = prefs;
        PlayerPrefs.SetString("save", maingame.Encrypt(old));
        PlayerPrefs.Save();
        h = new Host(RuntimePlatform.LinuxPlayer, prefs, 1);
        Assert.True((double)Field(h, "gfromsave") > 1);
        Assert.True(h.Game.S.resource0 > 12345);
        Assert.Contains("\"While you were away", h.Look());
        Assert.Empty(Engine.exceptions);
    }
}
