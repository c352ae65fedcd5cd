// Stand-in for DOTween (DG.Tweening): the DOTween class (sequences, control by target or id, the
// time-scale default) and the manager that plays every tween on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Creates sequences and controls the running tweens.
    /// </summary>
    public static class DOTween
    {
        /// <summary>
        /// Whether new tweens ignore Time.timeScale (SetUpdate changes it per tween).
        /// </summary>
        public static bool defaultTimeScaleIndependent = false;

        /// <summary>A new empty sequence.</summary>
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>Pauses the tweens of that target or id; returns how many.</summary>
        public static int Pause(object targetOrId)
        {
            return Each(t => t.Matches(targetOrId) && t.isPlaying, t => t.Pause());
        }

        /// <summary>Resumes the tweens of that target or id; returns how many.</summary>
        public static int Play(object targetOrId)
        {
            return Each(t => t.Matches(targetOrId) && !t.isPlaying, t => t.Play());
        }

        /// <summary>Kills the tweens of that target or id (completing them first when asked); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return Each(t => t.active && t.Matches(targetOrId), t => t.Kill(complete));
        }

        /// <summary>Pauses every tween; returns how many.</summary>
        public static int PauseAll()
        {
            return Each(t => t.isPlaying, t => t.Pause());
        }

        /// <summary>Resumes every tween; returns how many.</summary>
        public static int PlayAll()
        {
            return Each(t => !t.isPlaying, t => t.Play());
        }

        /// <summary>Runs the action on each root tween that pick accepts; returns how many.</summary>
        private static int Each(Predicate<Tween> pick, Action<Tween> action)
        {
            int count = 0;
            foreach (Tween t in TweenManager.Roots())
            {
                if (pick(t)) { action(t); count++; }
            }
            return count;
        }
    }

    /// <summary>
    /// Keeps the tweens and plays them once a frame (EngineHost.FrameTick); a world reset drops them.
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static bool _hooked;

        internal static void Add(Tween t)
        {
            if (!_hooked)
            {
                _hooked = true;
                EngineHost.FrameTick += Update;
                EngineHost.WorldReset += Clear;
            }
            _tweens.Add(t);
        }

        /// <summary>The live tweens that are not nested in a sequence.</summary>
        internal static List<Tween> Roots()
        {
            return _tweens.FindAll(t => t.active && t.sequenceParent == null);
        }

        private static void Update()
        {
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            // Tweens made during this step start next frame.
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t.active || t.sequenceParent != null) { continue; }
                try { t.Update(t.isIndependentUpdate ? unscaled : scaled); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.Deactivate();
                }
            }
            _tweens.RemoveAll(t => !t.active || t.sequenceParent != null);
        }

        private static void Clear()
        {
            foreach (Tween t in _tweens) { t.Deactivate(); }
            _tweens.Clear();
        }
    }
}
