// Stand-in for Futile (a 2D library for Unity, not available here): FLetterQuad, one letter's quad,
// needed by FLetterQuadLine (src/Core/FLetterQuad.cs).

public struct FLetterQuad { }
