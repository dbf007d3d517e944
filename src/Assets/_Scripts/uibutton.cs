/*
 * Implements a polled on-screen button made of an FSprite plus an optional FLabel, or the label
 * alone when textonly is set. The owner calls check each frame with the mouse, or the overload
 * taking an FTouch array for touch; both gate on hidden, selected and enabled state, update the
 * hover flag through setmo and clearmo, and report a click, playing its sound through the maingame
 * read from values.mm. turnon, turnoff, selecton and selectoff switch those states and their
 * tints, and hover tints are skipped while the button is disabled or selected. settarget starts a
 * timed move that advances inside the mouse check, which reports no click while it runs.
 */
using System;
using Random = UnityEngine.Random;

using UnityEngine;

public class uibutton
{
    /// <summary>
    /// Hover flag, set by setmo and cleared by clearmo.
    /// </summary>
    public bool mo;
    string mopic;
    string nomopic;
    int uisound;

    public FSprite mysprite;
    public string mytype;
    public bool enabled = true;
    public bool selected;
    /// <summary>
    /// Press edge detector: a press counts only while this is true, and the first press consumes
    /// it, so holding the button down does not click again.
    /// </summary>
    public bool mreleased = true;

    bool mtest;
    Vector2 localpos;
    Vector2 textlocalpos = new Vector2();

    /// <summary>
    /// Set only by hide and show, and checked separately from the sprite's own visibility.
    /// </summary>
    bool ishidden;
    public Color selectco;

    Color textdarkgray = new Color(0.33333334f, 0.33333334f, 0.27450982f);
    Color green = new Color(0.039215688f, 0.43529412f, 0.3372549f);


    /// <summary>
    /// When false the mouse check returns before any hover update or click; the touch check does
    /// not read it.
    /// </summary>
    public bool caninteract = true;

    public bool hastext;
    public FLabel mytext;
    Color textdark;
    public Color textdefault;
    public Color spritedefault = Color.white;
    Color textmo;
    /// <summary>
    /// When true, hover also tints the sprite green, not only the label.
    /// </summary>
    public bool ingamemo;
    maingame mainmenu;
    /// <summary>
    /// Re-armed by clearmo and consumed when the click sound plays.
    /// </summary>
    bool candosound = true;

    public bool textonly;
    /// <summary>
    /// Label offset from the sprite position, kept so setpos and settarget move the label along
    /// with the sprite.
    /// </summary>
    int textoffx;
    int textoffy;

    public bool ismoving;
    public Vector2 movetarget = new Vector2();
    Vector2 movestart = new Vector2();
    Vector2 movestarttext = new Vector2();
    Vector2 movetargettext = new Vector2();
    float movedur;
    /// <summary>
    /// Counted in move calls, which the shown code makes from check and finishmove.
    /// </summary>
    int movedelay;
    bool quick;
    float movespeed;
    /// <summary>
    /// Logical position from the last settarget, set at once rather than when the move finishes.
    /// </summary>
    public float curcx;
    public float curcy;

    //ingame button
    public uibutton(string mopic_, string nomopic_,
                        int x,
                        int y,
                        int mosound_, 
                        string mytype_,
                        ref FContainer target)
    {
        mopic = mopic_;
        nomopic = nomopic_;
        uisound = mosound_;
        mysprite = new FSprite(nomopic);
        mysprite.x = x;
        mysprite.y = y;
        mytype = mytype_;
        // If the mouse button is already held when the button is created, that press cannot click
        // it; it must be released first.
        if (Input.GetMouseButton(0))
        {
            mreleased = false;
        }
        target.AddChild(mysprite);
        localpos = mysprite.GetLocalMousePosition();
        curcx = x;
        curcy = y;
        mainmenu = values.mm;
    }

    /// <summary>
    /// Needs addtext to have run, since it reads mytext. The select colour is the current text
    /// colour minus 0.15 per channel at alpha 1, e.g. white becomes (0.85, 0.85, 0.85).
    /// </summary>
    public void settextonly(Color mo)
    {
        hastext = true;
        textonly = true;
        textmo = new Color(mo.r, mo.g, mo.b);
        mysprite.isVisible = false;
        selectco = new Color(mytext.color.r - 0.15f, mytext.color.g
            - 0.15f, mytext.color.b - 0.15f);
    }
    public void setselectco(Color mo)
    {
        selectco = mo;
    }

