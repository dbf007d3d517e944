// Stand-in for Futile (a 2D library for Unity, not available here): FSprite, a node showing one atlas
// element, sized from the element (width/height set the scale); textureRect is its local rectangle,
// centred on the origin and unscaled (the node's own scale is part of its local space).
using UnityEngine;

public class FSprite : FNode
{
    FAtlasElement _element;
    public Color color = Color.white;

    public FSprite(string elementName) { element = Futile.atlasManager.GetElementWithName(elementName); }

    public FAtlasElement element
    {
        get { return _element; }
        set { if (value == null) throw new System.ArgumentNullException("element"); _element = value; }
    }

    public float width
    {
        get { return _element.sourceSize.x * Mathf.Abs(scaleX); }
        set { scaleX = _element.sourceSize.x == 0 ? 0 : value / _element.sourceSize.x; }
    }

    public float height
    {
        get { return _element.sourceSize.y * Mathf.Abs(scaleY); }
        set { scaleY = _element.sourceSize.y == 0 ? 0 : value / _element.sourceSize.y; }
    }

    public Rect textureRect
    {
        get { Vector2 s = _element.sourceSize; return new Rect(-s.x / 2f, -s.y / 2f, s.x, s.y); }
    }

    public override Rect localBounds { get { return textureRect; } }
}
