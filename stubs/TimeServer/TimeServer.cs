// Stand-in for the time server behind NetworkManager: no server is here, so the answer is this
// machine's clock (UTC).
using System;

/// <summary>
/// Server time request.
/// </summary>
public static class TimeServer
{
    /// <summary>
    /// Asks the server for the current UTC time; onComplete gets it (a default DateTime on failure).
    /// </summary>
    public static void GetUtcDate(Action<DateTime> onComplete)
    {
        if (onComplete != null) { onComplete(DateTime.UtcNow); }
    }
}
