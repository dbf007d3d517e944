// Stand-in for Futile (a 2D library for Unity, not available here): FLabel, a node showing text in a
// loaded font. textRect is measured from the placeholder font (each character `advance` wide, each
// line `lineHeight` high, lines split on "\n"): Center is centred on the origin, Left starts at x=0,
// Right ends at x=0; always vertically centred.
using UnityEngine;

public class FLabel : FNode
{
    public readonly FFont font;
    public string text;
    public Color color = Color.white;
    public FLabelAlignment alignment = FLabelAlignment.Center;

    public FLabel(string fontName, string text)
    {
        font = Futile.atlasManager.GetFontWithName(fontName);
        this.text = text ?? string.Empty;
    }

    public Rect textRect
    {
        get
        {
            string[] lines = (text ?? string.Empty).Replace("\r", "").Split('\n');
            int longest = 0;
            foreach (string l in lines) if (l.Length > longest) longest = l.Length;
            float w = longest * font.advance, h = lines.Length * font.lineHeight;
            float left = alignment == FLabelAlignment.Left ? 0f : alignment == FLabelAlignment.Right ? -w : -w / 2f;
            return new Rect(left + font.offsetX, -h / 2f + font.offsetY, w, h);
        }
    }

    public override Rect localBounds { get { return textRect; } }
}
