using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The framework's bridge to the device's native services (NativeDevice): the apps installed, the
/// Android API level, whether it is a TV; the free disk space is this machine's.
/// </summary>
public static class SysUtilsProxy {
    /// <summary>Whether an installed app answers the address (its URL scheme).</summary>
    public static bool AppIsInstalled(string uri) {
        return NativeDevice.CanOpen(uri);
    }

    /// <summary>Opens the app at uri (its URL scheme); the flag is the native side's.</summary>
    public static void OpenApp(string uri, bool flag) {
        Application.OpenURL(uri);
    }

    public static int apiLevel {
        get { return NativeDevice.apiLevel; }
    }

    public static bool isTV {
        get { return NativeDevice.isTV; }
    }

    /// <summary>Free space where the app is stored, in MB.</summary>
    public static long freeDiskSpace {
        get { return new DriveInfo(Path.GetPathRoot(AppContext.BaseDirectory)).AvailableFreeSpace / (1024 * 1024); }
    }
}
