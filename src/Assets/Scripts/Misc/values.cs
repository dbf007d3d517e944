/*
 * Public mutable statics hold the game's numeric tuning values, grouped under the comments above
 * them, along with a shared maingame reference in mm. pn turns a double into short display text,
 * and GetItemDmg maps a gear tier to its attack. Any code can reassign these fields at run time,
 * so every reader sees whatever value was last set.
 */
using System;
using System.Collections.Generic;

public class values
{
    public static maingame mm;

    //nexus
    public static double nexusbasehp = 1000;
    public static double nexushpscale = 1.12;
    public static double stonebaseexp = 5;
    public static double stoneexpscale = 1.3;
    public static double expgainedscale = 1.15;

    //monsters
    public static double mhpscale = 1.15;
    public static double mdpsscale = 1.1;
    public static double moneyscale = 1.1;
    public static double golddefault = 20; //per 1000
    public static double goldmoneydefault = 5;
    public static double goldexpdefault = 3;

    //charged gemstones and essences
    public static double csbonus = 0.1;
    public static double deepgembonus = 0.25;

    //nexus items
    public static double nexusitemhp = 0.05;
    public static double nexusitemhp2 = 0.1;
    public static double nexusitemdmg = 0.05;
    public static double nexusitemdmgt2 = 0.1;
    public static double nexusitemdmgt3 = 0.2;
    public static double nexusitemdmgt4 = 0.4;
    public static double nexusitemexp1 = 0.05;

    //upgrades
    public static double baseclickcrit = 5; //percent
    public static double clickbasecost = 5;
    public static double clickscale = 1.07;
    public static double autobasecost = 10;
    public static double autoscale = 1.07;
    public static double autoperlevel = 1;

    //heroes
    public static double rerollcost = 2;
    public static double herobasecost = 5;
    public static double herocostscale = 1.5;

    static string[] suffix = { "", "K", "M", "B", "T", "q", "Q", "s", "S", "O", "N", "d" };

    //number text; decimals=false shows whole numbers only
    public static string pn(double num, bool decimals = true)
    {
        // Infinity and NaN both show as the text Infinity, and so does negative infinity.
        if (double.IsInfinity(num) || double.IsNaN(num))
        {
            return "Infinity";
        }
        if (Math.Abs(num) < 1000)
        {
            if (!decimals)
            {
                return Math.Floor(num).ToString();
            }
            // Keeps at most one decimal and drops a trailing zero: 12.34 gives 12.3 and 5.0 gives
            // 5. Note that 999.96 rounds up to 1000 and gets no suffix.
            return Math.Round(num, 1).ToString("0.#");
        }
        // s counts groups of three digits. For 1234567, Log10 is 6.09, so s is 2, and
        // floor(123.4567)/100 shows as 1.23M. Values are truncated rather than rounded.
        int s = (int)Math.Floor(Math.Log10(Math.Abs(num)) / 3);
        if (s >= suffix.Length)
        {
            // From 1e36 upward the suffix table runs out, so scientific notation is used instead.
            return num.ToString("0.00e0");
        }
        return (Math.Floor(num / Math.Pow(1000, s) * 100) / 100).ToString("0.##") + suffix[s];
    }

    //attack of a gear item by tier
    public static double GetItemDmg(int tier)
    {
        // Tiers 0 to 10 give 1 to 1024, tiers 600 to 605 continue the doubling from 2048 to 65536,
        // and every other tier gives 0.
        if (tier >= 0 && tier <= 10)
        {
            return Math.Pow(2, tier);
        }
        if (tier >= 600 && tier <= 605)
        {
            return Math.Pow(2, tier - 589);
        }
        return 0;
    }
}
