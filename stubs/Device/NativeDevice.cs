// Stand-in for the device's native side, which the framework's SysUtilsProxy asks (its plug-in on
// the phone): a plain phone, Android API level 26 and no TV, with no other app installed until a
// test or the start installs one by its URL scheme (EngineLoop.InstallApp).
using System.Collections.Generic;

public static class NativeDevice
{
    internal static readonly HashSet<string> installed = new HashSet<string>();

    public static int apiLevel => 26;

    public static bool isTV => false;

    /// <summary>Whether an installed app answers the address ("scheme://..." or the bare scheme).</summary>
    public static bool CanOpen(string uri)
    {
        int end = uri.IndexOf("://");
        return installed.Contains(end < 0 ? uri : uri.Substring(0, end));
    }
}
