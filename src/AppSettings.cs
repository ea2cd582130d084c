/// <summary>
/// Holds the app-wide configuration as a FullInspector ScriptableObject, grouped into nested
/// serializable settings classes for app identity, scenes, push, app links, DLC, cross-promotion,
/// IAP, UI and effects. FullInspector's category, order and margin attributes lay these out in the
/// inspector. The static instance property loads the platform-specific asset from Resources on
/// first use and falls back to a blank instance if loading throws. Most per-edition values live in
/// dictionaries keyed by MageAppType and are read through properties that index by AppInformation's
/// active app type, so that one value decides which product name, version, bundle id and push
/// settings are returned. A few values come from outside the asset: multitouch from the project
/// platform settings, and two promo delays from Unity RemoteSettings when a key is present.
/// </summary>
public class AppSettings : FullInspector.BaseScriptableObject<FullInspector.FullSerializerSerializer> {
    private const string appConfigFolderPath = "Assets/AppConfig/";

    /// <summary>
    /// Base asset name; assetFullName passes it to the platform naming helper, so the file that is
    /// loaded differs per active platform.
    /// </summary>
    private const string assetName = "AppSettings";

    /// <summary>
    /// Resources subfolder that instance loads the asset from.
    /// </summary>
    private const string subPath = "Settings/";

    private const string bundleVersionPattern = "^([\\d\\.]+)$";

    /// <summary>
    /// Cache for instance. Once it holds a non-null object, later reads return that object without
    /// touching Resources again.
    /// </summary>
    private static AppSettings _instance;

    [FullInspector.InspectorMargin(16)]
    [FullInspector.InspectorHeader("Параметры Application")]
    [FullInspector.InspectorCategory("App Info")]
    [FullInspector.InspectorOrder(1d)]
    [FullInspector.ShowInInspector]
    public AppSettings.AppInformation appInfo;

    [FullInspector.InspectorMargin(12)]
    [FullInspector.InspectorDivider]
    [FullInspector.InspectorHeader("Multi Touch")]
    [FullInspector.InspectorOrder(48d)]
    [FullInspector.InspectorTooltip("для поддержки проектов без мультитач")]
    [FullInspector.InspectorCategory("App Info")]
    [FullInspector.ShowInInspector]
    public bool usingInputMT {
        get {
            // The project platform settings are fetched on first read and kept in
            // _prjActivePlatformSettings, so later changes to the active platform are not picked
            // up by this object.
            if (_prjActivePlatformSettings == null) {
                _prjActivePlatformSettings = PrjSettings.instance.activePlatformSettings;
            }

            return _prjActivePlatformSettings.usingInputMT;
        }
    }

    [FullInspector.InspectorMargin(12)]
    [FullInspector.InspectorDivider]
    [FullInspector.InspectorHeader("Active Runtime Platform")]
    [FullInspector.InspectorCategory("App Info")]
    [FullInspector.NotSerialized]
    [FullInspector.InspectorOrder(49d)]
    [FullInspector.InspectorCategory("Services")]
    [FullInspector.ShowInInspector]
    public MageAppPlatform activePlatform {
        // Recomputed from the helper on every read. NotSerialized keeps FullInspector from storing
        // it in the asset.
        get { return MgUnityHelper.platform; }
    }

    [FullInspector.InspectorMargin(20)]
    [FullInspector.InspectorHeader("Конфигурация сцен")]
    [FullInspector.InspectorCategory("Scene")]
    [FullInspector.InspectorDivider]
    [FullInspector.InspectorOrder(50d)]
    [FullInspector.InspectorTooltip("Параметры конфигурации сцен")]
    [FullInspector.ShowInInspector]
    public AppSettings.SceneSettings scene;

    [FullInspector.InspectorHidePrimary]
    [System.ObsoleteAttribute("use field: scene")]
    public AppSettings.SceneSettings Scene {
        get { return scene; }
    }

    [FullInspector.InspectorHeader("Fuzzy logic")]
    [FullInspector.InspectorCategory("Services")]
    [FullInspector.InspectorOrder(21.2)]
    [FullInspector.InspectorMargin(20)]
    [FullInspector.ShowInInspector]
    public AppSettings.FuzzyRunServicesSettings fuzzyRunServices;

    [FullInspector.InspectorHidePrimary]
    [UnityEngine.SerializeField]
    private System.Collections.Generic.Dictionary<MageAppType, AppSettings.PNSSettings> _pnsList;

    public AppSettings.PNSSettings pns {
        // Indexes with the Dictionary indexer, so the map must hold an entry for
        // appInfo.activeAppType. A missing key throws KeyNotFoundException rather than returning
        // null.
        get { return _pnsList[appInfo.activeAppType]; }
    }

    [FullInspector.InspectorName("PNSList")]
    [FullInspector.InspectorHeader("Push Notification Service")]
    [FullInspector.InspectorCategory("Services")]
    [FullInspector.InspectorOrder(10.3)]
    [FullInspector.InspectorMargin(20)]
    [FullInspector.ShowInInspector]
    public System.Collections.Generic.Dictionary<MageAppType, AppSettings.PNSSettings> pnsList {
        // Returns the stored dictionary itself, so callers that add or change entries also change
        // what pns returns. Only the setter is private.
        get { return _pnsList; }
        private set { _pnsList = value; }
    }

    [FullInspector.InspectorHidePrimary]
    [UnityEngine.SerializeField]
    private System.Collections.Generic.Dictionary<string, AppSettings.AppDomainSettings> _appDomains;

    [FullInspector.InspectorMargin(20)]
    [FullInspector.InspectorHeader("AppLinks - ссылки для перекрестного продвижения")]
    [FullInspector.InspectorCategory("Services")]
    [FullInspector.InspectorOrder(10.1)]
    [FullInspector.ShowInInspector]
    public System.Collections.Generic.Dictionary<string, AppSettings.AppDomainSettings> appDomain {
        get { return _appDomains; }
        private set { _appDomains = value; }
    }

    [FullInspector.InspectorHeader("Downloadable content(DLC)")]
    [FullInspector.InspectorCategory("Services")]
    [FullInspector.InspectorMargin(20)]
    [FullInspector.InspectorOrder(10d)]
    [FullInspector.InspectorName("DLC")]
    [FullInspector.ShowInInspector]
    public AppSettings.DLCSettings dlc;

    [FullInspector.InspectorHidePrimary]
    [System.ObsoleteAttribute("use field: dlc")]
    public AppSettings.DLCSettings DLC {
        get { return dlc; }
    }

    [FullInspector.InspectorName("CP")]
    [FullInspector.InspectorHeader("Cross-promotion service (CP)")]
    [FullInspector.InspectorCategory("Services")]
    [FullInspector.InspectorOrder(20.1)]
    [FullInspector.InspectorMargin(20)]
    [FullInspector.ShowInInspector]
    public AppSettings.CPSettings cp;

    [FullInspector.InspectorHidePrimary]
    [System.ObsoleteAttribute("use field: cp")]
    public AppSettings.CPSettings CP {
        get { return cp; }
    }

    /// <summary>
    /// Defaults to true, so a fresh asset refreshes app links after returning from pause unless
    /// this is turned off.
    /// </summary>
    [FullInspector.InspectorTooltip("При выходе из фона обновлять статус AppLinks")]
    [FullInspector.InspectorCategory("Services")]
    [FullInspector.InspectorOrder(10.11)]
    [FullInspector.ShowInInspector]
    public bool refreshAppLinksWhenOnPause = true;

    [FullInspector.InspectorHeader("DynamicLinks Settings ")]
    [FullInspector.InspectorCategory("Services")]
    [FullInspector.InspectorOrder(21.1)]
    [FullInspector.InspectorMargin(20)]
    [FullInspector.InspectorName("Dynamic Links")]
    [FullInspector.ShowInInspector]
    public AppSettings.DynamicLinksSettings dynamicLinks;

