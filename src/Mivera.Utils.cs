using UnityEngine;

namespace Mivera
{
    /// <summary>
    /// Animator helpers: play a state at a speed from a normalized time, and stop.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Plays the state on the base layer; a speed of 0 holds the pose at normalizedTime.
        /// </summary>
        public static void Play(this Animator anim, string stateName, float speed = 1f, float normalizedTime = 0f)
        {
            if (anim == null) { return; }
            anim.speed = speed;
            anim.Play(stateName, 0, normalizedTime);
        }

        /// <summary>
        /// Stops the animation where it is; the next Play sets the speed again.
        /// </summary>
        public static void Stop(this Animator anim)
        {
            if (anim == null) { return; }
            anim.speed = 0f;
        }
    }
}
