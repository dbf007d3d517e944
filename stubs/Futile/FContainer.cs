// Stand-in for Futile (a 2D library for Unity, not available here): FContainer, a node holding an ordered
// list of children (last drawn on top), and FStage, the root container that Futile.stage holds.
using System.Collections.Generic;
using UnityEngine;

public class FContainer : FNode
{
    readonly List<FNode> _childNodes = new List<FNode>();

    public void AddChild(FNode node)
    {
        if (node._container == this) { MoveChild(node, true); return; }
        if (node._container != null) node._container.RemoveChild(node);
        _childNodes.Add(node);
        node._container = this;
    }

    public void RemoveChild(FNode node)
    {
        if (node == null || node._container != this) return;
        _childNodes.Remove(node);
        node._container = null;
    }

    public void RemoveAllChildren()
    {
        foreach (FNode n in _childNodes) n._container = null;
        _childNodes.Clear();
    }

    public int GetChildCount() { return _childNodes.Count; }
    public FNode GetChildAt(int index) { return _childNodes[index]; }

    internal void MoveChild(FNode node, bool toFront)
    {
        if (!_childNodes.Remove(node)) return;
        if (toFront) _childNodes.Add(node); else _childNodes.Insert(0, node);
    }
}

public class FStage : FContainer
{
    public string name;
    public int layer;
    public FStage(string name) { this.name = name; }
}
