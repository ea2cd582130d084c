/*
 * Keeps a cache of which tagged apps are installed on the device, and opens an app, or its store
 * page, by tag. DoAwake loads a default AppsIdentifiersState, builds the cache with UpdateAppLinks
 * and subscribes to RemoteSettings updates. When the remote code version is positive and the
 * loaded state fails isEqualVersion, a coroutine downloads a JSON state. That state replaces the
 * current one only if it matches that version and saves to file. IsInstalled and OpenApp try a
 * tag's "-paid" variant before the plain tag, and OpenApp reports each outcome as an Analytics
 * custom event.
 */
using UnityEngine;
using UnityEngine.Analytics;
using RENNOVIA.Services.DynamicLinks;
using Unity3dAzure.StorageServices;
using System.Collections;
using System.Collections.Generic;

namespace RENNOVIA.Services.DynamicLinks
{
    public class AppsIdentifiersContoller : GlobalSingletonBehaviour<AppsIdentifiersContoller>
    {
        public const string uaAppLinkEvent = "0-DynamicTag-OpenAppLink";

        /// <summary>
        /// Public, but DoAwake overwrites it, so an Inspector value does not survive Awake;
        /// HandleRemoteUpdate builds its RemoteSettings key from it.
        /// </summary>
        public string _playerPrefPrefix;

        private AppsIdentifiersState _state;

        /// <summary>
        /// Maps tag to app info; UpdateAppLinks replaces it wholesale with the state's
        /// tagIdentifiers dictionary.
        /// </summary>
        private Dictionary<string, AppIdentifierInfo> _tagAppsInfo = new Dictionary<string, AppIdentifierInfo>();

        /// <summary>
        /// Cached tag-to-installed results; only tags from the state's identifiers list become
        /// keys, and the refresh paths only update existing keys.
        /// </summary>
        private Dictionary<string, bool> _appLinksInDevice = new Dictionary<string, bool>();

        private AppSettings.DynamicLinksSettings _dls;

        private const string paidAppSufix = "-paid";

        /// <summary>
        /// Returns false for an empty tag or one without app info, and otherwise asks the device
        /// about that app's appId.
        /// </summary>
        private bool CheckAppLinkInDevice (string tag) {

            if (string.IsNullOrEmpty(tag))
                return false;

            AppIdentifierInfo appInfo;
            if (_tagAppsInfo.TryGetValue(tag, out appInfo))
                return MgCommonUtils.IsAppInstalled(appInfo.appId);

            return false;
        }

        private void UpdateAppLinks () {

            // Runs before the null check, so the settings also receive null when there is no
            // state.
            _dls.appsIndetifersState = _state;

            // Cleared before the early return so entries from a previous state never linger.
            _appLinksInDevice.Clear();

            if (_state == null)
                return;

            // Must precede the loop, because CheckAppLinkInDevice looks tags up in _tagAppsInfo.
            _tagAppsInfo = _state.tagIdentifiers;

            List<AppIdentifierInfo> appIdentifiers = _state.identifiers;

            string bundleID = AppSettings.instance.appInfo.shortBundleId;
            bool appTagEmpty = string.IsNullOrEmpty(AppSettings.instance.appInfo.appTag);

            string appTag = null;
            string appTagFound = null;

            if (appIdentifiers != null) {

                for (int i = 0; i < appIdentifiers.Count; i++) {
                    appTag = appIdentifiers[i].tag;

                    // A tag repeated in the list is checked only at its first occurrence.
                    if (!_appLinksInDevice.ContainsKey(appTag))
                        _appLinksInDevice.Add(appTag, CheckAppLinkInDevice(appTag));

                    //
                    // Search Active App Tag
                    //
                    if (appTagEmpty && appTagFound == null)
                        if (appIdentifiers[i].shortBundleId == bundleID) {
                            appTagFound = appIdentifiers[i].tag;
                            AppSettings.instance.appInfo.UpdateAppTag(appTagFound);
                        }
                }
            }
        }

        public bool IsInstalled (string tag, bool forceCheck = true) {

            if (_state == null)
                return false;

            // "game" becomes "game-paid", while "game-paid" stays as it is, so tagIn equals tag
            // and the plain-tag checks below are skipped.
            string tagIn = !tag.EndsWith(paidAppSufix)
                ? tag + paidAppSufix
                : tag;
            
            bool isInstalled = false;
            // Re-queries the device and writes the result back into the cache, but only for tags
            // already cached; an uncached tag returns false without a check.
            if (forceCheck) {

                if (_appLinksInDevice.ContainsKey(tagIn)) {
                    isInstalled = CheckAppLinkInDevice(tagIn);
                    _appLinksInDevice[tagIn] = isInstalled;
                    if (isInstalled)
                        return isInstalled;
                }

                if (tagIn != tag && _appLinksInDevice.ContainsKey(tag)) {
                    isInstalled = CheckAppLinkInDevice(tag);
                    _appLinksInDevice[tag] = isInstalled;
                    return isInstalled;
                }

                return false;
            }

            // Without forceCheck only cached values are read: a true for the paid variant wins,
            // otherwise the plain tag's cached value is returned.
            if (_appLinksInDevice.TryGetValue(tagIn, out isInstalled))
                if (isInstalled)
                    return true;
            
            if (tagIn != tag && _appLinksInDevice.TryGetValue(tag, out isInstalled))
                return isInstalled;

            return false;
        }

