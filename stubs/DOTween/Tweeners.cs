// Stand-in for DOTween (DG.Tweening): the value tweeners behind the shortcuts (float, vectors,
// colour, rotation, shake, jump).
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Tween of a value read and written through a getter and setter; the start value is read when
    /// the tween starts. Relative: the end is start + given end.
    /// </summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly T _endValue;
        private readonly Func<T, T, T> _add;
        private readonly Func<T, T, float, T> _lerp;
        private T _start;
        private T _end;

        internal ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, T> add, Func<T, T, float, T> lerp)
            : base(duration, Ease.OutQuad)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _add = add;
            _lerp = lerp;
        }

        internal override void Capture()
        {
            _start = _getter();
            _end = isRelative ? _add(_start, _endValue) : _endValue;
        }

        internal override void Apply(float eased)
        {
            _setter(_lerp(_start, _end, eased));
        }
    }

    /// <summary>
    /// Local rotation by euler angles; the shortest way unless relative (then by the angles given).
    /// </summary>
    internal sealed class RotateTweener : Tweener
    {
        private readonly Transform _tf;
        private readonly Vector3 _endValue;
        private Vector3 _start;
        private Vector3 _change;

        internal RotateTweener(Transform tf, Vector3 endValue, float duration) : base(duration, Ease.OutQuad)
        {
            _tf = tf;
            _endValue = endValue;
            target = tf;
        }

        internal override void Capture()
        {
            _start = _tf.localEulerAngles;
            _change = isRelative ? _endValue : new Vector3(
                Tweeners.DeltaAngle(_start.x, _endValue.x),
                Tweeners.DeltaAngle(_start.y, _endValue.y),
                Tweeners.DeltaAngle(_start.z, _endValue.z));
        }

        internal override void Apply(float eased)
        {
            _tf.localEulerAngles = _start + _change * eased;
        }
    }

    /// <summary>
    /// Shake of the local scale: random steps around the start that (with fadeOut) shrink, ending
    /// back at the start.
    /// </summary>
    internal sealed class ShakeScaleTweener : Tweener
    {
        private readonly Transform _tf;
        private readonly float _strength;
        private readonly int _vibrato;
        private readonly float _randomness;
        private readonly bool _fadeOut;
        private Vector3 _start;
        private Vector3[] _offsets;

        internal ShakeScaleTweener(Transform tf, float duration, float strength, int vibrato, float randomness, bool fadeOut)
            : base(duration, Ease.Linear)
        {
            _tf = tf;
            _strength = strength;
            _vibrato = vibrato;
            _randomness = randomness;
            _fadeOut = fadeOut;
            target = tf;
        }

        internal override void Capture()
        {
            _start = _tf.localScale;
            int count = Math.Max(2, (int)(_vibrato * duration));
            _offsets = new Vector3[count + 1];
            _offsets[0] = Vector3.zero;
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < count; i++)
            {
                if (1 < i) { angle = angle - 180f + UnityEngine.Random.Range(-_randomness, _randomness); }
                float power = _fadeOut ? _strength * (count - i) / count : _strength;
                double rad = angle * Math.PI / 180.0;
                _offsets[i] = new Vector3((float)Math.Cos(rad) * power, (float)Math.Sin(rad) * power, 0f);
            }
            _offsets[count] = Vector3.zero;
        }

        internal override void Apply(float eased)
        {
            int count = _offsets.Length - 1;
            float p = eased * count;
            int i = Math.Min((int)p, count - 1);
            float f = p - i;
            _tf.localScale = _start + _offsets[i] + (_offsets[i + 1] - _offsets[i]) * f;
        }
    }

    /// <summary>
    /// Local jump: x and z move straight to the end, y arcs numJumps times jumpPower high while it
    /// eases to the end's height.
    /// </summary>
    internal sealed class JumpTweener : Tweener
    {
        private readonly Transform _tf;
        private readonly Vector3 _endValue;
        private readonly float _jumpPower;
        private readonly int _numJumps;
        private Vector3 _start;
        private Vector3 _end;

        internal JumpTweener(Transform tf, Vector3 endValue, float jumpPower, int numJumps, float duration)
            : base(duration, Ease.Linear)
        {
            _tf = tf;
            _endValue = endValue;
            _jumpPower = jumpPower;
            _numJumps = Math.Max(1, numJumps);
            target = tf;
        }

        internal override void Capture()
        {
            _start = _tf.localPosition;
            _end = isRelative ? _start + _endValue : _endValue;
        }

        internal override void Apply(float eased)
        {
            int halves = _numJumps * 2;
            float h = eased * halves;
            int k = Math.Min((int)h, halves - 1);
            float f = h - k;
            float hop = _jumpPower * EaseCurve.Evaluate(Ease.OutQuad, k % 2 == 0 ? f : 1f - f);
            _tf.localPosition = new Vector3(
                _start.x + (_end.x - _start.x) * eased,
                _start.y + hop + (_end.y - _start.y) * EaseCurve.Evaluate(Ease.OutQuad, eased),
                _start.z + (_end.z - _start.z) * eased);
        }
    }

    /// <summary>
    /// Factories of the value tweeners.
    /// </summary>
    internal static class Tweeners
    {
        internal static Tweener FloatTo(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(getter, setter, endValue, duration,
                (a, b) => a + b,
                (a, b, t) => a + (b - a) * t);
        }

        internal static Tweener Vector3To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            return new ValueTweener<Vector3>(getter, setter, endValue, duration,
                (a, b) => a + b,
                (a, b, t) => snapping ? Round(a + (b - a) * t) : a + (b - a) * t);
        }

        internal static Tweener Vector2To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(getter, setter, endValue, duration,
                (a, b) => a + b,
                (a, b, t) => a + (b - a) * t);
        }

        internal static Tweener ColorTo(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            return new ValueTweener<Color>(getter, setter, endValue, duration,
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
        }

        /// <summary>Shortest signed turn from one angle to another (-180..180).</summary>
        internal static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (180f < d) { d -= 360f; }
            if (d < -180f) { d += 360f; }
            return d;
        }

        private static Vector3 Round(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }
    }
}
