// Stand-in for Unity's RemoteSettings: there is no server here, so each read answers the default
// the code passes (0 or "" without one), unless a value was set through
// EngineLoop.SetRemoteSetting, which also raises Updated as a fetch that brings values does.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        internal static void RaiseUpdated() => Updated?.Invoke();

        internal static void Clear()
        {
            values.Clear();
            Updated = null;
        }

        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);

        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);

        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
    }
}
