using FullInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
#pragma warning disable CS0414 
#endif
//----------------------------
public class PrjSettings : BaseScriptableObject<FullSerializerSerializer>
{
	#region Singleton

	private const string assetName = "PrjSettings";
	private const string subPath = "Settings/";

	private static PrjSettings _instance;
	public static PrjSettings instance {
		get {
			try {
				if (_instance == null)
					_instance = MgUnityHelper.CreateFromResources<PrjSettings>(subPath, assetName);
			}
			catch {
				_instance = ScriptableObject.CreateInstance<PrjSettings>();
			}   //try-catch         
			return _instance;
		}
	}

	public static string GetAssetNameToActivePlatform(string assetName)
	{
		MageAppStore _store = instance.activePlatformSettings.appStore;
		return assetName + "_" + MgUnityHelper.platform.ConvertToString()+"_"+ _store.ConvertToString();
	}
	//--------------------------

	#endregion

	#region FIELDS

	[SerializeField]
	[InspectorOrder(1.0)]
	[InspectorHidePrimary]
	MageAppBrand _brand = MageAppBrand.MAGE;

	[SerializeField]
	[InspectorOrder(2.0)]
	[InspectorHidePrimary]
	Dictionary<MageAppPlatform, PrjPlatformSettings> _platformSettings;

	#region Support PlatformProjects
	[SerializeField]
	[InspectorOrder(0.05)]
	[InspectorHidePrimary]
	[InspectorMargin(16)]
	PrjPlatformSettings _defaultSettings = new PrjPlatformSettings();


	//===============================
	#endregion

	#endregion

	#region PUBLIC_PROPERTY

	[ShowInInspector]
	[InspectorOrder(1.1)]
	public MageAppBrand brand {
		get { return _brand; }
		private set { _brand = value; }
	}

    [ShowInInspector]
    [InspectorOrder(1.2)]
    [NotSerialized]
	public MageAppPlatform activeRuntimePlatform {
		get { return MgUnityHelper.platform; }
	}

    #region Platform Settings

	/// <summary>
	/// Platform Settings
	/// </summary>
	[InspectorHeader("Platform dependency settings")]
	[InspectorMargin(16)]
	[InspectorDivider]
    [ShowInInspector]
	[InspectorOrder(2.1)]
	public PrjPlatformSettings activePlatformSettings {
		get {
			var _platform = MgUnityHelper.platform;
			return _platformSettings.SafeGet(_platform, _defaultSettings);
		}
		private set {
			var _platform = MgUnityHelper.platform;
			_platformSettings.SafeSet(_platform, value);
		}
	}

    /// <summary>
    /// Platform Settings
    /// </summary>
    [Serializable]
    public class PrjPlatformSettings {

		public PrjPlatformSettings ShallowCopy() {
			return (PrjPlatformSettings) this.MemberwiseClone();
		}

		[SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(1.0)]
		MageAppStore _appStore = MageAppStore.std;

        [ShowInInspector]
        [InspectorOrder(1.1)]
        public MageAppStore appStore {
			get { return _appStore;}
			set { _appStore = value ; }
		}

		#region MAGE_PACKAGES

		[SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(3.0)]
		bool _usingInputMT = true;

		[InspectorHeader("Mage packages")]
        [ShowInInspector]
		[InspectorOrder(3.01)]
		[InspectorMargin(8)]
		[InspectorTooltip("MAGE_MT - InputMT для поддержки мультитач в проектах без мультитач")]
        public bool usingInputMT {
			get { return _usingInputMT; }
			private set { _usingInputMT = value; }
		}

		[SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(3.1)]
		bool _usingPush;

        [ShowInInspector]
        [InspectorOrder(3.11)]
        public bool usingPush {
			get { return _usingPush; }
			private set { _usingPush = value; }
		}

		[SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(3.2)]
		bool _usingAds;
		[InspectorTooltip("MAGE_ADS - On/off Ads")]
        [ShowInInspector]
        [InspectorOrder(3.21)]
        public bool usingAds {
			get { return _usingAds; }
			private set { _usingAds = value; }
		}

		#endregion

		#region 3purty (PACKAGES)

