// Stand-in for Unity's Component, Behaviour and MonoBehaviour (coroutines with WaitForSeconds and
// null, Invoke) and ScriptableObject. The engine's part that calls them is EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name { get => go.name; set => go.name = value; }

        public string tag { get => go.tag; set => go.tag = value; }

        /// <summary>
        /// In this stub, a tag that is not defined in the project is just compared as a string and
        /// gives false, unlike Unity, which reports an undefined tag as an error.
        /// </summary>
        public bool CompareTag(string tag) => go.tag == tag;

        public T GetComponent<T>() => go.GetComponent<T>();

        public Component GetComponent(Type type) => go.GetComponent(type);

        public Component GetComponent(string type) => go.GetComponent(type);

        public T[] GetComponents<T>() => go.GetComponents<T>();

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        /// <summary>The engine's own work for this component each frame (animation time, sound
        /// play time, ...); nothing for plain components.</summary>
        internal virtual void EngineUpdate(float deltaTime) { }

        /// <summary>Called by AddComponent, before Awake, for what the engine sets up on adding.</summary>
        internal virtual void Added() { }

        /// <summary>Called on a copy made by Instantiate, to copy engine state that must not be
        /// shared with the original.</summary>
        internal virtual void AfterCopy(Dictionary<Object, Object> map) { }

        internal override Object CloneObject()
        {
            var copy = (Component)base.CloneObject();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) EngineLoop.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<(string method, double time)> invokes = new List<(string, double)>();

        /// <summary>Runs the routine up to its first yield at once; the engine resumes it each
        /// frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines)
                if (c.routine == routine) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
        }

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.timeAsDouble + time));

        public void CancelInvoke() => invokes.Clear();

        public static void print(object message) => Debug.Log(message);

        internal override Object CloneObject()
        {
            var copy = (MonoBehaviour)base.CloneObject();
            copy.coroutines = new List<Coroutine>();
            copy.invokes = new List<(string, double)>();
            return copy;
        }
    }

    public class YieldInstruction
    {
        /// <summary>Called when a coroutine yields this; returns the test for resuming.</summary>
        internal virtual Func<bool> WaitFrom() => () => true;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;

        internal override Func<bool> WaitFrom()
        {
            double until = Time.timeAsDouble + seconds;
            return () => Time.timeAsDouble >= until - 1e-6;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        Func<bool> ready = () => true;
        readonly Stack<IEnumerator> nested = new Stack<IEnumerator>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            nested.Push(routine);
        }

        internal override Func<bool> WaitFrom() => () => done;

        /// <summary>Resumes the routine if what it waits for is over.</summary>
        internal void Step()
        {
            if (done || !ready()) return;
            while (true)
            {
                IEnumerator top = nested.Peek();
                if (!top.MoveNext())
                {
                    nested.Pop();
                    if (nested.Count == 0) { done = true; return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator inner && !(current is CustomYieldInstruction)) { nested.Push(inner); continue; }
                if (current is CustomYieldInstruction custom) ready = () => !custom.keepWaiting;
                else if (current is YieldInstruction wait) ready = wait.WaitFrom();
                else
                {
                    int frame = Time.frameCount;
                    ready = () => Time.frameCount > frame;
                }
                return;
            }
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset() { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => Create(type, null);

        /// <summary>Made, filled with its stored data if any, then sent Awake and OnEnable.</summary>
        internal static ScriptableObject Create(Type type, Action<ScriptableObject> load)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            load?.Invoke(so);
            EngineLoop.Send(so, "Awake");
            EngineLoop.Send(so, "OnEnable");
            return so;
        }
    }
}
