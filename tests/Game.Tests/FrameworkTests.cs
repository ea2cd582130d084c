/*
 * Exercises the app framework: platform-specific settings assets, in-app product unlocking and its
 * stored bought state, the IAP proxy's message replies, per-language gender tables, the
 * full-version view controller, the remote-settings PlayMaker action, two mouse actions and a few
 * FullInspector helper types. State comes from assets, PlayerPrefs and remote settings seeded
 * through EngineLoop. EngineLoop.Reset between phases drops the cached singletons, so the next
 * access loads them again. Numbered and Upper are small control types that record or transform
 * what the FullInspector types hand them.
 */
using System;
using System.Collections.Generic;
using FullInspector;
using FullInspector.Internal;
using FullInspector.Serializers.FullSerializer;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using LanraRo;
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;
using Xunit;

public class FrameworkTests : EngineTest
{
    /// <summary>
    /// Free is the one product the freemium settings unlock without a purchase; once All is bought,
    /// it unlocks every product.
    /// </summary>
    const string Free = "example.studio.kidsgame.numbers", Cafe = "example.studio.kidsgame.cafe",
        Pizza = "example.studio.kidsgame.pizza", All = "example.studio.kidsgame.all";

    [Fact]
    public void SettingsLoadThePlatformsAssetsAndDeriveIdsAndUris()
    {
        // The asset name is the base name plus the active platform's suffix, here _android_std.
        Assert.Equal("InAppProducts_android_std", PrjSettings.GetAssetNameToActivePlatform("InAppProducts"));
        AppSettings.AppInformation info = AppSettings.instance.appInfo;
        Assert.Equal(MageAppType.freemium, info.activeAppType);
        Assert.Equal("example.studio.kidsgame.freemium", info.bundleIdentifier);
        // The short bundle id drops the first two dot-separated parts of the full-version id.
        Assert.Equal(("example.studio.kidsgame.freemium", "kidsgame.freemium"), (info.fullVersionAppId, info.fullVersionShortBundleId));
        Assert.Equal("market://details?id=example.studio.kidsgame", info.GetFullVersionUri());
        Assert.Equal("en", AppSettings.instance.ui.defaultLangStr);
        Assert.Equal(19, AppSettings.instance.ui.supportedLang.Count);
        Assert.Equal(60, AppSettings.instance.promo.loadNewLangDelay);
        // A remote value under the cross-promotion key overrides the asset's 60 on the next read.
        EngineLoop.SetRemoteSetting(CrossConstants.loadNewLangDelayRSKey, 30);
        Assert.Equal(30, AppSettings.instance.promo.loadNewLangDelay);

        // Reset clears the cached settings. After the switch to iPhone the ios asset loads, and
        // the full-version URI takes the iOS store form for the same id.
        EngineLoop.Reset();
        EngineLoop.SetPlatform(RuntimePlatform.IPhonePlayer);
        Assert.Equal("AppSettings_ios_std", AppSettings.assetFullName);
        Assert.Equal("itms-apps://itunes.apple.com/app/example.studio.kidsgame", AppSettings.instance.appInfo.GetFullVersionUri());
    }

    [Fact]
    public void InAppProductsUnlockOnlyFreeAndBoughtProductsInTheFreemiumEdition()
    {
        InAppProducts products = InAppProducts.instance;
        Assert.True(products.GetUnlock(Free));
        Assert.False(products.GetUnlock(Cafe));
        // Unknown and empty ids stay locked and do not throw.
        Assert.False(products.GetUnlock("unknown"));
        Assert.False(products.GetUnlock(""));
        // The purchasable ids are the all-products id, its sale variant and the paid products;
        // Free is not among them.
        Assert.Equal(new[] { All, "example.studio.kidsgame.all.sale", Cafe, Pizza }, products.GetInAppProductIds());

        products.UpdateBoughtProduct(Cafe);
        Assert.True(products.GetUnlock(Cafe));
        Assert.False(products.GetUnlock(Pizza));
        // A purchase is stored as 1 under MgLocalPrefs/ plus the product id.
        Assert.Equal(1, PlayerPrefs.GetInt("MgLocalPrefs/" + Cafe));
        // Buying All also unlocks Pizza, which was never bought itself.
        products.UpdateBoughtProduct(All);
        Assert.True(products.GetUnlock(Pizza));
    }

