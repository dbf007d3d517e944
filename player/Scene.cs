// The scene that Brazen Clicker's Unity scene would hold: its objects, components and references, in Awake order.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds every object and reference in a single pass: Futile and the camera, then maingame with
/// its prefab, materials and sounds, the save canvas, the field, heroes, monsters, reaper, crystal,
/// chest and pools. The order follows the existing comment's Awake order.
/// </summary>
public static class Scene
{
    /// <summary>
    /// One hero object is made per name, in this order, and each is appended to
    /// maingame.shownchars.
    /// </summary>
    public static readonly string[] Heroes = { "ellen", "tear", "aliceh", "cereth", "sycamore", "ll", "brendon", "mareem", "amadeo",
        "ludendi", "barry", "trevor", "galvin", "ally", "kilroy", "ralph", "ellenalt", "seb" };
    /// <summary>
    /// Monsters and MonsterNames are parallel arrays: Monsters[i] names the object, sprite and
    /// type, and MonsterNames[i] is its display name.
    /// </summary>
    public static readonly string[] Monsters = { "wisp", "kzu", "squid" };
    static readonly string[] MonsterNames = { "Wisp", "Kzu", "Squid" };
    // chestspr: the closed and the open chest, then every item Lootsplode shows (src/Assets/Scripts/maingame.ChestAndStart.cs).
    static readonly string[] ChestSprites = ("chest0 chest1 gem5 gem1 gem3 gem4 cgear mgear rgear lgear agear gearx0 gearx1 gearx2 mitten0 mitten1 mitten2 " +
        "divine hammer0 hammer1 hammer2 fw0 fw1 fw2 lightning essence magicpatch trophy shiningorb btorch lens hppotion2 badgegold ice9 gel " +
        "thread box vial badgesilver rejuv").Split(' ');
    /// <summary>
    /// These counts size the build loops: 9 land backdrops, 12 loot bodies, 10 gem bodies and 12
    /// crystal orbits.
    /// </summary>
    public const int Lands = 9, LootPool = 12, GemPool = 10, Orbits = 12;

    // World layout (x right, y up, z depth; ground at y 0): the camera sees x -4.4..4.4, y -1.6..3.4.
    static readonly Vector3 CameraPos = new Vector3(0f, 0.9f, -10f), CrystalPos = new Vector3(-2.25f, 1.0f, 0f),
        MonsterStand = new Vector3(2.4f, 0f, 0f), ChestPos = new Vector3(0f, 1.1f, 2f), GoldStart = new Vector3(-5.5f, 0f, -1f),
        GoldEnd = new Vector3(5.5f, 0f, -1f), UpperRes = new Vector3(-2.25f, 2.2f, 0f);
    /// <summary>
    /// Four hero spots, each marked as herospot0..3; every hero object starts at spot 0.
    /// </summary>
    static readonly Vector3[] HeroSpots = { new Vector3(-3.6f, 0f, -0.5f), new Vector3(-1.0f, 0f, -0.5f), new Vector3(-3.3f, 0f, 0.8f), new Vector3(-1.2f, 0f, 0.8f) };

    /// <summary>
    /// Each call makes a new Sprite, so the same name used twice gives two separate sprite objects.
    /// </summary>
    static Sprite Spr(string name) { return new Sprite(name); }

