using UnityEngine;

/// <summary>
/// A behaviour of which one instance lives for the whole app, kept across scene loads. The first
/// one to wake is the instance; a later one removes itself. When the scene holds none, instance
/// makes one on an object of its own. Subclasses do their setup and teardown in DoAwake and
/// DoDestroy, which run for the instance only.
/// </summary>
public abstract class GlobalSingletonBehaviour<T> : MonoBehaviour where T : GlobalSingletonBehaviour<T> {
    protected static T _instance;

    public static T instance {
        get {
            if (_instance == null)
                new GameObject(typeof(T).Name).AddComponent<T>();
            return _instance;
        }
    }

    void Awake() {
        if (_instance != null && _instance != this) {
            Destroy(this);
            return;
        }
        _instance = (T)this;
        DontDestroyOnLoad(gameObject);
        DoAwake();
    }

    void OnDestroy() {
        if (_instance != this)
            return;
        DoDestroy();
        _instance = null;
    }

    protected virtual void DoAwake() {
    }

    protected virtual void DoDestroy() {
    }

    /// <summary>Shuts the singleton down: it is destroyed at once, or at the end of the frame.</summary>
    public void Release(bool immediate) {
        if (immediate)
            DestroyImmediate(this);
        else
            Destroy(this);
    }
}