    [Fact]
    public void BoughtStateComesFromLocalPrefsOrLegacyPlayerPrefs()
    {
        PlayerPrefs.SetInt("MgLocalPrefs/" + Pizza, 1);
        // A 1 under the bare product id, without the MgLocalPrefs/ prefix, also counts as bought.
        // Both products unlock and the bought count is 2.
        PlayerPrefs.SetInt(Cafe, 1);
        Assert.True(InAppProducts.instance.GetUnlock(Pizza));
        Assert.True(InAppProducts.instance.GetUnlock(Cafe));
        Assert.Equal(2, InAppProducts.instance.GetCountBoughtProducts());

        EngineLoop.Reset();
        // After Reset only the all-products id is stored, and it alone unlocks the other products.
        PlayerPrefs.SetInt("MgLocalPrefs/" + All, 1);
        Assert.True(InAppProducts.instance.GetUnlock(Cafe));
        Assert.True(InAppProducts.instance.GetUnlock(Pizza));
    }

    [Fact]
    public void ThePaidEditionUnlocksEverything()
    {
        var paid = ScriptableObject.CreateInstance<AppSettings>();
        paid.appInfo = new AppSettings.AppInformation();
        // The Android settings asset is replaced by one whose app info is freshly made rather than
        // freemium. With it, every product unlocks with nothing bought.
        EngineLoop.SetAsset("Settings/AppSettings_android_std", paid);
        Assert.True(InAppProducts.instance.GetUnlock(Pizza));
    }

    [Fact]
    public void APurchaseIsAnsweredUnpaidAndLeavesTheProductLocked()
    {
        var answers = new List<bool>();
        // The listener keeps only the success flag of each completion message.
        Messenger.AddListener<IAPAction, string, bool, string>(IAP.Message.ACTIONCOMPLETEMSG, (a, id, ok, why) => answers.Add(ok));
        IAPProxyController proxy = Make("IAP").AddComponent<IAPProxyController>();
        // Two frames let the proxy initialise before any purchase is requested.
        Frames(2);
        Assert.True(proxy.IsInitialized);
        Messenger.Broadcast(IAP.Message.IAPACTIONMSG, IAPAction.PurchasePick, Pizza);
        Frames(1);
        // A repeated request is also answered false, and the product stays locked afterwards.
        Messenger.Broadcast(IAP.Message.IAPACTIONMSG, IAPAction.PurchasePick, Pizza);
        Frames(1);
        Assert.Equal(new[] { false, false }, answers);
        Assert.False(InAppProducts.instance.GetUnlock(Pizza));
    }

    [Fact]
    public void TheCountrysRemoteKeyChoosesThePurchaseAllId()
    {
        IAPProxyController proxy = Make("IAP").AddComponent<IAPProxyController>();
        Assert.Equal(All, InAppProducts.instance.СurrentProductIdPurchaseAll);
        // The country-suffixed key alone changes nothing until the proxy learns the country.
        EngineLoop.SetRemoteSetting(InAppProducts.purchaseAllRemoteKey + "_FR", All + ".sale");
        Assert.Equal(All, InAppProducts.instance.СurrentProductIdPurchaseAll);
        // The meta info names the country FR. From then on the _FR remote key replaces the default
        // all-products id with the sale id.
        proxy.ReceiveMageIAPMetaInfo("IAPMetaInfod_FR@Europe/Paris;en");
        Assert.Equal(All + ".sale", InAppProducts.instance.СurrentProductIdPurchaseAll);
    }

