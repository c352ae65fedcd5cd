// Stand-in for DOTween (DG.Tweening): Tween, the base of every tween and sequence, with the timing
// rules (delay, loops, start values taken when a tween starts, callbacks), and the callback types.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Tween callback.</summary>
    public delegate void TweenCallback();

    /// <summary>Tween callback with a value.</summary>
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// A tween or sequence. Plays from 0 to its duration (once per loop) on the engine's frames.
    /// </summary>
    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal Ease easeType;
        internal bool isRelative;
        internal bool isIndependentUpdate;
        internal bool isPlaying = true;
        internal bool active = true;
        internal bool creationLocked;
        internal bool startupDone;
        internal bool playedOnce;
        internal bool delayComplete = true;
        internal float elapsedDelay;
        internal int completedLoops;
        internal float position;
        internal bool isComplete;
        internal Sequence sequenceParent;
        internal TweenCallback onPlay, onUpdate, onStepComplete, onComplete;

        internal Tween(Ease ease)
        {
            easeType = ease;
            isIndependentUpdate = DOTween.defaultTimeScaleIndependent;
            TweenManager.Add(this);
        }

        /// <summary>Duration of all loops (infinite for endless loops).</summary>
        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        /// <summary>Time played over all loops.</summary>
        internal float FullPosition { get { return completedLoops * duration + position; } }

        /// <summary>The outermost sequence holding this tween, or the tween itself.</summary>
        internal Tween Root
        {
            get
            {
                Tween t = this;
                while (t.sequenceParent != null) { t = t.sequenceParent; }
                return t;
            }
        }

        /// <summary>Takes the start values; false when the tween was killed instead.</summary>
        internal abstract bool Startup();

        /// <summary>Moves inside the current loop from one position to another.</summary>
        internal abstract void ApplyPosition(float from, float to, bool isUpdate);

        /// <summary>Goes back to the start of the current loop.</summary>
        internal abstract void RewindLoop();

        /// <summary>
        /// One frame of a root tween: delay first, then the time moves on.
        /// </summary>
        internal void Update(float dt)
        {
            if (!active || !isPlaying || sequenceParent != null) { return; }
            if (TargetGone()) { Kill(false); return; }
            creationLocked = true;
            if (dt <= 0f) { return; }
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) { return; }
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
                delayComplete = true;
            }
            if (duration <= 0f) { Move(0, 0f, true, true); }
            else
            {
                float p = position + dt;
                int n = (int)Math.Floor(p / duration);
                Move(completedLoops + n, p - n * duration, true, true);
            }
            if (active && isComplete) { Kill(false); }
        }

        /// <summary>
        /// Jumps to a time over all loops. isUpdate is a played step (start, step and sequence
        /// callbacks fire), otherwise a jump (Goto, Complete, rewinds). forward false is a rewind
        /// (a zero-length tween goes back to its start instead of its end).
        /// </summary>
        internal void GoTo(float to, bool isUpdate, bool forward = true)
        {
            if (to < 0f) { to = 0f; }
            if (duration <= 0f) { Move(0, 0f, isUpdate, forward); return; }
            if (float.IsPositiveInfinity(to)) { Move(int.MaxValue, duration, isUpdate, true); return; }
            int n = (int)Math.Floor(to / duration);
            Move(n, to - n * duration, isUpdate, true);
        }

        private void Move(int toLoops, float toPos, bool isUpdate, bool forward)
        {
            if (!startupDone)
            {
                startupDone = true;
                creationLocked = true;
                if (!Startup() || !active) { return; }
            }
            if (isUpdate && !playedOnce)
            {
                playedOnce = true;
                Fire(onPlay);
                if (!active) { return; }
            }
            bool wasComplete = isComplete;
            int steps = 0;
            if (duration <= 0f)
            {
                // A zero-length tween ends at once (an endless one ends a loop per step).
                if (!forward)
                {
                    if (isComplete || 0 < completedLoops)
                    {
                        RewindLoop();
                        completedLoops = 0;
                        isComplete = false;
                    }
                }
                else if (loops < 0)
                {
                    if (0 < completedLoops) { RewindLoop(); if (!active) { return; } }
                    ApplyPosition(0f, 0f, isUpdate);
                    completedLoops++;
                    steps = 1;
                }
                else if (!isComplete)
                {
                    ApplyPosition(0f, 0f, isUpdate);
                    steps = loops - completedLoops;
                    completedLoops = loops;
                    isComplete = true;
                }
                if (!active) { return; }
            }
            else
            {
                if (0 <= loops && loops <= toLoops) { toLoops = loops; toPos = duration; }
                toPos = Math.Max(0f, Math.Min(toPos, duration));
                if (toLoops < completedLoops)
                {
                    RewindLoop();
                    if (!active) { return; }
                    completedLoops = toLoops;
                    isComplete = false;
                }
                while (completedLoops < toLoops)
                {
                    ApplyPosition(position, duration, isUpdate);
                    if (!active) { return; }
                    completedLoops++;
                    steps++;
                    if (0 <= loops && loops <= completedLoops) { isComplete = true; break; }
                    RewindLoop();
                    if (!active) { return; }
                    if (1 < toLoops - completedLoops)
                    {
                        // Whole loops in one jump are skipped (counted, not played).
                        steps += toLoops - 1 - completedLoops;
                        completedLoops = toLoops - 1;
                    }
                }
                if (!isComplete)
                {
                    ApplyPosition(position, toPos, isUpdate);
                    if (!active) { return; }
                }
            }
            Fire(onUpdate);
            if (!active) { return; }
            if (isUpdate)
            {
                for (int i = 0; i < steps; i++)
                {
                    Fire(onStepComplete);
                    if (!active) { return; }
                }
            }
            if (isComplete && !wasComplete) { Fire(onComplete); }
        }

        /// <summary>
        /// Sends a root tween to its end (not for endless loops); OnComplete fires.
        /// </summary>
        internal void Complete()
        {
            if (!active || sequenceParent != null || loops < 0 || isComplete) { return; }
            delayComplete = true;
            elapsedDelay = delay;
            GoTo(FullDuration, false);
        }

        /// <summary>
        /// Kills a root tween, completing it first when asked.
        /// </summary>
        internal void Kill(bool complete)
        {
            if (!active || sequenceParent != null) { return; }
            if (complete) { Complete(); }
            if (!active) { return; }
            Deactivate();
        }

        /// <summary>
        /// Kills the root of this tween after a failure (its target gone or a setter throwing).
        /// </summary>
        internal void KillRoot()
        {
            Root.Deactivate();
        }

        /// <summary>Marks the tween (and what it holds) dead.</summary>
        internal virtual void Deactivate()
        {
            active = false;
            isPlaying = false;
        }

        internal void Pause()
        {
            if (active && sequenceParent == null) { isPlaying = false; }
        }

        internal void Play()
        {
            if (!active || sequenceParent != null || isPlaying || isComplete) { return; }
            isPlaying = true;
            if (playedOnce && delayComplete) { Fire(onPlay); }
        }

        /// <summary>Whether the target is a UnityEngine.Object that was destroyed.</summary>
        internal bool TargetGone()
        {
            UnityEngine.Object obj = target as UnityEngine.Object;
            return !ReferenceEquals(obj, null) && obj == null;
        }

        /// <summary>Whether the tween answers to this target or id.</summary>
        internal bool Matches(object targetOrId)
        {
            if (targetOrId == null) { return false; }
            return ReferenceEquals(target, targetOrId) || Equals(id, targetOrId);
        }

        /// <summary>Calls a callback; an exception is logged and the tween goes on.</summary>
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) { return; }
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>
    /// A tween of one value from its start to an end.
    /// </summary>
    public abstract class Tweener : Tween
    {
        internal Tweener(float duration, Ease ease) : base(ease)
        {
            this.duration = duration;
        }

        /// <summary>Reads the start value(s) from the target.</summary>
        internal abstract void Capture();

        /// <summary>Sets the value for an eased progress (0 start, 1 end).</summary>
        internal abstract void Apply(float eased);

        internal override bool Startup()
        {
            if (TargetGone()) { KillRoot(); return false; }
            try { Capture(); }
            catch (Exception e) { Debug.LogException(e); KillRoot(); return false; }
            return true;
        }

        internal override void ApplyPosition(float from, float to, bool isUpdate)
        {
            position = to;
            SafeApply(duration <= 0f ? 1f : EaseCurve.Evaluate(easeType, to / duration));
        }

        internal override void RewindLoop()
        {
            position = 0f;
            SafeApply(0f);
        }

        private void SafeApply(float eased)
        {
            if (TargetGone()) { KillRoot(); return; }
            try { Apply(eased); }
            catch (Exception e) { Debug.LogException(e); KillRoot(); }
        }
    }
}
