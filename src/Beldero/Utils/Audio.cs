using UnityEngine;

namespace Beldero.Utils
{
    /// <summary>A sound Audio started: the AudioSource that plays it, none for no clip.</summary>
    public struct PlayingSound
    {
        public AudioSource source;
    }

    /// <summary>
    /// Plays the game's sounds, each on an AudioSource of its own on the AudioController.
    /// </summary>
    public static class Audio
    {
        /// <summary>
        /// Plays the clip at the volume, at the speed (its pitch), looping when loop is set. The
        /// files always pass false, null and null for the fourth, sixth and seventh arguments and
        /// show nothing of what they do; here they do nothing.
        /// </summary>
        public static PlayingSound PlaySound(AudioClip clip, float volume = 1f, float speed = 1f, bool flag = false, bool loop = false, float? value = null, string key = null)
        {
            PlayingSound sound = new PlayingSound();
            if (clip == null)
                return sound;
            sound.source = AudioController.Instance.gameObject.AddComponent<AudioSource>();
            sound.source.clip = clip;
            sound.source.volume = volume;
            sound.source.pitch = speed;
            sound.source.loop = loop;
            sound.source.Play();
            return sound;
        }

        /// <summary>Stops the clip wherever it plays.</summary>
        public static void AbortSound(AudioClip clip)
        {
            if (clip == null)
                return;
            foreach (AudioSource source in AudioController.Instance.GetComponents<AudioSource>())
            {
                if (source.clip == clip)
                {
                    source.Stop();
                    Object.Destroy(source);
                }
            }
        }
    }
}
