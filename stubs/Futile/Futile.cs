// Stand-in for Futile (a 2D library for Unity, not available here): the Futile MonoBehaviour singleton
// (Futile.instance), its stage, atlas manager and camera, and the FutileParams given to Init. The
// stage's global space has its origin at the screen centre, 1 unit = 1 screen pixel, y up.
using System.Collections.Generic;
using UnityEngine;

public class Futile : MonoBehaviour
{
    public static Futile instance;
    public static FStage stage;
    public static FAtlasManager atlasManager;
    public Camera camera;
    bool _initialized;

    public Futile() { instance = this; }
    void Awake() { instance = this; }

    // Creates this instance's stage, atlas manager and camera the first time; later calls keep them.
    public void Init(FutileParams futileParams)
    {
        // futileParams is never read in this stub; Futile itself takes its resolution levels and
        // orientations from it.
        instance = this;
        if (_initialized) return;
        _initialized = true;
        stage = new FStage("Futile.stage");
        atlasManager = new FAtlasManager();
        camera = new GameObject("FCamera").AddComponent<Camera>();
    }

    internal static Vector2 ScreenToGlobal(Vector2 screen)
    {
        return new Vector2(screen.x - Screen.width / 2f, screen.y - Screen.height / 2f);
    }
}

public class FutileParams
{
    public bool supportsLandscapeLeft, supportsLandscapeRight, supportsPortrait, supportsPortraitUpsideDown;
    public bool shouldLerpToNearestResolutionLevel = true;
    public Vector2 origin = new Vector2(0.5f, 0.5f);
    public readonly List<FResolutionLevel> resLevels = new List<FResolutionLevel>();

    public FutileParams(bool landscapeLeft, bool landscapeRight, bool portrait, bool portraitUpsideDown)
    {
        supportsLandscapeLeft = landscapeLeft; supportsLandscapeRight = landscapeRight;
        supportsPortrait = portrait; supportsPortraitUpsideDown = portraitUpsideDown;
    }

    public void AddResolutionLevel(float maxLength, float displayScale, float resourceScale, string resourceSuffix)
    {
        resLevels.Add(new FResolutionLevel { maxLength = maxLength, displayScale = displayScale, resourceScale = resourceScale, resourceSuffix = resourceSuffix });
    }
}

public class FResolutionLevel
{
    public float maxLength, displayScale, resourceScale;
    public string resourceSuffix;
}
