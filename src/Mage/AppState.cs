using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The app's running state: the UI language, the UI views shown (one bit each), the container
/// they are made under, the lock on widgets, the parental gate and scene loading.
/// </summary>
public class AppState : GlobalSingletonBehaviour<AppState> {
    private MageAppUILang _currentLang;
    private GameObject _uiContainer;
    private ParentalGateService _parentalGate;

    protected override void DoAwake() {
        _currentLang = AppSettings.instance.ui.defaultLang;
    }

    /// <summary>The UI language; the default language of AppSettings until it is changed.</summary>
    public MageAppUILang currentLang {
        get { return _currentLang; }
        set { _currentLang = value; }
    }

    /// <summary>The language's code, e.g. "en".</summary>
    public string currentLangStr {
        get { return _currentLang.ConvertToString(); }
    }

    public MageAppUIViewMode uiViewMode { get; set; }

    public bool isShowUIView {
        get { return uiViewMode != MageAppUIViewMode.None; }
    }

    public bool isShowInAppUIView {
        get { return (uiViewMode & MageAppUIViewMode.InAppView) != 0; }
    }

    /// <summary>While set, widgets ignore touches.</summary>
    public bool lockWidgets { get; set; }

    /// <summary>The object UI views are made under; it lives with the app state.</summary>
    public GameObject uiContainer {
        get {
            if (_uiContainer == null) {
                _uiContainer = new GameObject("UIContainer");
                _uiContainer.transform.SetParent(transform, false);
            }
            return _uiContainer;
        }
    }

    public ParentalGateService parentalGateSvc {
        get {
            if (_parentalGate == null)
                _parentalGate = gameObject.AddComponent<ParentalGateService>();
            return _parentalGate;
        }
    }

    public void LoadScene(int sceneIndex) {
        SceneManager.LoadScene(sceneIndex);
    }

    /// <summary>Loads the banner scene, or the main scene when false.</summary>
    public void LoadScene(bool bannerScene) {
        AppSettings.SceneSettings scene = AppSettings.instance.scene;
        LoadScene(bannerScene ? scene.bannerIndex : scene.mainIndex);
    }

    /// <summary>No UI view shown and no widget locked.</summary>
    public void ResetState() {
        uiViewMode = MageAppUIViewMode.None;
        lockWidgets = false;
    }
}
