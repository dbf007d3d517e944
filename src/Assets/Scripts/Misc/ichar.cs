/*
 * Holds one character's purchase state, passive-skill levelling and costs, active-ability timing,
 * and letter-graded stat multipliers. Its properties build display strings by substituting `%v`
 * placeholders in the stored text. Several of them look up other characters by `internalname` in
 * `values.mm.S.gamechars`. Purchased "amadeo" lengthens active durations and purchased "ludendi"
 * shortens cooldowns, so these outputs depend on shared state.
 */
using System;
using System.Collections.Generic;

public class ichar
{
    public bool          isbought;
    public string        displayname       = string.Empty;
    public string        internalname      = string.Empty;
    public string        infotext          = string.Empty;
    public double        gearlevel         = 1.0;
    public int           minheroc;
    public int           passivelevel      = 1;
    public string        passivetext       = string.Empty;
    public double        passivebonus;
    public double        passiveperlevel;
    public int           maxpassivelevel   = 5000;
    public int           basepassivecost   = 1;
    public double        passivecostscale  = 1.0;
    public double        spentonpassive;
    public List<string>  pns               = new List<string>();
    public string        activename        = string.Empty;
    public string        activetext        = string.Empty;
    public int           activecdmax;
    public int           activecdremain;
    public int           activedur;
    public string        DamageScale       = "E";
    public string        EndScale          = "E";
    public string        LuckScale         = "E";
    public int           salvelevel;

    public ichar()
    {
    }

    /// <summary>
    /// Fills `pns` in the order possessive, subject, object, reflexive; 0 picks the masculine set,
    /// and every other id picks the feminine set.
    /// </summary>
    public void setpn(int id)
    {
        if (id == 0)
        {
            pns = new List<string>()
            {
                "his",
                "he",
                "him",
                "himself"
            };
        }
        else
        {
            pns = new List<string>()
            {
                "her",
                "she",
                "her",
                "herself"
            };
        }
    }

    /// <summary>
    /// Same as `ActiveTextDur` except that a bought character gets no cooldown suffix.
    /// </summary>
    public string ActiveTextBasic
    {
        get
        {
            if (!isbought)
            {
                return activetext.Replace("%v", activedur.ToString()) + activetextmaxcdtext;
            }
            // Bought characters get bonus duration, e.g. `activedur` 30 plus amadeo at passive
            // level 12 plus held item 1008 gives 47.
            int dur = activedur;
            ichar amadeo = values.mm.S.gamechars.Find(x => x.internalname == "amadeo");
            if (amadeo.isbought)
            {
                dur += amadeo.passivelevel;
            }
            if (values.mm.S.nexushelditems.Contains(1008))
            {
                dur += 5;
            }
            return activetext.Replace("%v", dur.ToString());
        }
    }

    public string ActiveTextDur
    {
        get
        {
            if (!isbought)
            {
                return activetext.Replace("%v", activedur.ToString()) + activetextmaxcdtext;
            }
            int dur = activedur;
            ichar amadeo = values.mm.S.gamechars.Find(x => x.internalname == "amadeo");
            if (amadeo.isbought)
            {
                dur += amadeo.passivelevel;
            }
            if (values.mm.S.nexushelditems.Contains(1008))
            {
                dur += 5;
            }
            return activetext.Replace("%v", dur.ToString()) + activetextmaxcdtext;
        }
    }

    public string activetextmaxcdtext
    {
        get
        {
            // Integer division drops leftover seconds, e.g. 450 shows "(7m)".
            return "(" + (ActiveCdMax / 60).ToString() + "m)";
        }
    }

    public string activetextcd
    {
        get
        {
            if (activecdremain <= 0)
            {
                return string.Empty;
            }
            // `activecdremain` counts seconds, e.g. 125 gives " (2m 5s)".
            if (activecdremain < 60)
            {
                return " (" + activecdremain.ToString() + "s)";
            }
            return " (" + (activecdremain / 60).ToString() + "m " + (activecdremain % 60).ToString() + "s)";
        }
    }

    public int ActiveCdMax
    {
        get
        {
            // Ludendi's reduction is level times per-level, truncated, e.g. 1200 - (int)(100*2.0)
            // = 1000; the result is clamped to 300 seconds, matching the "min 5m" wording in
            // `skilltextlate`.
            int cd = activecdmax;
            ichar ludendi = values.mm.S.gamechars.Find(x => x.internalname == "ludendi");
            if (ludendi.isbought)
            {
                cd -= (int)(ludendi.passivelevel * ludendi.passiveperlevel);
            }
            if (cd < 300)
            {
                cd = 300;
            }
            return cd;
        }
    }

    public double DmgMult
    {
        get
        {
            // Better grades raise the multiplier from 1.0 at E to 1.11 at S; any unknown letter
            // counts as E.
            switch (DamageScale)
            {
                case "E": return 1.0;
                case "D": return 1.02;
                case "C": return 1.04;
                case "B": return 1.06;
                case "A": return 1.08;
                case "S": return 1.11;
                default: return 1.0;
            }
        }
    }