    /// <summary>
    /// The given position is applied through transform.position, so it is a world position even
    /// when a parent is set.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, Vector3 pos)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.position = pos;
        return g;
    }

    /// <summary>
    /// Without a sprite name the renderer is left empty; orbits, loot and the chest are filled in
    /// later.
    /// </summary>
    static SpriteRenderer Rend(string name, GameObject parent, Vector3 pos, string sprite = null)
    {
        SpriteRenderer r = Obj(name, parent, pos).AddComponent<SpriteRenderer>();
        if (sprite != null) r.sprite = Spr(sprite);
        return r;
    }

    /// <summary>
    /// Each marker carries a holder whose typex names the spot, such as "mstand" or "herospot2".
    /// </summary>
    static void Marker(string typex, GameObject parent, Vector3 pos)
    {
        Rend("marker " + typex, parent, pos, "marker").gameObject.AddComponent<holder>().typex = typex;
    }

    public static maingame Build()
    {
        // The aspect values set a 1280x720 base and a 640x360 minimum, matching the 1280x720 the
        // host sets on the first build.
        GameObject fut = new GameObject("Futile");
        FutileAspect fa = fut.AddComponent<FutileAspect>();
        fa.ScreenBaseWidth = 1280; fa.ScreenBaseHeight = 720; fa.MinScreenWidth = 640; fa.MinScreenHeight = 360;
        fa.EnforceMinScreenSize = true; fa.EnforceAspectRatio = true;
        fut.AddComponent<Futile>();

        GameObject camgo = Obj("Main Camera", null, CameraPos);
        camgo.tag = "MainCamera";
        Camera cam = camgo.AddComponent<Camera>();
        // An orthographic size of 2.5 means a half-height of 2.5 units, so y spans 0.9 ± 2.5 =
        // -1.6..3.4. At 1280x720 the half-width is 2.5 × 1280 / 720 ≈ 4.44, which gives the x
        // -4.4..4.4 in the layout comment.
        cam.orthographic = true; cam.orthographicSize = 2.5f;

        maingame m = new GameObject("maingame").AddComponent<maingame>();
        m.Basicsp = new GameObject("Basicsp");  // the body part prefab: a template outside the live scene
        m.Basicsp.AddComponent<SpriteRenderer>();
        m.Basicsp.SetActive(false);
        m.sptwo = new Material(Shader.Find("Sprites/Default")) { name = "sptwo" };
        m.goldmaterial = new Material(Shader.Find("Particles/Additive")) { name = "gold" };
        // Gold particles start at the monster stand.
        m.goldparts = Obj("GoldParticles", null, MonsterStand).AddComponent<ParticleSystem>();

        GameObject music = new GameObject("Music");
        m.mainsound = music.AddComponent<AudioSource>();
        // The music clip holds 44100 samples (one second at 44100 Hz, mono); each of the six sound
        // clips holds 4410 samples (a tenth of a second). Together they fill othersounds indexes
        // 0..5.
        m.mainsound.clip = AudioClip.Create("music", 44100, 1, 44100, false);
        for (int i = 0; i < 6; i++) m.othersounds.Add(AudioClip.Create("sound" + i, 4410, 1, 44100, false));

        GameObject canvas = new GameObject("SaveField");
        // The enabled state of this canvas is what Update treats as save entry being open, and
        // what the host's "type" command checks.
        m.savefield = canvas.AddComponent<Canvas>();
        m.saveenter = Obj("SaveEnter", canvas, Vector3.zero).AddComponent<InputField>();

        // The field: markers, maps, ground.
        GameObject field = Obj("Field", null, Vector3.zero);
        Marker("mstand", field, MonsterStand);
        Marker("goldstart", field, GoldStart);
        Marker("goldend", field, GoldEnd);
        Marker("upres", field, UpperRes);
        for (int i = 0; i < HeroSpots.Length; i++) Marker("herospot" + i, field, HeroSpots[i]);
        for (int i = 0; i < Lands; i++)
        {
            GameObject l = Obj("land" + i, field, Vector3.zero);
            l.AddComponent<land>();
            // Each land gets a backdrop at depth z 6, behind the play area, with its bottom at y
            // -1.6, the camera's lower edge.
            Rend("backdrop", l, new Vector3(0f, -1.6f, 6f), "land" + i).gameObject.AddComponent<sortonce>();
        }
        GameObject ground = Obj("Ground", field, new Vector3(0f, -0.5f, 0f));
        // The ground sits on layer 8, not 10, so the layer-1024 raycast for reaper clicks passes
        // through it.
        ground.layer = 8;
        ground.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);

        // Heroes: one each, standing off until the party places them.
        GameObject party = Obj("Heroes", null, Vector3.zero);
        foreach (string h in Heroes)
        {
            // The CharacterController sits on a holder parent, and the sprite is a child; Look
            // tests this holder's activeSelf to decide whether a hero is shown.
            GameObject holderGo = Obj("hero " + h, party, HeroSpots[0]);
            holderGo.AddComponent<CharacterController>();
            ellen e = Rend(h, holderGo, HeroSpots[0]).gameObject.AddComponent<ellen>();
            e.mychartype = h; e.DisplayName = h;
            // Only "tear" gets the arrow misc item, and it starts hidden.
            if (h == "tear")
            {
                SpriteRenderer arrow = Rend("arrow", holderGo, HeroSpots[0], "arrow");
                e.miscitem = arrow.gameObject; e.miscspbody = arrow;
                arrow.gameObject.SetActive(false);
            }
            m.shownchars.Add(e);
        }

        GameObject foes = Obj("Monsters", null, Vector3.zero);
        for (int i = 0; i < Monsters.Length; i++)
        {
            GameObject holderGo = Obj("monster " + Monsters[i], foes, MonsterStand);
            holderGo.AddComponent<CharacterController>();
            monster mo = Rend(Monsters[i], holderGo, MonsterStand).gameObject.AddComponent<monster>();
            mo.mychartype = Monsters[i]; mo.DisplayName = MonsterNames[i];
            mo.spshadow = Rend("shadow", holderGo, MonsterStand, "shadow");
            m.monsters.Add(mo);
        }

        // The Golden Reaper waits off screen at goldstart; its box (layer 10) is what clicks hit.
        GameObject reaper = Obj("Golden Reaper", null, GoldStart);
        // Layer 10 is the layer Update's raycast mask 1024 selects and the only layer Look lists;
        // the box is centred 0.7 above the reaper's feet and is 1.2 wide by 1.4 high.
        reaper.layer = 10;
        BoxCollider rb = reaper.AddComponent<BoxCollider>();
        rb.center = new Vector3(0f, 0.7f, 0f); rb.size = new Vector3(1.2f, 1.4f, 1f);
        m.goldic = Rend("goldcream", reaper, GoldStart).gameObject.AddComponent<goldice>();
        m.goldic.mychartype = "goldcream"; m.goldic.DisplayName = "Golden Reaper";

        // The Nexus crystal, its orbits and shields.
        SpriteRenderer csp = Rend("Nexus", null, CrystalPos, "crystal");
        cyrstalbob c = csp.gameObject.AddComponent<cyrstalbob>();
        c.sp = csp;
        c.nexusco0 = new Color(1f, 0.4f, 0.7f); c.nexusco1 = new Color(0.5f, 1f, 0.8f); c.nexusco2 = new Color(0.3f, 0.3f, 0.3f); c.nexusco3 = new Color(1f, 0.85f, 0.6f);
        // Five orbit sprites are supplied, while Orbits creates twelve orbit renderers below
        // without sprites.
        foreach (string o in new[] { "gem1", "gem3", "gem4", "gem5", "essence" }) c.orbitsp.Add(Spr(o));
        for (int i = 0; i < Orbits; i++)
        {
            SpriteRenderer ob = Rend("orbit" + i, csp.gameObject, CrystalPos);
            ob.gameObject.AddComponent<corbit>().body = ob;
        }
        c.eshield0 = Spr("eshield0"); c.eshield1 = Spr("eshield1"); c.bshield = Spr("bshield");
        // The shields sit slightly nearer the camera (at z -10) than the crystal, with the barry
        // shield 0.01 nearer still.
        c.shieldbody = Rend("shield", csp.gameObject, CrystalPos + new Vector3(0f, 0f, -0.1f));
        c.shieldbody.sprite = c.eshield0;
        c.barryshield = Rend("barryshield", csp.gameObject, CrystalPos + new Vector3(0f, 0f, -0.11f));
        c.barryshield.sprite = c.bshield;
        m.mainc = c;

        // The chest, its loot pool and the gem pool.
        foreach (string s in ChestSprites) m.chestspr.Add(Spr(s));
        m.chestbody = Rend("Chest", null, ChestPos);
        m.chestbody.sprite = m.chestspr[0];
        m.chestshadow = Rend("chestshadow", m.chestbody.gameObject, ChestPos + new Vector3(0f, 0f, 0.05f), "shadow");
        m.chestwarning = Rend("chestwarning", m.chestbody.gameObject, ChestPos + new Vector3(0.4f, 1.2f, -0.05f), "warning");
        m.chestwarning.gameObject.AddComponent<cwarningbob>();
        GameObject pool = Obj("Pools", field, Vector3.zero);
        // Twelve loot bodies start at the chest, each with a Rigidbody and a shadow child, and go
        // into chestitems.
        for (int i = 0; i < LootPool; i++)
        {
            SpriteRenderer body = Rend("loot" + i, pool, ChestPos);
            chestbounce cb = body.gameObject.AddComponent<chestbounce>();
            cb.rb = body.gameObject.AddComponent<Rigidbody>(); cb.spbody = body;
            cb.spshadow = Rend("shadow", body.gameObject, ChestPos, "shadow");
            m.chestitems.Add(cb);
        }
        for (int i = 0; i < GemPool; i++)
        {
            // Ten red gem bodies start at the monster stand and go into gemitems.
            SpriteRenderer body = Rend("gem" + i, pool, MonsterStand, "redgem");
            cbounce cb = body.gameObject.AddComponent<cbounce>();
            cb.mytype = "red"; cb.rb = body.gameObject.AddComponent<Rigidbody>(); cb.spbody = body;
            cb.spshadow = Rend("shadow", body.gameObject, MonsterStand, "shadow");
            m.gemitems.Add(cb);
        }
        // The host ignores this return value and reads the game through values.mm.
        return m;
    }
}
