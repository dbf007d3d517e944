// A new game (also on an empty prefs file) starts paused under the help popup, with the HUD and both HP bars.
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameShowsHelpPausedThenHud()
    {
        // GetTempFileName creates a fresh empty file, so this covers the empty-prefs case, and
        // keepHelp keeps the help popup up.
        Host h = Play.Start(keepHelp: true, prefs: System.IO.Path.GetTempFileName());
        string look = h.Look();
        Assert.Contains("label \"Brazen Clicker\"", look);
        // Nexus HP is captured so the wait below can show that no damage happens while help is
        // open.
        double hp = h.Game.S.nexushp;
        h.Run("wait 2");
        Assert.Equal(hp, h.Game.S.nexushp);
        // The close button's caption is not fixed, so each known caption is tried in turn, ending
        // with Exit.
        Play.Press(h, h.Look().Contains("\"Okay\"") ? "Okay" : h.Look().Contains("\"Thanks\"") ? "Thanks" : h.Look().Contains("\"Close\"") ? "Close" : "Exit");
        look = h.Look();
        Assert.DoesNotContain("Brazen Clicker", look);
        Assert.Contains("label \"Nexus Level 1 - 0%\"", look);
        Assert.Contains("label \"@0\"", look);
        Assert.Contains(" DPS\"", look);
        Assert.Contains("label \"Nexus - ", look);
        Assert.Matches("label \"\\w+ - [0-9.]+ HP\" at 325,-170", look);
        h.Run("wait 2");
        // After help closes, the same two-second wait now lowers nexus HP, showing the game is
        // running.
        Assert.True(h.Game.S.nexushp < hp);
        for (int i = 0; i < 2; i++)
            Assert.Null(h.Game.GetCharText("nosheet"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void WithASaveTheGameLoadsInsteadOfHelp()
    {
        // A unique path that does not exist yet, unlike GetTempFileName.
        string prefs = System.IO.Path.GetTempPath() + System.Guid.NewGuid() + ".prefs";
        Host h = Play.Start(prefs: prefs);
        h.Game.S.curlevel = 3;
        h.Run("quit");
        // The help popup is kept here too, so its absence below comes from the save being loaded.
        h = Play.Start(keepHelp: true, prefs: prefs);
        Assert.Equal(3, h.Game.S.curlevel);
        Assert.DoesNotContain("Brazen Clicker", h.Look());
        Assert.Contains("label \"Nexus Level 3", h.Look());
    }
}
