/*
 * Defines small data holders: a skill name paired with a count of active seconds, a grouped list
 * of sprites, and an achievement entry. The achievement derives both its effect description and
 * its display color from its type on every read, so changing the type or bonus changes both at
 * once. Some colors come from fixed Unity values and others from fields read through values.mm.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class usedskill {
    public string name;
    public int activeseconds;

    public usedskill(string n, int sec) {
        name = n;
        activeseconds = sec;
    }
}

/// <summary>
/// The list is created with the object, so it is empty rather than null until sprites are added.
/// </summary>
public class SpritePart {
    public List<Sprite> spr = new List<Sprite>();
}

public class acment
{
    public string title;

    public string text;

    public float bonus;

    public actype Type;

    public acment(string t, string tex, float b, actype tp)
    {
        title = t;
        text = tex;
        bonus = b;
        Type = tp;
    }

    /// <summary>
    /// Percentage types show bonus times 100, rounded to a whole number with midpoint-to-even
    /// rounding: 0.25 gives "25%", and 0.125 gives "12%". Any type not listed leaves the empty
    /// string.
    /// </summary>
    public string GetText
    {
        get
        {
            string str = string.Empty;
            switch (Type)
            {
                case actype.dps:
                    str = "DPS increased by " + Math.Round(bonus * 100f, 0) + "%.";
                    break;
                case actype.chargedbonus:
                    str = "Charged Gemstones from dispersions increased by " + Math.Round(bonus * 100f, 0) + "%.";
                    break;
                case actype.gembonus:
                    str = "Gemstones dropped increased by " + Math.Round(bonus * 100f, 0) + "%.";
                    break;
                case actype.reaper:
                    str = "Golden Reapers appear " + Math.Round(bonus * 100f, 0) + "% more often.";
                    break;
                case actype.nexuscost:
                    str = "Nexus upgrade costs reduced by " + Math.Round(bonus * 100f, 0) + "%.";
                    break;
                case actype.clickdmg:
                    // Click damage is shown as a flat amount, not a percentage; the cast truncates
                    // toward zero, so 2.9 shows as 2.
                    str = "Click damage increased by " + ((int)bonus) + ".";
                    break;
                case actype.none:
                    str = "Who's awesome? It's you, you're awesome!";
                    break;
                case actype.none2:
                    str = "It's hard to put into words just how awesome you are!";
                    break;
                case actype.itemfind:
                    str = "Item drop rate increased by " + Math.Round(bonus * 100f, 0) + "%.";
                    break;
                case actype.none3:
                    str = "You won. You can close the game now.";
                    break;
            }
            return str;
        }
    }

    /// <summary>
    /// All three none types share one color. Any unlisted type falls back to white, unlike GetText,
    /// which returns an empty string.
    /// </summary>
    public Color textco
    {
        get
        {
            switch (Type)
            {
                case actype.dps:
                    return values.mm.fakewhite;
                case actype.gembonus:
                    return Color.green;
                case actype.chargedbonus:
                    return Color.cyan;
                case actype.reaper:
                    return Color.yellow;
                case actype.nexuscost:
                    return Color.magenta;
                case actype.clickdmg:
                    return values.mm.orange;
                case actype.none:
                    return values.mm.topther;
                case actype.none2:
                    return values.mm.topther;
                case actype.itemfind:
                    return values.mm.fakeblue;
                case actype.none3:
                    return values.mm.topther;
                default:
                    return Color.white;
            }
        }
    }
}
