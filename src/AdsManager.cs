using System;
using UnityEngine;

/// <summary>
/// Ads facade over the ad SDK: start, rewarded video and the release of the ads after an upgrade.
/// </summary>
public class AdsManager : Singleton<AdsManager>
{
    /// <summary>
    /// Rewarded video.
    /// </summary>
    public class VideoAd
    {
        protected AdsManager _mgr;

        public VideoAd(AdsManager mgr)
        {
            _mgr = mgr;
        }

        /// <summary>Video ads are on once the SDK is started.</summary>
        public bool Enable { get { return AdNetwork.IsInitialized; } }

        /// <summary>
        /// Loads the next video in advance.
        /// </summary>
        public void PreCache()
        {
            AdNetwork.LoadVideo();
        }

        /// <summary>
        /// Shows a video; onComplete(true) when it was watched. After an upgrade the ads are released,
        /// so the reward is given without a video.
        /// </summary>
        public void Show(Action<bool> onComplete)
        {
            if (_mgr.IsRelease)
            {
                if (onComplete != null) { onComplete(true); }
                return;
            }

            AdNetwork.ShowVideo((isWatched) =>
            {
                // The shown video is used up; the next one is loaded at once.
                PreCache();
                if (onComplete != null) { onComplete(isWatched); }
            });
        }
    }

    protected AdsManager()
    {
        Video = new VideoAd(this);
    }

    public VideoAd Video { get; protected set; }

    /// <summary>True after ReleaseUpgrade: no ad is needed any more.</summary>
    public bool IsRelease { get; protected set; }

    /// <summary>
    /// Starts the ad SDK.
    /// </summary>
    public void Init()
    {
        // A fresh start; a saved upgrade releases the ads again right after (GameControl.Init).
        IsRelease = false;
        AdNetwork.Initialize();
    }

    /// <summary>
    /// Releases the ads after the upgrade purchase.
    /// </summary>
    public void ReleaseUpgrade()
    {
        IsRelease = true;
        Debug.Log("AdsManager: ads released (upgrade)");
    }

    /// <summary>
    /// Opens the ad SDK's test suite (developer panel).
    /// </summary>
    public void ShowTestSuite()
    {
        AdNetwork.ShowTestSuite();
    }
}
