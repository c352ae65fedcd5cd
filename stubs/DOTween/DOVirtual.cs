// Stand-in for DOTween (DG.Tweening): DOVirtual, tweens without a target (delayed calls, floats).
namespace DG.Tweening
{
    /// <summary>
    /// Delayed calls and virtual float tweens.
    /// </summary>
    public static class DOVirtual
    {
        /// <summary>
        /// Calls back after a delay (again after each loop when looped). By default it ignores
        /// Time.timeScale.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence s = DOTween.Sequence();
            s.AppendInterval(delay);
            s.onStepComplete = callback;
            s.isIndependentUpdate = ignoreTimeScale;
            return s;
        }

        /// <summary>
        /// Tweens a float from one value to another, handing each value to the callback.
        /// </summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return Tweeners.FloatTo(() => value, x => { value = x; onVirtualUpdate(x); }, to, duration);
        }
    }
}
