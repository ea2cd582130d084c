using UnityEngine;

namespace Beldero.Utils
{
    /// <summary>
    /// Plays legacy animations together with their sounds.
    /// </summary>
    public static class Anim
    {
        /// <summary>
        /// Plays the clip on the object's Animation at the speed and wrap mode, and the sound, if
        /// one is given, at audioVolume and the same speed, looping when loop is set. The files
        /// always pass false for the fourth argument and show nothing of what it does; here it
        /// does nothing.
        /// </summary>
        public static void PlayWithSound(GameObject obj, string clipName, float speed, bool flag, WrapMode wrapMode, float audioVolume, AudioClip sound, bool loop)
        {
            Animation animation = obj.GetComponent<Animation>();
            AnimationState state = animation == null ? null : animation[clipName];
            if (state == null)
                return;
            state.speed = speed;
            state.wrapMode = wrapMode;
            animation.Play(clipName);
            Audio.PlaySound(sound, audioVolume, speed, false, loop);
        }
    }
}
