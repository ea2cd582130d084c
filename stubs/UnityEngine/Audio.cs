// Stand-in for Unity's AudioClip and AudioSource: a clip is a name and a length; a source keeps
// its settings and its play state, which the engine loop advances. Nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Scene data: the clip's length in seconds, given by the test or the start.</summary>
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float played;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool isPlaying { get; private set; }

        /// <summary>The clip from its start; with no clip nothing plays.</summary>
        public void Play()
        {
            played = 0f;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            played = 0f;
            isPlaying = false;
        }

        /// <summary>The clip plays on at its pitch (game time scale aside, as audio does); at its
        /// end it stops, unless it loops.</summary>
        internal override void EngineUpdate(float deltaTime)
        {
            if (!isPlaying) return;
            played += Time.unscaledDeltaTime * Mathf.Abs(pitch);
            if (played < clip.length) return;
            if (!loop) Stop();
            else if (clip.length > 0f) played %= clip.length;
        }
    }
}
