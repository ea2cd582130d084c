// Stand-in for Unity's Animator and AnimatorStateInfo: the states and transitions its controller
// would hold are scene data (EngineLoop.AddAnimatorTransition); triggers set by the code lead
// from state to state as the engine loop advances. Nothing is posed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal readonly List<(string from, string to, string trigger, float seconds)> transitions = new List<(string, string, string, float)>();
        readonly HashSet<string> triggers = new HashSet<string>();
        string state;
        float stateTime;

        /// <summary>Kept until a transition from the current state takes it.</summary>
        public void SetTrigger(string name) => triggers.Add(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);

        /// <summary>Starts in the first state the transitions name; then takes one transition an
        /// update: the first whose trigger is set, or that leaves after the seconds played.</summary>
        internal override void EngineUpdate(float deltaTime)
        {
            if (transitions.Count == 0) return;
            state ??= transitions[0].from;
            stateTime += deltaTime;
            foreach (var t in transitions)
                if (t.from == state && (t.trigger == null ? stateTime >= t.seconds : triggers.Remove(t.trigger)))
                {
                    state = t.to;
                    stateTime = 0f;
                    return;
                }
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) => this.state = state;

        public bool IsName(string name) => state != null && state == name;
    }
}
