// Stand-in for PlayMaker's Fsm, FsmState, FsmEvent, FsmStateAction and FsmTime: named states of
// ordered actions with transitions (event name -> state name), run by PlayMakerFSM each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        public FsmEvent(string name) => Name = name;

        public string Name { get; }

        public override string ToString() => Name;
    }

    public static class FsmTime
    {
        public static float RealtimeSinceStartup => Time.realtimeSinceStartup;
    }

    public abstract class FsmStateAction
    {
        internal bool bound;

        public Fsm Fsm { get; internal set; }

        public GameObject Owner { get; internal set; }

        public bool Finished { get; internal set; }

        public virtual void Reset() { }

        public virtual void OnEnter() { }

        /// <summary>
        /// Only OnUpdate runs each frame in this stub. PlayMaker's actions also have OnFixedUpdate
        /// and OnLateUpdate, which are neither declared nor called here.
        /// </summary>
        public virtual void OnUpdate() { }

        public virtual void OnExit() { }

        public virtual void OnGUI() { }

        /// <summary>The action is done; when all of a state's actions are, FINISHED fires.</summary>
        public void Finish() => Finished = true;

        public Coroutine StartCoroutine(IEnumerator routine) => Fsm.Owner.StartCoroutine(routine);

        public void StopCoroutine(Coroutine routine) => Fsm.Owner.StopCoroutine(routine);

        public void LogWarning(string text) => Debug.LogWarning(text);

        public static void Destroy(Object obj) => Object.Destroy(obj);

        public void LogError(string text) => Debug.LogError(text);
    }

    public class FsmState
    {
        readonly Dictionary<string, string> transitions = new Dictionary<string, string>();

        public FsmState(Fsm fsm, string name, FsmStateAction[] actions)
        {
            Fsm = fsm;
            Name = name;
            Actions = actions;
        }

        public Fsm Fsm { get; }

        public string Name { get; }

        public FsmStateAction[] Actions { get; internal set; }

        /// <summary>The state to go to when the event fires here (the editor's transition).</summary>
        public FsmState AddTransition(string eventName, string toState)
        {
            transitions[eventName] = toState;
            return this;
        }

        internal string TransitionFor(string eventName) => transitions.TryGetValue(eventName, out string to) ? to : null;

        internal FsmState Copy(Fsm fsm, Func<FsmStateAction, FsmStateAction> copyAction)
        {
            var copy = new FsmState(fsm, Name, Actions.Select(copyAction).ToArray());
            foreach (var t in transitions) copy.transitions[t.Key] = t.Value;
            return copy;
        }

        internal void Enter()
        {
            foreach (FsmStateAction a in Actions)
            {
                a.Fsm = Fsm;
                a.Owner = Fsm.GameObject;
                a.Finished = false;
                Fsm.Bind(a);
            }
            foreach (FsmStateAction a in Actions)
            {
                a.OnEnter();
                if (Fsm.ActiveState != this) return;
            }
            CheckFinished();
        }

        internal void Update()
        {
            foreach (FsmStateAction a in Actions)
            {
                if (a.Finished) continue;
                a.OnUpdate();
                if (Fsm.ActiveState != this) return;
            }
            CheckFinished();
        }

        void CheckFinished()
        {
            if (Actions.All(a => a.Finished)) Fsm.Event("FINISHED");
        }
    }

    public class Fsm
    {
        readonly List<FsmState> states = new List<FsmState>();
        readonly List<DelayedEvent> delayedEvents = new List<DelayedEvent>();

        public string Name { get; set; } = "FSM";

        public MonoBehaviour Owner { get; internal set; }

        public GameObject GameObject => Owner == null ? null : Owner.gameObject;

        public string OwnerName => GameObject == null ? "" : GameObject.name;

        public FsmVariables Variables { get; internal set; } = new FsmVariables();

        public FsmState[] States => states.ToArray();

        public FsmState ActiveState { get; private set; }

        public string ActiveStateName => ActiveState?.Name ?? "";

        /// <summary>Adds a state, as the editor does; the first one is the start state.</summary>
        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            var state = new FsmState(this, name, actions);
            states.Add(state);
            return state;
        }

        public FsmState GetState(string name) => states.Find(s => s.Name == name);

        internal void Start()
        {
            if (ActiveState == null && states.Count > 0) SwitchState(states[0]);
        }

        internal void Update()
        {
            foreach (DelayedEvent e in delayedEvents.ToArray()) e.Update();
            delayedEvents.RemoveAll(e => e.sent);
            ActiveState?.Update();
        }

        internal void OnGUI()
        {
            if (ActiveState == null) return;
            foreach (FsmStateAction a in ActiveState.Actions) a.OnGUI();
        }

        /// <summary>Takes the active state's transition for the event at once; an event with no
        /// transition, or no event, changes nothing.</summary>
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null) Event(fsmEvent.Name);
        }

        public void Event(string eventName)
        {
            // In the scene every FSM has started by the time another one sends it an event.
            if (ActiveState == null && Owner != null && Owner.isActiveAndEnabled) Start();
            // Only the active state's own transitions are looked up. PlayMaker also has global
            // transitions, which are taken from any state; this stub has none.
            string to = ActiveState?.TransitionFor(eventName);
            FsmState target = to == null ? null : GetState(to);
            if (target != null) SwitchState(target);
        }

        /// <summary>To every FSM on the target's GameObject; no target means this FSM.</summary>
        public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
        {
            if (eventTarget == null || eventTarget.target == FsmEventTarget.EventTarget.Self)
            {
                Event(fsmEvent);
                return;
            }
            // This sends to every PlayMakerFSM on that GameObject. PlayMaker's event targets also
            // include a named FSM, a single FSM component and a broadcast to all FSMs, which this
            // stub's target cannot express.
            GameObject go = GetOwnerDefaultTarget(eventTarget.gameObject);
            if (go == null) return;
            foreach (PlayMakerFSM f in go.GetComponents<PlayMakerFSM>()) f.Fsm.Event(fsmEvent);
        }

        /// <summary>Sends the event to the target once delay seconds of game time have passed,
        /// checked at this FSM's updates.</summary>
        public DelayedEvent DelayedEvent(FsmEventTarget eventTarget, FsmEvent fsmEvent, float delay)
        {
            var delayed = new DelayedEvent(this, eventTarget, fsmEvent, delay);
            delayedEvents.Add(delayed);
            return delayed;
        }

        void SwitchState(FsmState target)
        {
            FsmState old = ActiveState;
            if (old != null)
                foreach (FsmStateAction a in old.Actions) a.OnExit();
            ActiveState = target;
            target.Enter();
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null) return null;
            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject.Value;
        }

        /// <summary>What PlayMaker does when it loads an action: unset variable fields get a
        /// variable (None where the field takes only variables), and named ones are pointed at
        /// this FSM's variable of that name, or the global one, or a new one here.</summary>
        internal void Bind(FsmStateAction action)
        {
            if (action.bound) return;
            action.bound = true;
            foreach (FieldInfo f in action.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                bool variableOnly = f.GetCustomAttributes<UIHintAttribute>().Any(h => h.hint == UIHint.Variable);
                object value = f.GetValue(action);
                if (typeof(NamedVariable).IsAssignableFrom(f.FieldType))
                    f.SetValue(action, BindVariable((NamedVariable)value, f.FieldType, variableOnly));
                else if (f.FieldType == typeof(FsmOwnerDefault))
                {
                    var od = (FsmOwnerDefault)value ?? new FsmOwnerDefault();
                    od.GameObject = (FsmGameObject)BindVariable(od.GameObject, typeof(FsmGameObject), false);
                    f.SetValue(action, od);
                }
                else if (f.FieldType.IsArray && typeof(NamedVariable).IsAssignableFrom(f.FieldType.GetElementType()))
                {
                    Array array = (Array)value ?? Array.CreateInstance(f.FieldType.GetElementType(), 0);
                    for (int i = 0; i < array.Length; i++)
                        array.SetValue(BindVariable((NamedVariable)array.GetValue(i), f.FieldType.GetElementType(), variableOnly), i);
                    f.SetValue(action, array);
                }
                else if (f.FieldType.IsArray && f.FieldType.GetElementType() == typeof(FsmOwnerDefault) && value == null)
                    f.SetValue(action, new FsmOwnerDefault[0]);
            }
        }

        NamedVariable BindVariable(NamedVariable v, Type type, bool variableOnly)
        {
            if (v == null)
            {
                v = (NamedVariable)Activator.CreateInstance(type);
                v.UseVariable = variableOnly;
                return v;
            }
            if (!v.UseVariable || string.IsNullOrEmpty(v.Name)) return v;
            NamedVariable shared = Variables.Find(v.Name, type) ?? FsmVariables.GlobalVariables.Find(v.Name, type);
            if (shared != null) return shared;
            Variables.Add(v);
            return v;
        }

        /// <summary>A copy for an instantiated FSM: its own actions and variables, references into
        /// the copied hierarchy pointed at the copies.</summary>
        internal Fsm Copy(Dictionary<Object, Object> map)
        {
            var copy = new Fsm { Name = Name };
            foreach (FsmState s in states) copy.states.Add(s.Copy(copy, a => CopyAction(a, map)));
            return copy;
        }

        static FsmStateAction CopyAction(FsmStateAction action, Dictionary<Object, Object> map)
        {
            var copy = (FsmStateAction)Activator.CreateInstance(action.GetType());
            foreach (FieldInfo f in action.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.DeclaringType != typeof(FsmStateAction)) f.SetValue(copy, CopyValue(f.GetValue(action), map));
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is NamedVariable v)
            {
                var c = (NamedVariable)Activator.CreateInstance(v.GetType());
                c.Name = v.Name;
                c.UseVariable = v.UseVariable;
                c.RawValue = v is FsmArray a ? ((object[])a.Values.Clone()).Select(x => Object.RemapValue(x, map)).ToArray() : Object.RemapValue(v.RawValue, map);
                return c;
            }
            if (value is FsmOwnerDefault od)
                return new FsmOwnerDefault { OwnerOption = od.OwnerOption, GameObject = (FsmGameObject)CopyValue(od.GameObject, map) };
            if (value is Array array && !array.GetType().GetElementType().IsPrimitive)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            return Object.RemapValue(value, map);
        }
    }
}
