/*
 * Runs the main loop of an idle clicker game. Three coroutines drive it: TickE runs once a second
 * for skill, gold and timer countdowns. DPSTick runs twenty times a second and applies passive
 * damage to the current monster and the nexus. SaveTick autosaves every 30 seconds. Damage goes
 * through HitEnemy, which pays out resource0 on a kill and starts a 10-tick respawn that DPSTickf
 * finishes through AddEnemy. All progress lives in the shared object S: CreateSaveString writes it
 * as space-separated "key:value" tokens, and LoadFromString parses them back, estimates offline
 * gains and rebuilds the HUD.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Linq;

public partial class maingame : MonoBehaviour
{
    //scene references, filled by the scene
    public Canvas savefield;
    public InputField saveenter;
    public List<monster> monsters = new List<monster>();
    public goldice goldic;
    public Material goldmaterial;
    public ParticleSystem goldparts;
    public List<igchar2> shownchars = new List<igchar2>();
    public cyrstalbob mainc;
    public SpriteRenderer chestbody;
    public SpriteRenderer chestshadow;
    public SpriteRenderer chestwarning;
    public List<Sprite> chestspr = new List<Sprite>();
    public List<chestbounce> chestitems = new List<chestbounce>();
    public List<cbounce> gemitems = new List<cbounce>();
    public GameObject Basicsp;
    public Material sptwo;
    public AudioSource mainsound;
    public List<AudioClip> othersounds = new List<AudioClip>();

    //set by WorldSet from the scene's markers and maps
    public Transform mstandpos;
    public Transform goldstart;
    public Transform goldend;
    public Transform upres;
    public List<Transform> herostandspot = new List<Transform>();
    public List<land> alllands = new List<land>();

    /// <summary>
    /// Holds the game state that nearly every method reads or writes. The save and load code reads
    /// and writes its fields one by one.
    /// </summary>
    public save S;
    /// <summary>
    /// When a kill happens with display on, its full reward is queued here as a ToAdd for "r0"
    /// instead of going straight into S.resource0. LoadFromString clears the queue.
    /// </summary>
    List<ToAdd> incres = new List<ToAdd>();
    /// <summary>
    /// UI containers. The menu builders below replace misccon, wptrialcon and diecon with a new
    /// FCon each time they run.
    /// </summary>
    public FCon discon, popupcon, popupcon2, HpCon, topcon, skillbar, misccon, misccon2, wptrialcon, helpcon, diecon, abmocon, popupbackercon;
    /// <summary>
    /// Names the extra panel that is open. HitEnemy refreshes the upgrade costs while this is
    /// "stone", and openquitcon sets it to "quit".
    /// </summary>
    public string extracon = string.Empty;
    bool mousedown;
    bool rewardmd;
    bool helppaused;
    bool gamegoing = true;
    FTouchManager touchhandle;
    int hoverskill;
    int buyamount = 1;
    int heroupsel = -1;
    int herouplayerbuy;
    public bool herupisdirty;
    int buyherosel = -1;
    double costof1, costof10, costof50, costof500, costof5000, costof25k, costof250k, costof500k, costof1m;
    int rscroll;
    public bool goldscoopup;
    public int goldscoophp;
    int cheststatus;
    /// <summary>
    /// Respawn countdown, counted in DPSTickf calls. HitEnemy sets it to 10, so at 0.05 s per tick
    /// the next monster appears after about half a second.
    /// </summary>
    public int newmtimer;
    public int activemonster;
    /// <summary>
    /// When this is -1, AddEnemy chooses a random monster. Any value of 0 or more overrides that
    /// choice.
    /// </summary>
    int forcemonster = -1;
    /// <summary>
    /// X centre of the full nexus HP bar. UpdateHP shifts the bar from here as the nexus HP falls.
    /// </summary>
    public int playerhpx = -325;
    public List<usedskill> skillsup = new List<usedskill>();
    /// <summary>
    /// -1 means the guard is inactive. UpdateHP shows the nexus as shielded whenever this is
    /// greater than -1.
    /// </summary>
    public int barryguardtick = -1;
    public int trevorspreestarted;
    public double cerethspreebonus = 1;
    public double allyspreebonus = 1;
    public double trevorspree = 1;
    int ammultiskill = 1;
    public List<acment> allac = new List<acment>();
    List<string> chestitemtext = new List<string>();
    List<int> rstoadd = new List<int>();
    /// <summary>
    /// Offline resource0 computed by LoadFromString.
    /// </summary>
    double gfromsave;
    /// <summary>
    /// Levels gained during the offline simulation. These two values decide whether the offline
    /// reward is granted.
    /// </summary>
    int levelfromsaveload;
    int rcycletimer;
    List<TextAsset> CharText = new List<TextAsset>();
    Dictionary<string, SpritePart> CharSprite = new Dictionary<string, SpritePart>();
    public Color fakewhite = new Color(0.9f, 0.9f, 0.8f);
    public Color orange = new Color(1f, 0.6f, 0.1f);
    public Color topther = new Color(0.75f, 0.5f, 1f);
    public Color fakeblue = new Color(0.4f, 0.6f, 1f);
    const string PasswordHash = "br4z3nN3xus";
    const string SaltKey = "cl1ck3rSalt";
    const string VIKey = "@1B2c3D4e5F6g7H8";

    /// <summary>
    /// Once-a-second loop that runs until gamegoing is false. It calls SkillTick on every pass,
    /// counts down the gold spawn timer, and lowers the three timed counters toward zero.
    /// </summary>
    IEnumerator TickE()
    {
        while (gamegoing)
        {
            SkillTick();


            if (!S.simmode)
            {
                // The gold countdown is frozen while a gold scoop is up and during simulation, so
                // no new gold spawns until the current one is dealt with. AddGold runs on every
                // tick once goldrcd reaches 0 or less.
                if (!goldscoopup)
                {
                    S.goldrcd -= 1;
                    if (S.goldrcd <= 0)
                    {
                        AddGold();
                    }
                }
            }
            // Each counter only drops while it is positive, so it stops at 0 and never goes below
            // it.
            if (S.golddouble > 0)
            {
                S.golddouble -= 1;
            }
            if (S.golddoubleexp > 0)
            {
                S.golddoubleexp -= 1;
            }
            if (S.secondtimer > 0)
            {
                S.secondtimer -= 1;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Runs every 0.05 s, twenty times a second. It passes playhurt false, so passive damage never
    /// plays the hurt animation on live monsters.
    /// </summary>
    IEnumerator DPSTick()
    {
        while (gamegoing)
        {
            DPSTickf(true, false);
            yield return new WaitForSeconds(.05f);
        }
    }

    /// <summary>
    /// Applies one twentieth of a second of passive damage. While a monster is respawning it counts
    /// down the respawn instead. The nexus heals every tick either way.
    /// </summary>
    void DPSTickf(bool anddisplay = true, bool playhurt = true)
    {
        if (helppaused)
        {
            // Help pause skips the whole tick, including nexus healing and the respawn countdown.
            return;
        }
        // The displayed DPS is the per-second figure before the ellen and sycamore bonuses are
        // applied below.
        double tdps = S.AllDps(false);
        if (anddisplay)
        {
            discon.SetMoveText("dps", values.pn(tdps, false) + " DPS", false);
        }
        // Example: 400 DPS gives 20 per tick. With ellen that becomes 20 + 20 × 0.2 = 24.
        tdps = tdps / 20;
        if (values.mm.hasskill("ellen"))
        {
            tdps = tdps + tdps * 0.2f;
        }
        // Extra damage applies when the monster is under 20% HP. The hero multiplier is read as a
        // percent: a value of 50 turns 24 into 24 × 1.5 = 36.
        if (S.mhppercent < 0.2f)
        {
            tdps = tdps * (1d + S.heromult("sycamore") / 100d);
        }
        if (newmtimer <= 0)
        {
            HitEnemy(tdps, anddisplay, playhurt);
            // The nexus only takes a hit while the monster is still alive after this tick's
            // damage. A kill or a respawn spares it.
            if (S.MHp > 1)
            {
                S.HitNexus();
            }
        }
        else
        {
            newmtimer -= 1;
            // The monster spawns on the tick where the countdown reaches 0. Then the special
            // colour is applied, using mspecialtype as it stands after the S.NewMonsterHp call
            // inside AddEnemy.
            if (newmtimer <= 0)
            {
                AddEnemy(anddisplay);
                if (S.mspecialtype == 1 && anddisplay)
                {
                    monsters[activemonster].TurnGold();
                }
                if (S.mspecialtype == 2 && anddisplay)
                {
                    monsters[activemonster].TurnBlue();
                }
            }
        }
        S.HealNexus();
        if (anddisplay)
        {
            UpdateHP();
        }
    }

    /// <summary>
    /// Refreshes the resource and level texts. The r1 line stays hidden until some chargestone has
    /// been held or earned.
    /// </summary>
    public void UpdateDisplay()
    {
        discon.SetMoveText("r0", "@" + values.pn(S.resource0, false), false);
        if (S.chargestone > 0 || S.r1earnedall > 0)
        {
            discon.SetMoveText("r1", "$" + values.pn(S.chargestone, false) + S.chargedisplay, true);
        }
        else
        {
            discon.HideM("r1");
        }
        // The percentage is truncated: 37.5 of 150 exp shows as 25%.
        discon.SetMoveText("level", "Nexus Level " + S.curlevel + " - " + ((int)(S.stonecurexp / S.stonemaxexp * 100)).ToString() + "%", false);
    }

    /// <summary>
    /// The first save happens 30 s after the coroutine starts. In the editor the write is skipped
    /// but the "Game Saved" popup still appears.
    /// </summary>
    IEnumerator SaveTick()
    {
        while (gamegoing)
        {
            yield return new WaitForSeconds(30);
            if (!Application.isEditor)
            {
                savegame(false);
            }
            popupcon.AddPop("Game Saved", "fonto", Color.cyan, 0, -300, 60, 0.5f, false);
        }
    }

    /// <summary>
    /// Builds the save string, passes it through Encrypt, and stores it under the PlayerPrefs key
    /// "save". With andbackup, the same encrypted string is also copied to the system clipboard
    /// through a TextEditor.
    /// </summary>
    void savegame(bool andbackup)
    {

        string fin = CreateSaveString();
        fin = Encrypt(fin);
        if (andbackup)
        {
            TextEditor te = new TextEditor();
            te.content = new GUIContent(fin);
            te.SelectAll();
            te.Copy();
        }
        PlayerPrefs.SetString("save", fin);
        // Writes PlayerPrefs to disk now rather than only when the application exits.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Replaces misccon with a fresh system menu and hides the HUD containers behind it. A white
    /// 900×480 rectangle under a black 880×460 one leaves a 10-pixel frame.
    /// </summary>
    void makemmcon()
    {
        misccon = new FCon(true);
        topcon.HideAll();
        HpCon.HideAll();
        skillbar.HideAll();
        discon.HideAll();

        misccon.AddMove("white", 0, 0, "bg0", 0, 1, 900, 480);
        misccon.AddMoveC(Color.white);
        misccon.AddMove("white", 0, 0, "bg0", 0, 1, 880, 460);
        misccon.AddMoveC(Color.black);
        misccon.AddMove("System", "fonto", orange, 0, 190, "title", .65f, FLabelAlignment.Center);
        misccon.AddBut("iconx", "iconx", 400, 190, -1, "back", true, .25f);

        misccon.AddBut("button", "button", -150, 110, -1, "save", true, .5f);
        misccon.AddButText(false, "Save", "fonto", Color.white, FLabelAlignment.Center, 0, 3, .3f);
        misccon.AddBut("button", "button", 150, 110, -1, "load", true, .5f);
        misccon.AddButText(false, "Load", "fonto", Color.white, FLabelAlignment.Center, 0, 3, .3f);
        misccon.AddBut("button", "button", -150, 30, -1, "music", true, .5f);
        misccon.AddButText(false, "Music", "fonto", Color.white, FLabelAlignment.Center, 0, 3, .3f);
        misccon.AddBut("button", "button", 150, 30, -1, "sound", true, .5f);
        misccon.AddButText(false, "Sound", "fonto", Color.white, FLabelAlignment.Center, 0, 3, .3f);
        misccon.AddBut("button", "button", -150, -50, -1, "delete", true, .5f);
        misccon.AddButText(false, "Delete Save", "fonto", Color.red, FLabelAlignment.Center, 0, 3, .3f);
        // Quit appears only in the editor and on mobile. Rate appears only on Android and WP8, and
        // Buy only on WP8.
        if (Application.isEditor || Application.isMobilePlatform)
        {
            misccon.AddBut("button", "button", 150, -50, -1, "quit", true, .5f);
            misccon.AddButText(false, "Quit", "fonto", Color.white, FLabelAlignment.Center, 0, 3, .3f);
        }
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player)
        {
            misccon.AddBut("button", "button", -150, -130, -1, "rate", true, .5f);
            misccon.AddButText(false, "Rate", "fonto", Color.yellow, FLabelAlignment.Center, 0, 3, .3f);
        }
        if (Application.platform == RuntimePlatform.WP8Player)
        {
            misccon.AddBut("button", "button", 150, -130, -1, "buy", true, .5f);
            misccon.AddButText(false, "Buy", "fonto", Color.yellow, FLabelAlignment.Center, 0, 3, .3f);
        }
        // These two calls must come after the buttons are added, because they write the "music"
        // and "sound" button labels.
        setmusic();
        setsounds();
        misccon.ShowAll();
    }

    /// <summary>
    /// Builds the quit confirmation in misccon and marks it as open by setting extracon to "quit".
    /// Its buttons are "back" and "quit".
    /// </summary>
    void openquitcon()
    {
        misccon = new FCon(true);
        extracon = "quit";
        topcon.HideAll();
        HpCon.HideAll();
        skillbar.HideAll();
        discon.HideAll();

        misccon.AddMove("white", 0, 0, "bg0", 0, 1, 900, 400);
        misccon.AddMoveC(Color.white);
        misccon.AddMove("white", 0, 0, "bg0", 0, 1, 880, 380);
        misccon.AddMoveC(Color.black);
        misccon.AddMove("Quit", "fonto", orange, 0, 160, "title", .65f, FLabelAlignment.Center);
        misccon.AddMove("Your game will be saved before you go.", "fonto", Color.white, 0, 60, "line0", .35f, FLabelAlignment.Center);

        misccon.AddBut("iconx", "iconx", -320, -130, -1, "back", true, .5f);
        misccon.AddButText(true, "Cancel", "font", Color.yellow, FLabelAlignment.Center, 0, 0);
        misccon.AddBut("iconx", "iconx", 320, -130, -1, "quit", true, .5f);
        misccon.AddButText(true, "Quit", "font", Color.yellow, FLabelAlignment.Center, 0, 0);
    }

    void openwptrial()
    {
        // Does nothing unless the game runs on WP8 in trial mode and the dialog has not yet opened
        // this session.
        if (Application.platform != RuntimePlatform.WP8Player || !wpvalues.istrialmode || wpvalues.wptrialopenedthistime)
        {
            return;
        }
        // The flag is set before the dialog is built, so it opens at most once per run.
        wpvalues.wptrialopenedthistime = true;
        wptrialcon = new FCon(true);

        wptrialcon.AddMove("white", 0, 0, "bg0", 0, 1, 900, 400);
        wptrialcon.AddMoveC(Color.white);
        wptrialcon.AddMove("white", 0, 0, "bg0", 0, 1, 880, 380);
        wptrialcon.AddMoveC(Color.black);
        wptrialcon.AddMove("Trial", "fonto", orange, 0, 160, "title", .65f, FLabelAlignment.Center);
        wptrialcon.AddMove("This is the trial version of the game.", "fonto", Color.white, 0, 60, "line0", .35f, FLabelAlignment.Center);

        wptrialcon.AddBut("iconx", "iconx", -320, -130, -1, "back", true, .5f);
        wptrialcon.AddButText(true, "Back", "font", Color.yellow, FLabelAlignment.Center, 0, 0);
        wptrialcon.AddBut("iconx", "iconx", 320, -130, -1, "buy", true, .5f);
        wptrialcon.AddButText(true, "Buy", "font", Color.yellow, FLabelAlignment.Center, 0, 0);
    }

    /// <summary>
    /// Builds the delete-save confirmation in diecon. Its button ids are "no" and "yes".
    /// </summary>
    void openhardel()
    {
        diecon = new FCon(true);

        diecon.AddMove("white", 0, 0, "bg0", 0, 1, 900, 400);
        diecon.AddMoveC(Color.white);
        diecon.AddMove("white", 0, 0, "bg0", 0, 1, 880, 380);
        diecon.AddMoveC(Color.black);
        diecon.AddMove("Delete Save", "fonto", Color.red, 0, 160, "title", .65f, FLabelAlignment.Center);
        diecon.AddMove("Delete your save and start a new game?", "fonto", Color.white, 0, 60, "line0", .4f, FLabelAlignment.Center);
        diecon.AddMove("This cannot be undone.", "fonto", Color.white, 0, 10, "line1", .4f, FLabelAlignment.Center);

        diecon.AddBut("iconx", "iconx", -320, -130, -1, "no", true, .5f);
        diecon.AddButText(true, "No", "font", Color.yellow, FLabelAlignment.Center, 0, 0);
        diecon.AddBut("iconx", "iconx", 320, -130, -1, "yes", true, .5f);
        diecon.AddButText(true, "Yes", "font", Color.yellow, FLabelAlignment.Center, 0, 0);
    }

    /// <summary>
    /// Labels the music button and also starts or stops mainsound, so calling it both shows and
    /// applies S.musicon.
    /// </summary>
    void setmusic()
    {
        if (S.musicon)
        {
            misccon.SetButtonText("music", "Music: On");
            // Checking isPlaying first keeps the track from restarting each time the menu opens.
            if (!mainsound.isPlaying)
            {
                mainsound.Play();
            }
        }
        else
        {
            misccon.SetButtonText("music", "Music: Off");
            mainsound.Stop();
        }
    }

    /// <summary>
    /// Only changes the label. The sound setting itself takes effect through the check at the top
    /// of playsound.
    /// </summary>
    void setsounds()
    {
        if (S.soundon)
        {
            misccon.SetButtonText("sound", "Sound: On");
        }
        else
        {
            misccon.SetButtonText("sound", "Sound: Off");
        }
    }

    void OnApplicationQuit()
    {
        // In the editor, quitting does not save, just as with the autosave.
        if (Application.isEditor)
        {
            return;
        }
        savegame(false);
    }
        


    /// <summary>
    /// Rolls new monster HP in S on every call. The visible monster is only swapped outside
    /// simulation mode.
    /// </summary>
    public void AddEnemy(bool anddisplay = true)
    {
        S.NewMonsterHp();
        if (!S.simmode)
        {
            int nextmonster;
            // Picks again until it gets a monster other than the current one. This needs at least
            // two entries in monsters, or the loop never ends.
            do
            {
                nextmonster = UnityEngine.Random.Range(0, monsters.Count);
            }
            while (nextmonster == activemonster);
            activemonster = nextmonster;
            // A forced monster overrides the random pick, even when it is the same as the previous
            // one.
            if (forcemonster > -1)
            {
                activemonster = forcemonster;
            }
            monsters[activemonster].transform.parent.gameObject.SetActive(true);
            monsters[activemonster].TurnOn(mstandpos.position);
            UpdateHP();
            // A special spawn emits 100 particles at the monster's first sprite part. The shared
            // material is tinted white for type 1 and blue for type 2.
            if (S.mspecialtype == 1 && anddisplay)
            {
                goldmaterial.color = Color.white;
                goldparts.transform.position = monsters[activemonster].advspriteparts[0].transform.position;
                goldparts.Emit(100);
            }
            if (S.mspecialtype == 2 && anddisplay)
            {
                goldmaterial.color = Color.blue;
                goldparts.transform.position = monsters[activemonster].advspriteparts[0].transform.position;
                goldparts.Emit(100);
            }
        }
    }

    /// <summary>
    /// Damage under 0.01, and any hit during the respawn delay, is ignored. A monster counts as
    /// dead once MHp drops below 1, not at 0.
    /// </summary>
    public void HitEnemy(double dmg, bool anddisplay = true, bool playhurt = true)
    {
        if (dmg < .01 || newmtimer > 0)
        {
            return;
        }
        S.MHp -= dmg;
        if (S.MHp < 1)
        {
            // The gold flag is read before S.AddMKill runs. It only affects how many reward popups
            // are shown.
            bool gold = false;
            if (S.mspecialtype == 1)
            {
                gold = true;
            }
            // S.AddMKill(false) returns this kill's resource0 reward.
            double mg = S.AddMKill(false);
            
            // Starts the 10-tick respawn that DPSTickf counts down.
            newmtimer = 10;

            if (!S.simmode && anddisplay)
            {
                monsters[activemonster].Hurt(true);
                monsters[activemonster].StartFade();
                UpdateDisplay();
            }

            if (anddisplay)
            {
                // The popup count is capped at 5, then doubled for brendon and again for a gold
                // monster. A reward of 12 shows 5, then 10, then 20 icons. The full reward, not
                // the capped count, goes into incres.
                double mgamt = mg;
                if (mgamt > 5)
                {
                    mgamt = 5;
                }
                if (hasskill("brendon"))
                {
                    mgamt = mgamt * 2;
                }
                if (gold)
                {
                    mgamt = mgamt * 2;
                }
                AddPopupc("red", (int)mgamt, mstandpos.position);
                incres.Add(new ToAdd("r0", mg));

            }
            else
            {
                // Without display, the reward is added to resource0 at once instead of being
                // queued.
                S.resource0 += mg;
            }

            // If the upgrade panel is open, its cost colours and buttons are refreshed after the
            // kill.
            if (extracon == "stone" && anddisplay)
            {
                openstonecon(true);
            }

            if (anddisplay)
            {
                UpdateDisplay();
            }
            
        }
        else if (playhurt && anddisplay)
        {
            if (!S.simmode)
            {
                monsters[activemonster].Hurt(true);
            }
        }
        if (anddisplay)
        {
            UpdateHP();
        }

    }


    /// <summary>
    /// Redraws both HP bars and their titles. Each bar is 254 pixels wide at full HP, and its left
    /// edge stays fixed as it shrinks.
    /// </summary>
    void UpdateHP()
    {
        double perp = S.MHp / S.MHpmax;
        if (perp < 0)
        {
            perp = 0;
        }
        // HP below 1 draws an empty bar, which matches the kill threshold used in HitEnemy.
        if (S.MHp < 1)
        {
            perp = 0;
        }
        // The centre moves left by half the missing width. At 50% HP the width is 127 and dx is
        // 63.5, so the centre sits at 261.5 and the bar spans 198 to 325 instead of 198 to 452.
        float dx = 254f * (1f - (float)perp) / 2f;
        Vector2 p0 = new Vector2(325 - dx, -220);
        HpCon.SetMPos("hp1", p0);
        HpCon.MoveSize((int)(perp * 254f), 43, "hp1");
        if (S.MHp > 0)
        {
            HpCon.SetMoveText("mtitle", monsters[activemonster].DisplayName + " - " + values.pn(S.MHp) + " HP");
            // The monster title turns red while seb is active and white otherwise. A defeated
            // monster always shows in white.
            if (hasskill("seb"))
            {
                HpCon.setMcolor("mtitle", Color.red);
            }
            else
            {
                HpCon.setMcolor("mtitle", Color.white);
            }
        }
        else
        {
            HpCon.setMcolor("mtitle", Color.white);
            HpCon.SetMoveText("mtitle", monsters[activemonster].DisplayName + " - Defeated!");
        }

        perp = S.nexushp / S.nexusmaxhp;
        if (perp < 0)
        {
            perp = 0;
        }
        if (S.nexushp < 1)
        {
            perp = 0;
        }
        dx = 254f * (1f - (float)perp) / 2f;
        p0 = new Vector2(playerhpx - dx, -220);
        HpCon.SetMPos("hp0", p0);
        HpCon.MoveSize((int)(perp * 254f), 43, "hp0");
        if (S.nexusalive)
        {
            // While ellen, ellenalt or a guard tick is active, the nexus HP number is replaced
            // with "Shielded".
            if (values.mm.hasskill("ellen") || values.mm.barryguardtick > -1 || values.mm.hasskill("ellenalt"))
            {
                string dsp = "Nexus - Shielded";
                HpCon.SetMoveText("ptitle", dsp);
                HpCon.setMcolor("ptitle", Color.cyan);
            }
            else
            {
                string dsp = "Nexus - " + values.pn(S.nexushp) + " HP";
                HpCon.SetMoveText("ptitle", dsp);
                HpCon.setMcolor("ptitle", Color.white);
            }

        }
        else
        {
            
            // A nexus that is not alive shows "Repairing" in red.
            HpCon.SetMoveText("ptitle", "Nexus - Repairing");
            HpCon.setMcolor("ptitle", Color.red);
        }
    }
    
    /// <summary>
    /// Handles a player click: counts it, lets S apply its click rewards, deals click damage, and
    /// spawns a popup with a random offset.
    /// </summary>
    void ClickEnemy()
    {
        double dmg = S.ClickDmg;
        S.clickedforever += 1;
        S.clickrewards();
        // Range(0, 100) returns an integer from 0 to 99, so 20 of the 100 values trigger the
        // sycamore execute. That damage is MHpmax + 1, which kills from any HP at or below the
        // maximum, and it marks the hit with lasthitstats -1.
        if (hasskill("sycamore") && UnityEngine.Random.Range(0, 100) < 20)
        {
            dmg = S.MHpmax + 1;
            S.lasthitstats = -1;
        }
        HitEnemy(dmg, true);


        // The popup lands between x 230 and 410 and between y -30 and 70.
        Vector3 p0 = new Vector3(300f, 0f);
        p0.x += UnityEngine.Random.Range(-70f, 110f);
        p0.y += UnityEngine.Random.Range(-30f, 70f);

        // lasthitstats as left in S picks the popup style: 0 for plain damage, 1 for a larger one
        // with "!", and -1 for "Executed!".
        if (S.lasthitstats > -1)
        {
            if (S.lasthitstats == 0)
            {
                popupcon.AddPop("-" + values.pn(dmg), "fonto", Color.red, (int)p0.x, (int)p0.y, 30, .45f, false);
            }
            if (S.lasthitstats == 1)
            {
                popupcon.AddPop("-" + values.pn(dmg) + "!", "fonto", Color.red, (int)p0.x, (int)p0.y, 30, 0.5f, false);
            }
        }
        if (S.lasthitstats == -1)
        {
            popupcon.AddPop("Executed!", "fonto", orange, (int)p0.x, (int)p0.y, 30, 0.55f, false);
        }
    }

    /// <summary>
    /// Fills in the upgrade panel's texts from S and enables each buy button only when its cost for
    /// the current buyamount is no more than resource0. It finishes by showing the whole container.
    /// </summary>
    void openstonecon(bool costonly = false)
    {
        misccon.SetMoveText("click title", "Click Power" + S.clicklevel);

        misccon.SetMoveText("auto title", "Imbue" + S.autolevel);

        double dmg = S.ClickBaseDmg;
        misccon.SetMoveText("clickcost", values.pn(dmg) + " click damage");

        dmg = S.AutoDmg;
        misccon.SetMoveText("autocost", values.pn(dmg) + " DPS");

        double cost = S.ClickCost(buyamount);
        misccon.SetMoveText("clickgive", "Upgrade Cost: " + values.pn(cost, false), false);
        if (cost > S.resource0)
        {
            misccon.TurnOffB("buyclick1");
            misccon.setMcolor("clickgive",Color.gray);
        }
        else
        {
            misccon.TurnOnB("buyclick1");
            misccon.setMcolor("clickgive", Color.green);
        }

        cost = S.AutoCost(buyamount);
        misccon.SetMoveText("autogive", "Upgrade Cost: " + values.pn(cost, false), false);
        if (cost > S.resource0)
        {
            misccon.TurnOffB("buyauto1");
            misccon.setMcolor("autogive", Color.gray);
        }
        else
        {
            misccon.TurnOnB("buyauto1");
            misccon.setMcolor("autogive", Color.green);
        }

        // buymax is enabled whenever a single Imbue level is affordable, whatever the buyamount
        // is.
        cost = S.AutoCost(1);
        if (cost > S.resource0)
        {
            misccon.TurnOffB("buymax");
        }
        else
        {
            misccon.TurnOnB("buymax");
        }
        misccon.ShowAll();
    }

    /// <summary>
    /// Builds the upgrade panel in a fresh misccon: a Click Power row, an Imbue row and a row of
    /// buy-amount and back buttons. openstonecon then fills in the values.
    /// </summary>
    void makeugcon()
    {
        misccon = new FCon(true);

        misccon.AddMove("white", 75, 345, "bgx", 1f, 1f, 1200, 100);
        misccon.AddMoveC(Color.white);

        misccon.AddMove("white", 75, 345, "bgx", 1f, .85f, 1190, 90);
        misccon.AddMoveC(Color.black);


        misccon.AddMove("iconclick", -580, 345, "buyclick", .28f, 1f);

        misccon.AddMove("Click Power", "fonto", Color.yellow, -515, 375, "click title", .3f, FLabelAlignment.Left);
        misccon.AddMove("Increases Click Damage.", "fonto", Color.white, -510, 345, "click title", .28f, FLabelAlignment.Left);
        misccon.AddMove("@", "fonto", Color.white, -225, 321, "sharegiveh", .35f, FLabelAlignment.Left);
        misccon.AddMove("Next Level: ", "fonto", Color.green, -510, 318, "clickcost", .26f, FLabelAlignment.Left);
        misccon.AddMove("Next Level: ", "fonto", Color.red, -205, 318, "clickgive", .26f, FLabelAlignment.Left);
        misccon.AddBut("buybut", "buybut", 535, 345, -1, "buyclick1", true, .22f);


        misccon.AddMove("white", 75, 240, "bgx", 1f, 1f, 1200, 100);
        misccon.AddMoveC(Color.white);

        misccon.AddMove("white", 75, 240, "bgx", 1f, .85f, 1190, 90);
        misccon.AddMoveC(Color.black);

        misccon.AddMove("iconauto", -580, 240, "buyauto", .28f, 1f);

        misccon.AddMove("Imbue", "fonto", Color.yellow, -515, 270, "auto title", .3f, FLabelAlignment.Left);
        misccon.AddMove("Fills the air with power, hurting enemies and enchanting friends.", "fonto", Color.white, -510, 240, "click title", .28f, FLabelAlignment.Left);
        misccon.AddMove("@", "fonto", Color.white, -225, 216, "sharegiveh", .35f, FLabelAlignment.Left);
        misccon.AddMove("Next Level: ", "fonto", Color.green, -510, 213, "autocost", .26f, FLabelAlignment.Left);
        misccon.AddMove("Next Level: ", "fonto", Color.red, -205, 213, "autogive", .26f, FLabelAlignment.Left);
        misccon.AddBut("buybut", "buybut", 490, 240, -1, "buyauto1", true, .22f);
        misccon.AddBut("buymax", "buymax", 580, 240, -1, "buymax", true, .22f);


        misccon.AddBut("buybut", "buybut", -550, 135, -1, "setbuy1", true, .25f);
        misccon.AddBut("buy10x", "buy10x", -440, 135, -1, "setbuy10", true, .25f);
        misccon.AddBut("buy50x", "buy50x", -330, 135, -1, "setbuy50", true, .25f);
        // On platforms that are not mobile, the 1x/10x/50x buttons are hidden and a keyboard hint
        // replaces them.
        if (!Application.isMobilePlatform)
        {
            misccon.HideB("setbuy1");
            misccon.HideB("setbuy10");
            misccon.HideB("setbuy50");
            misccon.AddMove("Left-Shift for 10x, Left-Control for 50x", "fonto", orange, -350, 175, "text", .3f, FLabelAlignment.Center);
        }

        misccon.AddBut("iconx", "iconx", 580, 135, -1, "back", true, .25f);

        openstonecon();
    }

    /// <summary>
    /// Turns depth into a sort order. Nearer objects, with smaller z, get larger values: z 0.3
    /// gives -150, and z -0.2 gives 100. The cast truncates toward zero.
    /// </summary>
    public int sortz(Transform source)
    {
        return (int)((source.position.z * 500) * -1);
    }

    /// <summary>
    /// Plays a one-shot clip only when sound is on. Only ids 0 and 3 do anything, and id 3 plays
    /// othersounds[4].
    /// </summary>
    public void playsound(int id)
    {
        if (!S.soundon)
        {
            return;
        }
        if (id == 0)
        {
            mainsound.PlayOneShot(othersounds[0], 1f);
            
        }
        if (id == 3)
        {
            mainsound.PlayOneShot(othersounds[4], 1f);
        }
    }

    /// <summary>
    /// Serializes S as "BRSave " followed by tokens separated by single spaces. Each token is a
    /// key, a colon, and one or more values joined by colons. An empty list writes just its key.
    /// The ToString calls here and the Parse calls in LoadFromString both use the current culture.
    /// </summary>
    public string CreateSaveString()
    {
        string write = "BRSave ";
        
       
        write = write + "saveseed:" + S.rrsspent.ToString() + " ";
        write = write + "slevel:" + S.curlevel.ToString() + " ";
        write = write + "farlevel:" + S.maxlevelever.ToString() + " ";
        write = write + "autolevel:" + S.stoneautolevel.ToString() + " ";
        write = write + "automult:" + S.stoneautomulti.ToString() + " ";
        write = write + "clicklevel:" + S.stoneclicklevel.ToString() + " ";
        write = write + "clickmult:" + S.stoneclickmulti.ToString() + " ";
        write = write + "curexp:" + S.stonecurexp.ToString() + " ";
        write = write + "maxexp:" + S.stonemaxexp.ToString() + " ";


        write = write + "r0:" + S.resource0.ToString() + " ";
        write = write + "r1:" + S.chargestone.ToString() + " ";
        write = write + "maplevel:" + S.maplevel.ToString() + " ";
        write = write + "secondtimer:" + S.secondtimer.ToString() + " ";
        write = write + "kilroyspree:" + S.kilroyspree.ToString() + " ";
        write = write + "unlockdp:" + S.tounlockdp.ToString() + " ";
        write = write + "veryrarefound:" + S.veryrarefound.ToString() + " ";
        write = write + "goldrcd:" + S.goldrcd.ToString() + " ";

        write = write + "mkilledforever:" + S.mkilledforever.ToString() + " ";
        write = write + "goldkilled:" + S.goldkill.ToString() + " ";

        write = write + "r0earnedall:" + S.r0earnedall.ToString() + " ";
        write = write + "r1earnedall:" + S.r1earnedall.ToString() + " ";
        write = write + "dpcount:" + S.dpforever.ToString() + " ";
        write = write + "allclicks:" + S.clickedforever.ToString() + " ";

        string wtod = "wtodrop";
        // Each list is written as key:v1:v2:..., and the loader clears the list and rebuilds it
        // from the same order.
        for (int i = 0; i < S.wtodrop.Count; i++)
        {
            wtod = wtod + ":" + S.wtodrop[i].ToString();
        }
        write = write + wtod + " ";

        write = write + "wdroptimer:" + S.wdroptimer.ToString() + " ";
        write = write + "wdroppedthisround:" + S.wdroppedthisround.ToString() + " ";
        write = write + "wdroppedforever:" + S.wdroppedforever.ToString() + " ";

        wtod = "nexusheld";
        for (int i = 0; i < S.nexushelditems.Count; i++)
        {
            wtod = wtod + ":" + S.nexushelditems[i].ToString();
        }
        write = write + wtod + " ";

        wtod = "gflags";
        for (int i = 0; i < S.gameflags.Count; i++)
        {
            wtod = wtod + ":" + S.gameflags[i].ToString();
        }
        write = write + wtod + " ";

        wtod = "cheeve";
        for (int i = 0; i < S.aceared.Count; i++)
        {
            wtod = wtod + ":" + S.aceared[i].ToString();
        }
        write = write + wtod + " ";

        wtod = "music:" + S.musicon.ToString() + " ";
        write += wtod;
        wtod = "sound:" + S.soundon.ToString() + " ";
        write += wtod;

        // Each hero writes one token with seven fields after "hero". Its internalname must contain
        // no space or colon, because the loader splits on both and looks the hero up by name.
        for (int i = 0; i < S.gamechars.Count; i++)
        {
            write = write + "hero:" + S.gamechars[i].internalname + ":" + S.gamechars[i].isbought.ToString() + ":" + S.gamechars[i].passivelevel + ":" + S.gamechars[i].activecdremain + ":" + S.gamechars[i].gearlevel + ":" + S.gamechars[i].spentonpassive + ":" + S.gamechars[i].salvelevel + " ";
        }
        wtod = "part";
        for (int i = 0; i < S.activechars.Count; i++)
        {
            wtod = wtod + ":" + S.activechars[i].ToString();
        }
        write = write + wtod + " ";

        wtod = "tobuy";
        for (int i = 0; i < S.herotobuy.Count; i++)
        {
            wtod = wtod + ":" + S.herotobuy[i].ToString();
        }
        write = write + wtod + " ";

        wtod = "deep";
        for (int i = 0; i < S.deepbonus.Count; i++)
        {
            wtod = wtod + ":" + S.deepbonus[i].ToString();
        }
        write = write + wtod + " ";

        wtod = "card";
        for (int i = 0; i < S.cardsfound.Count; i++)
        {
            wtod = wtod + ":" + S.cardsfound[i].ToString();
        }
        write = write + wtod + " ";

        // startdate is written unchanged. It can only come back intact if it contains neither
        // spaces nor colons, since the loader keeps only the first field.
        write = write + "startdate:" + S.startdate + " ";

        // Spaces become "_" and colons become "*", so the timestamp stays one token and one field.
        // A time part h:mm:ss is stored as h*mm*ss, and LoadFromString swaps the characters back.
        string lastsave = System.DateTime.UtcNow.ToString();
        lastsave = lastsave.Replace(" ", "_");
        lastsave = lastsave.Replace(":", "*");
        write = write + "date:" + lastsave;


        return write;
    }

    /// <summary>
    /// Restores S from an encrypted save string. It then grants offline progress, resets transient
    /// state and rebuilds the HUD. The three tick coroutines are stopped while S changes and
    /// restarted at the end.
    /// </summary>
    public void LoadFromString(string text, bool isfailsafe = false)
    {
        try
        {
            text = Decrypt(text);
        }
        catch
        {
            // On a decrypt failure or a missing "BRSave" header, nothing has been changed yet and
            // the coroutines keep running.
            popupcon.AddPop("Invalid data", "fonto", Color.red, 0, 0, 60, 0.35f, false, false, false, 0f);
            return;
        }
        if (!text.Contains("BRSave"))
        {
            popupcon.AddPop("Invalid data", "fonto", Color.red, 0, 0, 60, 0.35f, false, false, false, 0f);
            return;
        }
        // These stop calls by name affect only coroutines started by name, which is how the end of
        // this method starts them.
        StopCoroutine("TickE");
        StopCoroutine("DPSTick");
        StopCoroutine("SaveTick");
        // Snapshots the current state before any field is overwritten, so that a bad token can
        // roll the load back.
        string failsafe = CreateSaveString();
        text = text.Replace("BRSave ", string.Empty);
        // Split() with no arguments splits on whitespace, producing one entry per token.
        string[] adds = text.Split();
        
        try
        {
            for (int i = 0; i < adds.Length; i++)
            {
                // Turning colons into spaces splits a token into fields: "hero:name:True:3:..."
                // becomes ["hero", "name", "True", "3", ...]. The switch ignores keys it does not
                // recognise.
                string works = adds[i].Replace(":", " ");
                string[] bws = works.Split();
                switch (bws[0])
                {
                    case "saveseed":
                        S.rrsspent = int.Parse(bws[1]);
                        break;
                    case "slevel":
                        S.curlevel = int.Parse(bws[1]);
                        break;
                    case "farlevel":
                        S.maxlevelever = int.Parse(bws[1]);
                        break;
                    case "autolevel":
                        S.stoneautolevel = int.Parse(bws[1]);
                        break;
                    case "automult":
                        S.stoneautomulti = double.Parse(bws[1]);
                        break;
                    case "clicklevel":
                        S.stoneclicklevel = int.Parse(bws[1]);
                        break;
                    case "clickmult":
                        S.stoneclickmulti = double.Parse(bws[1]);
                        break;
                    case "curexp":
                        S.stonecurexp = double.Parse(bws[1]);
                        break;
                    case "maxexp":
                        S.stonemaxexp = double.Parse(bws[1]);
                        break;
                    // Each list key clears its list and refills it. A list whose key is missing
                    // from the save keeps its current contents.
                    case "deep":
                        S.deepbonus.Clear();
                        for (int it = 1; it < bws.Length; it++)
                        {
                            S.deepbonus.Add(int.Parse(bws[it]));
                        }
                        break;
                    case "maplevel":
                        S.maplevel = int.Parse(bws[1]);
                        break;
                    case "secondtimer":
                        S.secondtimer = int.Parse(bws[1]);
                        break;
                    case "kilroyspree":
                        S.kilroyspree = double.Parse(bws[1]);
                        break;
                    case "unlockdp":
                        S.tounlockdp = int.Parse(bws[1]);
                        break;
                    case "veryrarefound":
                        S.veryrarefound = int.Parse(bws[1]);
                        break;
                    case "goldrcd":
                        S.goldrcd = int.Parse(bws[1]);
                        break;
                    case "wtodrop":
                        S.wtodrop.Clear();
                        for (int it = 1; it < bws.Length; it++)
                        {
                            S.wtodrop.Add(int.Parse(bws[it]));
                        }
                        break;
                    case "wdroptimer":
                        S.wdroptimer = float.Parse(bws[1]);
                        break;
                    case "wdroppedthisround":
                        S.wdroppedthisround = int.Parse(bws[1]);
                        break;
                    case "wdroppedforever":
                        S.wdroppedforever = int.Parse(bws[1]);
                        break;
                    case "nexusheld":
                        S.nexushelditems.Clear();
                        for (int it = 1; it < bws.Length; it++)
                        {
                            S.nexushelditems.Add(int.Parse(bws[it]));
                        }
                        break;
                    case "r0":
                        S.resource0 = double.Parse(bws[1]);
                        break;
                    case "r1":
                        S.chargestone = double.Parse(bws[1]);
                        break;
                    case "mkilledforever":
                        S.mkilledforever = int.Parse(bws[1]);
                        break;
                    case "goldkilled":
                        S.goldkill = int.Parse(bws[1]);
                        break;
                    case "music":
                        S.musicon = bool.Parse(bws[1]);
                        break;
                    case "sound":
                        S.soundon = bool.Parse(bws[1]);
                        break;
                    case "r0earnedall":
                        S.r0earnedall = double.Parse(bws[1]);
                        break;
                    case "r1earnedall":
                        S.r1earnedall = double.Parse(bws[1]);
                        break;
                    case "allclicks":
                        S.clickedforever = double.Parse(bws[1]);
                        break;
                    case "dpcount":
                        S.dpforever = int.Parse(bws[1]);
                        break;
                    case "gflags":
                        S.gameflags.Clear();
                        for (int it = 1; it < bws.Length; it++)
                        {
                            S.gameflags.Add(int.Parse(bws[it]));
                        }
                        break;
                    case "cheeve":
                        S.aceared.Clear();
                        for (int it = 1; it < bws.Length; it++)
                        {
                            S.aceared.Add(int.Parse(bws[it]));
                        }
                        break;
                    case "hero":
                        // The saved passive level is capped at the hero's current maxpassivelevel.
                        ichar hero = S.gamechars.Find(x => x.internalname == bws[1]);
                        hero.isbought = bool.Parse(bws[2]);
                        hero.passivelevel = int.Parse(bws[3]);
                        hero.activecdremain = int.Parse(bws[4]);
                        hero.gearlevel = double.Parse(bws[5]);
                        hero.spentonpassive = double.Parse(bws[6]);
                        hero.salvelevel = int.Parse(bws[7]);
                        if (hero.passivelevel > hero.maxpassivelevel)
                        {
                            hero.passivelevel = hero.maxpassivelevel;
                        }
                        break;
                    case "part":
                        S.activechars.Clear();
                        for (int it = 1; it < bws.Length; it++)
                        {
                            S.activechars.Add(int.Parse(bws[it]));
                        }
                        break;
                    case "tobuy":
                        S.herotobuy.Clear();
                        for (int it = 1; it < bws.Length; it++)
                        {
                            S.herotobuy.Add(int.Parse(bws[it]));
                        }
                        break;
                    case "card":
                        S.cardsfound.Clear();
                        for (int it = 1; it < bws.Length; it++)
                        {
                            S.cardsfound.Add(int.Parse(bws[it]));
                        }
                        break;
                    case "startdate":
                        S.startdate = bws[1];
                        break;
                    case "date":
                        string date = bws[1].Replace("_", " ");
                        date = date.Replace("*", ":");
                        S.lastsavedate = date;
                        break;
                }

            }
            // Parsing the date inside the try block means an unreadable timestamp also triggers
            // the rollback.
            DateTime lastdate = DateTime.Parse(S.lastsavedate);
        }
        catch
        {
            // Reloads the snapshot by encrypting it again and calling this method recursively.
            // That call restarts the coroutines itself, so this one just reports the error and
            // returns.
            LoadFromString(Encrypt(failsafe), true);
            popupcon.AddPop("Invalid data", "fonto", Color.red, 0, 0, 60, 0.35f, false, false, false, 0f);
            return;
        }



        // Time spent offline since the save's own timestamp. Both values are in UTC.
        TimeSpan amt = DateTime.UtcNow.Subtract(System.DateTime.Parse(S.lastsavedate));
        newmtimer = 0;
        for (int i = 0; i < S.activechars.Count; i++)
        {
            // Ability buttons for party members still on cooldown start disabled. Slot i of
            // activechars maps to button "ab" + i.
            if (S.gamechars[S.activechars[i]].activecdremain > 0)
            {
                skillbar.TurnOffB("ab" + i);
            }
        }

        setsounds();
        setmusic();

        mainc.setorbits(S.deepbonus);

        // Clears transient state from the previous session: queued rewards, the gold pickup, chest
        // texts, pending drops and any chest animation.
        incres.Clear();
        goldic.TurnOff();
        chestitemtext.Clear();
        rstoadd.Clear();
        StopCoroutine("ChestOpen");
        cheststatus = -1;
        TurnOffChest();
        // The nexus comes back alive at full HP after every load.
        S.nexusalive = true;
        S.GetNexusMaxHp();
        S.nexushp = S.nexusmaxhp;
        S.NewMonsterHp();
        // Skill cooldowns advance one tick per offline second, capped at 5000 ticks. A final
        // SkillTick then runs with display on.
        double offtime = amt.TotalSeconds;
        if (offtime > 5000)
        {
            offtime = 5000;
        }
        for (int i = 0; i < offtime; i++)
        {
            SkillTick(false);
        }
        SkillTick();
        // Estimates offline gold by simulating at the highest level ever reached. Seconds per kill
        // is MHpmax / DPS, with a floor of 4, and the kill count is halved. Example: one hour
        // offline with 1000 HP and 100 DPS gives 10 s per kill, so 3600 / 10 / 2 = 180 kills times
        // the per-kill value.
        S.simmode = true;
        int savecp = S.curlevel;
        S.curlevel = S.maxlevelever;
        S.NewMonsterHp();
        double amtdps = S.AllDps(true);
        double timekill = S.MHpmax / amtdps;
        if (timekill < 4)
        {
            timekill = 4;
        }
        double mk = amt.TotalSeconds / timekill;
        mk = mk / 2;
        double mv = S.AddMKill(true);
        gfromsave = mk * mv;
        
        S.curlevel = savecp;
        // Gold is granted only when it is above 1 and finite, which excludes division by zero DPS.
        // resource0 is then floored at 0.
        if (gfromsave > 1 && !double.IsInfinity(gfromsave))
        {
            S.resource0 += gfromsave;
            S.r0earnedall += gfromsave;
        }
        if (S.resource0 < 0)
        {
            S.resource0 = 0;
        }

        int mkt = (int)mk;

        // Each whole simulated kill rolls one item drop, but only once the current level has
        // reached the disperse unlock level.
        if (mkt > 0 && S.curlevel >= S.tounlockdp)
        {
            for (int i = 0; i < mkt; i++)
            {
                S.DropItem();
            }
        }

        // A second estimate at the current level decides the level-ups. Each simulated kill adds a
        // kill's experience for as long as a kill takes under 10 s at the DPS computed here. It
        // stops when monsters get too tough or the kills run out. A fractional count such as 2.5
        // still runs 3 times.
        S.NewMonsterHp();
        amtdps = S.AllDps(true);
        timekill = S.MHpmax / amtdps;
        if (timekill < 4)
        {
            timekill = 4;
        }
        mk = amt.TotalSeconds / timekill;
        mk = mk / 2;
        mv = S.AddMKill(true);
        
        double tmk = mk;
        levelfromsaveload = 0;
        int curs = S.curlevel;
        while (tmk > 0)
        {
            timekill = S.MHpmax / amtdps;
            if (timekill < 10)
            {
                bool newlevel = S.addexp(S.getexp(S.curlevel, true));
                if (newlevel)
                {
                    S.NewMonsterHp();
                }
                tmk -= 1;
            }
            else
            {
                break;
            }
        }
        levelfromsaveload = S.curlevel - curs;

        // The offline reward popup is opened only if gold or levels were actually gained.
        if (gfromsave > 1 || levelfromsaveload > 0)
        {
            AddReward(-25,true);
        }
        S.NewMonsterHp();
        topcon.ShowAll();

        // Simulation mode is switched off before AddEnemy below, so a real monster gets spawned.
        S.simmode = false;
        misccon.HideAll();

        misccon.ClearAll();

        UpdateDisplay();
        


        if (S.wtodrop.Count > 0)
        {
            TurnOnChest();
        }


        topcon.HideB("hero");
        topcon.HideB("heroup");
        topcon.HideB("party");
        if (S.dpforever > 0)
        {
            topcon.ShowB("hero");
        }

        if (S.dpforever > 0)
        {

            // After the first disperse, the unlock level is reset from the highest level reached:
            // 85% of it, or 90% above 1000, and never less than 5. 200 gives 170, 2000 gives 1800,
            // and 4 gives 5.
            S.tounlockdp = (int)(S.maxlevelever * .85f);
            if (S.maxlevelever > 1000)
            {
                S.tounlockdp = (int)(S.maxlevelever * .9f);
            }
        }
        if (S.tounlockdp < 5)
        {
            S.tounlockdp = 5;
        }
        if (S.dpforever < 1)
        {
            topcon.HideB("disperse");
        }
        else
        {
            topcon.ShowB("disperse");

        }
        // Below the unlock level the button stays visible but disabled, and its label shows the
        // level required.
        if (S.curlevel < S.tounlockdp)
        {
            topcon.TurnOffB("disperse");
            topcon.SetButtonText("disperse", "Disperse (" + S.tounlockdp + ")");
        }
        else
        {
            topcon.TurnOnB("disperse");
            topcon.SetButtonText("disperse", "Disperse");
            topcon.ShowB("disperse");
        }

        if (S.heroesowned > 0)
        {
            topcon.ShowB("heroup");
            topcon.ShowB("party");
        }


        if (S.aceared.Count >= 1 || S.cardsfound.Count > 0)
        {
            topcon.ShowB("reward");
        }
        else
        {
            topcon.HideB("reward");
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android, the "more" button returns only after secondtimer, which TickE counts
            // down, reaches 0.
            if (S.secondtimer > 0)
            {
                discon.HideB("more");
            }
            else
            {
                discon.ShowB("more");
            }
        }
        else
        {
            discon.HideB("more");
        }
        // A new set of heroes to buy is rolled only when the saved list is empty.
        if (S.herotobuy.Count == 0)
        {
            S.heroreroll(false);
        }
        // Only the land at index maplevel stays active, so maplevel must be a valid index into
        // alllands.
        for (int i = 0; i < alllands.Count; i++)
        {
            alllands[i].gameObject.SetActive(false);
        }
        alllands[S.maplevel].gameObject.SetActive(true);
        // Every monster is turned off before AddEnemy shows a freshly rolled one.
        foreach (monster monstr in monsters)
        {
            monstr.TurnOff();
        }
        AddEnemy();
        SetActiveHeroes();

        mainc.setlevel(S.stoneautolevel);



        // Restarted by name so that the next load's StopCoroutine calls can stop them.
        StartCoroutine("TickE");
        StartCoroutine("DPSTick");
        StartCoroutine("SaveTick");

    }
}
