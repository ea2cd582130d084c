using UnityEngine;

/// <summary>
/// The framework's own persistent key store (bought products and the like), kept in PlayerPrefs
/// under its own prefix so that the game's keys of the same name stay apart.
/// </summary>
public class MgLocalPrefs {
    private const string prefix = "MgLocalPrefs/";

    private static MgLocalPrefs _instance;
    public static MgLocalPrefs instance {
        get { return _instance ?? (_instance = new MgLocalPrefs()); }
    }

    public bool HasKey(string key) {
        return PlayerPrefs.HasKey(prefix + key);
    }

    /// <summary>Reads the key into value; false, and value unchanged, when it is not there.</summary>
    public bool GetInt(string key, ref int value) {
        if (!HasKey(key))
            return false;
        value = PlayerPrefs.GetInt(prefix + key, value);
        return true;
    }

    public void SetInt(string key, int value) {
        PlayerPrefs.SetInt(prefix + key, value);
    }

    /// <summary>Writes the store out; PlayerPrefs writes everything, forced or not.</summary>
    public void Save(bool force) {
        PlayerPrefs.Save();
    }
}