    [Fact]
    public void LanguageDataGivesEachLanguagesTableAndFillsEmptyOnesWithHe()
    {
        LanguageData data = LanguageData.Instance;
        Assert.Equal(Sex.IT, data.GetFoodSex("ru")[GameElements.APPLE]);
        Assert.Equal(Sex.SHE, data.GetFoodSex("es")[GameElements.ONION]);
        Assert.All(data.GetFoodSex("it").Values, s => Assert.Equal(Sex.HE, s));
        // The Ukrainian table holds only three entries. English and a null code have no table at
        // all.
        Assert.Equal(3, data.GetFoodSex("uk").Count);
        Assert.Null(data.GetFoodSex("en"));
        Assert.Null(data.GetFoodSex(null));
        // An asset that does not load gives an empty instance, its tables all HE.
        EngineLoop.Reset();
        EngineLoop.SetAsset("LangData/LanraRo.LanguageData", new TextAsset(""));
        LanguageData empty = LanguageData.Instance;
        Assert.Equal(Sex.HE, empty.GetFoodSex("ru")[GameElements.APPLE]);
        UnityEngine.Object.DestroyImmediate(empty);
    }

    [Fact]
    public void SexTaggerTagsTheElementWithItsGenderInTheCurrentLanguage()
    {
        // Sets the UI language, tags a new object through SexTagger after one frame and returns
        // the resulting tag.
        string Tag(MageAppUILang lang, GameElements element)
        {
            GlobalSingletonBehaviour<AppState>.instance.currentLang = lang;
            var go = Make("Food");
            go.AddComponent<SexTagger>().thisGameElement = element;
            Frames(1);
            return go.tag;
        }
        Assert.Equal("IT", Tag(MageAppUILang.ru, GameElements.APPLE));
        Assert.Equal("SHE", Tag(MageAppUILang.de, GameElements.ONION));
        // English has no gender table, so the tag stays Untagged.
        Assert.Equal("Untagged", Tag(MageAppUILang.en, GameElements.ONION));
    }

    [Fact]
    public void GfvControllerOpensTheViewForTheLanguageAndClosesItAfterTheWait()
    {
        var prefab = Make("GetFullVersionView");
        prefab.transform.localPosition = new Vector3(1, 2, 0);
        // Only the English prefab is registered, yet the language is German and the view is still
        // built from that prefab.
        EngineLoop.SetAsset("UI/GFV/GetFullVersionView_en", prefab);
        Make("GFV").AddComponent<GFVController>();
        Make("GFV2").AddComponent<GFVController>();
        GlobalSingletonBehaviour<AppState>.instance.currentLang = MageAppUILang.de;
        var shown = new List<bool>();
        int afterClose = 0;
        Messenger.AddListener<bool>("mg_gfvShowUIView", shown.Add);
        Messenger.AddListener("mg_gfvAfterCloseUIView", () => afterClose++);
        var fsm = Make("Listener").AddComponent<PlayMakerFSM>();
        // The FSM reaches Closed only if the before-close event arrives first and the close event
        // second.
        fsm.Fsm.AddState("Idle").AddTransition("MG_GFV_BEFORE_CLOSE_UIVIEW", "Closing");
        fsm.Fsm.AddState("Closing").AddTransition("MG_GFV_CLOSE_UIVIEW", "Closed");
        fsm.Fsm.AddState("Closed");
        var parent = Make("UI");
        Frames(1);

        Messenger.Broadcast<GameObject, GameObject>("mg_gfvCreateUIView", parent, null);
        Messenger.Broadcast<GameObject, GameObject>("mg_gfvCreateUIView", parent, null);
        // The first create shows the view. The second, sent while the view is open, reports false.
        Assert.Equal(new[] { true, false }, shown);
        Transform view = parent.transform.Find("GetFullVersionView");
        // The created view keeps the prefab's local position under the given parent.
        Assert.Equal(new Vector3(1, 2, 0), view.localPosition);
        Assert.Equal(MageAppUIViewMode.BuyFullVersionView, AppState.instance.uiViewMode);

        Messenger.Broadcast("mg_gfvCloseUIView");
        // Closing sends the before-close event at once, while the view itself stays for a wait.
        Assert.Equal("Closing", fsm.ActiveStateName);
        Frames(6);
        // The view still exists after six frames. By sixteen it has been destroyed, the mode is
        // back to None, the after-close message came once and the close event reached the FSM.
        Assert.True(view);
        Frames(10);
        Assert.False(view);
        Assert.Equal(MageAppUIViewMode.None, AppState.instance.uiViewMode);
        Assert.Equal(1, afterClose);
        Assert.Equal("Closed", fsm.ActiveStateName);
    }

