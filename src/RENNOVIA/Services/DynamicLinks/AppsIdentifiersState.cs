namespace RENNOVIA.Services.DynamicLinks {
    /// <summary>
    /// The known sister apps and their identifiers, kept by the app links service (AppSettings holds
    /// one). Its members come with the app links service's files.
    /// </summary>
    public class AppsIdentifiersState { }
}
