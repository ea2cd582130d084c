using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The framework's bridge to the device's native services. Off a device there is no native side
/// to ask: no other app is installed, the machine is no TV and has no Android API level (0), and
/// the free disk space is this machine's.
/// </summary>
public static class SysUtilsProxy {
    public static bool AppIsInstalled(string uri) {
        return false;
    }

    /// <summary>Opens the app at uri (its URL scheme); the flag is the native side's.</summary>
    public static void OpenApp(string uri, bool flag) {
        Application.OpenURL(uri);
    }

    public static int apiLevel {
        get { return 0; }
    }

    public static bool isTV {
        get { return false; }
    }

    /// <summary>Free space where the app is stored, in MB.</summary>
    public static long freeDiskSpace {
        get { return new DriveInfo(Path.GetPathRoot(AppContext.BaseDirectory)).AvailableFreeSpace / (1024 * 1024); }
    }
}
