// Stand-in for Kongregate's statistics API (a web portal's service, not available here):
// the statistics are only kept in memory.
using System.Collections.Generic;

public static class Kongregate
{
    public static Dictionary<string, int> statistics = new Dictionary<string, int>();

    public static void SubmitStatistic(string name, int value)
    {
        statistics[name] = value;
    }
}