    [FullInspector.InspectorName("IAP")]
    [FullInspector.InspectorHeader("IAP: in-app purchases")]
    [FullInspector.InspectorCategory("Services")]
    [FullInspector.InspectorOrder(10.2)]
    [FullInspector.InspectorMargin(20)]
    [FullInspector.ShowInInspector]
    public AppSettings.IAPSettings iap;

    [FullInspector.InspectorHidePrimary]
    [System.ObsoleteAttribute("use field: iap")]
    public AppSettings.IAPSettings IAP {
        get { return iap; }
    }

    [FullInspector.InspectorName("UI")]
    [FullInspector.InspectorHeader("Параметры UI: язык, Resources, UIView")]
    [FullInspector.InspectorCategory("UI")]
    [FullInspector.InspectorOrder(30d)]
    [FullInspector.InspectorMargin(20)]
    [FullInspector.ShowInInspector]
    public AppSettings.UISettings ui;

    [FullInspector.InspectorHidePrimary]
    [System.ObsoleteAttribute("use field: ui")]
    public AppSettings.UISettings UI {
        get { return ui; }
    }

    [FullInspector.InspectorHeader("Параметры Effects: fading")]
    [FullInspector.InspectorOrder(30.1)]
    [FullInspector.InspectorCategory("UI")]
    [FullInspector.InspectorMargin(20)]
    [FullInspector.ShowInInspector]
    public AppSettings.EffectSettings effect;

    [FullInspector.InspectorHidePrimary]
    [System.ObsoleteAttribute("use field: effect")]
    public AppSettings.EffectSettings Effect {
        get { return effect; }
    }

    [FullInspector.InspectorMargin(20)]
    [FullInspector.InspectorHeader("Cross promotion")]
    [FullInspector.InspectorName("Promo")]
    [FullInspector.InspectorCategory("Services")]
    [FullInspector.InspectorOrder(30d)]
    [FullInspector.ShowInInspector]
    public AppSettings.PromoSettings promo;

    private static string assetNameSuffix {
        get { return PrjSettings.GetAssetNameToActivePlatform(string.Empty); }
    }

    /// <summary>
    /// Full asset name for the active platform. instance uses it together with subPath and the
    /// ".asset" extension.
    /// </summary>
    public static string assetFullName {
        get { return PrjSettings.GetAssetNameToActivePlatform(assetName); }
    }

