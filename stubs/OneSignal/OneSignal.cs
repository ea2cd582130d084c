// Stand-in for the OneSignal push notification plug-in: StartInit's builder keeps the handler for
// an opened notification and sets it up at EndInit; the tags the app sends are kept, for
// EngineLoop.PushTags. There is no push service here: a notification is opened only by a test's or
// the start's own call (EngineLoop.OpenPush); one opened before EndInit is handed over then, as a
// notification that launched the app is.
using System.Collections.Generic;

public class OSNotificationPayload
{
    public string title, subtitle, body, bigPicture;
    public Dictionary<string, object> additionalData;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public static class OneSignal
{
    internal static NotificationOpened opened;
    internal static readonly List<OSNotificationOpenedResult> waiting = new List<OSNotificationOpenedResult>();
    internal static readonly Dictionary<string, string> tags = new Dictionary<string, string>();

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public class UnityBuilder
    {
        NotificationOpened handler;

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            this.handler = handler;
            return this;
        }

        /// <summary>How a notification shows while the app is in front: none comes here.</summary>
        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display) => this;

        /// <summary>Sets the handler up and hands it the notifications opened before.</summary>
        public void EndInit()
        {
            opened = handler;
            foreach (OSNotificationOpenedResult result in waiting.ToArray()) Open(result);
            waiting.Clear();
        }
    }

    public static UnityBuilder StartInit(string appId, string googleProjectNumber) => new UnityBuilder();

    public static void SendTag(string key, string value) => tags[key] = value;

    public static void SendTags(Dictionary<string, string> tags)
    {
        foreach (var tag in tags) SendTag(tag.Key, tag.Value);
    }

    internal static void Open(OSNotificationOpenedResult result)
    {
        if (opened == null) waiting.Add(result);
        else opened(result);
    }

    internal static void Clear()
    {
        opened = null;
        waiting.Clear();
        tags.Clear();
    }
}
