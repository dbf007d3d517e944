/*
 * Groups one line's letter quads with a letter count and bounding rectangle.
 */
using UnityEngine;

public struct FLetterQuadLine
{
    public FLetterQuad[] quads;
    public int letterCount;
    public Rect bounds;
}
