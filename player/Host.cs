// The host: builds the scene, runs the frame loop and carries out the player's typed commands (look, click, key, wait...).
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game without a window: the constructor builds the scene and advances three frames. Run
/// parses one typed command, sets the emulated Input state and steps the Engine a frame at a time.
/// Look then reads back what is on screen as plain text lines.
/// </summary>
public class Host
{
    /// <summary>
    /// Run returns this text for any unknown command, and for a known command whose arguments fail
    /// to parse, because those cases break out of the switch to the final return.
    /// </summary>
    public const string Usage = "commands: look | click X Y | move X Y | key NAME | hold NAME | release NAME | type TEXT | clipboard | wait SECONDS | resize W H | quit";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// When non-zero, the seed reseeds UnityEngine.Random on every Rebuild, so a level reload
    /// starts from the same random sequence as the first build; zero leaves Random as it is.
    /// </summary>
    readonly int seed;

    // The running game (values.mm: rebuilt by Application.LoadLevel).
    public maingame Game { get { return values.mm; } }
    /// <summary>
    /// Step stops advancing frames as soon as this flag is set, so further commands do nothing to
    /// the game.
    /// </summary>
    public bool Quit { get { return Engine.quit; } }

    /// <summary>
    /// Platform and prefs path are set before the scene is built, so every object created in
    /// Rebuild sees them from the start; three frames are then stepped before the first command is
    /// run.
    /// </summary>
    public Host(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string prefsPath = null, int seed = 0)
    {
        Application.platform = platform;
        if (prefsPath != null) PlayerPrefs.path = prefsPath;
        this.seed = seed;
        Rebuild(true);
        Step(3);
    }

    // Forgets every object and builds the scene anew (also what Application.LoadLevel does).
    void Rebuild(bool first)
    {
        // The reset comes before Scene.Build so objects from the previous level are dropped before
        // new ones exist. The resolution is only set on the first build, so a size chosen with
        // "resize" survives level loads.
        Engine.Reset();
        if (first) Screen.SetResolution(1280, 720, false);
        if (seed != 0) UnityEngine.Random.InitState(seed);
        // The handler is registered again after each Reset and ignores the level number, so any
        // LoadLevel rebuilds this one scene with the same seed.
        Engine.onLoadLevel = level => Rebuild(false);
        Scene.Build();
    }

    public void Step(int frames = 1)
    {
        // Steps at most frames times and stops early once the game has quit; zero or a negative
        // count steps nothing.
        for (int i = 0; i < frames && !Engine.quit; i++) Engine.Step();
    }

    // Stage coordinates (0,0 at the screen centre, y up) to screen pixels (origin bottom-left), and back.
    public static Vector3 ToScreen(float x, float y) { return new Vector3(x + Screen.width / 2f, y + Screen.height / 2f, 0f); }
    public static Vector2 ToStage(Vector3 s) { return new Vector2(s.x - Screen.width / 2f, s.y - Screen.height / 2f); }

