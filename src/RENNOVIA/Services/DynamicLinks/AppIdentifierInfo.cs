using System;

namespace RENNOVIA.Services.DynamicLinks {
    /// <summary>
    /// A sister app: its tag (push tags and app links name it by this; a "-paid" suffix marks the
    /// paid edition), its app id (also its URL scheme) and its short bundle id.
    /// </summary>
    [Serializable]
    public class AppIdentifierInfo {
        public string tag;
        public string appId;
        public string shortBundleId;
    }
}
