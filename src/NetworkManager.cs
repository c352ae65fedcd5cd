using System;
using UnityEngine;

/// <summary>
/// Trusted time: the server's UTC time and the seconds since the game was last closed.
/// </summary>
public class NetworkManager : Singleton<NetworkManager>
{
    /// <summary>
    /// Seconds of local elapsed time trusted after the last server time (NetworkData.UtcDateNow
    /// clamps to it): two periods of GameUI's hourly server time refresh.
    /// </summary>
    public const long INTERVAL_DATE = 7200;

    /// <summary>
    /// Fetches the server's UTC time; onComplete gets a default DateTime when the fetch fails.
    /// </summary>
    public void GetUtcDate(Action<DateTime> onComplete)
    {
        TimeServer.GetUtcDate((date) =>
        {
            if (onComplete != null) { onComplete(date); }
        });
    }

    /// <summary>
    /// Seconds between the saved close date and the trusted now (0 when never closed or not later).
    /// The fetched server time is kept in NetworkData, and the close date is moved to now so the same
    /// time away is not counted twice.
    /// </summary>
    public void GetCloseSec(Action<long> onComplete)
    {
        GetUtcDate((date) =>
        {
            NetworkData netDt = DataManager.Instance.Network;
            if (new DateTime() < date)
            {
                netDt.UpdateUtcDate(date);
            }

            long sec = 0;
            DateTime closeDate = netDt.CloseUtcDate.Value;
            if (closeDate != DateTime.MinValue)
            {
                sec = Utils.GetNsecToSec((netDt.UtcDateNow - closeDate).Ticks);
                if (sec < 0) { sec = 0; }
            }
            netDt.UpdateCloseUtcDate();

            if (onComplete != null) { onComplete(sec); }
        });
    }
}
