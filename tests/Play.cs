// Test helper: a game started through the player's host, with its own save file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time because Engine, PlayerPrefs, Advertisement and wpvalues hold static
/// state that every game shares.
/// </summary>
public static class Play
{
    // A new game (help popup, and on WP8Player the trial popup, closed unless keepHelp) on the given platform.
    public static Host Start(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, bool keepHelp = false, string prefs = null)
    {
        // This flag is static, so it is reset here to keep one test's trial popup state from
        // carrying into the next game.
        wpvalues.wptrialopenedthistime = false;
        // Each game gets a fresh temp prefs file unless one is passed, so no save leaks between
        // tests.
        Host h = new Host(platform, prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"), 1);
        // Cleared after the host is built, so later Assert.Empty checks only see exceptions from
        // the test's own steps.
        Engine.exceptions.Clear();
        if (!keepHelp) h.Run("click 0 -150");
        if (!keepHelp && platform == RuntimePlatform.WP8Player) h.Run("key Escape");
        return h;
    }

    // Clicks the first visible label with that text.
    public static void Press(Host h, string text)
    {
        string line = Array.Find(h.Look().Split('\n'), l => l.StartsWith("label \"" + text + "\""));
        Assert.True(line != null, "no label \"" + text + "\" on the screen:\n" + h.Look());
        // The position is the "x,y" text after the last " at " on the line.
        string[] at = line.Substring(line.LastIndexOf(" at ") + 4).Split(',');
        h.Run("click " + at[0] + " " + at[1]);
    }
}