    public static AppSettings instance {
        get {
            // The whole load is inside try, so any exception from CreateFromResources is absorbed
            // here instead of reaching the caller.
            try {
                // If the loader returns null without throwing, _instance stays null and the next
                // read tries to load again.
                if (_instance == null) {
                    _instance = MgUnityHelper.CreateFromResources<AppSettings>(subPath, assetFullName, ".asset");
                }
            }
            catch (System.Exception) {
                // The fallback is a fresh in-memory object built by CreateInstance, holding only
                // field initializers. It is cached like a loaded asset, so loading is not retried
                // after a failure.
                _instance = UnityEngine.ScriptableObject.CreateInstance<AppSettings>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Cache filled lazily by usingInputMT and never cleared by this class.
    /// </summary>
    private PrjSettings.PrjPlatformSettings _prjActivePlatformSettings;

    /// <summary>
    /// Cross-promotion behaviour settings: icon and banner presets, the container position, and two
    /// delays that RemoteSettings can override at runtime.
    /// </summary>
    [System.Serializable]
    public class PromoSettings {

        [FullInspector.InspectorCollapsedFoldout]
        [FullInspector.InspectorOrder(1.4)]
        [FullInspector.ShowInInspector]
        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Настройки поведения иконки по умолчанию.")]
        [FullInspector.InspectorMargin(20)]
        public AppSettings.PromoSettings.PromoIconSettings iconSettings;

        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Настройки поведения баннера.")]
        [FullInspector.InspectorCollapsedFoldout]
        [FullInspector.InspectorOrder(1.5)]
        [FullInspector.InspectorMargin(20)]
        [FullInspector.ShowInInspector]
        public AppSettings.PromoSettings.PromoBannerSettings bannerSettings;

        /// <summary>
        /// Seconds to wait before loading the bundles for a new language. Defaults to 60 and is
        /// used only when RemoteSettings has no value for its key.
        /// </summary>
        [FullInspector.InspectorMargin(5)]
        [FullInspector.InspectorOrder(0.2)]
        [UnityEngine.SerializeField]
        [FullInspector.InspectorComment(FullInspector.CommentType.None, "(сек) Время ожидания перед загрузкой бандлов нового языка.")]
        [FullInspector.ShowInInspector]
        private int _loadNewLangDelay = 60;

        /// <summary>
        /// Seconds to wait before unloading unused promo bundles. Defaults to 120 and is used only
        /// when RemoteSettings has no override.
        /// </summary>
        [FullInspector.InspectorOrder(0.3)]
        [UnityEngine.SerializeField]
        [FullInspector.InspectorMargin(5)]
        [FullInspector.InspectorComment(FullInspector.CommentType.None, "(сек) Время ожидания перед удалением неиспользуемых бандлов.")]
        [FullInspector.ShowInInspector]
        private int _unloadUnusedPromoDelay = 120;

        /// <summary>
        /// Default world position of the promo container, far from the origin at (-10000, -10000,
        /// 10000).
        /// </summary>
        [FullInspector.InspectorOrder(0.1)]
        [FullInspector.InspectorMargin(5)]
        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Позиция контейнера, в котором хранится встречка. В эту же позицию встречка выгружается по умолчанию.")]
        [FullInspector.ShowInInspector]
        public UnityEngine.Vector3 containerPosition = new UnityEngine.Vector3(-10000f, -10000f, 10000f);

        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Включить аналитику по сбору данных о частоте смены языка.")]
        [FullInspector.ShowInInspector]
        [FullInspector.InspectorMargin(5)]
        [FullInspector.InspectorOrder(0.4)]
        public bool enableLangChangeAnalytics = true;

        /// <summary>
        /// Checks RemoteSettings first, so a remote value always beats the serialized one. For
        /// example, with no remote key this returns 60, and with the key set to 30 it returns 30.
        /// </summary>
        public int loadNewLangDelay {
            get {
                if (UnityEngine.RemoteSettings.HasKey(RENNOVIA.Services.CrossPromotion.CrossConstants.loadNewLangDelayRSKey)) {
                    return UnityEngine.RemoteSettings.GetInt(RENNOVIA.Services.CrossPromotion.CrossConstants.loadNewLangDelayRSKey);
                }
                else {
                    return _loadNewLangDelay;
                }
            }
        }

        /// <summary>
        /// Same lookup as loadNewLangDelay but read as a float. The int fallback widens implicitly,
        /// so the default 120 comes back as 120f.
        /// </summary>
        public float unloadUnusedPromoDelay {
            get {
                if (UnityEngine.RemoteSettings.HasKey(RENNOVIA.Services.CrossPromotion.CrossConstants.unloadUnusedPromoDelayRSKey)) {
                    return UnityEngine.RemoteSettings.GetFloat(RENNOVIA.Services.CrossPromotion.CrossConstants.unloadUnusedPromoDelayRSKey);
                }
                else {
                    return _unloadUnusedPromoDelay;
                }
            }
        }

        /// <summary>
        /// Defaults applied to promo icons: animation preset, touch effect, and whether copies
        /// start enabled and animating.
        /// </summary>
        [System.Serializable]
        public class PromoIconSettings {

            [FullInspector.InspectorComment(FullInspector.CommentType.None, "Настройки анимации префаба по умолчанию.")]
            [FullInspector.InspectorMargin(20)]
            [FullInspector.InspectorCollapsedFoldout]
            [FullInspector.ShowInInspector]
            public AppSettings.PromoSettings.PromoPrefabAnimationSettings animation;

            [FullInspector.ShowInInspector]
            [FullInspector.InspectorMargin(20)]
            [FullInspector.InspectorComment(FullInspector.CommentType.None, "Параметры эффекта нажатия на иконку.")]
            [FullInspector.InspectorCollapsedFoldout]
            public TouchEffectParameters touchEffect;

            [FullInspector.InspectorMargin(5)]
            [FullInspector.InspectorComment(FullInspector.CommentType.None, "Создавать копии иконок во включенном состоянии.")]
            [FullInspector.ShowInInspector]
            public bool autoEnable = true;

            [FullInspector.InspectorComment(FullInspector.CommentType.None, "Автоматически запускать анимацию при создании иконки.")]
            [FullInspector.ShowInInspector]
            [FullInspector.InspectorMargin(5)]
            public bool autoRunAnimation = true;
        }

        /// <summary>
        /// Animation preset shared by icons and banners. autoIntro, autoBackground, minDelay and
        /// maxDelay start from the cross-promotion constants rather than literals.
        /// </summary>
        [System.Serializable]
        public class PromoPrefabAnimationSettings {

            [FullInspector.ShowInInspector]
            [FullInspector.InspectorTooltip("Автоматический запуск стартовой анимации.")]
            public bool autoIntro = RENNOVIA.Services.CrossPromotion.CrossConstants.defaultAnimAutoIntro;

            [FullInspector.ShowInInspector]
            [FullInspector.InspectorTooltip("Автоматический запуск фоновой анимации.")]
            public bool autoBackground = RENNOVIA.Services.CrossPromotion.CrossConstants.defaultAnimAutoBackground;

            /// <summary>
            /// InspectorShowIf resolves _noAutoAnimation by name, so this flag only appears when
            /// both automatic animations are off.
            /// </summary>
            [FullInspector.InspectorShowIf("_noAutoAnimation")]
            [FullInspector.InspectorTooltip("Будет ли использоваться intro клип? Если да, первоначальное состояние префаба будет сброшено к первому кадру этого клипа, в противном случае - к первому кадру клипа background.")]
            public bool startWithIntro = true;

            /// <summary>
            /// Shown only while autoBackground is true. minDelay and maxDelay bound the wait
            /// between background runs.
            /// </summary>
            [FullInspector.InspectorShowIf("autoBackground")]
            [FullInspector.InspectorTooltip("Минимальная задержка между запусками фоновой анимации.")]
            public float minDelay = RENNOVIA.Services.CrossPromotion.CrossConstants.defaultAnimMinDelay;

            [FullInspector.InspectorShowIf("autoBackground")]
            [FullInspector.InspectorTooltip("Максимальная задержка между запусками фоновой анимации.")]
            public float maxDelay = RENNOVIA.Services.CrossPromotion.CrossConstants.defaultAnimMaxDelay;

            /// <summary>
            /// Read by name through the InspectorShowIf string above, so renaming it breaks that
            /// binding without a compile error.
            /// </summary>
            private bool _noAutoAnimation {
                get { return !autoIntro && !autoBackground; }
            }
        }

        /// <summary>
        /// Banner presentation settings: animation, button touch effects, Resources paths, view
        /// mode, container use and extra scale.
        /// </summary>
        [System.Serializable]
        public class PromoBannerSettings {

            [FullInspector.InspectorComment(FullInspector.CommentType.None, "Настройки анимации баннера.")]
            [FullInspector.InspectorCollapsedFoldout]
            [FullInspector.ShowInInspector]
            [FullInspector.InspectorMargin(20)]
            public AppSettings.PromoSettings.PromoPrefabAnimationSettings animation;

            [FullInspector.InspectorComment(FullInspector.CommentType.None, "Параметры эффекта нажатия на кнопку перехода.")]
            [FullInspector.InspectorCollapsedFoldout]
            [FullInspector.ShowInInspector]
            [FullInspector.InspectorMargin(20)]
            public TouchEffectParameters appLinkBtnTouchEffect;

            [FullInspector.InspectorCollapsedFoldout]
            [FullInspector.InspectorComment(FullInspector.CommentType.None, "Параметры эффекта нажатия на кнопку закрытия менюхи.")]
            [FullInspector.InspectorMargin(20)]
            [FullInspector.ShowInInspector]
            public TouchEffectParameters closeBtnTouchEffect;

            [FullInspector.InspectorComment(FullInspector.CommentType.None, "Путь к баннеру по умолчанию в Resources.")]
            [FullInspector.InspectorOrder(0.1)]
            [FullInspector.ShowInInspector]
            public string uriDefaultBanner {
                // Getter-only constant, so the inspector shows the path but cannot change it and
                // it is not stored in the asset.
                get {
                    return "UI/cp_default_banner";
                }
            }

            [FullInspector.InspectorOrder(0.2)]
            [FullInspector.ShowInInspector]
            [FullInspector.InspectorComment(FullInspector.CommentType.None, "Путь к файлу с настройками баннера в Resources.")]
            public string uriSettingsAsset {
                // Also getter-only, like uriDefaultBanner.
                get {
                    return "UI/cp_banner_settings";
                }
            }

            /// <summary>
            /// Defaults to the cross-promotion view mode. CPSettings has a field with the same
            /// default.
            /// </summary>
            [FullInspector.InspectorMargin(10)]
            [FullInspector.InspectorOrder(0.3)]
            [FullInspector.InspectorComment(FullInspector.CommentType.None, "Тип баннера в системе менюшек.")]
            [FullInspector.ShowInInspector]
            public MageAppUIViewMode uiViewMode = MageAppUIViewMode.CrossPromotionView;

            [FullInspector.InspectorOrder(0.3)]
            [FullInspector.InspectorComment(FullInspector.CommentType.None, "Использовать стандартный UI Container для баннеров.")]
            [FullInspector.ShowInInspector]
            public bool useDefaultUIContainer = true;

            /// <summary>
            /// Defaults to Vector3.one, which leaves the banner at its own scale.
            /// </summary>
            [FullInspector.InspectorOrder(0.3)]
            [FullInspector.InspectorComment(FullInspector.CommentType.None, "Применить дополнительный скейл к баннеру.")]
            [FullInspector.ShowInInspector]
            public UnityEngine.Vector3 additionalScale = UnityEngine.Vector3.one;
        }
    }

    /// <summary>
    /// Identity data for the app. Most values are stored per MageAppType and read through the
    /// active type, and this class also builds bundle identifiers from prefix and short-id maps.
    /// </summary>
    [System.Serializable]
    public class AppInformation {

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorOrder(1.1)]
        public string companyName {
            // Getter-only constant, not serialized.
            get { return "SAMPLE STUDIO COMPANY"; }
        }

        /// <summary>
        /// Product name for each edition. productName reads and writes the active edition's entry.
        /// </summary>
        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        [FullInspector.InspectorOrder(1.1)]
        private System.Collections.Generic.Dictionary<MageAppType, string> _productNames;

        /// <summary>
        /// Selects the entry used by every per-edition property in this class. Defaults to paid.
        /// </summary>
        [FullInspector.InspectorHidePrimary]
        [FullInspector.InspectorOrder(1.2)]
        [UnityEngine.SerializeField]
        private MageAppType _activeAppType = MageAppType.paid;

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorOrder(1.11)]
        public string productName {
            // Creates the map on first use so a freshly loaded or blank object does not fail. It
            // then reads through SafeGet with "dummy" as the fallback value.
            get {
                if (_productNames == null) {
                    _productNames = new System.Collections.Generic.Dictionary<MageAppType, string>();
                }

                return _productNames.SafeGet(_activeAppType, "dummy");
            }

            // Stores under the active type only, so other editions keep their own names.
            set {
                if (_productNames == null) {
                    _productNames = new System.Collections.Generic.Dictionary<MageAppType, string>();
                }

                _productNames.SafeSet(_activeAppType, value);
            }
        }

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorMargin(12)]
        [FullInspector.InspectorOrder(1.21)]
        public MageAppType activeAppType {
            get { return _activeAppType; }
            // The setter is private, so only this class changes the active edition. The cached
            // activeAppTypeStr is not reset here.
            private set {
                _activeAppType = value;
            }
        }

        /// <summary>
        /// Version string for each edition. The bundleVersion setter normalizes each value to four
        /// dot-separated parts.
        /// </summary>
        [FullInspector.InspectorOrder(1.3)]
        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        private System.Collections.Generic.Dictionary<MageAppType, string> _bundleVersions;

        /// <summary>
        /// Delegates parsing to MgCommonUtils.GetAppVersion. Both assetBundleCode and the
        /// bundleVersion setter parse through here.
        /// </summary>
        private System.Version GetVersion(string ver) {
            return MgCommonUtils.GetAppVersion(ver);
        }

        private int GetBundleCode(System.Version version) {
            return MgCommonUtils.GetAppBundleCode(version);
        }

        public int assetBundleCode {
            get {
                if (_bundleVersions == null) {
                    _bundleVersions = new System.Collections.Generic.Dictionary<MageAppType, string>();
                }

                string ver = _bundleVersions.SafeGet(_activeAppType, "1.0.0.0");
                System.Version version = GetVersion(ver);
                return MgCommonUtils.GetAssetBundleCode(version);
            }
        }

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorOrder(1.31)]
        public string bundleVersion {
            get {
                if (_bundleVersions == null) {
                    _bundleVersions = new System.Collections.Generic.Dictionary<MageAppType, string>();
                }

                return _bundleVersions.SafeGet(_activeAppType, "1.0.0.0");
            }

            private set {
                if (_bundleVersions == null) {
                    _bundleVersions = new System.Collections.Generic.Dictionary<MageAppType, string>();
                }

                System.Version v = GetVersion(value);
                string ver = v.Major + "." + v.Minor + "." + v.Build + "." + v.Revision;
                _bundleVersions.SafeSet(_activeAppType, ver);
            }
        }

