using System;
using System.Collections.Generic;
using UnityEngine;

public class miscfunctions
{
    //splits text into lines of at most max characters, at spaces
    public static List<string> WordWrap(string text, int max)
    {
        List<string> lines = new List<string>();
        string line = string.Empty;
        foreach (string word in text.Split(' '))
        {
            if (line.Length > 0 && line.Length + 1 + word.Length > max)
            {
                lines.Add(line);
                line = string.Empty;
            }
            line = line.Length == 0 ? word : line + " " + word;
        }
        if (line.Length > 0)
        {
            lines.Add(line);
        }
        return lines;
    }

    //the point at degrees around the centre, radius away (in x and z)
    public static Vector3 RotateV3(Vector3 centre, double degrees, float radius)
    {
        double r = degrees * Math.PI / 180;
        return new Vector3(centre.x + (float)Math.Cos(r) * radius, centre.y, centre.z + (float)Math.Sin(r) * radius);
    }
}