    [Fact]
    public void RemoteSettingsFallBackToTheStoredValueOrTheDefault()
    {
        // With no remote values and nothing stored, the action uses its defaults: 9 icons, a
        // multiplier of 1.3, Games mode, the default games order and a first launch recorded as
        // True.
        Run(New<RN_GetRemoteSettings>());
        FsmVariables globals = FsmVariables.GlobalVariables;
        Assert.Equal(9, PlayerPrefs.GetInt("Total/GameIconsCount"));
        Assert.Equal(1.3f, PlayerPrefs.GetFloat("Total/OldPriceMultiplier"));
        Assert.Equal("Games", globals.GetFsmString("Total/IAP_mode").Value);
        Assert.Equal(IAP_mode.Games, globals.GetFsmEnum("Total/IAP_mode").Value);
        Assert.Equal("NUM_SHO_ROL_MAG_FUN_CAF_MAK_TEL_SPA_KIT_LIF_ELE_PIZ_FAC_TRI", globals.GetFsmString("Total/GamesOrder").Value);
        Assert.Equal("True", PlayerPrefs.GetString("Total/FirstLaunch"));
        Assert.True(globals.GetFsmBool("Total/FirstLaunch").Value);

        // When no remote value exists, a stored value takes precedence over the default.
        PlayerPrefs.SetInt("Total/GameIconsCount", 6);
        Run(New<RN_GetRemoteSettings>());
        Assert.Equal(6, PlayerPrefs.GetInt("Total/GameIconsCount"));

        globals.GetFsmBool("Total/FirstLaunch").Value = false;
        // Remote values win once they are set. The global icon count becomes 12, and the last free
        // number 5 is stored in prefs while the global stays 10 in Games mode.
        EngineLoop.SetRemoteSetting("GAME_ICONS_COUNT", 12);
        EngineLoop.SetRemoteSetting("LAST_FREE_NUMBER", 5);
        Run(New<RN_GetRemoteSettings>());
        Assert.Equal(12, globals.GetFsmInt("Total/GameIconsCount").Value);
        Assert.Equal(5, PlayerPrefs.GetInt("Total/IAPLastFreeNumber"));
        Assert.Equal(10, globals.GetFsmInt("Total/IAPLastFreeNumber").Value);
        // The global FirstLaunch was false at the start, so the action stores "False" too.
        Assert.Equal("False", PlayerPrefs.GetString("Total/FirstLaunch"));

        globals.GetFsmBool("Total/FirstLaunch").Value = false;
        // With IAP_TYPE set to Levels, the global last free number takes the stored 5, while the
        // IAP_mode enum still reads Games.
        EngineLoop.SetRemoteSetting("IAP_TYPE", "Levels");
        Run(New<RN_GetRemoteSettings>());
        Assert.Equal(5, globals.GetFsmInt("Total/IAPLastFreeNumber").Value);
        Assert.Equal(IAP_mode.Games, globals.GetFsmEnum("Total/IAP_mode").Value);
    }

    [Fact]
    public void GetMouseButtonStoresWhetherTheButtonIsHeld()
    {
        var a = New<RZ_GetMouseButton>(x => x.storeResult = new FsmBool());
        // Only button 0 counts, so holding button 1 leaves the result false.
        EngineLoop.SetMouseButton(1, true);
        Run(a);
        Assert.False(a.storeResult.Value);
        EngineLoop.SetMouseButton(0, true);
        Frames(1);
        Assert.True(a.storeResult.Value);
        EngineLoop.SetMouseButton(0, false);
        Frames(1);
        Assert.False(a.storeResult.Value);
        // The action updates its result every frame and does not finish by itself.
        Assert.False(a.Finished);
    }