    /// <summary>
    /// The trimmed line is split at its first space: the lowercased first word is the command, and
    /// the trimmed remainder is kept whole for "type" and error text. For example, "Click 10 -20"
    /// gives cmd "click" and a = ["10", "-20"].
    /// </summary>
    public string Run(string commandLine)
    {
        string line = (commandLine ?? "").Trim();
        int sp = line.IndexOf(' ');
        string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant(), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        // Null separators split on any whitespace, and RemoveEmptyEntries drops the gaps, so
        // "click  10   5" still yields exactly two arguments.
        string[] a = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        float x, y;
        switch (cmd)
        {
            case "": return "";
            case "look": return Look();
            case "click":
                // Bad or missing coordinates fall through to Usage, and no frame is stepped.
                if (!Point(a, out x, out y)) break;
                Click(x, y);
                return "";
            case "move":
                if (!Point(a, out x, out y)) break;
                // Moves the pointer and steps one frame without pressing a button, which is enough
                // for the game's hover checks.
                Input.mousePosition = ToScreen(x, y);
                Step();
                return "";
            case "key":
            case "hold":
            case "release":
                KeyCode k;
                // "key" presses and then releases the key with a frame after each, "hold" only
                // presses it and "release" only releases it, so holding a key can span any number
                // of frames in between.
                if (a.Length != 1 || !Key(a[0], out k)) return "unknown key: " + rest;
                if (cmd != "release") { Input.SetKey(k, true); Step(); }
                if (cmd != "hold") { Input.SetKey(k, false); Step(); }
                return "";
            case "type":
                InputField f = InputField.focused;
                // Text goes straight into the focused field without key events. It is only
                // accepted while the game's save canvas is enabled, and the game's Return check
                // still needs a separate "key return".
                if (f == null || Game == null || Game.savefield == null || !Game.savefield.enabled) return "no input field is focused";
                f.text += rest;
                return "";
            // A null copy buffer is shown as empty.
            case "clipboard": return "clipboard: " + (GUIUtility.systemCopyBuffer ?? "");
            case "wait":
                float sec;
                // Seconds are turned into frames by dividing by Engine.frameTime and rounding; a
                // negative or unparsable value gives Usage.
                if (a.Length != 1 || !float.TryParse(a[0], NumberStyles.Float, Inv, out sec) || sec < 0) break;
                Step((int)Math.Round(sec / Engine.frameTime));
                return "";
            case "resize":
                // Reuses Point for W and H and rejects values under 1; fractions are cut off by
                // the int casts. The reply reads Screen back after a frame, so it shows the size
                // the screen actually took.
                if (!Point(a, out x, out y) || x < 1 || y < 1) break;
                Screen.SetResolution((int)x, (int)y, Screen.fullScreen);
                Step();
                return "window " + Screen.width + "x" + Screen.height;
            case "quit":
                Application.Quit();
                return "bye";
        }
        return Usage;
    }

    /// <summary>
    /// Accepts exactly two invariant-culture numbers, so "1,5" style decimals fail. Both outputs
    /// are zeroed first, so they are defined even when parsing fails.
    /// </summary>
    static bool Point(string[] a, out float x, out float y)
    {
        x = y = 0;
        return a.Length == 2 && float.TryParse(a[0], NumberStyles.Float, Inv, out x) && float.TryParse(a[1], NumberStyles.Float, Inv, out y);
    }

    // A KeyCode name (any case); a lone digit means the number row's key.
    static bool Key(string name, out KeyCode k)
    {
        // A lone digit becomes the number-row name, so "1" gives Alpha1. The int check rejects
        // plain numbers such as "12", which Enum.TryParse would otherwise accept as a raw enum
        // value.
        if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name;
        return Enum.TryParse(name, true, out k) && !int.TryParse(name, out _);
    }

    // Desktop: mouse up, down, up, a frame each. Mobile: a tap (Began, Ended, none), with the emulated mouse.
    public void Click(float x, float y)
    {
        Vector3 p = ToScreen(x, y);
        Input.mousePosition = p;
        if (Application.isMobilePlatform)
        {
            Input.SetTouches(Tap(p, TouchPhase.Began));
            Input.SetMouseButton(0, true);
            Step();
            Input.SetTouches(Tap(p, TouchPhase.Ended));
            Step();
            Input.SetTouches();
            Input.SetMouseButton(0, false);
            Step();
            return;
        }
        Input.SetMouseButton(0, false); Step();
        Input.SetMouseButton(0, true); Step();
        Input.SetMouseButton(0, false); Step();
    }

    static Touch Tap(Vector3 p, TouchPhase phase)
    {
        // A single-finger tap: finger 0, one tap, at the given screen pixel.
        Touch t = new Touch();
        t.fingerId = 0; t.position = p; t.phase = phase; t.tapCount = 1;
        return t;
    }

    /// <summary>
    /// N rounds to a whole number; C keeps at most two decimals without trailing zeros, so 0.4
    /// gives "0.4" and 1.0 gives "1".
    /// </summary>
    static string N(float v) { return Mathf.RoundToInt(v).ToString(Inv); }
    static string C(float v) { return Math.Round(v, 2).ToString("0.##", Inv); }

