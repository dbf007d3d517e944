// Stand-in for Futile (a 2D library for Unity, not available here): FNode, a node of the display tree
// with position, scale, rotation (degrees, clockwise), alpha and visibility. Local coordinates of a node
// map to its container's as: translate(x, y) * rotate(-rotation) * scale(scaleX, scaleY). The stage's
// global space has its origin at the screen centre, 1 unit = 1 screen pixel, y up.
using System.Collections.Generic;
using UnityEngine;

public class FNode
{
    public float x, y, scaleX = 1f, scaleY = 1f, rotation, alpha = 1f;
    public bool isVisible = true;
    internal FContainer _container;

    public float scale { get { return scaleX; } set { scaleX = value; scaleY = value; } }

    public void SetPosition(Vector2 p) { x = p.x; y = p.y; }

    public void MoveToFront() { if (_container != null) _container.MoveChild(this, true); }
    public void MoveToBack() { if (_container != null) _container.MoveChild(this, false); }

    // The node's own bounds in its local space (zero for a container).
    public virtual Rect localBounds { get { return new Rect(0, 0, 0, 0); } }

    Vector2 ToParent(Vector2 p)
    {
        float px = p.x * scaleX, py = p.y * scaleY;
        float r = rotation * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
        return new Vector2(px * c + py * s + x, -px * s + py * c + y);
    }

    Vector2 FromParent(Vector2 p)
    {
        float px = p.x - x, py = p.y - y;
        float r = rotation * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
        float ux = px * c - py * s, uy = px * s + py * c;
        return new Vector2(ux / scaleX, uy / scaleY);
    }

    public Vector2 LocalToGlobal(Vector2 local)
    {
        for (FNode n = this; n != null; n = n._container) local = n.ToParent(local);
        return local;
    }

    public Vector2 GlobalToLocal(Vector2 global)
    {
        List<FNode> chain = new List<FNode>();
        for (FNode n = this; n != null; n = n._container) chain.Add(n);
        for (int i = chain.Count - 1; i >= 0; i--) global = chain[i].FromParent(global);
        return global;
    }

    public Vector2 GetLocalMousePosition()
    {
        Vector3 m = Input.mousePosition;
        return GlobalToLocal(Futile.ScreenToGlobal(new Vector2(m.x, m.y)));
    }

    // Axis-aligned bounds of localBounds in the stage's global space.
    public Rect GetGlobalBounds()
    {
        Rect r = localBounds;
        Vector2 a = LocalToGlobal(new Vector2(r.xMin, r.yMin)), b = LocalToGlobal(new Vector2(r.xMax, r.yMin));
        Vector2 c = LocalToGlobal(new Vector2(r.xMax, r.yMax)), d = LocalToGlobal(new Vector2(r.xMin, r.yMax));
        float x0 = Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x)), x1 = Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x));
        float y0 = Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y)), y1 = Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y));
        return new Rect(x0, y0, x1 - x0, y1 - y0);
    }
}
