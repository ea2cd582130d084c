// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip: states by name with
// their time, speed and enabled flag, advanced by the engine loop; nothing is posed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        /// <summary>Scene data: the clip's length in seconds, given by the test or the start.</summary>
        public float length { get; set; }

        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal Animation owner;

        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public bool enabled { get; set; }
        public float length => clip.length;
        public WrapMode wrapMode { get; set; }

        public float normalizedTime
        {
            get => length == 0f ? 0f : time / length;
            set => time = value * length;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();

        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public AnimationClip GetClip(string name) => this[name]?.clip;

        public void AddClip(AnimationClip clip, string newName)
            => states.Add(new AnimationState { owner = this, name = newName, clip = clip, wrapMode = clip.wrapMode });

        /// <summary>Plays the named state from its start and stops the others.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in states)
                if (s != state) s.enabled = false;
            state.time = 0f;
            state.enabled = true;
            return true;
        }

        public bool isPlaying => states.Exists(s => s.enabled);

        public bool IsPlaying(string name) => this[name]?.enabled == true;

        public void Sample() { }

        public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();

        /// <summary>Playing states advance; one that is not looping stops and rewinds at its end.</summary>
        internal override void EngineUpdate(float deltaTime)
        {
            foreach (AnimationState s in states)
            {
                if (!s.enabled) continue;
                s.time += deltaTime * s.speed;
                WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                if (s.time >= s.length && mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
        }

        internal override void AfterCopy(Dictionary<Object, Object> map)
        {
            var copies = new List<AnimationState>();
            foreach (AnimationState s in states)
                copies.Add(new AnimationState { owner = this, name = s.name, clip = s.clip, time = s.time, speed = s.speed, enabled = s.enabled, wrapMode = s.wrapMode });
            states = copies;
        }
    }
}
