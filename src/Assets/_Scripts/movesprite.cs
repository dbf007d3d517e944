/*
 * Wraps one Futile display object, either an FSprite or an FLabel depending on which constructor
 * is used, adds it to a container, and gives both kinds one interface for visibility, scale,
 * position, tint and animated movement. Methods check hassprite and hastext so they touch only the
 * object that was created. A move is started by settarget and advanced one step per update call,
 * which the owner must make each frame, and finishmove snaps a running move to its end.
 * Savedefault and Restoredefault form a pair for storing a position and returning to it.
 */
using System;
using Random = UnityEngine.Random;

using UnityEngine;


public class movesprite
{
    public FSprite mysprite;
    public bool hassprite;
    public FLabel mytext;
    public bool hastext;
    public string name = "";
    public Vector2 movetarget = new Vector2();
    private Vector2 movestart = new Vector2();
    private Vector2 movetargettext = new Vector2();

    private Color textdarkgray = new Color(0.33333334f, 0.33333334f,
                                                0.27450982f);

    private Color Light = Color.green;
    /// <summary>
    /// Colour that NoDark and DeLighten restore: white for the sprite form, while the label
    /// constructor replaces it with the text colour.
    /// </summary>
    public Color DefaultCo = Color.white;

    public bool ismoving;

    private float movedur;
    /// <summary>
    /// Counted in update calls, not seconds: each call while it is positive only decrements it and
    /// moves nothing.
    /// </summary>
    private int movedelay;

    /// <summary>
    /// Sprite form: only hassprite is set, so mytext is never assigned.
    /// </summary>
    public movesprite(string mopic_, float x, float y,
        ref FContainer target, string name_ = "", float scale = 1.0f)
    {
        this.mysprite = new FSprite(mopic_);
        this.mysprite.x = x;
        this.mysprite.y = y;
        this.mysprite.scale = scale;
        hassprite = true;
        target.AddChild(this.mysprite);
        name = name_;
    }

    public movesprite(string text_, string font_, Color tcolor, float x,
        float y, ref FContainer target, string name_ = "", float scale = 1.0f)
    {
        mytext = new FLabel(font_, text_);
        mytext.x = x;
        mytext.y = y;
        mytext.scale = scale;
        mytext.color = tcolor;
        hastext = true;
        target.AddChild(mytext);
        name = name_;
        DefaultCo = tcolor;
    }


    /// <summary>
    /// Requires the sprite form, since mysprite is used without a hassprite check. The default -1
    /// leaves the scale alone; any larger value, including 0, is applied.
    /// </summary>
    public void setsize(int w, int h, float scale = -1f)
    {
        mysprite.width = w;
        mysprite.height = h;
        if (scale > -1f)
        {
            mysprite.scale = scale;
        }
    }

    public void hide()
    {
        if (hassprite)
        {
            mysprite.isVisible = false;
        }
        if (hastext)
        {
            this.mytext.isVisible = false;
        }
    }

    public void show()
    {
        if (hassprite)
        {
            mysprite.isVisible = true;
        }
        if (hastext)
        {
            mytext.isVisible = true;
        }
    }

    public void setscale(float scale)
    {
        if (hassprite)
        {
            mysprite.scale = scale;
        }
        if (hastext)
        {
            mytext.scale = scale;
        }
    }

    /// <summary>
    /// Does not end a running move, so the next update call overwrites this position with the
    /// interpolated one.
    /// </summary>
    public void setpos(int cx, int cy)
    {
        if (hassprite)
        {
            mysprite.x = cx;
            mysprite.y = cy;
        }
        if (hastext)
        {
            mytext.x = cx;
            mytext.y = cy;
        }
    }

    public void settarget(float cx, float cy, float speed,
                                int actdelay = 0, bool fastmode = false)
    {
        quickmove = fastmode;
        // A move still in progress is snapped to its old target first, so the new move starts
        // where the old one would have ended.
        if (ismoving)
        {
            if (hassprite)
            {
                mysprite.x = movetarget.x;
                mysprite.y = movetarget.y;
            }
            if (hastext)
            {
                mytext.x = movetarget.x;
                mytext.y = movetarget.y;
            }
        }
        if (hassprite)
        {
            movestart.x = mysprite.x;
            movestart.y = mysprite.y;
        }
        if (hastext)
        {
            movestart.x = mytext.x;
            movestart.y = mytext.y;            
        }
        movetarget.x = cx;
        movetarget.y = cy;

        movetargettext.x = cx;
        movetargettext.y = cy;
        movespeed = speed;
        movedur = 0.0f;
        ismoving = true;
        movedelay = actdelay;
    }


    public void update()
    {
        if (ismoving)
        {
            move();
        }
    }

    private float movespeed;

    private Vector2 curpos;
    bool quickmove;
    /// <summary>
    /// Progress grows by movespeed per call and Vector2.Lerp clamps it to [0, 1]; e.g. speed 0.3
    /// gives 0.3, 0.6, 0.9, then 1.2, which lands exactly on the target and ends the move on that
    /// fourth step. A speed of 0 never reaches 1, so only finishmove ends such a move.
    /// </summary>
    private void move()
    {
        // Fast mode skips both the delay and the interpolation and jumps straight to the target.
        if (quickmove)
        {
            movedelay = 0;
        }
        if (movedelay > 0)
        {
            movedelay -= 1;
            return;
        }
        movedur += movespeed;
        if (quickmove)
        {
            movedur = 1.0f;
        }
        curpos = Vector2.Lerp(movestart, movetarget, movedur);
        if (hassprite)
        {
            mysprite.x = curpos.x;
            mysprite.y = curpos.y;
        }
        if (hastext)
        {
            curpos = Vector2.Lerp(movestart, movetargettext, movedur);
            mytext.x = curpos.x;
            mytext.y = curpos.y;
        }
        if (movedur >= 1.0f)
        {
            ismoving = false;
        }
    }

    /// <summary>
    /// Forces quick mode so the single move call below puts the object on its target and clears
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
        quickmove = true;
        move();
    }

    /// <summary>
    /// Darken and Lighten overwrite the colour; NoDark and DeLighten both return to DefaultCo, so
    /// either undoes either tint.
    /// </summary>
    public void Darken()
    {
        if (hassprite)
        {
            mysprite.color = textdarkgray;
        }
        if (hastext)
        {
            mytext.color = textdarkgray;
        }
    }
    public void NoDark()
    {
        if (hassprite)
        {
            mysprite.color = DefaultCo;
        }
        if (hastext)
        {
            mytext.color = DefaultCo;
        }
    }


    public void Lighten()
    {
        if (hassprite)
        {
            mysprite.color = Light;
        }
        if (hastext)
        {
            mytext.color = Light;
        }
    }
    public void DeLighten()
    {
        if (hassprite)
        {
            mysprite.color = DefaultCo;
        }
        if (hastext)
        {
            mytext.color = DefaultCo;
        }
    }

    private Vector2 textdefaultpos;
    private Vector2 spritedefaultpos;
    /// <summary>
    /// Must run before Restoredefault; until then the stored positions are (0, 0).
    /// </summary>
    public void Savedefault()
    {
        if (hastext)
        {
            textdefaultpos = new Vector2(mytext.x, mytext.y);
        }
        if (hassprite)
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
        if (hassprite)
        {
            this.mysprite.SetPosition(spritedefaultpos);
        }
    }
}
