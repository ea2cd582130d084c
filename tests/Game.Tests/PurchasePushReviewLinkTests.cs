/*
 * Tests the in-app purchase views, the parental gate, opened push notifications and their banners,
 * review requests, links to sister apps and first-launch analytics, all driven through the
 * EngineTest harness. A test builds its scene objects and prefabs, advances frames with Frames,
 * clicks objects and answers the gate. It then checks AppState, analytics events, opened URLs and
 * what is shown under the UI container. IAPProxyController keeps its store in two private statics,
 * which outlive scene objects, so they are reset to null by reflection before and after every
 * test. The Prefab, Add and IAPView helpers create prefabs that Resources.Load can find, with
 * components whose fields are set before Awake runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker.Actions;
using RENNOVIA.Services.DynamicLinks;
using RENNOVIA.Services.ReviewRequest;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZalteRex.Services.Push;
using Xunit;

public class PurchasePushReviewLinkTests : EngineTest, IDisposable
{
    /// <summary>
    /// Pizza is the product the lock buttons and the auto purchase ask for. Cafe is only checked
    /// through Restore.
    /// </summary>
    const string Cafe = "example.studio.kidsgame.cafe", Pizza = "example.studio.kidsgame.pizza";

    /// <summary>Each test is a new launch of the app: the IAP proxy's store, which its statics
    /// keep beyond the scene, and the push data are gone.</summary>
    public PurchasePushReviewLinkTests()
    {
        Relaunch();
        PushNotificationState.ClearData();
    }

    /// <summary>
    /// Temp file written by Banner. It stays null in tests that never call Banner, and only the
    /// most recent path is kept for Dispose to delete.
    /// </summary>
    string bannerFile;

    public void Dispose()
    {
        // Clearing the store on the way out as well as on the way in means no store built in this
        // test outlives it.
        Relaunch();
        if (bannerFile != null) File.Delete(bannerFile);
    }

    static void Relaunch()
    {
        // GetField returns null for a missing field, so renaming either static in
        // IAPProxyController makes every test here fail with a NullReferenceException at this
        // line.
        foreach (string name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(IAPProxyController).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>A prefab for Resources.Load(path): an active object on an inactive shelf, so
    /// only its copies run.</summary>
    static GameObject Prefab(string path)
    {
        // An inactive parent keeps the prefab itself from waking, even though it is active. Only
        // the copies made from it by the code under test run Awake and Start.
        var shelf = Make("Prefabs");
        shelf.SetActive(false);
        // The object is named after the last path segment, so "UI/IAP/InAppView_en" gives
        // "InAppView_en".
        var prefab = Make(path.Split('/').Last(), shelf);
        EngineLoop.SetAsset(path, prefab);
        return prefab;
    }

    /// <summary>A component set up before it wakes, on a new object with a collider to click.</summary>
    static T Add<T>(string name, GameObject parent = null, Action<T> set = null) where T : Component
    {
        var go = Make(name, parent);
        // The object stays inactive while the component is added, so Awake is deferred until the
        // set callback has filled in the fields.
        go.SetActive(false);
        // EngineLoop.Click needs a collider to hit.
        go.AddComponent<BoxCollider>();
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        // Activating now runs Awake with the configured values in place.
        go.SetActive(true);
        return c;
    }

    static GameObject IAPView()
    {
        // The components below are added to a prefab on the inactive shelf, so none of them wake
        // until the view is instantiated. TextIAPMessage is the TextMesh the tests read for the
        // status text.
        GameObject view = Prefab("UI/IAP/InAppView_en");
        view.AddComponent<IAPUIViewController>();
        Make("TextIAPMessage", view).AddComponent<TextMesh>();
        Add<IAPUICommandButton>("Buy", view, b => b.action = IAPAction.Purchase);
        Add<IAPUICommandButton>("Close", view, b => b.action = IAPAction.Close);
        return view;
    }

    /// <summary>
    /// Returns null when nothing of that name is a direct child of the UI container, so
    /// Assert.False(Shown(...)) checks that a view is absent.
    /// </summary>
    static Transform Shown(string name) => AppState.instance.uiContainer.transform.Find(name);

    static void Tap(Transform t) => EngineLoop.Click(t.gameObject);

    static void PassGate()
    {
        ParentalGateService gate = AppState.instance.parentalGateSvc;
        // The product of the two factors is the correct answer. Other tests answer -1 to fail the
        // gate.
        gate.Answer(gate.first * gate.second);
    }

    /// <summary>Each analytics event sent as "name value,value".</summary>
    static string[] Events(string name = null) => EngineLoop.AnalyticsEvents.Where(e => name == null || e.name == name)
        .Select(e => e.name + " " + string.Join(",", e.data.Values)).ToArray();

    /// <summary>
    /// The store has nothing marked bought, so the purchase ends as canceled and the product stays
    /// locked.
    /// </summary>
    [Fact]
    public void ALockOpensTheIAPViewAndAnUnpaidPurchaseLeavesItLocked()
    {
        IAPView();
        Make("IAP").AddComponent<IAPProxyController>();
        IAPUILockButton locked = Add<IAPUILockButton>("Lock", null, b => b.productId = Pizza);
        // Two frames let the proxy and the lock start before the click.
        Frames(2);
        EngineLoop.Click(locked.gameObject);
        Transform view = Shown("InAppView_en");
        Assert.Equal(MageAppUIViewMode.InAppView, AppState.instance.uiViewMode);
        Frames(1);
        Tap(view.Find("Buy"));
        Frames(1);
        // The message is set one frame after Buy, with no product marked bought.
        Assert.StartsWith("PURCHASES CANCELED!", view.Find("TextIAPMessage").GetComponent<TextMesh>().text);
        Assert.False(InAppProducts.instance.GetUnlock(Pizza));
        Tap(view.Find("Close"));
        // After 330 frames the closed view is destroyed and the UI mode is back to None, while the
        // lock button survives.
        Frames(330);
        Assert.False(view);
        Assert.True(locked);
        Assert.Equal(MageAppUIViewMode.None, AppState.instance.uiViewMode);
    }

    [Fact]
    public void ThePurchaseGateOpensOnlyForWhatTheTestMarkedBought()
    {
        IAPView();
        Make("IAP").AddComponent<IAPProxyController>();
        IAPUILockButton locked = Add<IAPUILockButton>("Lock", null, b => b.productId = Pizza);
        IAPUILinkedLock linked = Add<IAPUILinkedLock>("Linked", null, l => l.lockButton = locked.gameObject);
        var closed = new List<bool>();
        // Collects the flag of every close message, so the test can check that exactly one close
        // happened and that it reported true.
        Messenger.AddListener<bool>(IAP.Message.AFTERCLOSEUIVIEWMSG, closed.Add);
        Frames(2);
        // Restore reads what the store reports. With nothing marked it unlocks nothing, and after
        // MarkBought the same restore unlocks Cafe.
        Messenger.Broadcast(IAP.Message.IAPACTIONMSG, IAPAction.Restore, "");
        Frames(1);
        Assert.False(InAppProducts.instance.GetUnlock(Cafe));
        EngineLoop.MarkBought(Cafe);
        Messenger.Broadcast(IAP.Message.IAPACTIONMSG, IAPAction.Restore, "");
        Frames(1);
        Assert.True(InAppProducts.instance.GetUnlock(Cafe));

        EngineLoop.MarkBought(Pizza);
        EngineLoop.Click(locked.gameObject);
        Frames(1);
        Tap(Shown("InAppView_en").Find("Buy"));
        Frames(1);
        Assert.True(InAppProducts.instance.GetUnlock(Pizza));
        // The linked lock is gone at once after the purchase, but the lock it points at only goes
        // 12 frames later.
        Assert.False(linked);
        Frames(12);
        Assert.False(locked);
        Frames(320);
        Assert.Equal(new[] { true }, closed);
        Assert.False(Shown("InAppView_en"));
    }

    /// <summary>
    /// IAPUIAutoPurchase sits on the prefab, so every view made from it sends its own commands
    /// through "mg_iapUICommand".
    /// </summary>
    [Fact]
    public void AutoPurchaseBuysOnceWhenTheViewAllowsAndClosesAfterTheAnswer()
    {
        GameObject prefab = IAPView();
        IAPUIAutoPurchase auto = prefab.AddComponent<IAPUIAutoPurchase>();
        auto.productId = Pizza;
        var sent = new List<IAPAction>();
        Messenger.AddListener<IAPAction, string>("mg_iapUICommand", (a, id) => sent.Add(a));
        Make("IAP").AddComponent<IAPProxyController>();
        Frames(2);
        // The view is created by message alone, with a null GameObject argument.
        Messenger.Broadcast<string, GameObject>(IAP.Message.CREATEUIVIEWMSG, Pizza, null);
        // Within 60 frames, Purchase is sent once. Close follows within five more frames, once the
        // unpaid answer has come back.
        Frames(60);
        Assert.Equal(new[] { IAPAction.Purchase }, sent);
        Frames(5);
        Assert.Equal(new[] { IAPAction.Purchase, IAPAction.Close }, sent);
        Frames(320);
        Assert.False(GameObject.Find("InAppView_en"));
        Assert.False(InAppProducts.instance.GetUnlock(Pizza));

        // Once the auto purchase's id differs from the requested Pizza, no Purchase is sent: the
        // view waits between 175 and 185 frames, then closes.
        auto.productId = "example.studio.kidsgame.numbers";
        sent.Clear();
        Messenger.Broadcast<string, GameObject>(IAP.Message.CREATEUIVIEWMSG, Pizza, null);
        Frames(175);
        Assert.Empty(sent);
        Frames(10);
        Assert.Equal(new[] { IAPAction.Close }, sent);
    }

    /// <summary>
    /// The parental gate is set on the lock and on two commands. Each click holds its action until
    /// PassGate, and a wrong answer drops it.
    /// </summary>
    [Fact]
    public void TheParentalGateStandsInFrontOfTheIAPViewAndItsCommands()
    {
        GameObject prefab = IAPView();
        // Full is added to the prefab before any copy is made, so the shown view has it.
        Add<IAPUICommandButton>("Full", prefab, b => { b.action = IAPAction.PurchaseFull; b.widgetSettings.parentalGate = true; });
        prefab.transform.Find("Buy").GetComponent<IAPUICommandButton>().widgetSettings.parentalGate = true;
        var sent = new List<IAPAction>();
        Messenger.AddListener<IAPAction, string>(IAP.Message.IAPACTIONMSG, (a, id) => sent.Add(a));
        Make("IAP").AddComponent<IAPProxyController>();
        IAPUILockButton locked = Add<IAPUILockButton>("Lock", null, b => { b.productId = Pizza; b.widgetSettings.parentalGate = true; });
        Frames(2);
        EngineLoop.Click(locked.gameObject);
        // A wrong answer stops the lock from opening the view.
        AppState.instance.parentalGateSvc.Answer(-1);
        Assert.False(Shown("InAppView_en"));
        EngineLoop.Click(locked.gameObject);
        PassGate();
        Transform view = Shown("InAppView_en");
        Frames(1);
        Tap(view.Find("Buy"));
        // The gated Buy sends nothing until the gate is passed. The next line shows Purchase going
        // out right after.
        Assert.Empty(sent);
        PassGate();
        Assert.Equal(new[] { IAPAction.Purchase }, sent);
        Frames(1);
        Tap(view.Find("Full"));
        // PurchaseFull opens the store page of the base id "example.studio.kidsgame", and only
        // after the gate is passed.
        Assert.Empty(EngineLoop.OpenedUrls);
        PassGate();
        Assert.Equal(new[] { "market://details?id=example.studio.kidsgame" }, EngineLoop.OpenedUrls);
        Frames(330);
        Assert.False(view);
    }

    [Fact]
    public void PushInitSendsTheTagsAndAnOpenedPushIsForwardedAndLoadsItsBanner()
    {
        EngineLoop.SetScenes("Logo", "Main", "Banner");
        // With the paid cooking id installed, the tags report cooking-paid=1 while the other
        // install flags stay 0.
        EngineLoop.InstallApp("example.studio.cooking");
        Make("Links").AddComponent<AppsIdentifiersContoller>();
        Make("Push").AddComponent<OneSignalPushController>();
        var got = new List<string>();
        Messenger.AddListener<string, Dictionary<string, object>>("mg_pnsNotification", (m, d) => got.Add(m + " " + d["bundleID"]));
        // Three frames let both controllers start and send their push tags.
        Frames(3);
        Assert.Equal(new[] { "appType=freemium", "kidsgame=0", "kidsgame-paid=0", "cooking=0", "cooking-paid=1" },
            EngineLoop.PushTags.Select(t => t.Key + "=" + t.Value));

        // The push is opened with its bundleID, its paid id and a banner_en file URI.
        EngineLoop.OpenPush(new OSNotificationPayload
        {
            body = "A new game",
            additionalData = new Dictionary<string, object>
            {
                { "bundleID", "example.studio.cooking.freemium" }, { "bundleID_paid", "example.studio.cooking" }, { "banner_en", Banner() },
            },
        });
        // The notification is forwarded at once, before any frame passes, with the push body and
        // its free bundleID.
        Assert.Equal(new[] { "A new game example.studio.cooking.freemium" }, got);
        // Two frames later the banner is loaded, the push state holds the body and paid id, and
        // the Banner scene is active.
        Frames(2);
        Assert.Equal((512, 256), (PushNotificationState.banner.width, PushNotificationState.banner.height));
        Assert.Equal(("A new game", "example.studio.cooking"), (PushNotificationState.body, PushNotificationState.paidAppID));
        Assert.Equal("Banner", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "push_opened", "banner_loaded" }, EngineLoop.AnalyticsEvents.Select(e => e.data["state"]));
    }

    /// <summary>A local PNG file of 512x256, big enough to count as a banner.</summary>
    string Banner()
    {
        // A GUID in the name keeps parallel test runs from sharing a file.
        bannerFile = Path.Combine(Path.GetTempPath(), "banner-" + Guid.NewGuid() + ".png");
        // The header below fills the first bytes and the rest of the 20000 bytes stay zero.
        var bytes = new byte[20000];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 2, 0, 0, 0, 1, 0 }.CopyTo(bytes, 0);
        File.WriteAllBytes(bannerFile, bytes);
        return new Uri(bannerFile).AbsoluteUri;
    }

    [Fact]
    public void TheBannerSceneShowsTheBannerAndOpensTheAdvertisedAppsPageBehindTheGateOrCloses()
    {
        (MagePushOpenButton, Material) Scene()
        {
            // Scene index 2 is "Banner" in the list just set.
            EngineLoop.SetScenes("Logo", "Main", "Banner");
            SceneManager.LoadScene(2);
            Frames(1);
            // The push state is filled in after the scene has had a frame, standing in for a
            // loaded push.
            PushNotificationState.banner = new Texture2D(512, 256, TextureFormat.ARGB32, false);
            PushNotificationState.bundleID = "example.studio.cooking.freemium";
            PushNotificationState.paidBundleID = "example.studio.cooking";
            var banner = Make("Banner").AddComponent<MeshRenderer>();
            banner.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            banner.gameObject.AddComponent<MagePushGetTexure>();
            // The open button is gated, so its click waits for PassGate.
            var open = Add<MagePushOpenButton>("Open", null, b => b.widgetSettings.parentalGate = true);
            Add<MagePushCloseButton>("Close", null, b => b.openButton = open);
            Frames(1);
            return (open, banner.sharedMaterial);
        }
        var (opened, material) = Scene();
        Assert.Same(PushNotificationState.banner, material.mainTexture);
        EngineLoop.InstallApp("example.studio.cooking");
        EngineLoop.Click(opened.gameObject);
        // Escape is held for one frame and released on the next. Pressed while the gate is
        // pending, it neither closes the banner nor sends an event.
        EngineLoop.SetKey(KeyCode.Escape, true);
        Frames(1);
        EngineLoop.SetKey(KeyCode.Escape, false);
        Frames(1);
        Assert.Empty(EngineLoop.AnalyticsEvents);
        PassGate();
        // The store link uses the paid bundle id, not the free one.
        Assert.Equal(new[] { "market://details?id=example.studio.cooking" }, EngineLoop.OpenedUrls);
        Frames(1);
        Assert.Equal("Logo", SceneManager.GetActiveScene().name);
        // After opening, the app returns to Logo within a frame and clears the stored bundle id to
        // an empty string.
        Assert.Equal("", PushNotificationState.bundleID);

        // EngineLoop.Reset clears the recorded events and URLs so the second half is checked on
        // its own.
        EngineLoop.Reset();
        Scene();
        EngineLoop.SetKey(KeyCode.Escape, true);
        Frames(1);
        EngineLoop.SetKey(KeyCode.Escape, false);
        Frames(2);
        // Closing with Escape sends a single banner_close event carrying the free bundle id, and
        // returns to Logo.
        Assert.Equal(new[] { "banner_close" }, EngineLoop.AnalyticsEvents.Select(e => e.data["state"]));
        Assert.Equal("example.studio.cooking.freemium", EngineLoop.AnalyticsEvents[0].data["bundleID"]);
        Assert.Equal("Logo", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheReviewViewComesAfterEnoughEventsAndItsButtonOpensTheStorePageBehindTheGate()
    {
        GameObject prefab = Prefab("UI/reviewUIView");
        Add<MageReviewButton>("MageReviewButton", prefab, b => b.widgetSettings.parentalGate = true);
        var review = Make("Review").AddComponent<ReviewRequestController>();
        var calls = new List<string>();
        // The callbacks record each outcome: "done" with the name of the object passed in, "break"
        // for a request that doesn't show the view, and "error".
        void Request() => review.RequestReview(b => calls.Add("done " + b.name), () => calls.Add("break"), () => calls.Add("error"));
        Request();
        Request();
        Request();
        // The third request is the first to show the view. The two before it report break.
        Transform view = Shown("reviewUIView(Clone)");
        Assert.Equal(MageAppUIViewMode.ReviewView, AppState.instance.uiViewMode);
        Tap(view.Find("MageReviewButton"));
        Assert.Empty(EngineLoop.OpenedUrls);
        PassGate();
        Assert.Equal(new[] { "market://details?id=example.studio.kidsgame.freemium" }, EngineLoop.OpenedUrls);
        // The button sends a touch event when tapped and an open event once the gate passes.
        Assert.Equal(new[] { "touch", "open" }, EngineLoop.AnalyticsEvents.Select(e => e.data["action"]));
        // After 61 frames the view is destroyed and the UI mode is None.
        Frames(61);
        Assert.False(view);
        Assert.Equal(MageAppUIViewMode.None, AppState.instance.uiViewMode);

        // After a show the count starts again: the fifth event passes the retry threshold of 4.
        UnityEngine.Object.DestroyImmediate(prefab);
        for (int i = 0; i < 5; i++) Request();
        Assert.Equal(new[] { "break", "break", "done MageReviewButton", "break", "break", "break", "break", "error" }, calls);
    }

    [Fact]
    public void AppLinksKnowTheInstalledSisterAppsAndOpenOneByTag()
    {
        EngineLoop.InstallApp("example.studio.cooking");
        var links = Make("Links").AddComponent<AppsIdentifiersContoller>();
        Assert.Equal("kidsgame", AppSettings.instance.appInfo.appTag);
        // The identifier list comes from the app settings and holds four sister apps.
        Assert.Equal(4, AppSettings.instance.dynamicLinks.appsIndetifersState.identifiers.Count);
        Assert.True(links.IsInstalled("cooking"));
        Assert.False(links.IsInstalled("kidsgame"));
        // An installed app opens through its own scheme URL.
        Assert.True(links.OpenApp("cooking"));
        // The current app isn't reported installed, so it opens its store page, and the call still
        // returns true.
        Assert.True(links.OpenApp("kidsgame"));
        // An unknown tag opens nothing and returns false.
        Assert.False(links.OpenApp("puzzle"));
        Assert.Equal(new[] { "example.studio.cooking://", "market://details?id=example.studio.kidsgame.freemium" }, EngineLoop.OpenedUrls);
        // Every OpenApp call logs a request followed by its outcome: open, openStore or
        // requestFailed.
        Assert.Equal(new[] { "request", "open", "request", "openStore", "request", "requestFailed" },
            EngineLoop.AnalyticsEvents.Select(e => e.data["action"]));
    }

    [Fact]
    public void WithNoNetworkTheCodesOwnFallbacksRun()
    {
        IAPView();
        int asked = 0;
        Messenger.AddListener(IAP.Message.REQPRODUCTMSG, () => asked++);
        Make("IAP").AddComponent<IAPProxyController>();
        // Network reachability is switched off after the proxy is added but before the view is
        // requested.
        EngineLoop.InternetReachability = NetworkReachability.NotReachable;
        Messenger.Broadcast<string, GameObject>(IAP.Message.CREATEUIVIEWMSG, Pizza, null);
        Frames(1);
        // With no network, the view shows a connection message and closes itself within 500
        // frames, without asking for products.
        Assert.StartsWith("Cannot connect", GameObject.Find("InAppView_en").transform.Find("TextIAPMessage").GetComponent<TextMesh>().text);
        Frames(500);
        Assert.False(GameObject.Find("InAppView_en"));
        Assert.Equal(0, asked);

        EngineLoop.SetScenes("Logo", "Main", "Banner");
        var links = Make("Links").AddComponent<AppsIdentifiersContoller>();
        Make("Push").AddComponent<OneSignalPushController>();
        // A remote code version of 2 leaves the stored identifier state at version 1.
        EngineLoop.SetRemoteSetting(links._playerPrefPrefix + "_codeVersion", 2);
        Frames(3);
        Assert.True(AppSettings.instance.dynamicLinks.appsIndetifersState.isEqualVersion(1));
        // This push has only a banner_ru key and a bigPicture URL, where the earlier push used
        // banner_en. It logs banner_is_null.
        EngineLoop.OpenPush(new OSNotificationPayload { additionalData = new Dictionary<string, object> { { "banner_ru", Banner() } }, bigPicture = "https://example.com/b.png" });
        Frames(1);
        // A push with a bundleID but no banner logs banner_path_is_null. Neither push leaves Logo.
        EngineLoop.OpenPush(new OSNotificationPayload { additionalData = new Dictionary<string, object> { { "bundleID", "example.studio.cooking" } } });
        Frames(2);
        Assert.Equal("Logo", SceneManager.GetActiveScene().name);
        // With no banner loaded, the state holds Unity's black texture, and no error is logged.
        Assert.Equal(Texture2D.blackTexture, PushNotificationState.banner);
        Assert.Equal(new[] { "push_opened", "banner_is_null", "push_opened", "banner_path_is_null" }, EngineLoop.AnalyticsEvents.Select(e => e.data["state"]));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void FirstLaunchEventsGoOncePerSessionAndPurchaseTimesGoInBuckets()
    {
        PlayerPrefs.SetString("Total/FirstLaunch", "True");
        // Twenty-seven hours before now is recorded as the install time, and 200 as the purchase
        // wait.
        PlayerPrefs.SetString("Total/FirstLaunchTime", DateTime.Now.AddHours(-27).ToString());
        PlayerPrefs.SetInt("Total/IAPwait", 200);
        // FirstLaunchMiniGame runs twice, yet only one event comes out of it.
        foreach (EventVariants v in new[] { EventVariants.FirstLaunchMiniGame, EventVariants.FirstLaunchMiniGame,
            EventVariants.TimeBetweenInstallAndPurchase, EventVariants.PlayingTimeBeforePurchase })
            Run(New<Total_AnalyticsFirstLaunchEvent>(a => { a.eventVariable = v; a.FirstLaunchMiniGame = "CAF"; }));
        // Twenty-seven hours falls in the "2-3 days" bucket, and 200 seconds falls in "180-300
        // seconds".
        Assert.Equal(new[] { "FirstLaunchMiniGame CAF", "TimeBetweenInstallAndPurchase 2-3 days", "PlayingTimeBeforePurchase 180-300 seconds" }, Events());
    }
}
