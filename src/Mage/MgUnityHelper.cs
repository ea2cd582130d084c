using UnityEngine;

public static class MgUnityHelper {
    /// <summary>The platform the app runs on: iOS on an iPhone, Android elsewhere.</summary>
    public static MageAppPlatform platform {
        get { return Application.platform == RuntimePlatform.IPhonePlayer ? MageAppPlatform.ios : MageAppPlatform.android; }
    }

    /// <summary>
    /// The settings asset Resources holds at subPath + name; ext is the asset file's extension in
    /// the project, which Resources paths leave out. A missing asset throws.
    /// </summary>
    public static T CreateFromResources<T>(string subPath, string name, string ext = ".asset") where T : ScriptableObject {
        T asset = Resources.Load<T>(subPath + name);
        if (asset == null)
            throw new System.IO.FileNotFoundException("No asset Resources/" + subPath + name + ext);
        return asset;
    }
}
