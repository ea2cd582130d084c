namespace RENNOVIA.Services.CrossPromotion {
    public static class CrossConstants {
        public const bool defaultAnimAutoIntro = true;
        public const bool defaultAnimAutoBackground = true;
        /// <summary>Seconds between runs of a promo's background animation.</summary>
        public const float defaultAnimMinDelay = 3f;
        public const float defaultAnimMaxDelay = 6f;
        /// <summary>The RemoteSettings keys that override the promo delays.</summary>
        public const string loadNewLangDelayRSKey = "cp_load_new_lang_delay";
        public const string unloadUnusedPromoDelayRSKey = "cp_unload_unused_promo_delay";
    }
}