    [Fact]
    public void MouseButtonSpySendsDownOnPressAndUpOnRelease()
    {
        // Builds a spy action that sends DOWN on press and UP on release.
        RZ_OnMouseButtonSpy Spy() => New<RZ_OnMouseButtonSpy>(x =>
        {
            x.OnMouseButtonDown = new FsmEvent("DOWN");
            x.OnMouseButtonUp = new FsmEvent("UP");
        });
        PlayMakerFSM down = Run(Spy());
        Assert.Equal("State", down.ActiveStateName);
        EngineLoop.SetMouseButton(0, true);
        Frames(1);
        Assert.Equal("DOWN", down.ActiveStateName);
        // A second spy made while the button is held sends nothing until the release, then sends
        // UP.
        PlayMakerFSM up = Run(Spy());
        Assert.Equal("State", up.ActiveStateName);
        EngineLoop.SetMouseButton(0, false);
        Frames(1);
        Assert.Equal("UP", up.ActiveStateName);
    }

    [Fact]
    public void FullInspectorTypesConvertCompareAndForward()
    {
        TypeSpecifier<object> spec = typeof(string);
        Type back = spec;
        Assert.Equal(typeof(string), back);
        // Two specifiers of the same type are equal and hash alike, so the set keeps one.
        var keys = new HashSet<TypeSpecifier<object>> { spec, new TypeSpecifier<object>(typeof(string)) };
        Assert.Single(keys);
        Assert.NotEqual(spec, (TypeSpecifier<object>)typeof(int));

        var root = new Numbered();
        var editor = new tkControlEditor(root);
        // The editor asks the root control for ids once, starting from 0.
        Assert.Equal((1, 0), (root.calls, root.first));
        Assert.Same(root, editor.Control);

        var proxy = new tkTypeProxy<string, tkDefaultContext, object, object>(new Upper());
        var context = new tkDefaultContext();
        // The proxy forwards edits and heights to Upper: "ab" becomes "AB" with height 2. An empty
        // string is not shown, and an int fails the cast to string.
        Assert.Equal("AB", proxy.Edit(new Rect(), "ab", context, null));
        Assert.Equal(2f, proxy.GetHeight("ab", context, null));
        Assert.False(proxy.ShouldShow("", context, null));
        Assert.Throws<InvalidCastException>(() => proxy.Edit(new Rect(), 5, context, null));

        IGraphMetadataItemPersistent foldout = new tkFoldoutMetadata { IsExpanded = true };
        // An expanded foldout is not persisted; a default, collapsed one is.
        Assert.False(foldout.ShouldSerialize());
        Assert.True(((IGraphMetadataItemPersistent)new tkFoldoutMetadata()).ShouldSerialize());
        fiILoadedSerializers loaded = new fiLoadedSerializers();
        // FullSerializerMetadata is the only loaded serializer provider and also the default.
        Assert.Equal(typeof(FullSerializerMetadata), loaded.DefaultSerializerProvider);
        Assert.Equal(new[] { typeof(FullSerializerMetadata) }, loaded.AllLoadedSerializerProviders);
    }

    class Numbered : tkIControl
    {
        /// <summary>
        /// calls counts InitializeId calls; first records the id handed in and stays -1 until then.
        /// </summary>
        public int calls, first = -1;

        public void InitializeId(ref int nextId)
        {
            calls++;
            first = nextId;
            // Each call claims three ids by advancing the shared counter.
            nextId += 3;
        }
    }

    /// <summary>
    /// Upper upper-cases the value, reports the string's length as its height and shows only
    /// non-empty strings.
    /// </summary>
    class Upper : tkControl<string, tkDefaultContext>
    {
        public override bool ShouldShow(string obj, tkDefaultContext context, fiGraphMetadata metadata) => obj.Length > 0;

        protected override string DoEdit(Rect rect, string obj, tkDefaultContext context, fiGraphMetadata metadata) => obj.ToUpperInvariant();

        protected override float DoGetHeight(string obj, tkDefaultContext context, fiGraphMetadata metadata) => obj.Length;
    }
}
