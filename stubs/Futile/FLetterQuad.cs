// Stand-in for Futile (a 2D library for Unity, not available here): FLetterQuad, one letter's quad,
// needed by FLetterQuadLine (src/Core/FLetterQuad.cs).
using UnityEngine;

public struct FLetterQuad
{
    public char letter;
    public Rect rect;
    public Vector2 topLeft, topRight, bottomRight, bottomLeft;
}
