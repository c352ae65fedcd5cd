// Stand-in for DOTween (DG.Tweening): the shortcut tweens on Transform and Material.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens started from a Transform or Material (the tween's target).
    /// </summary>
    public static class ShortcutExtensions
    {
        /// <summary>Local position to the end value.</summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Target(Tweeners.Vector3To(() => target.localPosition, v => target.localPosition = v, endValue, duration, false), target);
        }

        /// <summary>Local x to the end value.</summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localPosition, p => target.localPosition = p, 0, endValue, duration);
        }

        /// <summary>Local y to the end value.</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localPosition, p => target.localPosition = p, 1, endValue, duration);
        }

        /// <summary>World position to the end value.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Target(Tweeners.Vector3To(() => target.position, v => target.position = v, endValue, duration, snapping), target);
        }

        /// <summary>World x to the end value.</summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.position, p => target.position = p, 0, endValue, duration);
        }

        /// <summary>World y to the end value.</summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.position, p => target.position = p, 1, endValue, duration);
        }

        /// <summary>Local scale to the end value.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Target(Tweeners.Vector3To(() => target.localScale, v => target.localScale = v, endValue, duration, false), target);
        }

        /// <summary>Local y scale to the end value.</summary>
        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale, s => target.localScale = s, 1, endValue, duration);
        }

        /// <summary>Local rotation to the end euler angles.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new RotateTweener(target, endValue, duration);
        }

        /// <summary>
        /// Jumps (local position) to the end value: numJumps arcs jumpPower high. A sequence, eased
        /// as a whole.
        /// </summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Sequence s = DOTween.Sequence();
            s.Insert(0f, new JumpTweener(target, endValue, jumpPower, numJumps, duration));
            s.target = target;
            s.easeType = Ease.OutQuad;
            return s;
        }

        /// <summary>Shakes the local scale and ends where it started.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return new ShakeScaleTweener(target, duration, strength, vibrato, randomness, fadeOut);
        }

        /// <summary>A float property of the material to the end value.</summary>
        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Target(Tweeners.FloatTo(() => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration), target);
        }

        /// <summary>The material's main colour to the end value.</summary>
        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Target(Tweeners.ColorTo(() => target.color, c => target.color = c, endValue, duration), target);
        }

        /// <summary>A colour property of the material to the end value.</summary>
        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return Target(Tweeners.ColorTo(() => target.GetColor(property), c => target.SetColor(property, c), endValue, duration), target);
        }

        internal static Tweener Target(Tweener t, object target)
        {
            t.target = target;
            return t;
        }

        /// <summary>One axis (0 x, 1 y) of a vector of the target to the end value.</summary>
        private static Tweener Axis(Transform target, Func<Vector3> getter, Action<Vector3> setter, int axis, float endValue, float duration)
        {
            return Target(Tweeners.FloatTo(() => axis == 0 ? getter().x : getter().y, v =>
            {
                Vector3 p = getter();
                if (axis == 0) { p.x = v; } else { p.y = v; }
                setter(p);
            }, endValue, duration), target);
        }
    }

    /// <summary>
    /// Tweens started from a SpriteRenderer (the tween's target).
    /// </summary>
    public static class ShortcutExtensions43
    {
        /// <summary>Colour to the end value.</summary>
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ShortcutExtensions.Target(Tweeners.ColorTo(() => target.color, c => target.color = c, endValue, duration), target);
        }

        /// <summary>Alpha to the end value.</summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ShortcutExtensions.Target(Tweeners.FloatTo(() => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration), target);
        }

        /// <summary>Drawn size (sliced or tiled sprite) to the end value.</summary>
        public static Tweener DOSize(this SpriteRenderer target, Vector2 endValue, float duration)
        {
            return ShortcutExtensions.Target(Tweeners.Vector2To(() => target.size, v => target.size = v, endValue, duration), target);
        }
    }
}
