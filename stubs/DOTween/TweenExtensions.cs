// Stand-in for DOTween (DG.Tweening): the control of a single tween (kill, goto, state).
namespace DG.Tweening
{
    /// <summary>
    /// Control of a running tween. Nested tweens are controlled through their sequence.
    /// </summary>
    public static class TweenExtensions
    {
        /// <summary>Kills the tween; complete sends it to its end first (OnComplete fires).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) { t.Kill(complete); }
        }

        /// <summary>Jumps to a time (over all loops); andPlay decides whether it plays on from there.</summary>
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active || t.sequenceParent != null) { return; }
            t.delayComplete = true;
            t.elapsedDelay = t.delay;
            t.isPlaying = andPlay;
            t.GoTo(to, false);
            if (t.active && t.isComplete) { t.Kill(false); }
        }

        /// <summary>Whether the tween is alive and not paused.</summary>
        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }
    }
}
