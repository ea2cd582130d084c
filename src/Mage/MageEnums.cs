using System;

/// <summary>
/// The app's edition: paid (everything unlocked), freemium (unlocked by in-app purchases) and free
/// (the lite version of the lite/full model).
/// </summary>
public enum MageAppType { paid, freemium, free }

/// <summary>The platform a build runs on; its name is part of the settings assets' names.</summary>
public enum MageAppPlatform { android, ios }

/// <summary>The store a build is made for; its name is part of the settings assets' names.</summary>
public enum MageAppStore { std }

public enum MageAppBrand { MAGE }

/// <summary>ISO 3166 country codes; UN is an unknown country.</summary>
public enum MageAppCountryCode { UN, US, GB, RU, DE, FR, ES, PT, BR, IT, UA, JP, KR, CN, TR, NL, PL, SE, DK, FI }

/// <summary>
/// The UI languages, named by their ISO 639-1 codes; none is no particular language. AppSettings
/// counts them (19).
/// </summary>
public enum MageAppUILang { none, en, ru, de, fr, es, pt, it, uk, ja, ko, zh, tr, ar, nl, pl, sv, da, fi }

/// <summary>The UI views shown at once, one bit each.</summary>
[Flags]
public enum MageAppUIViewMode {
    None = 0,
    InAppView = 1,
    BuyFullVersionView = 2,
    CrossPromotionView = 4,
    ReviewView = 8,
}
