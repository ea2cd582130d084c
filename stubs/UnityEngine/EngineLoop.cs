// The engine's own part, for the start and the tests only (nothing under src/ calls it): the live
// scene, the order in which Unity calls a component's messages, one frame at a time, and the
// state the engine would hold (input, screen size, assets, scenes), fed from outside.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object target, double time)> pendingDestroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        static int? pendingScene;
        internal static double levelLoadTime;
        static readonly List<Action> serviceAnswers = new List<Action>();

        /// <summary>Work the plug-ins have the engine do each frame after the coroutines (tweens):
        /// each step takes the frame's time and is dropped when it answers false.</summary>
        internal static readonly List<Func<float, bool>> steps = new List<Func<float, bool>>();

        /// <summary>Exceptions thrown by the scripts' messages; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>The addresses Application.OpenURL was given, oldest first.</summary>
        public static IReadOnlyList<string> OpenedUrls => Application.openedUrls;

        /// <summary>What PlayerPrefs holds.</summary>
        public static IReadOnlyDictionary<string, object> Prefs => PlayerPrefs.values;

        /// <summary>The named properties a material holds.</summary>
        public static IReadOnlyDictionary<string, object> MaterialProperties(Material material) => material.properties;

        public static IEnumerable<string> MaterialKeywords(Material material) => material.keywords;

        /// <summary>Runs one frame as the engine does: the answers services owe, Start for
        /// components that have not started, Update, coroutines and Invoke calls that are due, the
        /// plug-ins' steps (tweens), the engine's own component work, LateUpdate, OnGUI, the frame's
        /// Destroy calls and a scene load; then time advances.</summary>
        public static void Frame(float deltaTime = 1f / 60)
        {
            Action[] answers = serviceAnswers.ToArray();
            serviceAnswers.Clear();
            foreach (Action answer in answers) Guard(answer);
            Time.unscaledDelta = deltaTime;
            Time.delta = deltaTime * Time.timeScale;
            List<Component> live = LiveComponents();
            foreach (Component c in live)
                if (c is MonoBehaviour mb && IsRunning(mb) && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            foreach (Component c in live)
                if (c is MonoBehaviour mb && mb.started && IsRunning(mb)) Send(mb, "Update");
            foreach (Component c in live)
                if (c is MonoBehaviour mb && !mb.destroyed) RunCoroutines(mb);
            foreach (Func<float, bool> step in steps.ToArray()) Guard(() => { if (!step(Time.delta)) steps.Remove(step); });
            foreach (Component c in live)
                if (c is Behaviour b && IsRunning(b) || !(c is Behaviour) && !c.destroyed && c.gameObject.activeInHierarchy)
                    c.EngineUpdate(Time.delta);
            foreach (string message in new[] { "LateUpdate", "OnGUI" })
                foreach (Component c in live)
                    if (c is MonoBehaviour mb && mb.started && IsRunning(mb)) Send(mb, message);
            foreach (var pending in pendingDestroys.ToArray())
                if (pending.time <= Time.now + 1e-6)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.target);
                }
            if (pendingScene is int index)
            {
                pendingScene = null;
                foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToArray()) DestroyNow(go);
                SceneManager.active = new Scene { name = SceneManager.scenes[index], buildIndex = index };
                levelLoadTime = Time.now + Time.delta;
            }
            Time.now += Time.delta;
            Time.unscaledNow += deltaTime;
            Time.frameCount++;
            Input.heldLastFrame.Clear();
            Input.heldLastFrame.UnionWith(Input.held);
        }

        /// <summary>Empties the scene and clears time, input, prefs, assets, scenes and the
        /// plug-ins' global state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            pendingDestroys.Clear();
            pendingScene = null;
            serviceAnswers.Clear();
            steps.Clear();
            Errors.Clear();
            Time.now = Time.unscaledNow = levelLoadTime = 0;
            Time.delta = Time.unscaledDelta = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Input.held.Clear();
            Input.heldLastFrame.Clear();
            Input.pointer = Vector3.zero;
            SetScreen(1024, 768);
            PlayerPrefs.values.Clear();
            // Loaded assets are unloaded, so the settings singletons that keep one load it afresh.
            foreach (Object asset in Resources.assets.Values) asset.destroyed = true;
            Resources.assets.Clear();
            RemoteSettings.Clear();
            Messenger.eventTable.Clear();
            Application.openedUrls.Clear();
            Application.platform = RuntimePlatform.Android;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Purchasing.UnityPurchasing.owned.Clear();
            Analytics.Analytics.events.Clear();
            OneSignal.Clear();
            NativeDevice.installed.Clear();
            SetScenes("Scene");
            HutongGames.PlayMaker.FsmVariables.GlobalVariables = new HutongGames.PlayMaker.FsmVariables();
        }

        // The state the engine would hold, fed from outside.

        public static Vector3 MousePosition { get => Input.pointer; set => Input.pointer = value; }

        /// <summary>Holds or releases a mouse button (or a touch, for button 0); the next frame
        /// sees the press or the release.</summary>
        public static void SetMouseButton(int button, bool held) => SetKey(KeyCode.Mouse0 + button, held);

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input.held.Add(key);
            else Input.held.Remove(key);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetPlatform(RuntimePlatform platform) => Application.platform = platform;

        /// <summary>What Resources.Load(path) answers.</summary>
        public static void SetAsset(string path, Object asset) => Resources.assets[path] = asset;

        /// <summary>A value the remote settings service brings; Updated is raised as after a fetch.</summary>
        public static void SetRemoteSetting(string key, object value)
        {
            RemoteSettings.values[key] = value;
            RemoteSettings.RaiseUpdated();
        }

        /// <summary>The network's state; there is one until this takes it away.</summary>
        public static NetworkReachability InternetReachability { get => Application.internetReachability; set => Application.internetReachability = value; }

        /// <summary>A test's own purchase: the billing account owns the product, so the store
        /// gives it a receipt and processes its purchase. No start, setting or data calls this.</summary>
        public static void MarkBought(string productId) => Purchasing.UnityPurchasing.owned.Add(productId);

        /// <summary>The analytics events sent, oldest first, with their data as sent.</summary>
        public static IReadOnlyList<(string name, IDictionary<string, object> data)> AnalyticsEvents => Analytics.Analytics.events;

        /// <summary>The user opens a push notification: the push plug-in hands it to the app's
        /// handler, at once or when its init ends.</summary>
        public static void OpenPush(OSNotificationPayload payload)
            => OneSignal.Open(new OSNotificationOpenedResult { notification = new OSNotification { payload = payload } });

        /// <summary>The tags the app sent the push service.</summary>
        public static IReadOnlyDictionary<string, string> PushTags => OneSignal.tags;

        /// <summary>An app installed on the device beside this one, by its URL scheme.</summary>
        public static void InstallApp(string urlScheme) => NativeDevice.installed.Add(urlScheme);

        /// <summary>The scenes of the build, by index; the first becomes the active one.</summary>
        public static void SetScenes(params string[] names)
        {
            SceneManager.scenes = names;
            SceneManager.active = new Scene { name = names[0], buildIndex = 0 };
        }

        /// <summary>Scene data: in the animator's controller, a transition from one state to
        /// another on the trigger, or, with no trigger, once the state has played the seconds; the
        /// first state named is the one it starts in.</summary>
        public static void AddAnimatorTransition(Animator animator, string from, string to, string trigger, float seconds = 0f)
            => animator.transitions.Add((from, to, trigger, seconds));

        /// <summary>A press of the mouse on the object: if it has an enabled collider, its scripts
        /// get OnMouseDown, as Unity sends it.</summary>
        public static void Click(GameObject go)
        {
            if (go.GetComponents<Collider>().Any(c => c.enabled)) SendMessage(go, "OnMouseDown");
        }

        /// <summary>A message the engine sends the running scripts of an object, such as
        /// OnTriggerEnter2D(collider) when a body enters its trigger, or OnMouseDown.</summary>
        public static void SendMessage(GameObject target, string message, params object[] args)
        {
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
                if (IsRunning(mb)) Send(mb, message, args);
        }

        // The engine's side of the stand-ins.

        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>The live objects, roots in creation order, each followed by its children.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            var ordered = new List<GameObject>();
            void Walk(Transform t)
            {
                ordered.Add(t.gameObject);
                foreach (Transform child in t.children) Walk(child);
            }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) Walk(go.transform);
            return ordered;
        }

        internal static int RootIndex(Transform t) => objects.Where(o => o.transform.parent == null).ToList().IndexOf(t.gameObject);

        static List<Component> LiveComponents()
            => SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components).ToList();

        static bool IsRunning(Behaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        static void RunCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in mb.coroutines.ToArray()) Guard(c.Step);
            mb.coroutines.RemoveAll(c => c.done);
            foreach (var due in mb.invokes.Where(i => i.time <= Time.now + 1e-6).ToArray())
            {
                mb.invokes.Remove(due);
                Send(mb, due.method);
            }
        }

        /// <summary>Awake, then OnEnable if the component is enabled.</summary>
        internal static void Wake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed) Send(c, "OnEnable");
        }

        /// <summary>The object (and its active children) became active or inactive in the
        /// hierarchy: wake or enable their components, or disable them and stop their coroutines.</summary>
        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (active && !c.awoken) Wake(c);
                else if (c is Behaviour b && b.enabled && c.awoken) Send(b, active ? "OnEnable" : "OnDisable");
                if (!active && c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
        }

        internal static void ScheduleDestroy(Object target, float t)
        {
            if (!ReferenceEquals(target, null)) pendingDestroys.Add((target, Time.now + t));
        }

        internal static void DestroyNow(Object target)
        {
            if (ReferenceEquals(target, null) || target.destroyed) return;
            if (target is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                DestroyTree(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (target is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.enabled && c.awoken && c.gameObject.activeInHierarchy) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (!(target is Component)) target.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c.awoken) Send(c, "OnDestroy");
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void LoadScene(int index) => pendingScene = index;

        /// <summary>A service's answer (billing, ...), which comes back at the start of the next
        /// frame, not within the call that asked.</summary>
        internal static void AnswerLater(Action answer) => serviceAnswers.Add(answer);

        /// <summary>Calls the component's method of that name, whatever its access, as Unity sends
        /// a message; an IEnumerator Start runs as a coroutine. An exception is logged.</summary>
        internal static void Send(Object target, string message, params object[] args)
        {
            var key = (target.GetType(), message, args.Length);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            if (method == null) return;
            Guard(() =>
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            });
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                Errors.Add(inner);
                Debug.LogException(inner);
            }
        }
    }
}
