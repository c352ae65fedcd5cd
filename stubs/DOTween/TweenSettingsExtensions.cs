// Stand-in for DOTween (DG.Tweening): the settings of a tween (ease, loops, id, relative, delay,
// update, callbacks) and the building of sequences.
namespace DG.Tweening
{
    /// <summary>
    /// Chained settings of tweens and sequences.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>Ease of the tween (of the whole timeline for a sequence).</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active) { t.easeType = ease; }
            return t;
        }

        /// <summary>Number of loops (restarting from the start); -1 endless. Only before it starts.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || !t.active || t.creationLocked) { return t; }
            t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            return t;
        }

        /// <summary>Id for DOTween.Pause/Play/Kill.</summary>
        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null && t.active) { t.id = id; }
            return t;
        }

        /// <summary>The end value counts from the start value. Only before it starts.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            return SetRelative(t, true);
        }

        /// <summary>Whether the end value counts from the start value. Only before it starts.</summary>
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            if (t == null || !t.active || t.creationLocked) { return t; }
            t.isRelative = isRelative;
            return t;
        }

        /// <summary>Waits this long before starting (start values are read after it). Only before it starts.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.active || t.creationLocked) { return t; }
            t.delay = delay;
            t.elapsedDelay = 0f;
            t.delayComplete = delay <= 0f;
            return t;
        }

        /// <summary>true: unscaled time (ignores Time.timeScale); false: scaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active) { t.isIndependentUpdate = isIndependentUpdate; }
            return t;
        }

        /// <summary>Called when the tween ends (after all loops).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) { t.onComplete = action; }
            return t;
        }

        /// <summary>Called each time the tween moves.</summary>
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) { t.onUpdate = action; }
            return t;
        }

        /// <summary>Called when the tween starts playing (after its delay) and when it resumes.</summary>
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) { t.onPlay = action; }
            return t;
        }

        /// <summary>Adds a tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null) { s.Insert(s.duration, t); }
            return s;
        }

        /// <summary>Adds a tween at the same time as the last added one.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null) { s.Insert(s.LastInsertTime, t); }
            return s;
        }

        /// <summary>Adds empty time at the end of the sequence.</summary>
        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null) { s.AppendInterval(interval); }
            return s;
        }

        /// <summary>Adds a callback at the end of the sequence.</summary>
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null) { s.InsertCallback(s.duration, callback); }
            return s;
        }
    }
}
