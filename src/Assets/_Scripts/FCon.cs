/*
 * Groups on-screen buttons, moving sprites and labels, and timed pop-ups into one Futile container
 * so they can be shown, hidden, scaled, faded and slid as a unit. Buttons live in a name-keyed
 * dictionary, with a parallel list of names that fixes their iteration order; moves and pop-ups
 * live in lists, and moves are found by name with a linear scan. The caller adds elements, often
 * followed by calls that style whichever button or move was added last, then calls Update once per
 * frame. Update advances pop-ups, polls every element while a slide runs, and once all have
 * stopped starts the next queued slide and any deferred default save. Button queries return false
 * while a slide runs or the group is hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class FCon
{
    /// <summary>
    /// The container every sprite and label of this group is added to; visibility, alpha and draw
    /// order act on it as a whole.
    /// </summary>
    public FContainer mycon;
    /// <summary>
    /// True from the moment a slide is started until Update finds no element still moving; while
    /// set, GetButton and GetButtonTag report no clicks.
    /// </summary>
    public bool ismoving;
    /// <summary>
    /// Recomputed by Update on each frame while ismoving is set; it becomes true if any move or
    /// button still reports movement.
    /// </summary>
    bool somethingmoving;
    private bool recievedtouch;
    /// <summary>
    /// Buttons by name. uibnames holds the same names in insertion order, so loops see buttons in
    /// the order they were added and the "last added" helpers can find the newest one; adds and
    /// deletes update both.
    /// </summary>
    private Dictionary<string, uibutton> uibnew = new Dictionary<string, uibutton>();
    private List<string> uibnames = new List<string>();
    /// <summary>
    /// Sprites and labels that slide with the group; lookups scan in order, so the first match wins
    /// when names repeat.
    /// </summary>
    private List<movesprite> move = new List<movesprite>();
    public float scalex = 1;
    public float scaley = 1;
    public bool isvisible = true;
    public bool notouch = false;
    /// <summary>
    /// Set by SaveDefaults and consumed by Update only after a slide has finished.
    /// </summary>
    private bool dosave = false;
    /// <summary>
    /// Slides waiting for the current one to finish; Update drains them from the front.
    /// </summary>
    List<moveparttwo> othertarget = new List<moveparttwo>();
    private Color def = new Color(1,1,1);

    public FCon(ref FStage target, bool isvis = true)
    {
        // The container is created, stored and attached to the stage in one expression, then both
        // it and this wrapper are registered with FutileAspect; ClearAll unregisters them.
        target.AddChild(mycon = new FContainer());
        FutileAspect.addfcon(mycon);
        FutileAspect.addfcon(this);
        isvisible = isvis;
        mycon.isVisible = isvis;
    }
    public FCon(bool isvis = true)
    {
        Futile.stage.AddChild(mycon = new FContainer());
        FutileAspect.addfcon(mycon);
        FutileAspect.addfcon(this);
        isvisible = isvis;
        mycon.isVisible = isvis;
    }

    /// <summary>
    /// Counts text pop-ups only; image pop-ups tracked by popimgc do not make this true.
    /// </summary>
    public bool haspopup
    {
        get
        {
            if (popcount == 0)
                return false;
            return true;
        }
    }

    /// <summary>
    /// popcount mirrors poptext.Count and popimgc mirrors popimg.Count; the Add methods bump them
    /// and Update resets them from the list counts after removals.
    /// </summary>
    int popcount = 0;
    int popimgc = 0;

    /// <summary>
    /// Forces every pop-up to end: timer 9999 is the value update treats as finished, and scale 0
    /// hides it at once. Entries stay in their lists until an Update running while Time.timeScale
    /// is above 0.1 removes them.
    /// </summary>
    public void ClearPopUp()
    {
        foreach (Popuptext p in poptext)
        {
            p.timer = 9999;
            p.mysprite.mytext.scale = 0;
            p.update();
        }
        foreach (Popupimg p in popimg)
        {
            p.timer = 9999;
            p.mysprite.mysprite.scale = 0;
            p.update();
        }
    }

    public bool GenMo(string bname)
    {
        if (!uibnew.ContainsKey(bname))
        {
            Debug.Log("no genmo: " + bname);
            return false;
        }
        return uibnew[bname].genmo();
    }

    public bool GetButton(string bname, out bool didmo, FTouch[] touches = null, bool ignoreselect = false)
    {
        // didmo is set before any early return, so callers always get a defined value; a missing
        // name is logged rather than thrown.
        didmo = false;
        if (ismoving)
            return false;
        if (!isvisible)
            return false;
        if (!uibnew.ContainsKey(bname))
        {
            Debug.Log("no button: " + bname);
            return false;
        }
        return uibnew[bname].GodDamnClick(ignoreselect, out didmo);
    }

    /// <summary>
    /// Finds the first button, in insertion order, whose name contains tagname and reports a click,
    /// then turns the rest of its type string into a number. Example: tagname "slot" and a clicked
    /// button typed "slot3" leave "3", so spectag is 3; a remainder that is not a number makes
    /// Convert.ToInt16 throw FormatException. spectagtwo is always left empty.
    /// </summary>
    public bool GetButtonTag(string tagname, out int spectag, out string spectagtwo, FTouch[] touches = null, bool SelectOnClick = false)
    {
        spectag = -1;
        spectagtwo = string.Empty;
        if (ismoving)
            return false;
        if (!isvisible)
            return false;
        if (touches == null)
        {
            foreach (string s in uibnames)
                if (s.Contains(tagname))
                    if (uibnew[s].check(false))
                    {
                        // Deselects every button sharing the tag before optionally selecting the
                        // clicked one, so this path leaves at most one of them selected.
                        ClearBTag(tagname);
                        if (SelectOnClick)
                            uibnew[s].selecton();
                        string tagnum = uibnew[s].mytype.Replace(tagname, string.Empty);
                        spectag = System.Convert.ToInt16(tagnum);
                        return true;
                    }
        }
        else
        {
            recievedtouch = true;
            bool clicked = false;
            bool found = false;
            // Once found is true the remaining buttons are skipped, so clicked keeps the true
            // value from the hit.
            foreach (string s in uibnames)
                if (s.Contains(tagname))
                    if (!found)
                    {
                        clicked = uibnew[s].check(touches, false);
                        if (clicked == true)
                        {
                            found = true;
                            ClearBTag(tagname);
                            if (SelectOnClick)
                                uibnew[s].selecton();
                            string tagnum = uibnew[s].mytype.Replace(tagname, string.Empty);
                            spectag = System.Convert.ToInt16(tagnum);
                        }
                    }
            if (clicked == true)
                return true;
        }
        spectag = -1;
        return false;
    }

    /// <summary>
    /// The name must be registered, since the dictionary indexer throws KeyNotFoundException
    /// otherwise; a hover is reported if the stored mo flag is set or ismod finds one in the
    /// touches.
    /// </summary>
    public bool GetButtonMO(string bname, FTouch[] touches)
    {
        if (uibnew[bname].mytype == bname)
        {
            if (uibnew[bname].mo)
                return true;

            if (uibnew[bname].ismod(touches))
                return true;
            return false;
        }
        return false;
    }

    /// <summary>
    /// Substring match, so tag "b" also deselects buttons named "ab" or "b2".
    /// </summary>
    public void ClearBTag(string tag)
    {
        foreach (string v in uibnames)
            if (v.Contains(tag))
                uibnew[v].selectoff();
    }

    /// <summary>
    /// Unregisters the group from FutileAspect, shrinks each move to scale 0, empties the move list
    /// and both button collections, and removes all children from the container.
    /// </summary>
    public void ClearAll()
    {
        FutileAspect.RemoveFcon(this, mycon);
        foreach (movesprite m in move)
            m.setscale(0);
        move.Clear();
        uibnames.Clear();
        uibnew.Clear();
        mycon.RemoveAllChildren();
    }

    /// <summary>
    /// The requested scale is doubled, so scale 1 gives sprite scale 2; a bx or by of -1 keeps the
    /// sprite's own width or height. The dictionary is filled first, so a duplicate mytype_ throws
    /// ArgumentException before uibnames changes.
    /// </summary>
    public void AddBut(string mopic_, string nomopic_, int x, int y, int mosound_, string mytype_, bool ingamemo, float scale = 1, int bx = -1, int by = -1)
    {
        uibutton button = new uibutton(mopic_, nomopic_, x, y, mosound_, mytype_, ref mycon);
        button.mysprite.scale = scale * 2;
        if (bx > -1)
            button.mysprite.width = bx;
        if (by > -1)
            button.mysprite.height = by;
        button.ingamemo = ingamemo;
        uibnew.Add(mytype_, button);
        uibnames.Add(mytype_);
    }

    /// <summary>
    /// Acts on the most recently added button, so it is called right after AddBut; with no buttons
    /// the index is -1 and the list throws ArgumentOutOfRangeException. AddButText, ButRot and
    /// ButSelCo follow the same rule.
    /// </summary>
    public void bcolor(Color c)
    {
        uibnew[uibnames[uibnames.Count - 1]].mysprite.color = c;
    }

    public void AddButText(bool textonly, string text_, string font_, Color tcolor, FLabelAlignment al = FLabelAlignment.Center, int xoff = 0, int yoff = 0, float otherscale = -1)
    {
        uibnew[uibnames[uibnames.Count - 1]].addtext(text_, font_, tcolor, ref mycon, al, xoff, yoff);
        // Text scale starts equal to the sprite scale, already doubled by AddBut; a positive
        // otherscale replaces it, also doubled, so 0.5 gives 1.
        uibnew[uibnames[uibnames.Count - 1]].mytext.scale = uibnew[uibnames[uibnames.Count - 1]].mysprite.scale;
        if (otherscale > 0)
            uibnew[uibnames[uibnames.Count - 1]].mytext.scale = otherscale * 2;
        if (textonly)
            uibnew[uibnames[uibnames.Count - 1]].settextonly(Color.green);
    }

    public void ButRot(float rot)
    {
        uibnew[uibnames[uibnames.Count - 1]].mytext.rotation = rot;
    }

    public void SetButtonText(string bname, string text)
    {
        if (!uibnew.ContainsKey(bname))
        {
            Debug.Log("no button set text: " + bname);
            return;
        }
        uibnew[bname].mytext.text = text;
    }

    public void SetButtonTextColor(string bname, Color co, bool anddefault = false)
    {
        if (!uibnew.ContainsKey(bname))
        {
            Debug.Log("no button set text: " + bname);
            return;
        }
        uibnew[bname].mytext.color = co;
        if (anddefault)
            uibnew[bname].textdefault = co;
    }

    public void SetButtonPicture(string bname, string mo, string nomo = null, bool showafter = false)
    {
        if (!uibnew.ContainsKey(bname))
        {
            Debug.Log("no button set picture: " + bname);
            return;
        }
        // With nomo null the same picture is used for both states.
        uibnew[bname].setnewmo(mo, nomo ?? mo);
        if (showafter)
            uibnew[bname].show();
    }

    public void SetButSizeScale(string bname, float width, float height, float tp, Color color)
    {
        uibnew[bname].mysprite.width = width;
        uibnew[bname].mysprite.height = height;
        uibnew[bname].mysprite.alpha = tp;
        uibnew[bname].mysprite.color = color;
        // The color is also stored as spritedefault.
        uibnew[bname].spritedefault = color;
    }

    public void ButSelCo(Color color)
    {
        uibnew[uibnames[uibnames.Count - 1]].selectco = color;
    }

    public void ShowB(string bname)
    {
        if (!uibnew.ContainsKey(bname))
        {
            Debug.Log("no button show: " + bname);
            return;
        }
        uibnew[bname].show();
    }

    public void SelectBut(string bname, bool on = true)
    {
        if (on) uibnew[bname].selecton(); else uibnew[bname].selectoff();
    }

    public void HideB(string bname)
    {
        if (!uibnew.ContainsKey(bname))
        {
            Debug.Log("no button hide: " + bname);
            return;
        }
        uibnew[bname].hide();
    }

    public void TurnOffB(string bname)
    {
        if (!uibnew.ContainsKey(bname))
        {
            Debug.Log("could not find turnoff: " + bname);
            return;
        }
        uibnew[bname].turnoff();
    }

    public void TurnOnB(string bname)
    {
        if (!uibnew.ContainsKey(bname))
        {
            Debug.Log("no button turnoffb: " + bname);
            return;
        }
        uibnew[bname].turnon();
    }

    /// <summary>
    /// Registers a button that was already built; unlike AddBut, no scale or size is applied.
    /// </summary>
    public void AddSingleBut(uibutton b, string name)
    {
        uibnames.Add(name);
        uibnew.Add(name, b);
    }

    public void AddSingleMove(movesprite b)
    {
        move.Add(b);
    }

    public Vector2 GetBPos(string bname)
    {
        return new Vector2(uibnew[bname].curcx, uibnew[bname].curcy);
    }

    public void SetButtonRotation(string bname, float degree)
    {
        uibnew[bname].mysprite.rotation = degree;
    }

    /// <summary>
    /// Scale is doubled like buttons; a width or height of 0 or less keeps the sprite's own size.
    /// </summary>
    public void AddMove(string mopic_, float x, float y, string name_, float scale = 1, float alpha = 1, float width = 0, float height = 0)
    {
        move.Add(new movesprite(mopic_, x, y, ref mycon, name_, scale * 2));
        move[move.Count - 1].mysprite.alpha = alpha;
        if (width > 0)
            move[move.Count - 1].mysprite.width = width;
        if (height > 0)
            move[move.Count - 1].mysprite.height = height;
    }

    public void AddMove(string text_, string font_, Color tcolor, int x, int y, string name_, float scale = 1, FLabelAlignment al = FLabelAlignment.Center)
    {
        // On mobile, "Click here" becomes "Tap here" before the label is built.
        text_ = mobilewordfilter(text_);
        move.Add(new movesprite(text_, font_, tcolor, x, y, ref mycon, name_, scale * 2));
        move[move.Count - 1].mytext.alignment = al;
    }

    public void AddMoveC(Color color)
    {
        move[move.Count - 1].mysprite.color = color;
        // The color is also stored as DefaultCo.
        move[move.Count - 1].DefaultCo = color;
    }

    /// <summary>
    /// An empty name resizes the most recently added move; otherwise the first move with that name,
    /// and an unknown name does nothing.
    /// </summary>
    public void MoveSize(int w, int h, string name = "")
    {
        if (name == string.Empty)
        {
            move[move.Count - 1].mysprite.width = w;
            move[move.Count - 1].mysprite.height = h;
        }
        else
            foreach (movesprite s in move)
                if (s.name == name)
                {
                    s.mysprite.width = w;
                    s.mysprite.height = h;
                    break;
                }
    }

    /// <summary>
    /// Sets both label and sprite scale when the move has both.
    /// </summary>
    public void MoveScale(string name, float x, float y)
    {
        foreach (movesprite s in move)
            if (s.name == name)
            {
                if (s.hastext)
                {
                    s.mytext.scaleX = x;
                    s.mytext.scaleY = y;
                }
                if (s.hassprite)
                {
                    s.mysprite.scaleX = x;
                    s.mysprite.scaleY = y;
                }
                break;
            }
    }

    public void SetMoveText(string bname, string text, bool showafter = false, bool andmobile = false)
    {
        movesprite v = move.Find(x => x.name == bname);
        if (v == null)
        {
            Debug.Log("(Move) could not find " + bname);
            return;
        }
        if (andmobile)
            text = mobilewordfilter(text);
        v.mytext.text = text;
        if (showafter)
            v.show();
    }

    public void setMcolor(string bname, Color color)
    {
        movesprite v = move.Find(x => x.name == bname);
        if (v == null)
        {
            Debug.Log("(mcolor) could not find " + bname);
            return;
        }
        if (v.hastext)
            v.mytext.color = color;
        if (v.hassprite)
            v.mysprite.color = color;
    }

    /// <summary>
    /// An unknown name is ignored without logging, unlike ShowM and SetMoveText.
    /// </summary>
    public void setMpicture(string bname, string newpic, bool unhideafter = false)
    {
        foreach (movesprite v in move)
            if (v.name == bname)
            {
                v.mysprite.element = Futile.atlasManager.GetElementWithName(newpic);
                if (unhideafter)
                    v.show();
                break;
            }
    }

    /// <summary>
    /// Offsets are taken from the sprite's current position, so the move needs a sprite; the slide
    /// is never quick, and setting ismoving makes Update poll until it stops.
    /// </summary>
    public void MoveSingle(string name, int xoff, int yoff, float speed, bool quick, int actdelay = 0)
    {
        foreach (movesprite s in move)
            if (s.name == name)
            {
                s.settarget(s.mysprite.x + xoff, s.mysprite.y + yoff, speed, actdelay, false);
                ismoving = true;
                break;
            }
    }

    public void HideM(string bname)
    {
        foreach (movesprite v in move)
            if (v.name == bname)
            {
                v.hide();
                return;
            }
        Debug.Log(bname + " move not found");
    }

    /// <summary>
    /// NewText applies only to moves with a label, NewPic only to moves with a sprite.
    /// </summary>
    public void ShowM(string bname, string NewText = null, string NewPic = null)
    {
        movesprite v = move.Find(x => x.name == bname);
        if (v == null)
        {
            Debug.Log("(showm) could not find " + bname);
            return;
        }
        v.show();
        if (NewText != null)
            if (v.hastext)
                v.mytext.text = NewText;
        if (NewPic != null)
            if (v.hassprite)
                v.mysprite.element = Futile.atlasManager.GetElementWithName(NewPic);

    }

    /// <summary>
    /// When a move has both sprite and label, the label position wins because it is written last.
    /// An unknown name logs and returns Vector2.up, (0, 1), which looks like a real position to the
    /// caller.
    /// </summary>
    public Vector2 GetMPos(string bname)
    {
        foreach (movesprite v in move)
            if (v.name == bname)
            {
                Vector2 pos = new Vector2();
                if (v.hassprite)
                {
                    pos.x = v.mysprite.x;
                    pos.y = v.mysprite.y;
                }
                if (v.hastext)
                {
                    pos.x = v.mytext.x;
                    pos.y = v.mytext.y;
                }
                return pos;
            }
        Debug.Log(bname + " not found:getmpos");
        return Vector2.up;
    }

    /// <summary>
    /// Jumps straight to the position and clears the move's ismoving flag.
    /// </summary>
    public void SetMPos(string bname, Vector2 v)
    {
        foreach (movesprite m in move)
            if (m.name == bname)
            {
                if (m.hassprite)
                {
                    m.mysprite.x = v.x;
                    m.mysprite.y = v.y;
                }
                if (m.hastext)
                {
                    m.mytext.x = v.x;
                    m.mytext.y = v.y;
                }
                m.ismoving = false;
                break;
            }
    }

    public void Darken(string bname, bool TurnOn)
    {
        foreach (movesprite v in move)
            if (v.name == bname)
            {
                if (TurnOn)
                    v.Darken();
                else v.NoDark();
                break;
            }
    }

    public void Lighten(string bname, bool TurnOn)
    {
        foreach (movesprite v in move)
            if (v.name == bname)
            {
                if (TurnOn)
                    v.Lighten();
                else v.DeLighten();
                break;
            }
    }

    public void SetMoveRotation(string bname, float degree)
    {
        movesprite v = move.Find(x => x.name == bname);
        if (v == null)
        {
            Debug.Log("(Move rotation) could not find " + bname);
            return;
        }
        if (v.mysprite != null)
            v.mysprite.rotation = degree;
        if (v.mytext != null)
            v.mytext.rotation = degree;
    }

    /// <summary>
    /// The name must exist, since the indexer throws otherwise; the sprite and label leave the
    /// container before the button leaves both collections.
    /// </summary>
    public void DeleteB(string name)
    {
        mycon.RemoveChild(uibnew[name].mysprite);
        if (uibnew[name].hastext)
            mycon.RemoveChild(uibnew[name].mytext);
        uibnew.Remove(name);
        uibnames.Remove(name);
    }

    public void DeleteM(string name)
    {
        foreach (movesprite m in move)
            if (m.name == name)
            {
                if (m.hassprite)
                    mycon.RemoveChild(m.mysprite);
                if (m.hastext)
                    mycon.RemoveChild(m.mytext);
                // Breaking right after Remove stops the foreach before it advances over the
                // changed list, which would throw InvalidOperationException.
                move.Remove(m);
                break;
            }
    }

    /// <summary>
    /// Slides every move and button by the offset from where it is now. If a slide is already
    /// running, each element is finished first, so the new offsets start from final positions
    /// rather than mid-slide ones.
    /// </summary>
    public void SetTarget(int xoff, int yoff, float speed, bool quick = false, int actdelay = 0)
    {
        if (ismoving)
        {
            foreach (movesprite m in move)
                m.finishmove();
            foreach (string s in uibnames)
                uibnew[s].finishmove();
        }
        foreach (movesprite m in move)
        {
            if (m.hassprite)
                m.settarget(m.mysprite.x + xoff, m.mysprite.y + yoff, speed, actdelay, quick);
            if (m.hastext)
                m.settarget(m.mytext.x + xoff, m.mytext.y + yoff, speed, actdelay, quick);
        }
        foreach (string s in uibnames)
        {
            // Text-only buttons move by their label position, other buttons by their sprite
            // position; a text-only button with no text gets no target.
            if (!uibnew[s].textonly && !uibnew[s].hastext)
                uibnew[s].settarget(uibnew[s].mysprite.x + xoff, uibnew[s].mysprite.y + yoff, speed, actdelay, quick);
            if (uibnew[s].hastext && uibnew[s].textonly)
                uibnew[s].settarget(uibnew[s].mytext.x + xoff, uibnew[s].mytext.y + yoff, speed, actdelay, quick);
            if (uibnew[s].hastext && !uibnew[s].textonly)
                uibnew[s].settarget(uibnew[s].mysprite.x + xoff, uibnew[s].mysprite.y + yoff, speed, actdelay, quick);
        }
        ismoving = true;
        somethingmoving = true;
    }

    /// <summary>
    /// Only elements whose name contains tag move; buttons here start from curcx and curcy rather
    /// than sprite position, and running slides are not finished first.
    /// </summary>
    public void SetTargetTag(string tag, int xoff, int yoff, float speed, bool quick = false, int actdelay = 0)
    {

        foreach (movesprite s in move)
            if (s.name.Contains(tag))
            {
                if (s.hassprite)
                    s.settarget(s.mysprite.x + xoff, s.mysprite.y + yoff, speed, actdelay, quick);
                if (s.hastext)
                    s.settarget(s.mytext.x + xoff, s.mytext.y + yoff, speed, actdelay, quick);
            }

        foreach (string s in uibnames)
            if (s.Contains(tag))
                uibnew[s].settarget(uibnew[s].curcx + xoff, uibnew[s].curcy + yoff, speed, actdelay, quick);
        ismoving = true;
        somethingmoving = true;
    }

    /// <summary>
    /// Queues a slide to start after the current one ends; an empty tag means the whole group,
    /// otherwise only tagged elements move.
    /// </summary>
    public void SetTargetTwo(int xoff, int yoff, float speed, bool quick = false, int actdelay = 0, string tag = "")
    {
        othertarget.Add(new moveparttwo(xoff, yoff, speed, quick, actdelay, tag));
    }

    /// <summary>
    /// The save happens in Update after a slide completes, so it captures the positions that slide
    /// reaches; with no slide started, no save occurs.
    /// </summary>
    public void SaveDefaults()
    {
        dosave = true;
    }

    public void RestoreDefault()
    {
        foreach (string s in uibnames)
            uibnew[s].Restoredefault();
        foreach (movesprite m in move)
            m.Restoredefault();
    }

    public void marktouchedown()
    {
        foreach (string s in uibnames)
            uibnew[s].mreleased = false;
    }

    /// <summary>
    /// Counterpart of marktouchedown: marks every button released again and clears its hover state.
    /// </summary>
    public void cleartouchdown()
    {
        foreach (string s in uibnames)
        {
            uibnew[s].mreleased = true;
            uibnew[s].clearmo();
        }
    }

    /// <summary>
    /// Hiding also makes GetButton and GetButtonTag return false through isvisible.
    /// </summary>
    public void HideAll()
    {
        isvisible = false;
        mycon.isVisible = false;
    }

    public void ShowAll()
    {
        isvisible = true;
        mycon.isVisible = true;
    }

    public void ToFront()
    {
        mycon.MoveToFront();
    }

    public void ToBack()
    {
        mycon.MoveToBack();
    }

    public void SetAlpha(float amount)
    {
        mycon.alpha = amount;
    }

    /// <summary>
    /// Sets an absolute scale, not doubled like the Add methods, so 1 here is half the size of an
    /// element added with scale 1.
    /// </summary>
    public void SetScale(float amount)
    {
        foreach (string s in uibnames)
        {
            if (uibnew[s].hastext)
                uibnew[s].mytext.scale = amount;
            if (!uibnew[s].textonly)
                uibnew[s].mysprite.scale = amount;
        }
        foreach (movesprite m in move)
        {
            if (m.hassprite)
                m.mysprite.scale = amount;
            if (m.hastext)
                m.mytext.scale = amount;
        }
    }


    public void Update()
    {
        #region PopUp
        // Pop-ups freeze when Time.timeScale is 0.1 or below, such as 0, because their timers
        // count update calls rather than time.
        if (Time.timeScale > 0.1f)
        {
            if (popcount > 0)
            {
                // Walking backwards means removing entry i leaves the lower indices unchanged, so
                // each entry is still visited once.
                for (int i = popcount - 1; i > -1; i--)
                    if (poptext[i].update())
                    {
                        poptext[i].mysprite.mytext.scale = 0;
                        mycon.RemoveChild(poptext[i].mysprite.mytext);
                        poptext.Remove(poptext[i]);
                    }

                popcount = poptext.Count;
            }
            if (popimgc > 0)
            {
                for (int i = popimgc - 1; i > -1; i--)
                    if (popimg[i].update())
                    {
                        popimg[i].mysprite.mysprite.scale = 0;
                        mycon.RemoveChild(popimg[i].mysprite.mysprite);
                        popimg.Remove(popimg[i]);
                    }
                popimgc = popimg.Count;
            }
        }
        #endregion
        // While a slide runs, each move is updated and each button's check(false) is called to
        // advance it; any element still moving keeps somethingmoving true.
        if (ismoving)
        {
            somethingmoving = false;

            for (int i = 0; i < move.Count; i++)
            {
                move[i].update();
                if (move[i].ismoving)
                    somethingmoving = true;
            }

            for (int i = 0; i < uibnames.Count; i++)
            {
                uibnew[uibnames[i]].check(false);
                if (uibnew[uibnames[i]].ismoving)
                    somethingmoving = true;
            }

            if (!somethingmoving)
            {
                ismoving = false;
                // Starts the front queued slide, then keeps dispatching in the same pass while the
                // next entry is quick. Example: queue A, B(quick), C sends A and B now and C at a
                // later completion. The SetTarget calls set ismoving again, which holds the rest.
                while (othertarget.Count > 0)
                {
                    if (othertarget[0].tag == string.Empty)
                        SetTarget(othertarget[0].xoff, othertarget[0].yoff, othertarget[0].speed,
                            othertarget[0].quick, othertarget[0].actdelay);
                    else
                        SetTargetTag(othertarget[0].tag, othertarget[0].xoff, othertarget[0].yoff, othertarget[0].speed,
                        othertarget[0].quick, othertarget[0].actdelay);
                    othertarget.RemoveAt(0);
                    if (othertarget.Count == 0 || !othertarget[0].quick)
                        break;
                }
                // Deferred save requested by SaveDefaults, taken once everything has stopped.
                if (dosave)
                {
                    foreach (string s in uibnames)
                        uibnew[s].Savedefault();
                    foreach (movesprite m in move)
                        m.Savedefault();
                    dosave = false;
                }
            }
        }
    }

    public void AddPop(string text_, string font_, Color tcolor, int x, int y, int dur, float scale = 1f, bool startinvis = false, bool fadeout = false,
        bool slowentry = false, float popupspeed = 0, FLabelAlignment al = FLabelAlignment.Center)
    {
        text_ = mobilewordfilter(text_);
        // Scale is doubled as for moves; popcount is bumped to stay equal to the list length.
        poptext.Add(new Popuptext(ref mycon, text_, font_, tcolor, x, y, dur, scale * 2f, startinvis, fadeout, slowentry, popupspeed, al));
        popcount++;
    }

    public void AddPopImg(string img, Color tcolor, int x, int y, int dur, float scale = 1f, bool startinvis_ = false, bool fadeout_ = false, float PopUpSpeed = 0f)
    {
        popimgc++;
        popimg.Add(new Popupimg(ref mycon, img, tcolor, x, y, dur, scale * 2f, startinvis_, fadeout_, PopUpSpeed));
    }
    private List<Popuptext> poptext = new List<Popuptext>();
    private List<Popupimg> popimg = new List<Popupimg>();

    /// <summary>
    /// Only on mobile platforms. "clicked" and "clicks" are replaced before the bare "click", since
    /// "clicked" would otherwise become "taped". Matching is case-sensitive, so "CLICK" and
    /// lower-case "mouse" are left unchanged.
    /// </summary>
    string mobilewordfilter(string text_)
    {
        if (Application.isMobilePlatform == false)
            return text_;
        if (text_.Contains("clicked"))
            text_ = text_.Replace("clicked", "tapped");
        if (text_.Contains("Clicked"))
            text_ = text_.Replace("Clicked", "Tapped");
        if (text_.Contains("clicks"))
            text_ = text_.Replace("clicks", "taps");

        if (text_.Contains("Click"))
            text_ = text_.Replace("Click", "Tap");
        if (text_.Contains("click"))
            text_ = text_.Replace("click", "tap");

        if (text_.Contains("Mouse"))
            text_ = text_.Replace("Mouse", "Finger");

        return text_;
    }
}

/// <summary>
/// Parameters of one slide queued by SetTargetTwo; quick makes Update dispatch it in the same pass
/// as the entry before it.
/// </summary>
public class moveparttwo
{
    public int xoff;
    public int yoff;
    public float speed;
    public bool quick;
    public int actdelay;
    public string tag;
    public bool clearothers;

    public moveparttwo(int xoff_, int yoff_, float speed_, bool quick_, int actdelay_ = 0, string tag_ = "", bool clearothers_ = false)
    {
        xoff = xoff_;
        yoff = yoff_;
        speed = speed_;
        quick = quick_;
        actdelay = actdelay_;
        tag = tag_;
        clearothers = clearothers_;
    }
}

/// <summary>
/// One floating label that FCon.Update drives once per frame; update returns true when the label
/// should go, and FCon does the removal.
/// </summary>
public class Popuptext
{
    public movesprite mysprite;
    bool startinvis;
    bool fadeout;
    /// <summary>
    /// Counts update calls toward maxtimer; 9999 is the finished value set by ClearPopUp.
    /// </summary>
    public int timer;
    int maxtimer;
    int carsshown = 0;
    /// <summary>
    /// Current alpha during fade-in and fade-out.
    /// </summary>
    float tp;
    int shownextlettertimer = 0;
    bool slowentry = false;
    int slowentrytextindex = 0;
    private float upspeed;

    string origtext = string.Empty;

    public Popuptext(ref FContainer target, string text_, string font_, Color tcolor, int x, int y, int dur, float scale = 1, bool startinvis_ = false,
        bool fadeout_ = false, bool slowentry_ = false, float PopUpSpeed = 0, FLabelAlignment al = FLabelAlignment.Center)
    {
        mysprite = new movesprite(text_, font_, tcolor, x, y, ref target, string.Empty, scale);
        mysprite.mytext.alignment = al;
        maxtimer = dur;
        origtext = text_;
        startinvis = startinvis_;
        fadeout = fadeout_;
        slowentry = slowentry_;
        upspeed = PopUpSpeed;
        if (startinvis)
            mysprite.mytext.alpha = 0;
        else
            tp = 1;
        // Slow entry starts blank, and update reveals origtext one character per call.
        if (slowentry_)
            mysprite.mytext.text = string.Empty;
    }

    /// <summary>
    /// Each call fades in, drifts up, types out, then runs either the fade-out timing or the plain
    /// timing. Example with dur 60 and no options: timer reaches 60 on the 60th call and true is
    /// returned.
    /// </summary>
    public bool update()
    {
        if (timer == 9999)
            return true;
        // Alpha rises 0.05 per call, about 20 calls from 0 to 1.
        if (startinvis)
        {
            tp += 0.05f;
            mysprite.mytext.alpha = tp;
            if (tp >= 1)
                startinvis = false;
        }
        if (upspeed > 0)
            mysprite.mytext.y += upspeed;

        if (slowentry)
        {
            // The counter is reset to 0 and reaches 1 again on the next call, so each update adds
            // one character; while typing, the method returns early and the timer does not
            // advance.
            shownextlettertimer += 1;
            if (shownextlettertimer >= 1)
            {
                shownextlettertimer = 0;
                mysprite.mytext.text += origtext[slowentrytextindex];
                slowentrytextindex++;
                if (slowentrytextindex == origtext.Length)
                    slowentry = false;
            }
            return false;
        }
        // With fadeout the timer runs even during fade-in; after maxtimer calls the alpha drops
        // 0.05 per call, and true comes when it reaches 0, about 20 calls later.
        if (fadeout)
        {
            timer++;
            if (timer >= maxtimer)
            {
                tp -= 0.05f;
                mysprite.mytext.alpha = tp;
                if (tp <= 0)
                    return true;
            }
            return false;
        }
        // Without fadeout the timer starts only once fade-in and typing are done, so they add to
        // the lifetime.
        if (fadeout || startinvis || slowentry == true)
            return false;
        if (!fadeout && !startinvis && !slowentry)
            timer++;
        if (timer >= maxtimer)
            return true;
        return false;
    }
}

/// <summary>
/// Image form of Popuptext without the typing effect; it keeps the same timer rules and the 9999
/// finished value.
/// </summary>
public class Popupimg
{
    public movesprite mysprite;
    bool startinvis;
    bool fadeout;
    public int timer;
    int maxtimer;
    float tp;
    private float upspeed;

    string origtext = string.Empty;

    /// <summary>
    /// The color tints the sprite; scale is used as given, already doubled by FCon.AddPopImg.
    /// </summary>
    public Popupimg(ref FContainer target, string img, Color tcolor, int x, int y, int dur, float scale = 1, bool startinvis_ = false, bool fadeout_ = false, float PopUpSpeed = 0)
    {
        mysprite = new movesprite(img, x, y, ref target, string.Empty, scale);
        mysprite.mysprite.color = tcolor;
        maxtimer = dur;
        startinvis = startinvis_;
        fadeout = fadeout_;
        upspeed = PopUpSpeed;
        if (startinvis)
            mysprite.mysprite.alpha = 0;
        else
            tp = 1;
    }

    public bool update()
    {
        if (timer == 9999)
            return true;
        if (startinvis)
        {
            tp += 0.05f;
            mysprite.mysprite.alpha = tp;
            if (tp >= 1)
                startinvis = false;
        }

        if (upspeed > 0)
            mysprite.mysprite.y += upspeed;

        if (fadeout)
        {
            timer++;
            if (timer >= maxtimer)
            {
                tp -= 0.05f;
                mysprite.mysprite.alpha = tp;
                if (tp <= 0)
                    return true;
            }
            return false;
        }
        // Without fadeout the timer waits until fade-in has finished.
        if (fadeout || startinvis == true)
            return false;
        if (!fadeout && !startinvis)
            timer++;
        if (timer >= maxtimer)
            return true;
        return false;
    }
}
