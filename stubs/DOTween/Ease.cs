// Stand-in for DOTween (DG.Tweening): the ease types src names, with their curves, and RotateMode.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Ease curve of a tween (the Sine, Quad, Cubic and Quart families).
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
    }

    /// <summary>
    /// How a rotation tween reaches its end angles.
    /// </summary>
    public enum RotateMode
    {
        /// <summary>Shortest way, never beyond 360 degrees (relative tweens turn by the given angles).</summary>
        Fast,
    }

    /// <summary>
    /// Ease curves: 0..1 progress to eased 0..1.
    /// </summary>
    internal static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) { return 0f; }
            if (t >= 1f) { return 1f; }
            double x = t;
            switch (ease)
            {
                case Ease.InSine: return (float)(1.0 - Math.Cos(x * Math.PI / 2.0));
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2.0);
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * x) - 1.0));
                case Ease.InQuad: return (float)(x * x);
                case Ease.OutQuad: return (float)(-x * (x - 2.0));
                case Ease.InOutQuad: return (float)(x < 0.5 ? 2.0 * x * x : 1.0 - Math.Pow(-2.0 * x + 2.0, 2.0) / 2.0);
                case Ease.InCubic: return (float)(x * x * x);
                case Ease.OutCubic: return (float)(1.0 + Math.Pow(x - 1.0, 3.0));
                case Ease.InOutCubic: return (float)(x < 0.5 ? 4.0 * x * x * x : 1.0 - Math.Pow(-2.0 * x + 2.0, 3.0) / 2.0);
                case Ease.InQuart: return (float)(x * x * x * x);
                case Ease.OutQuart: return (float)(1.0 - Math.Pow(1.0 - x, 4.0));
                case Ease.InOutQuart: return (float)(x < 0.5 ? 8.0 * x * x * x * x : 1.0 - Math.Pow(-2.0 * x + 2.0, 4.0) / 2.0);
                default: return t;
            }
        }
    }
}
