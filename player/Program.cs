// The console player: `dotnet run --project player -- [--platform NAME] [--prefs FILE] [--seed N]`, then commands on standard input.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        string prefs = null;
        int seed = 0;
        for (int i = 0; i < args.Length; i++)
        {
            // v is the argument after the flag, or null when the flag comes last; each recognised
            // flag consumes it with i++.
            string v = i + 1 < args.Length ? args[i + 1] : null;
            // Enum.TryParse ignores case here. A flag with no value, an unparsable value or any
            // unknown argument falls through to the usage branch.
            if (args[i] == "--platform" && v != null && Enum.TryParse(v, true, out platform)) i++;
            else if (args[i] == "--prefs" && v != null) { prefs = v; i++; }
            else if (args[i] == "--seed" && v != null && int.TryParse(v, out seed)) i++;
            else
            {
                Console.Error.WriteLine("usage: player [--platform NAME] [--prefs FILE] [--seed N]  (platforms: " + string.Join(", ", Enum.GetNames(typeof(RuntimePlatform))) + ")");
                return 2;
            }
        }
        Host host = new Host(platform, prefs, seed);
        Console.WriteLine("Brazen Clicker on " + Application.platform + ", prefs " + PlayerPrefs.path + ". " + Host.Usage);
        string line;
        // Stops when host.Quit becomes true or when standard input ends, at which point ReadLine
        // returns null.
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            string output;
            // An exception from one command is printed as that command's output, so the session
            // carries on.
            try { output = host.Run(line); }
            catch (Exception e) { output = "exception: " + e; }
            // Empty output prints nothing, not even a blank line.
            if (output.Length > 0) Console.WriteLine(output);
        }
        return 0;
    }
}
