// Stand-in for Futile (a 2D library for Unity, not available here): the atlas manager and what it holds.
// An atlas is a placeholder text file Resources/<path>.txt, one element a line: `name width height`
// (pixels; blank lines and lines starting with '#' skipped). A font is Resources/<configPath>.txt with
// `advance N` and `lineHeight N` lines (units at scale 1); it needs its element in a loaded atlas.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class FAtlasElement
{
    public string name;
    public Vector2 sourceSize;
    public Rect sourceRect;
    public FAtlasElement(string name, float w, float h) { this.name = name; sourceSize = new Vector2(w, h); sourceRect = new Rect(0, 0, w, h); }
}

public class FFont
{
    public string name;
    public FAtlasElement element;
    public float advance = 24f, lineHeight = 48f, offsetX, offsetY;
}

public class FAtlasManager
{
    readonly Dictionary<string, FAtlasElement> _elements = new Dictionary<string, FAtlasElement>();
    readonly Dictionary<string, FFont> _fonts = new Dictionary<string, FFont>();

    // The lines of Resources/<path>.txt that are not blank or comments, split into words; each must have `words` of them.
    static List<string[]> Entries(string path, string what, int words)
    {
        TextAsset t = Resources.Load<TextAsset>(path);
        if (t == null) throw new FutileException("Futile: couldn't find the " + what + " Resources/" + path + ".txt");
        List<string[]> entries = new List<string[]>();
        foreach (string line in t.text.Split('\n'))
        {
            string l = line.Trim();
            if (l.Length == 0 || l.StartsWith("#")) continue;
            string[] p = l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length != words) throw new FutileException("Futile: " + what + " " + path + ": '" + l + "' should have " + words + " words");
            entries.Add(p);
        }
        return entries;
    }

    static float Num(string s, string path)
    {
        float f;
        if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
            throw new FutileException("Futile: bad number '" + s + "' in " + path);
        return f;
    }

    public void LoadAtlas(string path)
    {
        foreach (string[] p in Entries(path, "atlas", 3))
            _elements[p[0]] = new FAtlasElement(p[0], Num(p[1], path), Num(p[2], path));
    }

    public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY)
    {
        FFont f = new FFont { name = name, element = GetElementWithName(elementName), offsetX = offsetX, offsetY = offsetY };
        foreach (string[] p in Entries(configPath, "font", 2))
        {
            if (p[0] == "advance") f.advance = Num(p[1], configPath);
            else if (p[0] == "lineHeight") f.lineHeight = Num(p[1], configPath);
            else throw new FutileException("Futile: unknown key '" + p[0] + "' in font " + configPath);
        }
        _fonts[name] = f;
    }

    public FAtlasElement GetElementWithName(string elementName)
    {
        FAtlasElement e;
        if (elementName != null && _elements.TryGetValue(elementName, out e)) return e;
        throw new FutileException("Futile: couldn't find an element named '" + elementName + "'");
    }

    public FFont GetFontWithName(string fontName)
    {
        FFont f;
        if (fontName != null && _fonts.TryGetValue(fontName, out f)) return f;
        throw new FutileException("Futile: couldn't find a font named '" + fontName + "'");
    }
}

public class FutileException : Exception
{
    public FutileException(string message) : base(message) { }
}