        /// <summary>
        /// Goes through the private bundleVersion setter, so the same parsing and normalization
        /// apply to the stored value.
        /// </summary>
        public void UpdateBuildVersion(string newVersion, bool updatePlayerSetings = true) {
            bundleVersion = newVersion;
        }

        [FullInspector.InspectorDivider]
        [FullInspector.InspectorOrder(2.11)]
        [FullInspector.InspectorMargin(12)]
        [FullInspector.ShowInInspector]
        public bool prerenderedIcon {
            // Public read of the serialized _prerenderedIcon. The setter is private and defaults
            // to true.
            get { return _prerenderedIcon; }
            private set { _prerenderedIcon = value; }
        }

        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        [FullInspector.InspectorOrder(2.1)]
        private bool _prerenderedIcon = true;

        /// <summary>
        /// Short bundle id for each edition. It is combined with _prefixBundleId to form the full
        /// identifier.
        /// </summary>
        [FullInspector.InspectorOrder(2.3)]
        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        private System.Collections.Generic.Dictionary<MageAppType, string> _shortBundleIds;

        /// <summary>
        /// Replaces the map with exactly three entries, freemium, paid and free, each the literal
        /// "dummy" followed by that type's ConvertToString text. Callers only invoke it when the
        /// map is null.
        /// </summary>
        private void __InitShortBundlesId() {
            _shortBundleIds = new System.Collections.Generic.Dictionary<MageAppType, string> () {
                {MageAppType.freemium, "dummy" + MageAppType.freemium.ConvertToString()},
                {MageAppType.paid, "dummy" + MageAppType.paid.ConvertToString()},
                {MageAppType.free, "dummy" + MageAppType.free.ConvertToString()},
            };
        }

        [FullInspector.InspectorDivider]
        [FullInspector.InspectorMargin(8)]
        [FullInspector.InspectorOrder(2.31)]
        [FullInspector.ShowInInspector]
        public string shortBundleId {
            // Indexes the map directly, without the lazy init used by GetShortBundleId, so a map
            // must exist with an entry for the active type.
            get { return _shortBundleIds[_activeAppType]; }
            private set { _shortBundleIds[_activeAppType] = value; }
        }

