using UnityEngine;
using com.norriria.gameworks;

/// <summary>
/// Reward gate of the ad SDK: a reward ad may be offered while a rewarded video is loaded.
/// </summary>
public class GameAdManager : SingletonMono<GameAdManager>
{
    /// <summary>
    /// True when a rewarded video is ready to be shown.
    /// </summary>
    public bool getRewardOK()
    {
        return AdNetwork.IsVideoReady;
    }
}
