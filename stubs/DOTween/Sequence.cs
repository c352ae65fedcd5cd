// Stand-in for DOTween (DG.Tweening): Sequence, a timeline of nested tweens and callbacks.
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens and callbacks placed on a timeline and played as one tween.
    /// </summary>
    public sealed class Sequence : Tween
    {
        /// <summary>A nested tween or a callback at its place on the timeline.</summary>
        private sealed class Item
        {
            internal Tween tween;
            internal TweenCallback callback;
            internal float start;
        }

        private List<Item> _items = new List<Item>();
        private float _lastInsertTime;
        // Whether the current loop has played its position 0 (callbacks there fire once).
        private bool _entered;

        internal Sequence() : base(Ease.Linear) { }

        /// <summary>Time at which the last tween was placed (where Join places the next one).</summary>
        internal float LastInsertTime { get { return _lastInsertTime; } }

        /// <summary>
        /// Places a tween at a time; its delay moves it later. Only before the sequence starts.
        /// </summary>
        internal void Insert(float atPosition, Tween t)
        {
            if (!active || creationLocked || t == null || !t.active || t.sequenceParent != null || t == this) { return; }
            atPosition += t.delay;
            _lastInsertTime = atPosition;
            if (t.loops < 0) { t.loops = 1; }
            t.sequenceParent = this;
            t.creationLocked = true;
            t.delay = 0f;
            t.elapsedDelay = 0f;
            t.delayComplete = true;
            _items.Add(new Item { tween = t, start = atPosition });
            float end = atPosition + t.FullDuration;
            if (duration < end) { duration = end; }
        }

        /// <summary>Adds empty time at the end.</summary>
        internal void AppendInterval(float interval)
        {
            if (!active || creationLocked) { return; }
            _lastInsertTime = duration;
            duration += interval;
        }

        /// <summary>Places a callback at a time.</summary>
        internal void InsertCallback(float atPosition, TweenCallback callback)
        {
            if (!active || creationLocked || callback == null) { return; }
            _lastInsertTime = atPosition;
            _items.Add(new Item { callback = callback, start = atPosition });
            if (duration < atPosition) { duration = atPosition; }
        }

        internal override bool Startup()
        {
            // A relative sequence makes its tweens relative; the timeline is ordered by time.
            for (int i = 0; i < _items.Count; i++)
            {
                if (isRelative && _items[i].tween != null) { _items[i].tween.isRelative = true; }
            }
            // OrderBy is stable: items at the same time keep their order.
            _items = _items.OrderBy(it => it.start).ToList();
            return true;
        }

        internal override void ApplyPosition(float from, float to, bool isUpdate)
        {
            position = to;
            float a = Warp(from);
            float b = Warp(to);
            if (a <= b) { Forward(a, b, isUpdate); }
            else { Backward(b); }
        }

        internal override void RewindLoop()
        {
            position = 0f;
            Backward(0f);
            _entered = false;
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].tween != null && _items[i].tween.active) { _items[i].tween.Deactivate(); }
            }
        }

        /// <summary>Timeline time for a played time (the sequence's ease bends it).</summary>
        private float Warp(float p)
        {
            if (duration <= 0f) { return 0f; }
            return duration * EaseCurve.Evaluate(easeType, p / duration);
        }

        /// <summary>
        /// Plays the timeline from a to b: tweens reached start (taking their start values then),
        /// callbacks passed fire.
        /// </summary>
        private void Forward(float a, float b, bool isUpdate)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                Item it = _items[i];
                if (b < it.start) { break; }
                if (it.callback != null)
                {
                    if (isUpdate && (a < it.start || (!_entered && a <= it.start))) { Fire(it.callback); }
                }
                else
                {
                    Tween t = it.tween;
                    float full = t.FullDuration;
                    float local = System.Math.Min(b - it.start, full);
                    if (t.startupDone && t.FullPosition == local && (t.isComplete || local < full)) { continue; }
                    t.GoTo(local, isUpdate);
                }
                if (!active) { return; }
            }
            _entered = true;
        }

        /// <summary>
        /// Takes the started tweens back to timeline time b, latest first. No callbacks fire.
        /// </summary>
        private void Backward(float b)
        {
            for (int i = _items.Count - 1; 0 <= i; i--)
            {
                Tween t = _items[i].tween;
                if (t == null || !t.startupDone) { continue; }
                float full = t.FullDuration;
                float local = System.Math.Max(0f, System.Math.Min(b - _items[i].start, full));
                bool back = full <= 0f ? t.isComplete && b <= _items[i].start : local < t.FullPosition;
                if (back) { t.GoTo(local, false, false); }
                if (!active) { return; }
            }
        }
    }
}
