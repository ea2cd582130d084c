using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The maker's extensions: dictionary reads and writes that never throw, enum names, child lookup
/// and log prefixes.
/// </summary>
public static class MgUnityExtension {
    /// <summary>The value for key, or defaultValue when the dictionary is null or lacks it.</summary>
    public static V SafeGet<K, V>(this Dictionary<K, V> dictionary, K key, V defaultValue) {
        V value;
        return dictionary != null && key != null && dictionary.TryGetValue(key, out value) ? value : defaultValue;
    }

    /// <summary>Adds the key or replaces its value.</summary>
    public static void SafeSet<K, V>(this Dictionary<K, V> dictionary, K key, V value) {
        dictionary[key] = value;
    }

    /// <summary>The value for key, else the value for defKey (the default entry), else default(V).</summary>
    public static V SafeGetByDefKey<K, V>(this Dictionary<K, V> dictionary, K key, K defKey) {
        return dictionary.SafeGet(key, dictionary.SafeGet(defKey, default(V)));
    }

    /// <summary>
    /// Gives every value of the enum K an entry holding value (keys already there are kept unless
    /// replace is set) and returns the dictionary.
    /// </summary>
    public static Dictionary<K, V> DefValueForEnumKey<K, V>(this Dictionary<K, V> dictionary, V value, bool replace = false) {
        foreach (K key in Enum.GetValues(typeof(K))) {
            if (replace || !dictionary.ContainsKey(key))
                dictionary[key] = value;
        }
        return dictionary;
    }

    /// <summary>The enum value's name, as the settings assets and remote keys spell it.</summary>
    public static string ConvertToString(this Enum value) {
        return value.ToString();
    }

    /// <summary>The enum value of that name, or the enum's first value when there is none.</summary>
    public static T ConvertToEnum<T>(string value) where T : struct {
        return ConvertToEnum(value, default(T));
    }

    /// <summary>The enum value of that name (case ignored), or defaultValue when there is none.</summary>
    public static T ConvertToEnum<T>(string value, T defaultValue) where T : struct {
        T result;
        return !string.IsNullOrEmpty(value) && Enum.TryParse(value, true, out result) && Enum.IsDefined(typeof(T), result) ? result : defaultValue;
    }

    /// <summary>The first descendant of that name, depth first (RZExtensions.GetChildByName), or null.</summary>
    public static GameObject FindChild(this GameObject go, string name) {
        return go.GetChildByName(name);
    }

    /// <summary>The message with the game time in front, for the log.</summary>
    public static string AddTime(this string message) {
        return "[" + Time.realtimeSinceStartup.ToString("F3", System.Globalization.CultureInfo.InvariantCulture) + "] " + message;
    }

    /// <summary>The language's ISO 639-1 code (its name); none gives "none".</summary>
    public static string ToISO639_1(this MageAppUILang lang) {
        return lang.ConvertToString();
    }

    /// <summary>The text as an analytics parameter value: never null, at most 100 characters.</summary>
    public static string ToUnityAnalytics(this string value) {
        if (value == null)
            return string.Empty;
        return value.Length > 100 ? value.Substring(0, 100) : value;
    }
}