    public void addtext(string text_, string font_, Color tcolor, 
                            ref FContainer target,
                            FLabelAlignment al = FLabelAlignment.Center,
                                int xoff = 0, int yoff = 0)
    {
        hastext = true;
        mytext = new FLabel(font_, text_);
        mytext.x = this.mysprite.x;
        mytext.y = this.mysprite.y;
        mytext.color = tcolor;
        textdefault = tcolor;
        mytext.x += xoff;
        textoffx = xoff;
        mytext.y += yoff;
        textoffy = yoff;
        // Disabled text colour, 0.25 darker per channel at full alpha, e.g. (1, 0.8, 0.6) becomes
        // (0.75, 0.55, 0.35); turnoff applies it.
        textdark = new Color(tcolor.r - 0.25f, tcolor.g - 0.25f, tcolor.b - 0.25f, 1);
        mytext.alignment = al;
        target.AddChild(mytext);
    }

    /// <summary>
    /// mo is set before the early returns, so a selected or disabled button still counts as
    /// hovered; only the green tint is skipped.
    /// </summary>
    public void setmo(bool sound = true)
    {
        mo = true;
        if (selected)
        {
            return;
        }
        if (!enabled)
        {
            return;
        }
        if (ingamemo)
        {
            mysprite.color = green;
        }
        if (hastext)
        {
            mytext.color = green;
        }

        mo = true;
    }

    /// <summary>
    /// The early returns keep the selected green or the disabled grey from being replaced by the
    /// default colours, though mo and candosound are reset regardless.
    /// </summary>
    public void clearmo()
    {
        mo = false;
        candosound = true;
        if (selected)
        {
            return;
        }
        if (!enabled)
        {
            return;
        }
        if (ingamemo)
        {
            mysprite.color = spritedefault;
        }
        if (hastext)
        {
            mytext.color = textdefault;
        }
    }

    public void hide()
    {
        mysprite.isVisible = false;
        if (hastext)
        {
            this.mytext.isVisible = false;
        }
        ishidden = true;
    }


    /// <summary>
    /// A text-only button keeps its sprite hidden.
    /// </summary>
    public void show()
    {
        if (!textonly)
        {
            mysprite.isVisible = true;
        }
        if (hastext)
        {
            this.mytext.isVisible = true;
        }
        ishidden = false;
    }

