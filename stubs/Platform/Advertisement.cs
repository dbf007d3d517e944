// Stand-in for Unity Ads (UnityEngine.Advertisements), the Android ad service (not available here): Show
// counts the ad in `shown` and reports `result` to the callback: Finished (watched), or what a test sets.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static int shown;
        internal static ShowResult result = ShowResult.Finished;

        public static void Show(string zoneId = null, ShowOptions options = null)
        {
            shown++;
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}