    // What is on the screen: the visible labels and sprites of the stage, the clickable world objects and a word on the field.
    public string Look()
    {
        StringBuilder sb = new StringBuilder();
        if (Futile.stage != null) Walk(Futile.stage, sb);
        Camera cam = Camera.main;
        foreach (BoxCollider b in UnityEngine.Object.FindObjectsOfType<BoxCollider>())
        {
            // Only enabled colliders on active objects in layer 10 are listed; layer 10 is bit
            // 1024, the mask Update raycasts against for reaper clicks.
            if (cam == null || b.gameObject.layer != 10 || !b.enabled || !b.gameObject.activeInHierarchy) continue;
            // The collider centre is placed in the world by adding b.center to the position, then
            // projected to stage coordinates. It is kept only within half a screen of the centre,
            // so the reaper at goldstart (x -5.5, beyond the camera's 4.4) is not listed until it
            // moves in.
            Vector2 s = ToStage(cam.WorldToScreenPoint(b.transform.position + b.center));
            if (Mathf.Abs(s.x) <= Screen.width / 2f && Mathf.Abs(s.y) <= Screen.height / 2f)
                sb.Append("clickable \"").Append(b.gameObject.name).Append("\" at ").Append(N(s.x)).Append(',').Append(N(s.y)).Append('\n');
        }
        maingame m = Game;
        if (m != null)
        {
            // Monsters and heroes count as shown when the holder object above their sprite is
            // active.
            foreach (monster mo in m.monsters)
                if (mo.transform.parent.gameObject.activeSelf) sb.Append("monster ").Append(mo.mychartype).Append(' ').Append(mo.astatus).Append(mo.isdying ? " dying\n" : "\n");
            foreach (igchar2 h in m.shownchars)
                if (h.transform.parent.gameObject.activeSelf) sb.Append("hero ").Append(h.mychartype).Append(' ').Append(h.astatus).Append('\n');
            if (m.mainc != null)
            {
                Color c = m.mainc.sp.color;
                int orbits = 0;
                // Counts only the orbit objects that are currently active.
                foreach (corbit o in m.mainc.orbits) if (o.gameObject.activeSelf) orbits++;
                sb.Append("crystal color ").Append(C(c.r)).Append(',').Append(C(c.g)).Append(',').Append(C(c.b)).Append(" orbits ").Append(orbits)
                  .Append(m.mainc.shieldbody.gameObject.activeSelf ? " shield" : "").Append(m.mainc.barryshield.gameObject.activeSelf ? " barryshield" : "").Append('\n');
            }
            if (m.chestbody != null && m.chestbody.enabled)
                sb.Append("chest ").Append(m.chestbody.sprite != null ? m.chestbody.sprite.name : "").Append(m.chestwarning.enabled ? " warning\n" : "\n");
            foreach (chestbounce l in m.chestitems) if (l.isactive) sb.Append("loot ").Append(l.spbody.sprite != null ? l.spbody.sprite.name : "").Append('\n');
            int gems = 0;
            foreach (cbounce g in m.gemitems) if (g.isactive) gems++;
            if (gems > 0) sb.Append("gems flying ").Append(gems).Append('\n');
        }
        return sb.ToString().TrimEnd('\n');
    }

    /// <summary>
    /// Walks children in order and recurses into containers. A node that is invisible, fully
    /// transparent or scaled to zero is skipped together with its whole subtree, because the
    /// continue comes before the recursion.
    /// </summary>
    static void Walk(FContainer c, StringBuilder sb)
    {
        for (int i = 0; i < c.GetChildCount(); i++)
        {
            FNode n = c.GetChildAt(i);
            if (!n.isVisible || n.alpha <= 0f || n.scaleX == 0f || n.scaleY == 0f) continue;
            Vector2 p = n.LocalToGlobal(Vector2.zero);
            string at = " at " + N(p.x) + "," + N(p.y);
            // Blank labels are not printed, and newlines are escaped so each label stays on one
            // output line.
            if (n is FLabel l) { if (l.text.Trim().Length > 0) sb.Append("label \"").Append(l.text.Replace("\n", "\\n")).Append('"').Append(at).Append('\n'); }
            else if (n is FSprite s)
            {
                Rect r = s.GetGlobalBounds();
                sb.Append("sprite ").Append(s.element.name).Append(at).Append(" size ").Append(N(r.width)).Append('x').Append(N(r.height)).Append('\n');
            }
            if (n is FContainer sub) Walk(sub, sb);
        }
    }
}