    /// <summary>
    /// Pure hit test over the sprite rect (unless text-only) and then the label rect; it changes no
    /// state and is false while moving or disabled.
    /// </summary>
    public bool ismod(FTouch[] touch)
    {
        if (ismoving || !enabled)
        {
            return false;
        }
        localpos = mysprite.GetLocalMousePosition();
        if (hastext)
        {
            textlocalpos = mytext.GetLocalMousePosition();
        }
        if (!textonly)
        {
            if (mysprite.textureRect.Contains(localpos))
            {
                return true;
            }
        }
        if (hastext)
        {
            if (mytext.textRect.Contains(textlocalpos))
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Hover test with no state gates: a text-only button tests only its label, any other button
    /// only its sprite.
    /// </summary>
    public bool genmo()
    {
        Vector2 mousepos = this.mysprite.GetLocalMousePosition();
        if (!this.textonly)
        {
            if (mysprite.textureRect.Contains(mousepos))
            {
                return true;
            }
        }
        else
        {
            if (this.mytext.textRect.Contains(this.mytext.GetLocalMousePosition()))
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Unlike check, this is true on every frame the left button is held while hovering, not only
    /// the first, and it does not look at selection or movement.
    /// </summary>
    public bool GodDamnClick(bool ignoreselect, out bool ismo)
    {
        ismo = false;
        if (!enabled)
        {
            return false;
        }
        if (ishidden)
        {
            return false;
        }

        localpos = mysprite.GetLocalMousePosition();
        if (hastext)
        {
            textlocalpos = mytext.GetLocalMousePosition();
        }
        if (!textonly)
        {
            if (mysprite.textureRect.Contains(localpos))
            {
                ismo = true;
                setmo();
            }
            else
            {
                clearmo();
            }
        }
        else
        {
            if (mytext.textRect.Contains(textlocalpos))
            {
                ismo = true;
                setmo();
            }
            else
            {
                clearmo();
            }
        }
        if (mo && Input.GetMouseButton(0))
        {
            return true;
        }
        return false;
    }



    /// <summary>
    /// Mouse polling, meant once per frame. While a move runs it is advanced here instead of
    /// reading input, so the move only progresses while check is called.
    /// </summary>
    public bool check(bool ignoreselect = false)
    {
        if (ismoving)
        {
            move();
            return false;
        }
        if (!caninteract)
        {
            return false;
        }
        if (!mysprite.isVisible && !textonly)
        {
            return false;
        }
        if (hastext && !mytext.isVisible && textonly)
        {
            return false;
        }
        if (ishidden)
        {
            return false;
        }
        if (selected && !ignoreselect)
        {
            return false;
        }
        if (!enabled)
        {
            return false;
        }

        // Sampled once so the hover, release and press steps below all see the same button state.
        mtest = Input.GetMouseButton(0);
        localpos = mysprite.GetLocalMousePosition();
        if (hastext)
        {
            textlocalpos = mytext.GetLocalMousePosition();
        }
        if (!textonly)
        {
            if (mysprite.textureRect.Contains(localpos))
            {
                setmo();
            }
            else
            {
                clearmo();
            }
        }
        else
        {
            if (mytext.textRect.Contains(textlocalpos))
            {
                setmo();
            }
            else
            {
                clearmo();
            }
        }
        // Example: pressing outside, dragging in and holding gives no click, because the press
        // frame already consumed mreleased; a click needs the button to go down while hovering.
        if (!mtest)
        {
            mreleased = true;
        }
        if (mtest)
        {
            if (mreleased)
            {
                if (mreleased)
                {
                    mreleased = false;
                    if (!enabled)
                    {
                        if (selected && !ignoreselect)
                        {
                            mainmenu.playsound(1);
                            return false;
                        }
                    }
                    // The click is reported on the frame of the press, and a sound plays only when
                    // uisound is 0 or more.
                    if (mo)
                    {
                        if (!textonly)
                        {
                            if (mysprite.textureRect.Contains(localpos))
                            {
                                clearmo();
                                if (uisound > -1)
                                {
                                    if (candosound)
                                    {
                                        mainmenu.playsound(uisound);
                                        candosound = false;
                                    }
                                }
                                return true;
                            }
                        }
                        if (hastext)
                        {
                            if (mytext.textRect.Contains(textlocalpos))
                            {
                                clearmo();
                                if (uisound > -1)
                                {
                                    if (candosound)
                                    {
                                        mainmenu.playsound(uisound);
                                        candosound = false;
                                    }
                                }
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Touch polling: unlike the mouse version, a click is reported when a touch ends inside the
    /// bounds after it set the hover state, and this version neither advances a move nor reads
    /// caninteract.
    /// </summary>
    public bool check(FTouch[] touch, bool ignoreselect = false)
    {
        if (ishidden)
        {
            return false;
        }
        if (selected && !ignoreselect)
        {
            return false;
        }
        if (!enabled)
        {
            return false;
        }

        bool ret = false;
        // Touches are handled in array order and share one hover flag, so a later touch outside
        // the bounds clears hover set by an earlier one.
        foreach (FTouch touch1 in touch)
        {
            localpos = mysprite.GlobalToLocal(touch1.position);
            if (hastext)
            {
                textlocalpos = mytext.GlobalToLocal(touch1.position);
            }
            if (touch1.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Canceled)
            {
                mreleased = true;
            }
            if (mysprite.textureRect.Contains(localpos) ||
                hastext && this.mytext.textRect.Contains(textlocalpos))
            {
                if (touch1.phase == TouchPhase.Began ||
                    touch1.phase == TouchPhase.Moved ||
                    touch1.phase == TouchPhase.Stationary)
                {
                    if (mreleased)
                    {
                        setmo();
                        mreleased = false;
                    }
                }
                if (touch1.phase == TouchPhase.Ended)
                {
                    if (mo)
                    {
                        clearmo();
                        ret = true;
                    }
                }
                
            }
            else
            {
                clearmo();
            }
        }
        if (ret)
        {
            clearmo();
            if (uisound > -1)
            {
                if (candosound)
                {
                    mainmenu.playsound(uisound);
                    candosound = false;
                }
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Swaps the element at once only to the picture matching the current hover flag.
    /// </summary>
    public void setnewmo(string newMO,
                            string newNOMO)
    {
        mopic = newMO;
        nomopic = newNOMO;
        if (mo)
        {
            mysprite.element = Futile.atlasManager.GetElementWithName(mopic);
        }
        if (!mo)
        {
            mysprite.element = Futile.atlasManager.GetElementWithName(nomopic);
        }
    }

    /// <summary>
    /// Restores plain white for the sprite, not spritedefault.
    /// </summary>
    public void turnon()
    {
        if (enabled)
        {
            return;
        }
        enabled = true;

        mysprite.color = Color.white;
        if (hastext)
        {
            mytext.color = textdefault;
        }
    }

    public void turnoff()
    {
        if (!enabled)
        {
            return;
        }
        // Hover and selection are cleared first so a disabled button is left neither hovered nor
        // selected before the grey tints go on.
        clearmo();
        selectoff();
        enabled = false;
        mysprite.color = this.textdarkgray;
        if (hastext)
        {
            mytext.color = textdark;
        }
    }

    /// <summary>
    /// While selected, check returns false unless ignoreselect is passed, and setmo and clearmo
    /// leave the green tint alone.
    /// </summary>
    public void selecton()
    {
        if (selected)
        {
            return;
        }
        selected = true;
        if (!textonly)
        {
            mysprite.color = new Color(0, 1, 0, 1);
        }
        if (hastext)
        {
            mytext.color = new Color(0, 1, 0, 1);
        }
    }

    public void selectoff()
    {
        if (!selected)
        {
            return;
        }
        selected = false;
        if (!textonly)
        {
            mysprite.color = Color.white;
        }
        if (hastext)
        {
            mytext.color = textdefault;
        }
    }


    /// <summary>
    /// Places the label at its saved offset; it does not update curcx and curcy or stop a running
    /// move.
    /// </summary>
    public void setpos(int cx, int cy)
    {
        if (!textonly)
        {
            mysprite.x = cx;
            mysprite.y = cy;
        }
        if (hastext)
        {
            mytext.x = cx + textoffx;
            mytext.y = cy + textoffy;
        }
    }

    /// <summary>
    /// The label target adds the label offset, e.g. target (100, 50) with offsets (10, -5) sends
    /// the label to (110, 45).
    /// </summary>
    public void settarget(float cx, float cy, float speed, int actdelay = 0,
        bool fast = false)
    {
        // Snaps any running move to its old targets so the new move starts from where that one
        // would end.
        if (ismoving)
        {
            if (!textonly)
            {
                mysprite.x = movetarget.x;
                mysprite.y = movetarget.y;
            }
            if (hastext)
            {
                mytext.x = movetargettext.x;
                mytext.y = movetargettext.y;
            }
        }

        quick = fast;
        clearmo();
        this.curcx = cx;
        this.curcy = cy;
        if (hastext)
        {
            this.movetargettext.x = curcx + textoffx;
            this.movetargettext.y = curcy + textoffy;
            movestarttext.x = mytext.x;
            movestarttext.y = mytext.y;
        }
        if (!textonly)
        {
            movestart.x = mysprite.x;
            movestart.y = mysprite.y;
            movetarget.x = curcx;
            movetarget.y = curcy;
        }

        movespeed = speed;
        movedur = 0.0f;
        ismoving = true;
        movedelay = actdelay;

    }

    /// <summary>
    /// Same stepping as in movesprite: the delay is counted in calls, progress grows by movespeed
    /// per call and Vector2.Lerp clamps it; localpos is reused here as scratch.
    /// </summary>
    private void move()
    {
        if (quick)
        {
            movedelay = 0;
        }
        if (movedelay > 0)
        {
            movedelay -= 1;
            return;
        }
        movedur += movespeed;
        if (quick)
        {
            movedur = 1.0f;
        }
        if (!textonly)
        {
            localpos = Vector2.Lerp(movestart, movetarget, movedur);
            mysprite.x = localpos.x;
            mysprite.y = localpos.y;
        }
        if (hastext)
        {
            localpos = Vector2.Lerp(movestarttext, movetargettext, movedur);
            mytext.x = localpos.x;
            mytext.y = localpos.y;
        }
        if (movedur >= 1.0f)
        {
            ismoving = false;
        }
    }

    /// <summary>
    /// Forces quick mode so one move call puts sprite and label on their targets and clears
    /// ismoving.
    /// </summary>
    public void finishmove()
    {
        if (!ismoving)
        {
            return;
        }
        movespeed = 1.0f;
        movedur = 1.0f;
        quick = true;
        move();
    }
     

    public void setscale(float scale)
    {
        if (!textonly)
        {
            mysprite.scale = scale;
        }
        if (hastext)
        {
            mytext.scale = scale;
        }
    }


    private Vector2 textdefaultpos;
    private Vector2 spritedefaultpos;
    /// <summary>
    /// Call before Restoredefault; until then the stored positions are (0, 0).
    /// </summary>
    public void Savedefault()
    {
        if (hastext)
        {
            textdefaultpos = new Vector2(mytext.x, mytext.y);
        }
        if (!textonly)
        {
            spritedefaultpos = new Vector2(this.mysprite.x, mysprite.y);
        }
    }
    public void Restoredefault()
    {
        if (hastext)
        {
            mytext.SetPosition(textdefaultpos);
        }
        if (!textonly)
        {
            this.mysprite.SetPosition(spritedefaultpos);
        }
    }
}
