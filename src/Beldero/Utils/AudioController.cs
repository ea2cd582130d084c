using UnityEngine;

namespace Beldero.Utils
{
    /// <summary>
    /// The object the game's sounds play on: Audio gives each sound an AudioSource of its own
    /// here, and a source is removed once its sound has ended.
    /// </summary>
    public class AudioController : MonoBehaviourSingleton<AudioController>
    {
        void Update()
        {
            foreach (AudioSource source in GetComponents<AudioSource>())
            {
                if (!source.isPlaying)
                    Destroy(source);
            }
        }
    }
}
