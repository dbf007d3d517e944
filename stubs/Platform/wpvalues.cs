// Stand-in for the Windows Phone store (not available here): the game stays a trial, and
// rating or buying only opens the store page, which is recorded in `opened`.
using System.Collections.Generic;

public static class wpvalues
{
    public static bool istrialmode { get; internal set; } = true;
    public static bool wptrialopenedthistime;
    public static List<string> opened = new List<string>();

    public static void OpenStoreRate()
    {
        opened.Add("rate");
    }

    public static void OpenStoreBuy()
    {
        opened.Add("buy");
    }
}
