using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RENNOVIA.Services.DynamicLinks {
    /// <summary>
    /// The known sister apps and their identifiers, kept by the app links service (AppSettings holds
    /// one): a list with the version of the code it was made for, shipped in Resources, downloaded
    /// when a new version is announced and saved on the device, with a lookup by tag.
    /// </summary>
    [Serializable]
    public class AppsIdentifiersState {
        public const string assetName = "AppsIdentifiersState";

        /// <summary>The state's path in the storage service.</summary>
        public const string remoteResource = "dynamiclinks/" + assetName + ".json";

        private const string subPath = "Settings/";

        public int codeVersion;

        public List<AppIdentifierInfo> identifiers = new List<AppIdentifierInfo>();

        /// <summary>Each tag's first entry; RefreshTags builds it from identifiers.</summary>
        [NonSerialized]
        public Dictionary<string, AppIdentifierInfo> tagIdentifiers = new Dictionary<string, AppIdentifierInfo>();

        private static string savedPath {
            get { return Path.Combine(Application.persistentDataPath, assetName + ".json"); }
        }

        /// <summary>The state saved on the device, else the one shipped; its tags looked up.</summary>
        public static AppsIdentifiersState CreateDefaultInstance() {
            AppsIdentifiersState state = File.Exists(savedPath) ? CreateFromString(File.ReadAllText(savedPath)) : null;
            if (state == null) {
                TextAsset asset = Resources.Load<TextAsset>(subPath + assetName);
                state = asset != null ? CreateFromString(asset.text) : null;
            }
            if (state != null)
                state.RefreshTags();
            return state;
        }

        /// <summary>The state the JSON holds (its tags not looked up yet); null when it holds none.</summary>
        public static AppsIdentifiersState CreateFromString(string json) {
            AppsIdentifiersState state;
            try {
                state = JsonUtility.FromJson<AppsIdentifiersState>(json);
            }
            catch (Exception) {
                return null;
            }
            return state != null && state.identifiers != null ? state : null;
        }

        public bool isEqualVersion(int version) {
            return codeVersion == version;
        }

        public void RefreshTags() {
            tagIdentifiers = new Dictionary<string, AppIdentifierInfo>();
            foreach (AppIdentifierInfo info in identifiers) {
                if (!string.IsNullOrEmpty(info.tag) && !tagIdentifiers.ContainsKey(info.tag))
                    tagIdentifiers.Add(info.tag, info);
            }
        }

        /// <summary>Saves the state on the device for the next launch; false when it cannot.</summary>
        public bool SaveToFile() {
            try {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(savedPath, JsonUtility.ToJson(this));
                return true;
            }
            catch (Exception) {
                return false;
            }
        }
    }
}