        public bool OpenApp (string tag) {

            if (_state == null)
                return false;

            string tagPaidApp = !tag.EndsWith(paidAppSufix)
                ? tag + paidAppSufix
                : tag;

            AppIdentifierInfo appInfo;
            string appUri = null;

            //
            // Track Open AppLink Request
            //
            Dictionary<string, object> uaData = new Dictionary<string, object> {
                        { "action", "request" },
                        { "app", tag },
                        { "tag", tag}
            };
            Analytics.CustomEvent(uaAppLinkEvent, uaData);

            // An installed paid variant wins; an uninstalled one falls through to the plain tag.
            if (_tagAppsInfo.TryGetValue(tagPaidApp, out appInfo) &&
                MgCommonUtils.IsAppInstalled(appInfo.appId)) {

                appUri = MgCommonUtils.GetAppLocalUri(appInfo.appId);

                //
                // Track Open AppLink Success
                //
                uaData["action"] = "open";
                uaData["app"] = tagPaidApp;
                Analytics.CustomEvent(uaAppLinkEvent, uaData);

                SysUtilsProxy.OpenApp(appUri, false);
                return true;

            } else if (_tagAppsInfo.TryGetValue(tag, out appInfo)) {

                if (MgCommonUtils.IsAppInstalled(appInfo.appId)) {

                    appUri = MgCommonUtils.GetAppLocalUri(appInfo.appId);

                    //
                    // Track Open AppLink Success
                    //
                    uaData["action"] = "open";
                    Analytics.CustomEvent(uaAppLinkEvent, uaData);

                    SysUtilsProxy.OpenApp(appUri, false);
                    return true;

                } else {

                    //
                    // Track Open Store Request
                    //
                    uaData["action"] = "openStore";
                    Analytics.CustomEvent(uaAppLinkEvent, uaData);
                    // Sending the user to the store still counts as handled, so the method returns
                    // true, and a cached entry for the tag is marked not installed.
                    MgCommonUtils.GetAppInStore(appInfo.appId);
                    if (_appLinksInDevice.ContainsKey(tag))
                        _appLinksInDevice[tag] = false;
                    return true;
                }

            }

            //
            // Track Unknown Event
            //
            uaData["action"] = "requestFailed";
            Analytics.CustomEvent(uaAppLinkEvent, uaData);

            return false;
        }
        
        public void RefreshAppLinks () {
            if (_appLinksInDevice == null)
                return;
            
            // The keys are copied first, because assigning into the dictionary while enumerating
            // its Keys would invalidate that enumeration.
            string[] appLinksNames = new string[_appLinksInDevice.Keys.Count];
            _appLinksInDevice.Keys.CopyTo(appLinksNames, 0);
            
            foreach (string tag in appLinksNames)
                _appLinksInDevice[tag] = CheckAppLinkInDevice(tag);
        }

        #region Component

        private UnityEngine.RemoteSettings.UpdatedEventHandler remoteUpdateHandler;

        private void HandleRemoteUpdate () {

            // A missing key leaves -1, and zero or a negative version never triggers a download.
            int codeVersion = -1;
            string codeVersionKey = _playerPrefPrefix + "_codeVersion";
            if (RemoteSettings.HasKey(codeVersionKey))
                codeVersion = RemoteSettings.GetInt(codeVersionKey);

            if (codeVersion > 0) {
                // The loaded state already has this version, so nothing is fetched.
                if (_state != null && _state.isEqualVersion(codeVersion))
                    return;
                else
                    StartCoroutine(AsyncRemoteUpdateAppLinks(codeVersion));
            }
        }

        IEnumerator AsyncRemoteUpdateAppLinks (int newCodeVersion) {

            string fileName = AppsIdentifiersState.assetName + ".json";
            string configResource = AppsIdentifiersState.remoteResource;

            var client = new StorageServiceClient(
                "YOUR_STORAGE_ACCOUNT",
                "YOUR_STORAGE_ACCESS_KEY"
            );

            int contentLength = 0;

            var headers = new Dictionary<string, string> {
                {"Content-Type", "json"},
                {"x-ms-blob-content-disposition", string.Format("attachment; filename=\"{0}\"",fileName)}
            };

            var request = Auth.CreateAuthorizedStorageRequest(client, Method.GET, configResource, null, headers, contentLength);

            // The coroutine resumes only when the request has finished.
            yield return request.request.SendWebRequest();

            if (request.request.isDone && string.IsNullOrEmpty(request.request.error)) {
                AppsIdentifiersState state = AppsIdentifiersState.CreateFromString(request.request.downloadHandler.text);
                // The download must carry exactly the version announced by RemoteSettings and must
                // save to file; otherwise it is dropped and the current state stays.
                if (state != null && state.isEqualVersion(newCodeVersion))
                    if (state.SaveToFile()) {
                        _state = state;
                        // RefreshTags runs before UpdateAppLinks, which reads
                        // _state.tagIdentifiers.
                        _state.RefreshTags();
                        UpdateAppLinks();
                    }
            }
            // Reached on both the success and the error path.
            request.request.Dispose();

            yield break;
        }

        //
        // Component Life Cycle
        //

        protected override void DoAwake ()
        {
            // The state and _dls must be set before UpdateAppLinks, which writes into _dls. The
            // prefix must be set before any remote update reads it.
            _state = AppsIdentifiersState.CreateDefaultInstance();
            _dls = AppSettings.instance.dynamicLinks;

            _playerPrefPrefix = MgCommonUtils.GetTypeToPlayerPrefs<AppsIdentifiersState>();

            UpdateAppLinks();

            //
            // Update Remote
            //

            remoteUpdateHandler = new UnityEngine.RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);
            // The delegate is kept in a field so DoDestroy can remove the same instance.
            RemoteSettings.Updated += remoteUpdateHandler;
        }

        protected override void DoDestroy ()
        {
            if (remoteUpdateHandler != null)
                RemoteSettings.Updated -= remoteUpdateHandler;
        }

        #endregion
    }
}
