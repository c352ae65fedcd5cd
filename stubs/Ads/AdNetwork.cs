// Stand-in for the ad SDK behind AdsManager and GameAdManager: no ad network is here, so a loaded
// rewarded video plays at once when shown and reports that it was watched.
using System;
using UnityEngine;

/// <summary>
/// Ad SDK: initialisation, rewarded video load and show, test suite.
/// </summary>
public static class AdNetwork
{
    /// <summary>True after Initialize.</summary>
    public static bool IsInitialized { get; private set; }

    /// <summary>True while a rewarded video is loaded and not yet shown.</summary>
    public static bool IsVideoReady { get; private set; }

    /// <summary>Rewarded videos shown (watched to the end).</summary>
    public static int VideoShownCount { get; private set; }

    /// <summary>Times the mediation test suite was opened.</summary>
    public static int TestSuiteCount { get; private set; }

    static AdNetwork()
    {
        // A fresh world starts with the SDK not yet set up.
        EngineHost.WorldReset += () =>
        {
            IsInitialized = false;
            IsVideoReady = false;
            VideoShownCount = 0;
            TestSuiteCount = 0;
        };
    }

    /// <summary>
    /// Starts the SDK.
    /// </summary>
    public static void Initialize()
    {
        IsInitialized = true;
    }

    /// <summary>
    /// Loads a rewarded video (only once the SDK is started).
    /// </summary>
    public static void LoadVideo()
    {
        if (!IsInitialized) { return; }
        IsVideoReady = true;
    }

    /// <summary>
    /// Shows the loaded rewarded video; onClosed(true) when it was watched, false when none was loaded.
    /// A shown video is used up and must be loaded again.
    /// </summary>
    public static void ShowVideo(Action<bool> onClosed)
    {
        bool isWatched = IsVideoReady;
        if (isWatched)
        {
            IsVideoReady = false;
            VideoShownCount++;
            Debug.Log("AdNetwork: rewarded video watched");
        }
        if (onClosed != null) { onClosed(isWatched); }
    }

    /// <summary>
    /// Opens the mediation test suite.
    /// </summary>
    public static void ShowTestSuite()
    {
        TestSuiteCount++;
        Debug.Log("AdNetwork: test suite");
    }
}
