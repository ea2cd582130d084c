/*
 * Runs while the global bool Total/FirstLaunch is false. For each setting it takes the stored
 * PlayerPrefs value (or a hard-coded default), lets a matching RemoteSettings key override it,
 * writes the result back to PlayerPrefs and copies it into a global FSM variable. It then sets the
 * global FirstLaunch to true. PlayerPrefs is saved and the action finishes whether or not the
 * block ran.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class RN_GetRemoteSettings : FsmStateAction
    {
        public override void OnEnter()
        {
            // The block sets this same global to true at its end, so a later entry in the session
            // skips the block unless the global is reset to false.
            if (FsmVariables.GlobalVariables.GetFsmBool("Total/FirstLaunch").Value == false)
            {
                //Если не первый запуск, подгрузив значения, сохранить

                //IAP_Mode
                string onlineIAPtype = PlayerPrefs.GetString("Total/IAP_mode", "Games");
                // Uses the remote value if present, otherwise the stored one, or the default on
                // the first launch.
                onlineIAPtype = RemoteSettings.GetString("IAP_TYPE", onlineIAPtype);
                // Storing the merged value means a later launch without remote data starts from
                // the last value received rather than the default.
                PlayerPrefs.SetString("Total/IAP_mode", onlineIAPtype);

                FsmVariables.GlobalVariables.GetFsmString("Total/IAP_mode").Value = PlayerPrefs.GetString("Total/IAP_mode");

                // The enum global is built from the same stored string that fills the string
                // global.
                FsmVariables.GlobalVariables.GetFsmEnum("Total/IAP_mode").Value = MgUnityExtension.ConvertToEnum<IAP_mode>(PlayerPrefs.GetString("Total/IAP_mode"));
                // GamesOrder just GetString its
                if (!PlayerPrefs.HasKey("Total/GamesOrder"))
                {
                    // This branch runs only when the key is absent, so the literal default is what
                    // GetString returns. After that first write, GAMES_ORDER is never read again.
                    string onlineGO = PlayerPrefs.GetString("Total/GamesOrder", "NUM_SHO_ROL_MAG_FUN_CAF_MAK_TEL_SPA_KIT_LIF_ELE_PIZ_FAC_TRI");
                    PlayerPrefs.SetString("Total/GamesOrder", RemoteSettings.GetString("GAMES_ORDER", onlineGO));
                    FsmVariables.GlobalVariables.GetFsmString("Total/GamesOrder").Value = PlayerPrefs.GetString("Total/GamesOrder");
                }
                //IAPLastFreeNumber
                int onlineIAPLastFreeNumber = PlayerPrefs.GetInt("Total/IAPLastFreeNumber", 10);
                onlineIAPLastFreeNumber = RemoteSettings.GetInt("LAST_FREE_NUMBER", onlineIAPLastFreeNumber);
                PlayerPrefs.SetInt("Total/IAPLastFreeNumber", onlineIAPLastFreeNumber);

                FsmVariables.GlobalVariables.GetFsmInt("Total/IAPLastFreeNumber").Value = PlayerPrefs.GetInt("Total/IAPLastFreeNumber");
                // In "Games" mode the global is forced to 10, but PlayerPrefs still keeps the
                // merged remote or stored number.
                if (FsmVariables.GlobalVariables.GetFsmString("Total/IAP_mode").Value == "Games")
                {
                    FsmVariables.GlobalVariables.GetFsmInt("Total/IAPLastFreeNumber").Value = 10;
                }

                //GameIconsCount
                int onlineGIC = PlayerPrefs.GetInt("Total/GameIconsCount", 9);
                // Every int and float setting below follows the same steps: read the stored value
                // with its default, let the remote key override it, store it, then mirror it into
                // the global.
                onlineGIC = RemoteSettings.GetInt("GAME_ICONS_COUNT", onlineGIC);
                PlayerPrefs.SetInt("Total/GameIconsCount", onlineGIC);

                FsmVariables.GlobalVariables.GetFsmInt("Total/GameIconsCount").Value = PlayerPrefs.GetInt("Total/GameIconsCount");

                //RateUsFirstShow
                int onlineRUFS = PlayerPrefs.GetInt("Total/RateUsFirstShow", 2);
                onlineRUFS = RemoteSettings.GetInt("RATE_US_FIRST_SHOW", onlineRUFS);
                PlayerPrefs.SetInt("Total/RateUsFirstShow", onlineRUFS);

                FsmVariables.GlobalVariables.GetFsmInt("Total/RateUsFirstShow").Value = PlayerPrefs.GetInt("Total/RateUsFirstShow");

                //RateUsAfterFirstShow
                int onlineRUAFS = PlayerPrefs.GetInt("Total/RateUsAfterFirstShow", 4);
                onlineRUAFS = RemoteSettings.GetInt("RATE_US_AFTER_FIRST_SHOW", onlineRUAFS);
                PlayerPrefs.SetInt("Total/RateUsAfterFirstShow", onlineRUAFS);

                FsmVariables.GlobalVariables.GetFsmInt("Total/RateUsAfterFirstShow").Value = PlayerPrefs.GetInt("Total/RateUsAfterFirstShow");
                //RateUsMode
                string onlineRUM = PlayerPrefs.GetString("Total/RateUsMode", "Pears");
                onlineRUM = RemoteSettings.GetString("RATE_US_MODE", onlineRUM);
                PlayerPrefs.SetString("Total/RateUsMode", onlineRUM);

                FsmVariables.GlobalVariables.GetFsmString("Total/RateUsMode").Value = PlayerPrefs.GetString("Total/RateUsMode");

                //onlySystemRW
                int onlineOSRW = PlayerPrefs.GetInt("Total/onlySystemRW", 0);
                onlineOSRW = RemoteSettings.GetInt("RATE_US_ONLY_SYSTEM_WINDOW", onlineOSRW);
                PlayerPrefs.SetInt("Total/onlySystemRW", onlineOSRW);

                FsmVariables.GlobalVariables.GetFsmInt("Total/onlySystemRW").Value = PlayerPrefs.GetInt("Total/onlySystemRW");
                //RateUsPG
                int onlinePG = PlayerPrefs.GetInt("Total/RateUsPG", 0);
                onlinePG = RemoteSettings.GetInt("RATE_US_PG", onlinePG);
                PlayerPrefs.SetInt("Total/RateUsPG", onlinePG);

                FsmVariables.GlobalVariables.GetFsmInt("Total/RateUsPG").Value = PlayerPrefs.GetInt("Total/RateUsPG");

                //OldPriceMultiplier
                float onlineOPM = PlayerPrefs.GetFloat("Total/OldPriceMultiplier", 1.3f);
                onlineOPM = RemoteSettings.GetFloat("OLD_PRICE_MULTIPLIER", onlineOPM);
                PlayerPrefs.SetFloat("Total/OldPriceMultiplier", onlineOPM);

                FsmVariables.GlobalVariables.GetFsmFloat("Total/OldPriceMultiplier").Value = PlayerPrefs.GetFloat("Total/OldPriceMultiplier");

                //OldPriceSubtractor
                float onlineOPS = PlayerPrefs.GetFloat("Total/OldPriceSubtractor", 1.3f);
                onlineOPS = RemoteSettings.GetFloat("OLD_PRICE_SUBTRACTOR", onlineOPS);
                PlayerPrefs.SetFloat("Total/OldPriceSubtractor", onlineOPS);

                FsmVariables.GlobalVariables.GetFsmFloat("Total/OldPriceSubtractor").Value = PlayerPrefs.GetFloat("Total/OldPriceSubtractor");
                //FirstLaunch
                if (!PlayerPrefs.HasKey("Total/FirstLaunch"))
                {
                    PlayerPrefs.SetString("Total/FirstLaunch", "True");
                    PlayerPrefs.SetString("Total/FirstLaunchTime", System.DateTime.Now.ToString());
                }
                else
                {
                    PlayerPrefs.SetString("Total/FirstLaunch", "False");
                }

                // The global is set to true on every pass, whatever the prefs string says, and
                // this is what stops the block from repeating.
                FsmVariables.GlobalVariables.GetFsmBool("Total/FirstLaunch").Value = true;

                Debug.Log(PlayerPrefs.GetString("Total/FirstLaunch"));
            }

            // Save writes PlayerPrefs to disk even when the block above was skipped.
            PlayerPrefs.Save();

            Finish();
        }
    }
}
