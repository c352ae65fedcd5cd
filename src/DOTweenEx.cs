using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Safe disposal of tweens: a null tween or list is ignored, so fields can be cleared without a check.
/// </summary>
public static class DOTweenEx
{
    /// <summary>
    /// Kills the tween; with complete true it jumps to its end (and its OnComplete runs) first.
    /// </summary>
    public static void Clear(this Tween tw, bool complete = false)
    {
        if (tw == null) { return; }
        tw.Kill(complete);
    }

    /// <summary>
    /// Kills every tween of the list and empties it.
    /// </summary>
    public static void Clear(this List<Tween> twList, bool complete = false)
    {
        if (twList == null) { return; }
        for (int i = 0; i < twList.Count; i++)
        {
            Clear(twList[i], complete);
        }
        twList.Clear();
    }
}
