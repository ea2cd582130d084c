/// <summary>What the in-app purchase UI asks of the purchase controller.</summary>
public enum IAPAction { Purchase, PurchasePick, PurchaseAll, PurchaseFull, Restore, RequestProduct, Close }

/// <summary>What the full-version teaser is asked to do.</summary>
public enum FVTAction { CreateUIView }

/// <summary>How purchases unlock the game (remote setting IAP_TYPE).</summary>
public enum IAP_mode { Games }

public enum GoodOrBad { good, bad, mute }

public enum Distance { Greater, Less }

/// <summary>Whose name is spoken: the food's or the character's.</summary>
public enum MuteTypes { FoodName, PersName }

public enum EventVariants {
    TimeBetweenFirstLaunchAndFirstMiniGame,
    FirstLaunchMiniGame,
    FirstMiniGameAfterPurchase,
    TimeBetweenInstallAndPurchase,
    PlayingTimeBeforePurchase,
}

/// <summary>The grammatical gender of a word (masculine, feminine, neuter); NOTHING is none.</summary>
public enum Sex { NOTHING, HE, SHE, IT }

/// <summary>The foods of the game, by the names of their objects.</summary>
public enum GameElements { APPLE, ONION, ORANGE }
