// Stand-in for Unity's engine services: Time, Random, Input, Screen, SleepTimeout, Application,
// PlayerPrefs (in memory), Resources (assets fed through EngineLoop, settings assets and text
// assets read from JSON), JsonUtility and Debug (to the console). EngineLoop feeds and advances
// them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaledNow;
        internal static float delta, unscaledDelta;

        public static float deltaTime => delta;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float time => (float)now;
        public static double timeAsDouble => now;
        public static float unscaledTime => (float)unscaledNow;
        /// <summary>Engine time that ignores timeScale; no wall clock, so runs repeat.</summary>
        public static float realtimeSinceStartup => (float)unscaledNow;
        public static float timeSinceLevelLoad => (float)(now - EngineLoop.levelLoadTime);
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Random
    {
        internal static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        /// <summary>min inclusive, max exclusive; min when they are equal, and (max, min] when
        /// max &lt; min, as Unity counts down from min.</summary>
        public static int Range(int min, int max) => max == min ? min : max > min ? rng.Next(min, max) : min - rng.Next(0, min - max);

        [Obsolete("Use Random.Range instead")]
        public static int RandomRange(int min, int max) => Range(min, max);

        /// <summary>Both ends inclusive; the arguments may come in either order.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        public static float value => (float)(rng.Next(0, 0x1000001) / (double)0x1000000);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
            }
        }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    /// <summary>Reads the state EngineLoop holds: what is held now, and what changed since the
    /// last frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldLastFrame = new HashSet<KeyCode>();
        internal static Vector3 pointer;

        public static Vector3 mousePosition => pointer;

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldLastFrame.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldLastFrame.Contains(key);

        /// <summary>Nothing counts as pressed or released until the next change.</summary>
        public static void ResetInputAxes()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
        }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        internal static readonly List<string> openedUrls = new List<string>();

        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;

        [Obsolete("Use SceneManager.GetActiveScene().name")]
        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;

        /// <summary>Opens nothing; the address is kept for EngineLoop.OpenedUrls.</summary>
        public static void OpenURL(string url) => openedUrls.Add(url);

        /// <summary>A network is there (EngineLoop.InternetReachability may take it away), though
        /// nothing beyond this machine answers.</summary>
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The app's own folder for its files: a folder of this run's in the temporary
        /// folder, made by whoever writes there first.</summary>
        public static string persistentDataPath => Path.Combine(Path.GetTempPath(), "persistent-" + Environment.ProcessId);
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        public static void Save() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;

        internal override Func<bool> WaitFrom() => () => isDone;
    }

    /// <summary>Assets come from the table EngineLoop.SetAsset fills; a ScriptableObject (or a
    /// TextAsset) with no entry is read from Resources/&lt;path&gt;.json beside the running
    /// program.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (assets.TryGetValue(path, out Object asset)) return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (systemTypeInstance == typeof(TextAsset) && File.Exists(file))
                return assets[path] = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            if (!typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) || !File.Exists(file)) return null;
            return assets[path] = ScriptableObject.Create(systemTypeInstance, so =>
            {
                Newtonsoft.Json.JsonConvert.PopulateObject(File.ReadAllText(file), so, SerializedFields.Settings);
                so.name = Path.GetFileName(path);
            });
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        /// <summary>The loaded objects of that type: assets, shaders, and the scene's objects and
        /// their components.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
            => assets.Values.Concat(Shader.loaded).Concat(EngineLoop.SceneObjects().SelectMany(go => go.components.Prepend<Object>(go)))
                .OfType<T>().Distinct().ToArray();
    }

    /// <summary>A text file among the assets.</summary>
    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    /// <summary>Objects to and from JSON as Unity serializes them: their public and
    /// [SerializeField] fields.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, SerializedFields.Settings);

        public static string ToJson(object obj) => Newtonsoft.Json.JsonConvert.SerializeObject(obj, SerializedFields.Settings);
    }

    /// <summary>What Unity stores of an asset: public fields and [SerializeField] ones, no
    /// properties.</summary>
    class SerializedFields : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        internal static readonly Newtonsoft.Json.JsonSerializerSettings Settings = new Newtonsoft.Json.JsonSerializerSettings { ContractResolver = new SerializedFields() };

        protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
        {
            var fields = new List<System.Reflection.MemberInfo>();
            for (Type t = objectType; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), true)) fields.Add(f);
            return fields;
        }

        protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.Readable = property.Writable = true;
            return property;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }
}
