/*
 * Keeps a set of Futile containers scaled to the current window. The `aspect` method can force the
 * window up to a minimum size and snap odd aspect ratios back to 4:3. It then derives horizontal
 * and vertical scale factors against a 480x320 base and pushes them to every registered
 * `FContainer`. `Update` re-runs it whenever the window size changes and ticks every registered
 * `FCon`. The static helpers reach both lists through `instance`, so they must not run before
 * `Awake` has set it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FutileAspect : MonoBehaviour {

    public int ScreenBaseWidth = 480;
    public int ScreenBaseHeight = 320;
    /// <summary>
    /// Last window size `aspect` saw; `Update` compares against it to detect a resize.
    /// </summary>
    int screenw;
    int screenh;
    /// <summary>
    /// Current window size divided by the base size, e.g. 960x640 gives 2.0 and 2.0.
    /// </summary>
    float displayw;
    float displayh;

#region script constraints
    public bool EnforceMinScreenSize = true;
    public int MinScreenWidth = 480;
    public int MinScreenHeight = 320;
    public bool EnforceAspectRatio = true;
#endregion
    
#region Instance Management
    public static FutileAspect instance = null;
    /// <summary>
    /// Static, so registrations outlive any one component, while `fakecon` belongs to the current
    /// instance.
    /// </summary>
    private static List<FContainer> allcons = new List<FContainer>();
    private List<FCon> fakecon = new List<FCon>();

    void Start()
    {
    }

    void aspect()
    {
        if (EnforceMinScreenSize)
        {
            if (Screen.width < MinScreenWidth)
            {
                Screen.SetResolution(MinScreenWidth, Screen.height, Screen.fullScreen);
            }
            if (Screen.height < MinScreenHeight)
            {
                Screen.SetResolution(Screen.width, MinScreenHeight, Screen.fullScreen);
            }
        }

        if (EnforceAspectRatio)
        {
            // Counts 4:3 units on each axis, e.g. 800x1000 gives w=200 and h=333; since h>w
            // (taller than 4:3), it resizes to 800x600.
            int w = Screen.width / 4;
            int h = Screen.height / 3;
            if (h > w)
            {
                int unit = w;
                // Floors the unit so a snapped window is never smaller than 640x480.
                if (unit < 160) { unit = 160; }
                w = unit * 4;
                h = unit * 3;
                Screen.SetResolution(w, h, Screen.fullScreen);
            }
            // Fires only when the window is wider than about 2.2:1, e.g. 1920x720 gives 480 > 396
            // and snaps to 960x720; 1280x720 passes untouched. A resize in the branch above leaves
            // an exact 4:3 pair, which never trips this check.
            if (w > h * 1.65)
            {
                int unit = h;
                if (unit < 160) { unit = 160; }
                w = unit * 4;
                h = unit * 3;
                Screen.SetResolution(w, h, Screen.fullScreen);
            }             
        }

        screenw = Screen.width;
        screenh = Screen.height;

        displayw = Convert.ToSingle(screenw) / Convert.ToSingle(ScreenBaseWidth);
        displayh = Convert.ToSingle(screenh) / Convert.ToSingle(ScreenBaseHeight);

        foreach (FContainer e in allcons)
        {
            e.scaleX = displayw;
            e.scaleY = displayh;
        }
    }
#endregion

    void Awake() {
        instance = this;
        // Runs before the desktop override below, so those forced flags only affect later resizes
        // handled in `Update`.
        aspect();

        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.OSXPlayer) 
        {
            EnforceMinScreenSize = true;
            EnforceAspectRatio = true;
        }
    }

    void Update() {
        if (instance == null)
        {
            Destroy(gameObject);
            return;
        }

        if (screenw != Screen.width || screenh != Screen.height)
        {
            aspect();
        }



        foreach (FCon fc in fakecon)
        {
            fc.Update();
        }
    }

    /// <summary>
    /// Applies the current scale at once, so a container added after start-up matches containers
    /// already scaled.
    /// </summary>
    public static void addfcon(FContainer source)
    {
        source.scaleX = instance.displayw;
        source.scaleY = instance.displayh;
        allcons.Add(source);
    }

    public static void addfcon(FCon source)
    {
        instance.fakecon.Add(source);
    }

    /// <summary>
    /// Removes the first matching entry from each list; nothing stops `Add` from registering the
    /// same object twice.
    /// </summary>
    public static void RemoveFcon(FCon source, FContainer container)
    {
        allcons.Remove(container);
        instance.fakecon.Remove(source);
    }

    public static void clearfcon()
    {
        allcons.Clear();
        instance.fakecon.Clear();
    }

    public static void SetDefaults()
    {
        foreach (FCon fc in instance.fakecon)
        {
            fc.SaveDefaults();
        }
    }

    public static void RestoreDefaults()
    {
        foreach (FCon fc in instance.fakecon)
        {
            fc.RestoreDefault();
        }
    }

    public static void HideAll()
    {
        foreach (FCon fc in instance.fakecon)
        {
            fc.HideAll();
        }
    }

    public static float DisplayW()
    {
        return instance.displayw;
    }

    public static float DisplayH()
    {
        return instance.displayh;
    }

    public static void MarkTouchDown() {

        foreach (FCon fc in instance.fakecon)
        {
            fc.marktouchedown();
        }
    }

    public static void ClearTouchDown() {
        foreach (FCon fc in instance.fakecon) {
            fc.cleartouchdown();
        }
    }
    
}