        /// <summary>
        /// Bundle id prefix for each edition. Every identifier builder here requires an entry for
        /// the edition it asks for.
        /// </summary>
        [FullInspector.InspectorHidePrimary]
        [FullInspector.InspectorOrder(2.35)]
        [UnityEngine.SerializeField]
        private System.Collections.Generic.Dictionary<MageAppType, string> _prefixBundleId;

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorOrder(2.36)]
        public string prefixBundleId {
            get { return _prefixBundleId[activeAppType]; }
            private set { _prefixBundleId[activeAppType] = value; }
        }

        /// <summary>
        /// Looks up any edition, not just the active one. A missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public string GetPrefixBundleId(MageAppType appType) {
            return _prefixBundleId[appType];
        }

        public string GetLowerInvariantPrefixBundleId() {
            // ToLowerInvariant lowercases the prefix the same way under any device culture.
            return _prefixBundleId[activeAppType].ToLowerInvariant();
        }

        [FullInspector.InspectorMargin(12)]
        [FullInspector.NotSerialized]
        [FullInspector.InspectorHeader("Application Bundle Identifier:")]
        [FullInspector.ShowInInspector]
        [FullInspector.InspectorTooltip("!C BundleIdentifier = prefixBundleId + shortBundleId")]
        [FullInspector.InspectorOrder(2.4)]
        [FullInspector.InspectorIndent]
        [FullInspector.InspectorDivider]
        public string bundleIdentifier {
            get {
                // Example: prefix "pre" with short id "game" gives "pre.game"; with a null or
                // empty short id it gives "pre.*".
                string bundleId = shortBundleId;

                //Если значение не пустое.. 
                bundleId = !string.IsNullOrEmpty(bundleId)
                    //То вернем префикс + точка + bundleId...
                    ? prefixBundleId + "." + bundleId
                    //Иначе - просто прификс и признак для Xcode - бандлId будет сгенерировал авоматически..
                    : prefixBundleId + ".*";

                return bundleId;
            }
        }

        /// <summary>
        /// Exposed read-only in code. Outside this class, only UpdateAppTag can set it.
        /// </summary>
        [FullInspector.NotSerialized]
        [FullInspector.InspectorIndent]
        [FullInspector.InspectorHeader("Application tag")]
        [FullInspector.InspectorOrder(2.425)]
        [FullInspector.ShowInInspector]
        public string appTag {
            get { return _appTag; }
            private set { _appTag = value; }
        }

        public void UpdateAppTag(string tag) {
            // Write-once: a null or empty tag is ignored, and so is any call after a tag is
            // already stored. For example, UpdateAppTag("a") then UpdateAppTag("b") leaves "a".
            if (string.IsNullOrEmpty(tag) || ! string.IsNullOrEmpty(_appTag)) {
                return;
            }

            _appTag = tag;
        }

        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        [FullInspector.InspectorOrder(2.42)]
        private string _appTag;

        [FullInspector.InspectorOrder(3.1)]
        [UnityEngine.SerializeField]
        [FullInspector.InspectorHidePrimary]
        private System.Collections.Generic.Dictionary<MageAppType, string> _appIds;

        /// <summary>
        /// Same formula as bundleIdentifier but for any edition. With no short-id map at all it
        /// returns prefix + ".*" without creating the map.
        /// </summary>
        public string GetBundleIdentifier(MageAppType appType) {
            if (_shortBundleIds == null) {
                return GetPrefixBundleId(appType) + ".*";
            }

            // SafeGet with an empty-string fallback means an edition missing from the map also
            // gets the ".*" form.
            string bundleId = _shortBundleIds.SafeGet(appType, string.Empty);
            return !string.IsNullOrEmpty(bundleId)
                ? GetPrefixBundleId(appType) + "." + bundleId
                : GetPrefixBundleId(appType) + ".*";
        }

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorOrder(3.11)]
        [FullInspector.InspectorHeader("Application ID:")]
        [FullInspector.InspectorTooltip("App ID приложения используется при поиске в AppStore, etc.")]
        [FullInspector.InspectorMargin(12)]
        [FullInspector.InspectorDivider]
        [FullInspector.InspectorIndent]
        public string appId {
            // Mirrors bundleIdentifier, so the app id changes whenever the active edition or its
            // prefix or short id changes. The empty setter throws away inspector edits.
            get { return bundleIdentifier; }
            private set { }
        }

        /// <summary>
        /// Same string as appId, which is itself the bundle identifier.
        /// </summary>
        public string appUrlScheme {
            get { return appId; }
        }

        public string activeAppTypeStr {
            get {
                // Converted on first read and then reused, so a later change of _activeAppType
                // does not refresh this string.
                if (_activeAppTypeStr == null) {
                    _activeAppTypeStr = _activeAppType.ConvertToString();
                }

                return _activeAppTypeStr;
            }
        }

        private string _activeAppTypeStr;

        [FullInspector.InspectorOrder(3.16)]
        [FullInspector.InspectorMargin(12)]
        [FullInspector.InspectorName("Using Lite-Full Model")]
        [FullInspector.ShowInInspector]
        [FullInspector.InspectorDivider]
        [FullInspector.InspectorIndent]
        public bool usingLiteFullModel {
            // Switches the lite/full pairing on or off. trackFullVersion and fullVersionAppId
            // depend on it, and InspectorShowIf on the next fields reads it by name.
            get { return _usingLiteFullModel; }
            private set { _usingLiteFullModel = value; }
        }

        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        [FullInspector.InspectorOrder(3.15)]
        private bool _usingLiteFullModel = true;

        [FullInspector.InspectorIndent]
        [FullInspector.InspectorShowIf("usingLiteFullModel")]
        [FullInspector.InspectorHeader("Отслеживать наличие полной врсии на устройстве")]
        [FullInspector.InspectorOrder(3.18)]
        [FullInspector.InspectorMargin(12)]
        [FullInspector.ShowInInspector]
        public bool trackFullVersion {
            // True only when the stored flag is set, the lite/full model is on, and the active
            // edition is not paid. For example, in the paid edition this is always false, whatever
            // is stored.
            get { return _trackFullVersion && usingLiteFullModel && _activeAppType != MageAppType.paid; }
            // The setter applies the same mask before storing, so setting true while paid is
            // active stores false.
            private set { _trackFullVersion = value && usingLiteFullModel && _activeAppType != MageAppType.paid; }
        }

        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        [FullInspector.InspectorOrder(3.17)]
        private bool _trackFullVersion;

        [FullInspector.InspectorOrder(3.2)]
        [FullInspector.InspectorShowIf("usingLiteFullModel")]
        [FullInspector.InspectorTooltip("Используется в Lite версии: GetFullVersion, etc.!")]
        [FullInspector.InspectorMargin(12)]
        [FullInspector.ShowInInspector]
        [FullInspector.InspectorIndent]
        [FullInspector.InspectorComment(FullInspector.CommentType.Warning, "App ID полной версии приложения!")]
        public string fullVersionAppId {
            // The freemium identifier is chosen only when the lite/full model is off and freemium
            // is active. Every other case gives the paid edition's identifier.
            get { return usingLiteFullModel || _activeAppType != MageAppType.freemium ? GetBundleIdentifier(MageAppType.paid) : GetBundleIdentifier(MageAppType.freemium); }
            private set { }
        }

        [FullInspector.InspectorIndent]
        [FullInspector.InspectorShowIf("usingLiteFullModel")]
        [FullInspector.InspectorMargin(12)]
        [FullInspector.ShowInInspector]
        [FullInspector.InspectorComment(FullInspector.CommentType.Warning, "App ID лайт версии приложения!")]
        [FullInspector.InspectorOrder(3.21)]
        public string liteVersionAppId {
            // Ignores usingLiteFullModel: freemium active gives the freemium identifier, and any
            // other edition gives the free one.
            get { return _activeAppType != MageAppType.freemium ? GetBundleIdentifier(MageAppType.free) : GetBundleIdentifier(MageAppType.freemium); }
            private set { }
        }

        public string GetFullVersionUri() {
            string bundleId = string.Empty;
            // Always uses the paid edition's identifier, unlike fullVersionAppId, which can pick
            // freemium. The identifier is then turned into a store URI by MgCommonUtils.
            bundleId = GetBundleIdentifier(MageAppType.paid);
            return MgCommonUtils.GetAppStoreUri(bundleId);
        }

        [FullInspector.NotSerialized]
        public string fullVersionAppUrlScheme {
            get {
                // Computed from fullVersionAppId on first read and cached. The backing field is
                // NonSerialized, so the cache starts empty again after each load.
                if (string.IsNullOrEmpty(_fullVersionAppUrlScheme)) {
                    _fullVersionAppUrlScheme = fullVersionAppId;
                }

                return _fullVersionAppUrlScheme;
            }
        }

        [System.NonSerialized]
        private string _fullVersionAppUrlScheme = string.Empty;

        /// <summary>
        /// Returns the cached URL scheme, not the store URI from GetFullVersionUri.
        /// </summary>
        public string GetFullVersionAppUrl() {
            return fullVersionAppUrlScheme;
        }

        public string fullVersionShortBundleId {
            get {
                // The default entries are created only when no map exists. A serialized map
                // without a paid or freemium entry still throws on the lookup below.
                if (_shortBundleIds == null) {
                    __InitShortBundlesId();
                }

                // Returns the freemium short id only when the lite/full model is off and the active
                // edition is freemium, as fullVersionAppId does. Every other case returns the paid
                // short id.
                return !_usingLiteFullModel && _activeAppType == MageAppType.freemium ? _shortBundleIds[MageAppType.freemium] : _shortBundleIds[MageAppType.paid];
            }
        }

        public string liteVersionShortBundleId {
            get {
                if (_shortBundleIds == null) {
                    __InitShortBundlesId();
                }

                // Always the free entry, even when freemium is active, unlike liteVersionAppId,
                // which returns freemium's identifier then.
                return _shortBundleIds[MageAppType.free];
            }
        }

        private string GetShortBundleId(MageAppType appType) {
            if (_shortBundleIds == null) {
                __InitShortBundlesId();
            }

            return _shortBundleIds[appType];
        }

        /// <summary>
        /// Returns true when the argument equals the short id of free, freemium or paid, using
        /// ordinal string equality. A null argument matches only a null entry.
        /// </summary>
        public bool IsCurrentAppProduct(string shortBundleId) {
            if (_shortBundleIds == null) {
                __InitShortBundlesId();
            }

            // The three lookups use the indexer, so a map missing any of these keys throws before
            // reaching false.
            if (_shortBundleIds[MageAppType.free] == shortBundleId) {
                return true;
            }

            if (_shortBundleIds[MageAppType.freemium] == shortBundleId) {
                return true;
            }

            if (_shortBundleIds[MageAppType.paid] == shortBundleId) {
                return true;
            }

            return false;
        }

        //ANDROID SETTINGS===============================================================================================

        [FullInspector.NotSerialized]
        public bool isAndroid {
            get {
                // Constant true, so every field gated by InspectorShowIf("isAndroid") is always
                // shown.
                return true;
            }
        }

        [FullInspector.NotSerialized]
        public bool isAndroidOBB {
            // Constant false and marked NotSerialized, so it is never stored.
            get { return false; }
        }

        /// <summary>
        /// Google project number for each edition, read through the active type.
        /// </summary>
        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        private System.Collections.Generic.Dictionary<MageAppType, string> _googleProjectNumber;

        [FullInspector.InspectorDivider]
        [FullInspector.InspectorMargin(12)]
        [FullInspector.ShowInInspector]
        [FullInspector.InspectorTooltip("Project number from the Google cloud service")]
        [FullInspector.InspectorShowIf("isAndroid")]
        [FullInspector.InspectorDisabled]
        [FullInspector.InspectorOrder(7.1)]
        public string googleProjectNumber {
            // Requires an entry for the active edition. InspectorDisabled makes the value
            // read-only in the inspector.
            get { return _googleProjectNumber[_activeAppType]; }
            private set { _googleProjectNumber[_activeAppType] = value; }
        }

        [UnityEngine.SerializeField]
        [FullInspector.InspectorHidePrimary]
        private System.Collections.Generic.Dictionary<MageAppType, string> _googlePublicKey;

        [FullInspector.InspectorShowIf("isAndroid")]
        [FullInspector.InspectorTooltip("public key from the Android developer portal")]
        [FullInspector.ShowInInspector]
        [FullInspector.InspectorDisabled]
        [FullInspector.InspectorOrder(7.2)]
        public string googlePublicKey {
            // Same per-edition lookup and read-only display as googleProjectNumber.
            get { return _googlePublicKey[_activeAppType]; }
            private set { _googlePublicKey[_activeAppType] = value; }
        }

        /// <summary>
        /// Per-edition APK expansion flag. It is created lazily and, unlike the Google maps,
        /// missing entries read as false.
        /// </summary>
        [UnityEngine.SerializeField]
        [FullInspector.InspectorHidePrimary]
        private System.Collections.Generic.Dictionary<MageAppType, bool> _splitBinary;

        [FullInspector.InspectorOrder(7.5)]
        [FullInspector.InspectorShowIf("isAndroid")]
        [FullInspector.ShowInInspector]
        [FullInspector.InspectorMargin(10)]
        [FullInspector.InspectorHeader("APK Expansion")]
        public bool splitBinary {
            get {
                if (_splitBinary == null) {
                    // The new map is passed through DefValueForEnumKey(false) before use. The
                    // getter and setter create it the same way, so whichever runs first sets it
                    // up.
                    _splitBinary = new System.Collections.Generic.Dictionary<MageAppType, bool>().DefValueForEnumKey(false);
                }

                // SafeGet falls back to false, so an edition without an entry reads as not split.
                return _splitBinary.SafeGet(_activeAppType, false);
            }

            private set {
                if (_splitBinary == null) {
                    _splitBinary = new System.Collections.Generic.Dictionary<MageAppType, bool>().DefValueForEnumKey(false);
                }

                _splitBinary.SafeSet(_activeAppType, value);
            }
        }
    }

    /// <summary>
    /// Build indices of key scenes. The logo index is fixed at 0, the main index defaults to 1 and
    /// can be set, and the banner index defaults to -1 and cannot be changed from code.
    /// </summary>
    [System.Serializable]
    public class SceneSettings {

        [UnityEngine.SerializeField]
        [FullInspector.InspectorHidePrimary]
        private int _mainIndex = 1;

        [FullInspector.ShowInInspector]
        public int logoIndex {
            get { return 0; }
        }

        [FullInspector.ShowInInspector]
        public int mainIndex {
            get { return _mainIndex; }
            set { _mainIndex = value; }
        }

        [UnityEngine.SerializeField]
        [FullInspector.InspectorHidePrimary]
        private int _bannerIndex = -1;

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorMargin(16)]
        [FullInspector.InspectorHeader("It is index for scene with banner to Push-Cross Service")]
        public int bannerIndex {
            get { return _bannerIndex; }
            // The empty setter discards assignments, so bannerIndex only changes through the
            // serialized _bannerIndex.
            private set { }
        }
    }

    /// <summary>
    /// Settings for services that run on a sleep interval.
    /// </summary>
    [System.Serializable]
    public class FuzzyRunServicesSettings {

        /// <summary>
        /// NotSerialized, so it is a runtime flag that starts false after every load.
        /// InspectorDisabled shows it without allowing edits.
        /// </summary>
        [FullInspector.ShowInInspector]
        [FullInspector.InspectorDisabled]
        [FullInspector.InspectorOrder(2.0)]
        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Индикатор запуска сервисов с Fuzzy logic")]
        [FullInspector.NotSerialized]
        public bool disableRun;

        /// <summary>
        /// Hours between runs, defaulting to 25. InspectorRange limits inspector input to 0–72 but
        /// does not clamp values set from code.
        /// </summary>
        [FullInspector.InspectorRange(0f, 72f)]
        [FullInspector.InspectorTooltip("время в часах")]
        [FullInspector.InspectorOrder(1.0)]
        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Период сна(в часах) для сервисов с нечеткой логикой запуска")]
        public float sleepTimeOut = 25.0f;
    }

    /// <summary>
    /// Push notification settings for one edition. AppSettings.pns picks the active one.
    /// </summary>
    [System.Serializable]
    public class PNSSettings {

        [FullInspector.InspectorHidePrimary]
        public bool enabled {
            // Computed on every read and not stored. It is false on TV devices or API levels below
            // 16, so apiLevel 15 gives false and 16 on a non-TV device gives true.
            get {
                return ! (SysUtilsProxy.isTV || SysUtilsProxy.apiLevel < 16);
            }
        }

        ///<summary>
        ///One Signal Id for application
        ///</summary>
        [FullInspector.InspectorDisabled]
        [FullInspector.InspectorMargin(1)]
        public string oneSignalAppId;

        /// <summary>
        /// Seconds to wait for push initialization. The 0–10 range applies only to inspector input,
        /// and the field defaults to 0.
        /// </summary>
        [FullInspector.InspectorHeader("Время ожидания Push инициализации (в сек.)")]
        [FullInspector.InspectorMargin(2)]
        [FullInspector.InspectorRange(0, 10)]
        public float timeWaitPushInit;
    }

    /// <summary>
    /// Holds a single app id for one edition's app link.
    /// </summary>
    [System.Serializable]
    public class AppLinkSettings {
        public string    appId;
    }

    /// <summary>
    /// App links for one domain, keyed by edition, plus whether a paid build should link to a paid
    /// build.
    /// </summary>
    [System.Serializable]
    public class AppDomainSettings {

        [UnityEngine.SerializeField]
        [FullInspector.InspectorHidePrimary]
        private System.Collections.Generic.Dictionary<MageAppType, AppSettings.AppLinkSettings> _appLinks;

        [FullInspector.InspectorMargin(20)]
        [FullInspector.InspectorOrder(0.1)]
        [FullInspector.InspectorHeader("Список AppLinks для AppDomain")]
        [FullInspector.ShowInInspector]
        public System.Collections.Generic.Dictionary<MageAppType, AppSettings.AppLinkSettings> appLinks {
            get {
                if (_appLinks == null) {
                    // Created on first read with DefValueForEnumKey(null, true), so callers get a
                    // map instead of null even if nothing was serialized.
                    _appLinks = new System.Collections.Generic.Dictionary<MageAppType, AppSettings.AppLinkSettings>().DefValueForEnumKey(null, true);
                }

                return _appLinks;
            }

            private set { _appLinks = value; }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [FullInspector.InspectorHeader("Из платной переходить на платную")]
        [FullInspector.InspectorMargin(10)]
        [FullInspector.InspectorOrder(0.3)]
        public bool paidToPaid;
    }

    /// <summary>
    /// DLC settings. The content URI is a getter-only constant.
    /// </summary>
    [System.Serializable]
    public class DLCSettings {

        [FullInspector.InspectorOrder(2.0)]
        [FullInspector.ShowInInspector]
        public string suffixContentUri {
            // Fixed string, not serialized and not editable in the inspector.
            get { return "http://u.studio.example"; }
        }
    }

    /// <summary>
    /// Cross-promotion service settings: test and disable switches, background update limits, view
    /// mode, image-load delay and prefab paths per language.
    /// </summary>
    [System.Serializable]
    public class CPSettings {

        /// <summary>
        /// Off by default. resetActiveUpdate is shown only while this is true.
        /// </summary>
        [FullInspector.InspectorOrder(1.0)]
        [FullInspector.InspectorComment(FullInspector.CommentType.Warning, "TestMode!")]
        public bool testMode;

        /// <summary>
        /// Off by default, so cross-promotion runs unless this is set.
        /// </summary>
        [FullInspector.InspectorOrder(0.1)]
        [FullInspector.InspectorComment(FullInspector.CommentType.Warning, "Отключить кросс промоушен")]
        public bool disable;

        /// <summary>
        /// Defaults to true, but InspectorShowIf hides it unless testMode is on.
        /// </summary>
        [FullInspector.InspectorShowIf("testMode")]
        [FullInspector.InspectorOrder(2.0)]

        [FullInspector.InspectorTooltip("Применяется при testMode == true. Если true то сбрасывает сохраненные настройки!")]
        [FullInspector.InspectorComment(FullInspector.CommentType.None, "!D TestMode: Reseting setting.")]
        public bool resetActiveUpdate = true;

        /// <summary>
        /// Defaults to -1.
        /// </summary>
        [FullInspector.InspectorTooltip("Индекс сцены с которой отключается фоновая загрузка контента. Если -1, то работает всегда.")]
        [FullInspector.InspectorOrder(4.0)]

        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Индекс сцены с которой отключается фоновая загрузка контента.")]
        public int denyRunUpdateFromLevel = -1;

        /// <summary>
        /// Defaults to the cross-promotion view mode, like the banner setting in PromoSettings.
        /// </summary>
        [FullInspector.InspectorOrder(5.0)]
        [FullInspector.InspectorName("uiViewMode")]
        public MageAppUIViewMode uiViewMode = MageAppUIViewMode.CrossPromotionView;

        /// <summary>
        /// Всегда, когда загружается новый языковой ассет бандл, он немедленно кладется в промо-контейнер,
        /// и с помощью корутин начинает загружать отсутсвующие архивы с сервера (CheckDownloadPacks). Для того чтобы скрыть
        /// мигание, все изображения грузятся по одному, а завершение задачи (OnComplete) отложено на секунду.
        /// Но на некоторых устройствах задача все равно не успевает загрузить все изображения. Это приводит к тому, что
        /// некоторые баннеры не имеют работающих анимаций, из-за того, что нет как раз тех недостающих текстур. Не имея
        /// достаточного количества времени для работы, конечно, они так и остаются без текстур.
        /// Дадим больше времени на загрузку текстур. Удлинение времени ожидания не должно ухудшить проиводительность
        /// приложения, или мигнуть баннером. Так как по замыслу, загрузка новых баннеров должна выполняться либо в ресурсном
        /// контейнере, либо в скрытом состоянии.
        /// </summary>
        [FullInspector.InspectorOrder(6.0)]
        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Пауза перед завершением задачи загрузки изображений. (>=0.25 sec)")]
        public float waitBeforeCompleteImagesLoading = 0.25f;

        /// <summary>
        /// Prefab path for each UI language, exposed through uriPrefabs.
        /// </summary>
        [FullInspector.InspectorOrder(5.5)]
        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        private System.Collections.Generic.Dictionary<MageAppUILang, string> _uriPrefabs;

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorOrder(5.51)]
        public System.Collections.Generic.Dictionary<MageAppUILang, string> uriPrefabs {
            // Returns the stored map itself, so callers can change entries. It may be null if
            // nothing was serialized.
            get { return _uriPrefabs; }
            private set { _uriPrefabs = value; }
        }
    }

    /// <summary>
    /// Runtime state for dynamic links.
    /// </summary>
    [System.Serializable]
    public class DynamicLinksSettings {

        /// <summary>
        /// NonSerialized, so this state is never written to the asset and is its default value
        /// after each load.
        /// </summary>
        [System.NonSerialized]
        public RENNOVIA.Services.DynamicLinks.AppsIdentifiersState appsIndetifersState;
    }

    /// <summary>
    /// IAP settings. The enabled flag decides which view mode and prefab map the inspector shows.
    /// </summary>
    [System.Serializable]
    public class IAPSettings {

        /// <summary>
        /// ShowIf and HideIf on the fields below read this flag by name: uiViewMode and uriPrefabs
        /// appear when it is true, and getFullVersionViewMode and getFullVersionUriPrefabs appear
        /// when it is false.
        /// </summary>
        [FullInspector.InspectorOrder(1.0)]
        public bool enabled;

        /// <summary>
        /// Определяет каким образом должен появиться UIView, когда управление передается
        /// модулю IAP при главной настройки enabled = true 
        /// </summary>
        [FullInspector.InspectorOrder(2.0)]
        [FullInspector.InspectorName("UIView Mode")]
        [FullInspector.InspectorShowIf("enabled")]
        public MageAppUIViewMode uiViewMode = MageAppUIViewMode.InAppView;

        /// <summary>
        /// Определяет каким образом должен появиться UIView, когда управление передается
        /// модулю IAP при главной настройки enabled = false.
        /// Когда захотим удалить функциональность кросс-промо из приложения
        /// </summary>
        [FullInspector.InspectorOrder(2.05)]
        [FullInspector.InspectorHideIf("enabled")]
        public MageAppUIViewMode getFullVersionViewMode = MageAppUIViewMode.BuyFullVersionView;

        /// <summary>
        /// Defaults to true.
        /// </summary>
        [FullInspector.InspectorOrder(2.1)]
        [FullInspector.InspectorName("Broadcast PlayMaker Events")]
        public bool broadcastPMEvents = true;

        /// <summary>
        /// Prefab paths per language shown when IAP is enabled.
        /// </summary>
        [FullInspector.InspectorHidePrimary]
        [FullInspector.InspectorOrder(3.0)]
        [UnityEngine.SerializeField]
        private System.Collections.Generic.Dictionary<MageAppUILang, string> _uriPrefabs;

        /// <summary>
        /// Prefab paths per language for the get-full-version view, shown when IAP is disabled.
        /// </summary>
        [FullInspector.InspectorOrder(3.05)]
        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        private System.Collections.Generic.Dictionary<MageAppUILang, string> _uriGfVPrefabs;

        /// <summary>
        /// Seconds to wait before closing the view. It defaults to 0.2, the lower bound of the
        /// inspector range 0.2–2.5.
        /// </summary>
        [FullInspector.InspectorRange(0.2f, 2.5f)]
        [FullInspector.InspectorTooltip("Задержка перед закрытием UIView InApp/GetFullVersion для создания эффектов")]
        [FullInspector.InspectorOrder(4.1)]
        public float timeWaitBeforeClose
            = 0.2f;

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorShowIf("enabled")]
        [FullInspector.InspectorOrder(3.1)]
        public System.Collections.Generic.Dictionary<MageAppUILang, string> uriPrefabs {
            get { return _uriPrefabs; }
            private set { _uriPrefabs = value; }
        }

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorHideIf("enabled")]
        [FullInspector.InspectorOrder(3.15)]
        public System.Collections.Generic.Dictionary<MageAppUILang, string> getFullVersionUriPrefabs {
            get { return _uriGfVPrefabs; }
            private set { _uriGfVPrefabs = value; }
        }
    }

    /// <summary>
    /// UI settings: screen sleep timeout, language support and default language, Resources paths,
    /// and the click sound name.
    /// </summary>
    [System.Serializable]
    public class UISettings {

        /// <summary>
        /// Entry count used by supportedLang: a smaller map is refilled on read, and a replacement
        /// map is accepted only with exactly this many entries.
        /// </summary>
        private const int langCount = 19;

        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        private System.Collections.Generic.Dictionary<MageAppUILang, bool> _supportedLang;

        /// <summary>
        /// Defaults to NeverSleep (-1). The comment string below lists the two special negative
        /// values, and the range -2 to 300 applies only in the inspector.
        /// </summary>
        [FullInspector.InspectorRange(-2f, 300f)]
        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Screen SleepTimeout.NeverSleep = -1 or SleepTimeout.SystemSetting = -2")]
        public int sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorComment(FullInspector.CommentType.None, "!R")]
        public bool isMultiLang {
            get { return _isMultiLang; }
            // Turning multi-language on resets the default language to en and clears the cached
            // string. Turning it off leaves the current default unchanged.
            private set {
                _isMultiLang = value;
                if (_isMultiLang) {
                    _defaultLang = MageAppUILang.en; // default value
                    _defaultLangStr = string.Empty;
                }
            }
        }

        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        private bool _isMultiLang = true;

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorComment(FullInspector.CommentType.None, "!R")]
        public MageAppUILang defaultLang {
            get { return _defaultLang; }
            // Clears the cached string before any check, even when the new value is rejected.
            private set {
                _defaultLangStr = string.Empty;
                // In multi-language mode, with en supported only en is accepted; otherwise a
                // supported non-en value is required. Example: en supported, setting fr logs an
                // error and keeps the old value.
                if (_isMultiLang) {
                    if (supportedLang[MageAppUILang.en]) {
                        if (value == MageAppUILang.en) {
                            _defaultLang = value;
                        }
                        else {
                            UnityEngine.Debug.LogError(MgUnityExtension.AddTime("AppSettings:DefaultLang: '") + value + "' no suppoerted value!");
                        }
                    }
                    else {
                        if (value != MageAppUILang.en && supportedLang[value]) {
                            _defaultLang = value;
                        }
                        else {
                            UnityEngine.Debug.LogError(MgUnityExtension.AddTime("AppSettings:DefaultLang: '") + value + "' is not suppoerted lang!");
                        }
                    }
                }
                else {
                    // In single-language mode any value except en is stored, and en is ignored
                    // without a log.
                    if (value != MageAppUILang.en) { _defaultLang = value; }
                }
            }
        }

        [FullInspector.InspectorHidePrimary]
        [UnityEngine.SerializeField]
        private MageAppUILang _defaultLang = MageAppUILang.en;

        /// <summary>
        /// Built from defaultLang on first read and cached until a setter clears it. The backing
        /// field is not serialized, so it starts empty after each load.
        /// </summary>
        public string defaultLangStr {
            get {
                if (string.IsNullOrEmpty(_defaultLangStr)) {
                    _defaultLangStr = defaultLang.ConvertToString();
                }

                return _defaultLangStr;
            }
        }

        private string _defaultLangStr = string.Empty;

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorShowIf("_isMultiLang")]
        public System.Collections.Generic.Dictionary<MageAppUILang, bool> supportedLang {
            get {
                // Refills only when the map is null or has fewer than langCount entries. A full
                // map is returned as it is, even if en is false there.
                if (_supportedLang == null || _supportedLang.Count < langCount) {
                    if (_supportedLang == null) {
                        _supportedLang = new System.Collections.Generic.Dictionary<MageAppUILang, bool>();
                    }

                    // Adds every MageAppUILang value not already present, as unsupported, keeping
                    // existing flags. For example, a map with 5 entries gets the rest added as
                    // false.
                    foreach (MageAppUILang lang in System.Enum.GetValues(typeof(MageAppUILang))) {
                        if (!_supportedLang.ContainsKey(lang)) {
                            _supportedLang.Add(lang, false);
                        }
                    }

                    // Forces en on after a refill, overwriting a stored false.
                    _supportedLang[MageAppUILang.en] = true;
                }

                return _supportedLang;
            }

            private set {
                // Silently ignores null or any map whose count differs from langCount, keeping the
                // current map.
                if (value != null && value.Count == langCount) {
                    _supportedLang = value;
                }
            }
        }

        [FullInspector.ShowInInspector]
        [FullInspector.InspectorMargin(12)]
        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Сайт: домашняя страница")]
        public string uriHome {
            get {
                // Fixed string, not serialized.
                return "http://studio.example";
            }
        }

        /// <summary>
        /// Obsolete alias for uriHome. The compiler warns at each use.
        /// </summary>
        [System.ObsoleteAttribute("AppSettings.UI.Nested.cs - use property uriHome")]
        public string UrlHome {
            get { return uriHome; }
        }

        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Путь к текстовым assets в Resources")]
        [FullInspector.ShowInInspector]
        public string uriTexts {
            get {
                // Resources folders are returned as constants ending in a slash, so names can be
                // appended directly.
                return "UI/Texts/";
            }
        }

        [System.ObsoleteAttribute("AppSettings.UI.Nested.cs - use property uriTexts")]
        public string UriTexts {
            get { return uriTexts; }
        }

        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Путь к текстурам в Resources")]
        [FullInspector.ShowInInspector]
        public string uriTextures {
            get {
                return "UI/Textures/";
            }
        }

        [System.ObsoleteAttribute("AppSettings.UI.Nested.cs - use property uriTextures")]
        public string UriTextures {
            get { return uriTextures; }
        }

        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Путь к звуковым эффектам в Resources")]
        [FullInspector.ShowInInspector]
        public string uriSounds {
            get {
                return "UI/Sounds/";
            }
        }

        [System.ObsoleteAttribute("AppSettings.UI.Nested.cs - use property uriSounds")]
        public string UriSounds {
            get { return uriSounds; }
        }

        /// <summary>
        /// NonSerialized, so the click name starts as "SingleClick" after every load, whatever was
        /// set before.
        /// </summary>
        [System.NonSerialized]
        private string _clickName = "SingleClick";

        [FullInspector.InspectorComment(FullInspector.CommentType.None, "Имя аудиофайла клика")]
        [FullInspector.ShowInInspector]
        public string clickName {
            get { return _clickName; }
            private set {
                // A null or empty value restores "SingleClick" instead of storing an empty name.
                if (!string.IsNullOrEmpty(value)) {
                    _clickName = value;
                }
                else {
                    _clickName = "SingleClick";
                }
            }
        }

        [FullInspector.ShowInInspector]
        public string uriClick {
            // Joins the sounds folder and the click name. With the defaults this is
            // "UI/Sounds/SingleClick".
            get { return uriSounds + clickName; }
        }
    }

    /// <summary>
    /// Default parameters for screen fading and for the dark backgrounds behind the parental gate
    /// and the cross-promotion banner.
    /// </summary>
    [System.Serializable]
    public class EffectSettings {

        [FullInspector.InspectorTooltip("Параметры по умолчанию для ScreenFading")]
        public Mage.Effects.FadingParams fading;

        [FullInspector.InspectorTooltip("Параметры по умолчанию для фона затемнения Parental Gate")]
        public Mage.Effects.BackScreenParams parentalGateBackScreen;

        [FullInspector.InspectorTooltip("Параметры по умолчанию для фона затемнения банера Cross Promotion")]
        public Mage.Effects.BackScreenParams crossPromoBannerBackScreen;
    }
}
