// Stand-in for Futile (a 2D library for Unity, not available here): FTouchManager, which turns this
// frame's Input.touches into FTouch values with positions in the stage's global space (screen centre
// at 0,0; deltas unchanged, 1 unit = 1 pixel).
using UnityEngine;

public class FTouchManager
{
    public FTouch[] Update()
    {
        Touch[] touches = Input.touches;
        FTouch[] result = new FTouch[touches.Length];
        for (int i = 0; i < touches.Length; i++)
        {
            Touch t = touches[i];
            result[i] = new FTouch
            {
                fingerId = t.fingerId, position = Futile.ScreenToGlobal(t.position), deltaPosition = t.deltaPosition,
                deltaTime = t.deltaTime, tapCount = t.tapCount, phase = t.phase
            };
        }
        return result;
    }
}
