namespace RENNOVIA.Services.ReviewRequest {
    /// <summary>
    /// The bridge to the platform's review request: it opens the app's page in the store, where the
    /// player rates the app.
    /// </summary>
    public static class ReviewRequestProxy {
        public static void OpenReview() {
            MgCommonUtils.GetAppInStore(AppSettings.instance.appInfo.appId);
        }
    }
}
