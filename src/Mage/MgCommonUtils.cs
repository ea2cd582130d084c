using System;
using UnityEngine;

public static class MgCommonUtils {
    /// <summary>
    /// The version in a bundle version string ("1.2" or "1.2.3.4"), with the parts left out as 0;
    /// 0.0.0.0 when it is no version.
    /// </summary>
    public static Version GetAppVersion(string version) {
        Version v;
        if (!Version.TryParse(version, out v))
            return new Version(0, 0, 0, 0);
        return new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
    }

    /// <summary>The store's version code of a version: two digits for each part after the first.</summary>
    public static int GetAppBundleCode(Version version) {
        return ((version.Major * 100 + version.Minor) * 100 + Math.Max(version.Build, 0)) * 100 + Math.Max(version.Revision, 0);
    }

    /// <summary>The asset bundles' version code: the revision does not change the content.</summary>
    public static int GetAssetBundleCode(Version version) {
        return (version.Major * 100 + version.Minor) * 100 + Math.Max(version.Build, 0);
    }

    /// <summary>The app's page in the platform's store.</summary>
    public static string GetAppStoreUri(string bundleId) {
        return MgUnityHelper.platform == MageAppPlatform.ios
            ? "itms-apps://itunes.apple.com/app/" + bundleId
            : "market://details?id=" + bundleId;
    }

    /// <summary>Opens the app's page in the store.</summary>
    public static void GetAppInStore(string appId) {
        Application.OpenURL(GetAppStoreUri(appId));
    }

    /// <summary>The address that opens the app: its URL scheme, which is its app id.</summary>
    public static string GetAppLocalUri(string appId) {
        return appId + "://";
    }

    public static bool IsAppInstalled(string appId) {
        return SysUtilsProxy.AppIsInstalled(GetAppLocalUri(appId));
    }

    /// <summary>The prefix of the PlayerPrefs keys a type keeps its state under.</summary>
    public static string GetTypeToPlayerPrefs<T>() {
        return typeof(T).FullName + ".";
    }

    /// <summary>The prefab at that Resources path, or null when there is none.</summary>
    public static GameObject LoadCustomizePrefab(string path) {
        return Resources.Load(path) as GameObject;
    }
}