    public double EndMult
    {
        get
        {
            // Unlike `DmgMult`, better grades lower this value, down to 0.9 at S; unknown letters
            // give 1.0.
            switch (EndScale)
            {
                case "E": return 1.0;
                case "D": return 0.98;
                case "C": return 0.96;
                case "B": return 0.94;
                case "A": return 0.92;
                case "S": return 0.9;
                default: return 1.0;
            }
        }
    }

    public double LuckMult
    {
        get
        {
            switch (LuckScale)
            {
                case "E": return 1.0;
                case "D": return 0.98;
                case "C": return 0.96;
                case "B": return 0.94;
                case "A": return 0.92;
                case "S": return 0.9;
                default: return 1.0;
            }
        }
    }

    public string skilltextearly
    {
        get
        {
            if (internalname == "ludendi")
            {
                return passivetext;
            }
            // The +3 steps past "%v" and one more character, e.g. "Damage +%v%" inserts at index
            // 11, giving "Damage +%v% (per level)". Without a trailing "%" the text goes in with
            // no leading space, so it relies on a space already sitting there. If "%v" is absent,
            // IndexOf returns -1 and the insert lands at index 2.
            int insertat = passivetext.IndexOf("%v");
            insertat += 3;
            string str = passivetext.Insert(insertat, " (per level)");
            if (!passivetext.Contains("%v%"))
            {
                str = passivetext.Insert(insertat, "(per level)");
            }
            // These three characters show the per-level value rounded (4, 4 and 3 places); every
            // other character shows it unrounded.
            if (internalname == "cereth")
            {
                return str.Replace("%v", Math.Round(passiveperlevel, 4).ToString());
            }
            if (internalname == "seb")
            {
                return str.Replace("%v", Math.Round(passiveperlevel, 4).ToString());
            }
            if (internalname == "aliceh")
            {
                return str.Replace("%v", Math.Round(passiveperlevel, 3).ToString());
            }
            return str.Replace("%v", passiveperlevel.ToString());
        }
    }

    public string skilltextlate
    {
        get
        {
            if (internalname == "cereth")
            {
                // Totals below level 10000 keep 4 decimals, and larger ones keep 2.
                if (passivelevel < 10000)
                {
                    return passivetext.Replace("%v", Math.Round(passiveperlevel * passivelevel, 4).ToString());
                }
                return passivetext.Replace("%v", Math.Round(passiveperlevel * passivelevel, 2).ToString());
            }
            if (internalname == "seb")
            {
                if (passivelevel < 10000)
                {
                    return passivetext.Replace("%v", Math.Round(passiveperlevel * passivelevel, 4).ToString());
                }
                return passivetext.Replace("%v", Math.Round(passiveperlevel * passivelevel, 2).ToString());
            }
            if (internalname == "ludendi")
            {
                // Truncates the same way `ActiveCdMax` does, so the stated seconds match the
                // reduction applied.
                return "All ability cooldowns reduced by " + (int)(passiveperlevel * passivelevel) + " seconds (min 5m).";
            }
            if (internalname == "aliceh")
            {
                return passivetext.Replace("%v", Math.Round(passiveperlevel * passivelevel, 3).ToString());
            }
            // Other characters show the truncated integer total formatted by `values.pn`, then
            // double spaces are collapsed to one.
            string str = passivetext.Replace("%v", values.pn((int)(passiveperlevel * passivelevel), false));
            str = str.Replace("  ", " ");
            return str;
        }
    }

    public string DisplayNameGear
    {
        get
        {
            if (gearlevel <= 1.0)
            {
                return displayname;
            }
            // Only gear above level 1 shows attack, e.g. gearlevel 51 at grade A gives 50*1.08 =
            // 54 Attack.
            double attack = (gearlevel - 1.0) * DmgMult;
            return displayname + " (" + values.pn(Math.Round(attack, 0), false) + " Attack)";
        }
    }

    public string DisplayGear
    {
        get
        {
            if (gearlevel <= 1.0)
            {
                return string.Empty;
            }
            double attack = (gearlevel - 1.0) * DmgMult;
            return "(" + values.pn(Math.Round(attack, 0), false) + " Attack)";
        }
    }

    public double GetPassiveCost(int number)
    {
        // The +1.0 and -1.0 cancel, so this is `basepassivecost + passivelevel`.
        double cost = basepassivecost + (passivelevel + 1.0) - 1.0;
        // Scales by `passivecostscale` (passivelevel + number - 2) times, e.g. base 1, level 10,
        // number 1, scale 1.1 gives 11*1.1^9 ≈ 25.9, rounded to 26; `number` only changes this
        // exponent.
        for (int index = 1; index < passivelevel + number - 1; ++index)
        {
            cost *= passivecostscale;
        }
        return Math.Round(cost, 0);
    }
}
