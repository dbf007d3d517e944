/*
 * Drives cut-out sprite characters, heroes and monsters alike, whose body parts are placed frame
 * by frame from a text table loaded through mm. SetCharType fills playermoves with named frame
 * ranges and loads 250 frames of per-part pose data into adframe. FindAnimation then picks a range
 * and restarts the AnimCor coroutine, which steps curframe and poses the parts through
 * advsetframe. At the end of each loop, AnimCycle consumes the ACycles queue to choose the next
 * animation. Subclasses add hero swing timing, a moving gold enemy and monsters that show, take
 * hits and fade out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Base class for every animated character below; SetCharType must run before any animation call
/// because it fills playermoves and adframe and creates the part sprites.
/// </summary>
public class igchar2 : MonoBehaviour {

    [HideInInspector]
    public maingame mm;

    [HideInInspector]
    public SpriteRenderer SpriteBody;

    public CharacterController cc;

    /// <summary>
    /// Key that selects the frame-range table in buildanimation, the text asset and the part
    /// sprites.
    /// </summary>
    public string mychartype ="";
    public string DisplayName = "MonsterX";
    public GameObject miscitem;
    public SpriteRenderer miscspbody;

    /// <summary>
    /// Uniform scale that SetCharType applies to both axes; the sign of x then carries the facing.
    /// </summary>
    public float OverScale = 1f;

    /// <summary>
    /// Multiplies every frame delay in AnimCor, so 2 plays at half speed; FindAnimation changes it
    /// only when given a positive ASpeed.
    /// </summary>
    [HideInInspector]
    public float AnimationSpeed = 1f;

    /// <summary>
    /// Frame at which the generic hero swing deals damage; -1 turns that generic hit off.
    /// </summary>
    public int hitframe = 0;
    public bool isdying;

    private bool didmove=false;
    private bool AnimationOn = true;
    /// <summary>
    /// When true, FindAnimation poses the parts at once instead of waiting for the first AnimCor
    /// step.
    /// </summary>
    public bool loadadvparts;
    /// <summary>
    /// Queue of animations to play next, each with the number of loops it should run once it is
    /// current.
    /// </summary>
    public List<acycle> ACycles = new List<acycle>();




    /// <summary>
    /// Scale vector reused across calls; its x sign flip in SetCharType stays in the field.
    /// </summary>
    private Vector3 miscvec = new Vector3(1,1,1);

    /// <summary>
    /// Current frame index into adframe, and facing direction (1 or -1).
    /// </summary>
    [HideInInspector]
    public int curframe, gdir = 1;
    /// <summary>
    /// Direction in force at the last FindAnimation, so asking for the same animation still
    /// restarts it after gdir changes.
    /// </summary>
    private int lastgdirfound = 1;
    /// <summary>
    /// Delay of the current range, read by AnimCor as sixtieths of a second.
    /// </summary>
    private float curframetimermax;
    /// <summary>
    /// Last and first frame of the current range; curframe wraps from past maxframe back to
    /// framebase.
    /// </summary>
    private int maxframe;
    private int framebase;
    /// <summary>
    /// Name of the animation FindAnimation last selected, which AnimCycle compares against the
    /// queue head.
    /// </summary>
    [HideInInspector]
    public string astatus = "none";
    /// <summary>
    /// Named frame ranges for this character type, filled by buildanimation.
    /// </summary>
    private List<aset> playermoves = new List<aset>();
    /// <summary>
    /// One pose record per frame, each holding one entry per body part in file order.
    /// </summary>
    [HideInInspector]
    public List<advframes> adframe = new List<advframes>();
    private List<string> advnames = new List<string>();
    [HideInInspector]
    public List<SpriteRenderer> advspriteparts = new List<SpriteRenderer>();
    /// <summary>
    /// Subtracted from every part's local y when posing.
    /// </summary>
    public float advyoffset;
   
    /// <summary>
    /// Number of body parts, read from the second line of the text asset.
    /// </summary>
    private int advpc;
   

    private int advwidth = 512;
    private int advheigt = 512;

    public bool stupidscale;
    public void loadadvframe(string name)
    {
        TextAsset chartext = mm.GetCharText(name);
       


        // The root renderer is hidden; only the child part sprites are drawn.
        var renderComp = GetComponent<Renderer>();
        if (renderComp != null)

            renderComp.enabled = false;

        string[] lines2split = chartext.text.Split(new string[] {System.Environment.NewLine}, System.StringSplitOptions.None);
        // An empty separator array splits on whitespace, so extra tokens after the count are
        // ignored.
        string[] lines = lines2split[1].Split(new char[] { });
        advpc = int.Parse(lines[0]);
        advwidth = int.Parse(lines2split[2]);
        advheigt = int.Parse(lines2split[3]);

        int onset = 4;
        // onset tracks the next unread line; after the names it is 4 + advpc, where the first
        // frame starts.
        for (int i = 4; i < 4 + advpc; i++)
        {
            advnames.Add(lines2split[i]);
            onset++;
        }

        // Exactly 250 frames are read, so every range start and end in buildanimation must stay
        // below 250 and the file needs at least 4 + advpc * 251 lines.
        for (int i = 0; i < 250; i++)
        {
            advframes af = new advframes();
            for (int i2 = 0; i2 < advpc; i2++)
            {
              

                // Fields per part line: draw order, rotation, x, y, part set, texture index,
                // flipped, hidden, tp and scale in percent.
                lines = lines2split[onset].Split(new char[] { });
                af.draworder.Add(System.Convert.ToInt16(lines[0]));
                // Multiplying by -57.29578 turns radians into degrees with the sign reversed, so
                // 1.5708 becomes about -90.
                af.limbrot.Add(-57.29578f * System.Convert.ToSingle(lines[1]));
                // Worked with the default 512 by 512: x 256 gives 1.28 - 1.28 = 0 and y 512 gives
                // -2.56 + 2.56 = 0, so the file's bottom centre maps to the local origin and file
                // y grows downward.
                Vector2 nPos = new Vector2(System.Convert.ToSingle(lines[2]) / 200f, System.Convert.ToSingle(lines[3]) / -200f);
                nPos.y += advheigt / 200f;
                nPos.x -= advwidth/2f/200f;
                af.limbs.Add(nPos);
               
                af.limbset.Add(System.Convert.ToInt16(lines[4]));
                af.limbtex.Add(System.Convert.ToInt16(lines[5]));
                // flipped is a single value per frame, so the last part line of the frame sets it.
                af.flipped = System.Convert.ToBoolean(lines[6]);
                af.hidden.Add(System.Convert.ToBoolean(lines[7]));
                af.tp.Add(System.Convert.ToSingle(lines[8]));
                af.pscalex.Add(System.Convert.ToSingle(lines[9]) / 100f);
                onset++;

            }
            adframe.Add(af);
        }
        transform.rotation= Quaternion.Euler(new Vector3(0, 0, 0));
       // Part sprites are created only once; a second load reuses them and keeps their frame-0
       // scale and texture.
       if(advspriteparts.Count == 0)
        {
          

            for (int i = 0; i < advpc; i++)
            {

                GameObject newgm = (GameObject)Instantiate(mm.Basicsp, transform.position, Quaternion.identity);
                newgm.name = advnames[i];
                newgm.transform.parent = transform;
                SpriteRenderer sp = newgm.GetComponent<SpriteRenderer>();
                sp.transform.localScale = new Vector3(1f,1f,0.1f);
                sp.sprite = mm.FindCharSprite("testsp", mychartype + i);
                // Scale comes from frame 0 only, e.g. a file value of 150 gives 1.5 on x and y.
                sp.transform.localScale = new Vector3(1f, 1f, 0.1f)*adframe[0].pscalex[i];
                sp.material = mm.sptwo;
                sp.sprite = mm.FindCharSprite("testsp", mychartype + adframe[0].limbtex[i]);
                advspriteparts.Add(sp);
            }
        }

        // Requires an "idle" range; if playermoves has none, Find yields null and reading start
        // throws.
        advsetframe(playermoves.Find(x => x.name == "idle").start);
    }
    /// <summary>
    /// Poses every part for one frame: draw order is the sprite body's base order plus the part
    /// offset, and hidden parts are just disabled so their old transform stays.
    /// </summary>
    public void advsetframe(int frame)
    {
     int baseorder =  mm.sortz(SpriteBody.transform);
        int maxorder = baseorder;
        for (int i = 0; i < advpc; i++)
        {
            if (!adframe[frame].hidden[i])
            {
                advspriteparts[i].sortingOrder = baseorder + adframe[frame].draworder[i];
                advspriteparts[i].transform.localRotation = Quaternion.Euler(0, 0, adframe[frame].limbrot[i]);
                advspriteparts[i].transform.localPosition = new Vector3(adframe[frame].limbs[i].x, adframe[frame].limbs[i].y-advyoffset, 0);
                advspriteparts[i].enabled = true;
                if (maxorder < advspriteparts[i].sortingOrder) { maxorder = advspriteparts[i].sortingOrder; }
            }
            else
            {
                advspriteparts[i].enabled = false;
            }
        }
    }
    /// <summary>
    /// Sets up a character from scratch; buildanimation must run before loadadvframe because the
    /// loader looks up the idle range.
    /// </summary>
    public void SetCharType(string type, string startanimation = "idle")
    {
        mm = values.mm;
        cc = GetComponentInParent<CharacterController>();
        SpriteBody = transform.GetComponent<SpriteRenderer>();
        // Stops any running AnimCor or other coroutine before the tables are rebuilt.
        StopAllCoroutines();
            mychartype = type;
           buildanimation();
        loadadvframe(type);



        // A positive x scale before setup means gdir -1, a zero or negative one means gdir 1.
        if (transform.localScale.x > 0) { gdir = -1; } else { gdir = 1; }

        FindAnimation(startanimation,true, true);

        // After this reset x is positive; the checks below flip it back for gdir 1. Example:
        // original x -1 and OverScale 2 give gdir 1, scale (2,2,1), then (-2,2,1), so the original
        // facing survives.
        miscvec.x = OverScale;
        miscvec.y= OverScale;
        transform.localScale = miscvec;



        // Default hit is four frames before the swing ends, e.g. swing 52 to 67 gives hitframe 63.
        aset swing = playermoves.Find(x => x.name == "swing");
        if (swing != null) { hitframe = swing.end - 4; }



            if (gdir == -1)
            {
                if (transform.localScale.x < 0) { miscvec.x *= -1; transform.localScale = miscvec; }
            }
            if (gdir == 1)
            {
                if (transform.localScale.x > 0) { miscvec.x *= -1; transform.localScale = miscvec; }
            }
    }

    /// <summary>
    /// Animation loop: advance, wrap and let AnimCycle pick the next animation, pose, then wait
    /// delay/60 times AnimationSpeed seconds. A delay of 4 at speed 1 waits about 0.067 s per
    /// frame.
    /// </summary>
    IEnumerator AnimCor()
    {
        while (AnimationOn)
        {
        // While frozen the frame stays put and the loop just waits a frame each time.
        if(!AnimFroze)

            { 
            // The increment comes before posing, so framebase is only shown after a wrap; range 0
            // to 23 cycles 1..23, 0, 1..
            curframe++;
                if (curframe > maxframe)
                {
                    curframe = framebase;
                // AnimCycle may call FindAnimation, which restarts this coroutine by name and
                // resets the frame variables.
                AnimCycle();
                
            }
            

            advsetframe(curframe);
            yield return new WaitForSeconds((curframetimermax/60) * AnimationSpeed);

            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Appends an animation to the queue; cyclecount is how many loops it runs once it is playing.
    /// </summary>
    public void AddNextAnim(string source, int cyclecount = 1, bool clearothers =false)
    {
        if (clearothers) { ACycles.Clear(); }

        ACycles.Add(new acycle(source, cyclecount));
    }

    /// <summary>
    /// Runs when a loop finishes. If the head differs from the current animation it is started and
    /// dropped, so it then loops until something else is chosen. If the head is current its count
    /// goes down; at zero it is dropped and the next head starts, or idle if none is left.
    /// </summary>
    public void AnimCycle()
    {
        if (ACycles.Count == 0||AnimFroze) { return; }

        // Example after Hurt: playing "hurt" with queue [idle 1]; at the end of the loop idle
        // starts and the queue empties.
        if (astatus != ACycles[0].type) { FindAnimation(ACycles[0].type); ACycles.RemoveAt(0);  return; }

        // Example: queue [swing 2] while swing plays runs it twice, then falls back to idle.
        ACycles[0].count--;
        if (ACycles[0].count <= 0) { ACycles.RemoveAt(0); } else { return; }

        if (ACycles.Count == 0) { FindAnimation("idle"); return; }
        FindAnimation(ACycles[0].type);
    }
    public bool AnimFroze=false;

    /// <summary>
    /// Switches to a named range and restarts AnimCor. Asking for the running animation with an
    /// unchanged gdir does nothing unless DoForce is set; ClearQue empties the queue and ASpeed
    /// applies only when positive.
    /// </summary>
    public void FindAnimation (string newaname, bool ClearQue= false, bool DoForce =false, float ASpeed=-1)
    {
        // Rebuilds the table if it is empty, e.g. when an animation is requested before
        // SetCharType.
        if (playermoves.Count == 0) { buildanimation(); }
        if (astatus == newaname&& lastgdirfound==gdir&&!DoForce) { return; }
        astatus = newaname;
        lastgdirfound = gdir;
        aset foundset = playermoves.Find(x => x.name == newaname);
        // An unknown name only logs, so characters without "hurt" or "swing" keep their current
        // frames.
        if (foundset == null) { Debug.Log("Could not find: " + newaname+" for "+mychartype); return; }
        if (ClearQue) { ACycles.Clear(); }
        if (ASpeed > 0) { AnimationSpeed = ASpeed; }
        framebase = foundset.start;
        maxframe = foundset.end;
        curframetimermax = foundset.delay;
        curframe = framebase;
        if (loadadvparts)
        {
            advsetframe(curframe);
        }
        // The string form is needed: StopCoroutine by name only stops coroutines started by that
        // name, so any older loop ends before the new one begins.
        StopCoroutine("AnimCor");
        StartCoroutine("AnimCor");


    }

    /// <summary>
    /// Places the parent one unit above the target, then drops it up to 30 units in one-unit
    /// CharacterController moves, which stop at colliders, so it settles on the ground below.
    /// </summary>
    public void NewMapFall(Vector3 target, bool refreshonly =false)
    {
        transform.parent.position = new Vector3(target.x, target.y+1, target.z);
        for(int i = 0; i<30; i++) { cc.Move(Vector3.down); }
        
    }

    /// <summary>
    /// Stops every coroutine, animation loop and swing loop included, so the hero freezes on its
    /// current pose.
    /// </summary>
    public void heroturnoff()
    {
        StopAllCoroutines();
        if (miscitem != null) { miscitem.gameObject.SetActive(false); }
    }
    /// <summary>
    /// Restarts idle with a cleared queue and starts the attack loop; FindAnimation also restarts
    /// AnimCor stopped by heroturnoff.
    /// </summary>
    public void heroturnon()
    {
     
        FindAnimation("idle", true,true);
        StartCoroutine("HeroSwing");
    }

    /// <summary>
    /// Repeated hero attack: a random start delay, then swing, hit at type-specific frames, pause
    /// 0.8 to 1.3 s and repeat. It waits while mm.newmtimer is positive.
    /// </summary>
    IEnumerator HeroSwing()
    {

       
        yield return new WaitForSeconds(Random.Range(0.5f,2f));

        

        while (curframe > -1)
        {
            while (mm.newmtimer>0) { yield return new WaitForEndOfFrame(); }

            // The swing clears the queue; idle is queued so AnimCycle returns to idle once the
            // swing loop ends.
            FindAnimation("swing", true);
            AddNextAnim("idle");

            // These types set hitframe to -1 so the generic hit below is skipped; the value stays
            // -1 for later swings.
            if(mychartype == "ludendi")
            {
                hitframe = -1;
                while (curframe < 63) { yield return new WaitForEndOfFrame(); }
                dohurt();
               
            }
            // Here the hit is delivered by the arrow coroutine instead of dohurt.
            if (mychartype == "tear")
            {
                while (curframe < 63) { yield return new WaitForEndOfFrame(); }
                hitframe = -1;
                StartCoroutine("TearArrow");

            }
            // Two hits within the 49 to 77 swing, at frames 57 and 74.
            if (mychartype == "ll")
            {
                hitframe = -1;
                while (curframe < 57) { yield return new WaitForEndOfFrame(); }
                dohurt();
                while (curframe < 74) { yield return new WaitForEndOfFrame(); }
                dohurt();
            }
            // Two hits within the 41 to 65 swing, at frames 47 and 61.
            if (mychartype == "seb")
            {
                hitframe = -1;
                while (curframe < 47) { yield return new WaitForEndOfFrame(); }
                dohurt();
                while (curframe < 61) { yield return new WaitForEndOfFrame(); }
                dohurt();
            }

            // Generic single hit for types with a default hitframe, e.g. 63 for a 52 to 67 swing.
            if (hitframe > -1)
            {
                while (curframe < hitframe) { yield return new WaitForEndOfFrame(); }
                dohurt();
            }

            yield return new WaitForSeconds(Random.Range(0.8f, 1.3f));
        }

    }

    /// <summary>
    /// Damages whichever monster mm.activemonster points at, without forcing.
    /// </summary>
    void dohurt() {
        mm.monsters[mm.activemonster].Hurt(false);
    }

    /// <summary>
    /// Sets the flag read by AnimCor and AnimCycle; the timer argument is not used.
    /// </summary>
    public void FreezeAnimation(float timer = 0)
    {
        AnimFroze = true;
    }
    public void UnfreezeAnim(float timer = 0)
    {
        AnimFroze = false;
    }
    /// <summary>
    /// Moves miscitem from this character toward the active monster's first part, captured once at
    /// start, then hurts that monster and hides the item.
    /// </summary>
    IEnumerator TearArrow()
    {
        // Steps from 0.05 by 0.09 every 0.03 s until 0.8 or more: nine steps, about 0.27 s, the
        // last at 0.86 of the way.
        float dur = 0.05f;
        Vector3 start = transform.position;
        Vector3 end = values.mm.monsters[values.mm.activemonster].advspriteparts[0].transform.position;
        miscitem.gameObject.SetActive(true);
        while(dur < 0.8f)
        {
            dur += 0.09f;
            miscitem.transform.position=Vector3.Lerp(start, end, dur);
            miscspbody.sortingOrder=values.mm.sortz(miscitem.transform);
            yield return new WaitForSeconds(0.03f);
        }
        mm.monsters[mm.activemonster].Hurt(false);
        miscitem.gameObject.SetActive(false);
    }
    /// <summary>
    /// Frame-range table keyed by mychartype: each entry is a name, first frame, last frame and
    /// delay in sixtieths of a second. Every branch adds "idle"; heroes add "swing" and monsters
    /// "hurt", "move" or "attack". An unmatched type leaves the list empty, and loadadvframe then
    /// fails on the idle lookup.
    /// </summary>
    private void buildanimation()
    {
        // Cleared first so a repeated SetCharType does not stack duplicate entries; Find returns
        // the first match.
        playermoves.Clear();
        if (mychartype == "ellen"||mychartype=="ellenalt") {
            playermoves.Add(new aset("idle", 0, 23, 4f));
            playermoves.Add(new aset("swing", 52, 67, 1.5f));
        }
        if (mychartype == "aliceh") {
            playermoves.Add(new aset("idle", 0, 23, 4f));
            playermoves.Add(new aset("swing", 171, 186, 1.5f));
        }
        if (mychartype == "tear") {
            playermoves.Add(new aset("idle", 91,108, 4f));
            playermoves.Add(new aset("swing", 58, 74, 1.5f));
        }
        if (mychartype == "amadeo") {
            playermoves.Add(new aset("idle", 0, 19, 3f));
            playermoves.Add(new aset("swing", 49, 61, 2f));
        }
        if (mychartype == "ludendi") {
            playermoves.Add(new aset("idle", 0, 23, 3f));
            playermoves.Add(new aset("swing", 51, 86, 1.85f));
        }
        
        if (mychartype == "brendon") { playermoves.Add(new aset("idle", 0, 14, 7f));
            playermoves.Add(new aset("swing", 49, 67, 2.5f)); }

      if (mychartype == "galvin") {
            playermoves.Add(new aset("idle", 0, 15, 7f));
            playermoves.Add(new aset("swing", 42, 53, 2.5f)); }

        if (mychartype == "ally") { playermoves.Add(new aset("idle", 0, 15, 7f));
            playermoves.Add(new aset("swing", 64, 77, 2.75f)); }

        if (mychartype == "seb") { playermoves.Add(new aset("idle", 0, 15, 7f));
            playermoves.Add(new aset("swing", 41, 65, 2.75f)); }

        if (mychartype == "barry") { playermoves.Add(new aset("idle", 0, 23, 6f));
            playermoves.Add(new aset("swing", 51, 67, 2.75f)); }

        if (mychartype == "mareem") { playermoves.Add(new aset("idle", 0, 20, 6f));
            playermoves.Add(new aset("swing", 90, 108, 2.5f)); }

        if (mychartype == "ll") { playermoves.Add(new aset("idle", 0, 20, 5f));
            playermoves.Add(new aset("swing", 49, 77, 2.6f)); }

        if (mychartype == "cereth") { playermoves.Add(new aset("idle", 0, 23, 4f));
            playermoves.Add(new aset("swing", 74, 89, 1.5f)); }

        if (mychartype == "sycamore") { playermoves.Add(new aset("idle", 0, 17, 4f));
            playermoves.Add(new aset("swing", 81, 95, 3f)); }

        if (mychartype == "trevor") { playermoves.Add(new aset("idle", 0, 24, 4f));
            playermoves.Add(new aset("swing", 51, 68, 2.75f)); }

        if (mychartype == "kilroy") { playermoves.Add(new aset("idle", 0, 15, 4f));
            playermoves.Add(new aset("swing", 41, 53, 2.75f)); }

        if (mychartype == "ralph") { playermoves.Add(new aset("idle", 0, 23, 4f));
            playermoves.Add(new aset("swing", 52, 66, 2.5f)); }


            if (mychartype == "wisp") { playermoves.Add(new aset("idle", 0, 23, 3f));
            playermoves.Add(new aset("hurt", 74, 86, 2.5f)); }

        if (mychartype == "kzu") { playermoves.Add(new aset("idle", 0, 13, 3f));
            playermoves.Add(new aset("hurt", 69, 79, 2.5f)); }
        if (mychartype == "eyeone") {
            playermoves.Add(new aset("idle", 0, 19, 3f));
            playermoves.Add(new aset("hurt", 83, 94, 2.5f));
        }
        if (mychartype == "eyetwo") {
            playermoves.Add(new aset("idle", 0, 19, 3f));
            playermoves.Add(new aset("hurt", 90, 102, 2.5f));
        }
        if (mychartype == "stalk") {
            playermoves.Add(new aset("idle", 20, 33, 3f));
            playermoves.Add(new aset("hurt", 63, 74, 2f));
        }
        if (mychartype == "dreams") { playermoves.Add(new aset("idle", 0, 16, 3f));
            playermoves.Add(new aset("hurt", 85, 95, 3f)); }

        if (mychartype == "squid") { playermoves.Add(new aset("idle", 0, 14, 3f));
            playermoves.Add(new aset("hurt", 101, 110, 2));
        }
        if (mychartype == "squidred") { playermoves.Add(new aset("idle", 0, 14, 2f));
            playermoves.Add(new aset("hurt", 101, 110, 2)); }

       
        if (mychartype == "candle") {
        playermoves.Add(new aset("idle", 0, 11, 4f));
            playermoves.Add(new aset("hurt", 86, 93, 3f));
        }

        if (mychartype == "candletwo") {
            playermoves.Add(new aset("idle", 0, 11, 4f));
            playermoves.Add(new aset("hurt", 86, 93, 3f));
        }

        if (mychartype == "rex")
        {
            playermoves.Add(new aset("idle", 0, 13, 3f));
            playermoves.Add(new aset("move", 21, 36, 3f));
        }

        if (mychartype == "chain") {  playermoves.Add(new aset("idle", 0, 16, 3f));
            playermoves.Add(new aset("hurt", 97, 105, 3f)); }

        if (mychartype == "chainred") { playermoves.Add(new aset("idle", 24, 36, 3f));
            playermoves.Add(new aset("hurt", 88, 96, 3f)); }

        if (mychartype == "meatball") { playermoves.Add(new aset("idle", 0, 9, 2.5f));
            playermoves.Add(new aset("hurt", 74, 84, 2f)); }

        if (mychartype == "pskellshield") { playermoves.Add(new aset("idle", 0, 11, 7f));
            playermoves.Add(new aset("hurt", 81, 91, 3f)); }

        if (mychartype == "pskellnorm") { playermoves.Add(new aset("idle", 0, 11, 7f));
            playermoves.Add(new aset("hurt", 73, 81, 3f)); }

        if (mychartype == "pskellbow") { playermoves.Add(new aset("idle", 0, 11, 7f));
            playermoves.Add(new aset("hurt", 76, 85, 3f)); }

        if (mychartype == "kingskell") { playermoves.Add(new aset("idle", 0, 17, 5f));
            playermoves.Add(new aset("hurt", 120, 127, 3f)); }

        if (mychartype == "cubetwo") { playermoves.Add(new aset("idle", 0, 18, 3f));
            playermoves.Add(new aset("hurt", 31, 41, 2.5f)); }

        if (mychartype == "bird") { playermoves.Add(new aset("idle", 0, 12, 3f));
            playermoves.Add(new aset("hurt", 131, 139, 2f)); }

        if (mychartype == "peerless") { playermoves.Add(new aset("idle", 0, 23, 2f));
            playermoves.Add(new aset("hurt", 109, 119, 2f)); }

        if (mychartype == "tower") { playermoves.Add(new aset("idle", 0, 23, 3f));
            playermoves.Add(new aset("hurt", 27, 35, 2.5f)); }

        if (mychartype == "crab")
        {
            playermoves.Add(new aset("move", 45, 60, 2f));
            playermoves.Add(new aset("idle", 0, 15, 3f));
        }
        if (mychartype == "walker")
        {
            playermoves.Add(new aset("idle", 0, 9, 3f));
            playermoves.Add(new aset("move", 18, 25, 2f));
        }
        if (mychartype == "wasp")
        {
            playermoves.Add(new aset("idle", 0, 9, 1.5f));
            playermoves.Add(new aset("hurt", 59, 69, 1.75f));
        }

        if (mychartype == "blobcrawl")
        {
            playermoves.Add(new aset("idle", 0, 14, 3f));
            playermoves.Add(new aset("hurt",76, 84, 2f));
        }
        
        if (mychartype == "fish")
        {
            playermoves.Add(new aset("idle", 0, 26, 3f));
            playermoves.Add(new aset("move", 0, 26, 2f));
        }
        if (mychartype == "toothworm")
        {
            playermoves.Add(new aset("idle", 0, 15, 3f));
            playermoves.Add(new aset("move", 24, 41, 1f));
        }
        if (mychartype == "wrath")
        {
            playermoves.Add(new aset("idle", 0, 10, 6f));
            playermoves.Add(new aset("move", 0, 10, 3f));
        }
        if (mychartype == "flopslug")
        {
            playermoves.Add(new aset("idle", 40, 49, 3f));
            playermoves.Add(new aset("move", 0, 13, 1.75f));
        }

        if (mychartype == "stabby") {
            playermoves.Add(new aset("idle", 0, 12, 4f));
            playermoves.Add(new aset("hurt", 77, 85, 2f));
        }

        if (mychartype == "butthole") {
            playermoves.Add(new aset("idle", 0, 13, 3f));
            playermoves.Add(new aset("hurt", 85, 96, 2.5f));
        }

        if (mychartype == "fisty") {
            playermoves.Add(new aset("idle", 0, 11, 3.5f));
            playermoves.Add(new aset("move", 16, 33, 1.25f));
        }
        if (mychartype == "stabsnake") {
            playermoves.Add(new aset("idle", 0, 11, 3.5f));
            playermoves.Add(new aset("hurt", 56, 64, 2.5f));
        }

        if (mychartype == "creamtwo") {
            playermoves.Add(new aset("idle", 0, 23, 3f));
            playermoves.Add(new aset("hurt", 123, 132, 1.5f));
        }
        if (mychartype == "goldcream") {
            playermoves.Add(new aset("idle", 69, 92, 3f));
            playermoves.Add(new aset("hurt", 51, 62, 2.5f));
        }

        if (mychartype == "ghost") {
            playermoves.Add(new aset("idle", 0, 11, 4f));
            playermoves.Add(new aset("hurt", 78, 89, 1.75f));
        }

        if (mychartype == "spikey")
        {
            playermoves.Add(new aset("idle", 0, 11, 3f));
            playermoves.Add(new aset("move", 16, 27, 2f));
        }




        if (mychartype == "blob") { playermoves.Add(new aset("idle", 0, 15, 3f)); }
        if (mychartype == "blobtwo") { playermoves.Add(new aset("idle", 0, 15, 3f)); }

        // All three ranges share frames 0 to 18 and differ only in delay.
        if (mychartype == "cube")
        {
            playermoves.Add(new aset("idle", 0, 18, 3f));
            playermoves.Add(new aset("move", 0, 18, 3f));
            playermoves.Add(new aset("attack", 0, 18, 1f));
        }

        if (mychartype == "los")
        {
            playermoves.Add(new aset("idle", 0, 10, 4f));
            playermoves.Add(new aset("move", 18, 33, 2f));
        }

        if (mychartype == "beh")
        {
            playermoves.Add(new aset("idle", 0, 15, 3f));
            playermoves.Add(new aset("move", 31, 41, 3f));
        }

        if (mychartype == "wormone")
        {
            playermoves.Add(new aset("idle", 0, 9, 3f));
            playermoves.Add(new aset("move", 27, 35, 2f));
        }

        if (mychartype == "wormtwo")
        {
            playermoves.Add(new aset("idle", 0, 9, 3f));
            playermoves.Add(new aset("move", 27, 35, 2f));
        }

        if (mychartype == "megascoop")
        {
            playermoves.Add(new aset("idle", 0, 28, 3f));
        }

        if (mychartype == "shark")
        {
            playermoves.Add(new aset("idle", 0, 13, 3f));
            playermoves.Add(new aset("move", 18, 25, 2f));
        }

        if (mychartype == "sharktwo")
        {
            playermoves.Add(new aset("idle", 0, 13, 3f));
            playermoves.Add(new aset("move", 18, 25, 2f));
        }

        if (mychartype == "jelly")
        {
            playermoves.Add(new aset("idle", 0, 10, 3f));
            playermoves.Add(new aset("move", 25, 34, 3f));
        }

        if (mychartype == "jellyred")
        {
            playermoves.Add(new aset("idle", 0, 10, 3f));
            playermoves.Add(new aset("move", 25, 34, 3f));
        }

        if (mychartype == "ahriman")
        {
            playermoves.Add(new aset("idle", 0, 15, 2f));
            playermoves.Add(new aset("move", 35, 44, 3f));
        }
        if (mychartype == "ahrimanblack")
        {
            playermoves.Add(new aset("idle", 0, 15, 2f));
            playermoves.Add(new aset("move", 35, 44, 3f));
        }
        if (mychartype == "whale")
        {
            playermoves.Add(new aset("idle", 0, 15, 3f));
            playermoves.Add(new aset("move", 32, 45, 2f));
        }
        if (mychartype == "alt")
        {
            playermoves.Add(new aset("idle", 4, 15, 3f));
            playermoves.Add(new aset("move", 29, 37, 2f));
        }
    }

    /// <summary>
    /// Tints every part sprite; used for hit flashes, gold or blue monsters and fades.
    /// </summary>
    public void Colorset(Color co)
    {
        foreach (SpriteRenderer sp in advspriteparts) { sp.color = co; }


    }

}
/// <summary>
/// Pose data for one frame; each list is indexed by part number as read in loadadvframe.
/// </summary>
[System.Serializable]
public class advframes
{
    public bool flipped;
    
    /// <summary>
    /// Local part positions in units, already shifted so the file's bottom centre is the origin.
    /// </summary>
    public List<Vector2> limbs = new List<Vector2>();
    /// <summary>
    /// Part z rotation in degrees.
    /// </summary>
    public List<float> limbrot = new List<float>();
    public List<int>   limbset = new List<int>();
    public List<int> limbtex = new List<int>();
    /// <summary>
    /// Offset added to the body's base sorting order.
    /// </summary>
    public List<int> draworder = new List<int>();
    public List<bool> hidden = new List<bool>();
    public List<float> tp = new List<float>();
    /// <summary>
    /// Part scale as a fraction of 1; only frame 0 is applied, when the sprites are created.
    /// </summary>
    public List<float> pscalex = new List<float>(); 

    public Color myco = Color.white;


    public bool marked = false;

}

/// <summary>
/// Spins its object around z at one degree per frame in a random direction and keeps body's draw
/// order in step with its position.
/// </summary>
public class corbit : MonoBehaviour {
    public SpriteRenderer body;
    private int mydur = 1;
    // Use this for initialization
    void Start () {
        // Random.Range with int bounds excludes the upper bound, so this is a 50% chance of
        // turning the other way.
        if (Random.Range(0, 2) == 0) { mydur = -1; }	
	}
	
	// Update is called once per frame
	void Update () {

        // The step is per frame, so spin speed follows the frame rate.
        transform.Rotate(0f, 0f, mydur);
        body.sortingOrder = values.mm.sortz(body.transform);
	}
}
/// <summary>
/// Hero whose type comes from the inspector value of mychartype.
/// </summary>
public class ellen :igchar2 {

    void Awake()
    {

        // Runs in Awake, so values.mm must already be set when this object wakes.
        SetCharType(mychartype, "idle");
        // Drops the hero from its own position onto the ground below.
        NewMapFall(transform.parent.position);
    }
     

}

/// <summary>
/// Gold-tinted enemy using the "goldcream" ranges that crosses between two points and fades out.
/// </summary>
public class goldice :igchar2 {

    bool isactive = false;
    void Awake()
    {
        SetCharType("goldcream");

    }

    /// <summary>
    /// Does nothing while active; otherwise starts idle, the crossing and resets the tint to white.
    /// </summary>
    public void TurnOn()
    {
        if (isactive) { return; }
        FindAnimation("idle", true);
        isactive = true;
        StartCoroutine("Move");
        Colorset(Color.white);

    }

    /// <summary>
    /// Plays hurt once, then returns to idle through the queue.
    /// </summary>
    public void Hitme() {

        FindAnimation("hurt", true);
        AddNextAnim("idle");
    }

    /// <summary>
    /// Only clears the flag; the Move loop sees it on its next step.
    /// </summary>
    public void TurnOff()
    {
        isactive = false;
    }

    /// <summary>
    /// Moves the parent from goldstart to goldend in steps of 0.00075 every 0.03 s, about 1334
    /// steps or 40 s, then fades and clears mm.goldscoopup.
    /// </summary>
    IEnumerator Move()
    {
        Vector3 start = values.mm.goldstart.position;
        Vector3 end = values.mm.goldend.position;
        float dur = 0;
        while (dur < 1){
            // Setting dur to 1 ends the walk; the increment below pushes it past 1 and Lerp
            // clamps, so the last step places it at the end point.
            if (mm.goldscoophp <= 0||!isactive) { dur = 1; }

            dur += 0.00075f;
            transform.parent.position = Vector3.Lerp(start, end, dur);
            yield return new WaitForSeconds(0.03f);
        }
        StartFade();
        values.mm.goldscoopup = false;
    }


    /// <summary>
    /// Only starts the fade while the parent is active, and marks the enemy as dying.
    /// </summary>
    public void StartFade()
    {

        if (!transform.parent.gameObject.activeSelf) { return; }
        StartCoroutine("FadeOut");
        isdying = true;
    }

    /// <summary>
    /// Lowers alpha by 0.025 per frame, so the fade takes about 40 frames before TurnOff.
    /// </summary>
    IEnumerator FadeOut()
    {
        Color col = Color.white;
        float tr = 1;
        while (col.a >0)
        {
            tr -= 0.025f;
            col.a = tr;
            Colorset(col); yield return new WaitForEndOfFrame();
        }
        TurnOff();
    }
}
/// <summary>
/// Named frame range with delay; speedmod is set to 1 and not changed here.
/// </summary>
public class aset {
    public string name;
    public int start;
    public int end;
    public float delay;
    public float speedmod = 1f;

    public aset(string name_, int start_, int end_, float delay_)
    {
        name = name_;
        start = start_;
        delay = delay_;
        end = end_;

    }
}
/// <summary>
/// Queue entry: animation name and remaining loop count for AnimCycle.
/// </summary>
public class acycle {
    public string type = "";
    public int count = 1;
    public acycle(string type_, int count_) { type = type_;count = count_; }
}
/// <summary>
/// Enemy that appears at a position, drops briefly, flashes on hits and fades; only the monster at
/// mm.activemonster stays shown unless it is dying.
/// </summary>
public class monster :igchar2 { 

    public SpriteRenderer spshadow;
    private bool ImActive = false;
    private int imatick = 0;
    public Color defaultcolor = Color.white;

    /// <summary>
    /// Set up once, then hidden until TurnOn places it.
    /// </summary>
    void Awake()
    {
        SetCharType(mychartype);
      
        TurnOff();
    }

    /// <summary>
    /// Update stops running while the parent is inactive, so both checks apply only to a shown
    /// monster.
    /// </summary>
    void Update()
    {
        if (ImActive)
        {
            imatick--;
            // For 30 frames after TurnOn it sinks 0.02 per frame, up to 0.6 units, stopped by
            // colliders, with the shadow following.
            cc.Move(Vector3.down * 0.02f);
            ShadowFix();
            if (imatick <= 0) { ImActive = false; }
        }

        // A dying monster is left alone so its fade can finish after the active index moves on.
        if (!isdying && mm.monsters[mm.activemonster] != this)
        {
            TurnOff();
        }
    }
    /// <summary>
    /// Resets the tint to opaque white, clearing any gold or blue, and hides the parent.
    /// </summary>
    public void TurnOff()
    {
        ImActive = false;    imatick = 0;
      Color col = Color.white;
        col.a = 1;
        defaultcolor = col;
        Colorset(col);
        
       transform.parent.gameObject.SetActive(false);


    }
    /// <summary>
    /// Readies the monster at pos; the parent must already be active, since this does not activate
    /// it.
    /// </summary>
    public void TurnOn(Vector3 pos)
    {

        // Stops any fade or flash; it must precede FindAnimation, which restarts AnimCor, or the
        // new loop would be stopped too.
        StopAllCoroutines();
        spshadow.enabled = true;
        isdying = false;
        FindAnimation("idle", true,true);
        transform.parent.position = pos;
        // 30 Update frames of sinking and shadow placement.
        imatick = 30; ImActive = true;

    }

    /// <summary>
    /// defaultcolor is also the colour CFlash and FadeOut return to.
    /// </summary>
    public void TurnGold()
    {
        defaultcolor = Color.yellow;
        Colorset(Color.yellow);
    }
    public void TurnBlue()
    {
        defaultcolor = Color.blue;
        Colorset(Color.blue);
    }
    /// <summary>
    /// Ignored while dying; otherwise plays hurt then idle and flashes red.
    /// </summary>
    public void Hurt( bool doforce)
    {
        
        if (isdying) {
            return; }

        FindAnimation("hurt", true,true);
        AddNextAnim("idle");
        Colorset(Color.red);
        // Restarting the flash means a second hit within 0.1 s extends the red.
        StopCoroutine("CFlash");
        StartCoroutine("CFlash");
    }
    /// <summary>
    /// Restores the stored tint 0.1 s after a hit.
    /// </summary>
    IEnumerator CFlash()
    {
        yield return new WaitForSeconds(0.1f);
        Colorset(defaultcolor);
    }

    /// <summary>
    /// Only starts while the parent is active, because coroutines cannot start on an inactive
    /// object.
    /// </summary>
    public void StartFade()
    {

        if (!transform.parent.gameObject.activeSelf) { return; }
        StartCoroutine("FadeOut");
        isdying = true;
    }

    /// <summary>
    /// Fades from the stored tint, by 0.025 alpha per frame, about 40 frames, then hides the
    /// monster.
    /// </summary>
    IEnumerator FadeOut()
    {
        Color col = defaultcolor;
        
        float tr = 1;
        while (col.a > 0)
        {
            tr -= 0.025f;
            col.a = tr;
            Colorset(col); yield return new WaitForEndOfFrame();
        }
        TurnOff();
    }

    /// <summary>
    /// Casts down up to one unit against layer 8 only (mask 1 &lt;&lt; 8); on a hit the shadow sits
    /// 0.015 above the ground point at its own z, and on a miss it stays where it was.
    /// </summary>
    void ShadowFix()
    {   RaycastHit hit;
        if (Physics.Raycast(new Ray(transform.position, Vector3.down), out hit, 1, 1 << 8)) {
            Vector3 shadowpos = hit.point;
            shadowpos.z = spshadow.transform.position.z;
            shadowpos.y = shadowpos.y + 0.015f;
            spshadow.transform.position = shadowpos;
        }
    }

}