        [SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(6.1)]
		bool _usingIAP;
		[InspectorHeader("3rd party packages")]
        [ShowInInspector]
		[InspectorOrder(6.11)]
		[InspectorMargin(8)]
		[InspectorName("using IAP")]
        public bool usingIAP {
			get { return _usingIAP; }
			private set { _usingIAP = value; }
		}

		[SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(6.2)]
		bool _usingPlayMaker = true;
        [ShowInInspector]
        [InspectorOrder(6.21)]
        public bool usingPlayMaker {
			get { return _usingPlayMaker; }
			private set { _usingPlayMaker = value; }
		}

		[SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(6.3)]
		bool _usingUni2d = true;
        [ShowInInspector]
        [InspectorOrder(6.31)]
        public bool usingUni2d {
			get { return _usingUni2d; }
			private set { _usingUni2d = value; }
		}

		[SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(6.5)]
		bool _usingGalleryScreenshot;
        [ShowInInspector]
        [InspectorOrder(6.51)]
        public bool usingGalleryScreenshot {
			get { return _usingGalleryScreenshot; }
			private set { _usingGalleryScreenshot = value; }
		}

		[SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(6.6)]
		bool _usingOBB;
        [ShowInInspector]
        [InspectorOrder(6.61)]
        [InspectorName("using OBB")]
        public bool usingOBB {
			get { return _usingOBB; }
			set { _usingOBB = value; }
		}

		#endregion

		#region DEBUG

        [SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(20.0)]
		bool _fileLog;

		[InspectorHeader("Debug settings")]
        [ShowInInspector]
		[InspectorOrder(20.01)]
		[InspectorMargin(8)]
		[InspectorTooltip("MAGE_FILE_LOG - запись сообщений unity console в файл Application.persistentDataPath/AppLogs.txt")]
        public bool fileLog {
			get { return _fileLog; }
			private set { _fileLog = value; }
		}

        [SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(20.1)]
		bool _mageDebug;
		[InspectorTooltip("MAGE_DEBUG - расширенный вывод сообщений в консоль")]
        [ShowInInspector]
        [InspectorOrder(20.11)]
        public bool mageDebug {
			get { return _mageDebug; }
			private set { _mageDebug = value; }
		}

        [SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(20.2)]
		bool _iapDebug;
		[InspectorTooltip("MAGE_IAP_DEBUG - тестовый режим для проверки IAP")]
		[InspectorName("IAP Debug")]
        [ShowInInspector]
        [InspectorOrder(20.21)]
        public bool iapDebug {
			get { return _iapDebug; }
			private set { _iapDebug = value; }
		}

		[SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(20.3)]
		bool _dlcDebug;
		[InspectorTooltip("MAGE_DLC_DEBUG - тестовый режим для проверки DLC")]
		[InspectorName("DLC Debug")]
        [ShowInInspector]
        [InspectorOrder(20.31)]
        public bool dlcDebug {
			get { return _dlcDebug; }
			private set { _dlcDebug = value; }
		}

        [SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(20.4)]
		bool _pushDebug;
		[InspectorTooltip("MAGE_PUSH_DEBUG - тестовый режим для проверки push notification")]
        [ShowInInspector]
        [InspectorOrder(20.41)]
        public bool pushDebug {
			get { return _pushDebug; }
			private set { _pushDebug = value; }
		}

        [SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(20.5)]
		bool _tvDebug;
		[InspectorTooltip("MAGE_TV_DEBUG - test mode for TV")]
		[InspectorName("TV Debug")]
        [ShowInInspector]
        [InspectorOrder(20.51)]
        public bool tvDebug {
			get { return _tvDebug; }
			private set { _tvDebug = value; }
		}

        [SerializeField]
		[InspectorHidePrimary]
		[InspectorOrder(20.62)]
		bool _prefsDebug;
		[InspectorTooltip("MAGE_PREFS_DEBUG - test mode for local prefs")]
		[InspectorName("Prefs Debug")]
		[InspectorMargin(4)]
        [ShowInInspector]
        [InspectorOrder(20.63)]
        public bool prefsDebug {
			get { return _prefsDebug; }
			private set { _prefsDebug = value; }
		}

		#endregion
	}
	//=======================
	#endregion
	#endregion
}
