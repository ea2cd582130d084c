using System;
using System.IO;
using System.Linq;
using Beldero.Utils;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraMaterialPhysicsTests : EngineTest
{
    static readonly FsmEvent Done = new FsmEvent("DONE");
    const string Silhouette = "BelderoUber/RGB+A/TC/Color: Silhouette Alpha", Outline = "BelderoUber/RGB+A/TC/Compose: Outline";

    static Camera MainCamera(Vector3 position = default, float size = 5f)
    {
        var go = Make("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = position;
        var cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = size;
        return cam;
    }

    /// <summary>A component added as the scene holds it: its fields set before Awake.</summary>
    static T Add<T>(GameObject go, Action<T> set) where T : Component
    {
        go.SetActive(false);
        var c = go.AddComponent<T>();
        set(c);
        go.SetActive(true);
        return c;
    }

    static MeshRenderer Rend(string name, GameObject parent = null, Color? color = null)
    {
        var r = Make(name, parent).AddComponent<MeshRenderer>();
        r.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
        if (color is Color c) r.sharedMaterial.color = c;
        return r;
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-4f, actual.ToString());

    static Mesh Quad(float x0, float y0, float x1, float y1) => new Mesh
    {
        vertices = new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) },
        uv = new[] { Vector2.zero, Vector2.up, Vector2.one, Vector2.right },
        triangles = new[] { 0, 1, 2, 2, 3, 0 },
    };

    [Fact]
    public void CorrectCameraSizeFitsTheAspectThenActivatesTheObjects()
    {
        EngineLoop.SetScreen(1920, 1080);
        var cam = MainCamera(new Vector3(1, 2, -10));
        var hidden = Make("Hidden");
        hidden.SetActive(false);
        Add<CorrectCameraSizeAndPos>(Make("Fit"), x => { x.CameraXShift = 5; x.SetActiveGameObjects = new[] { null, hidden }; });
        Assert.Equal((681f, new Vector3(6, 2, -10)), (cam.orthographicSize, cam.transform.position));
        Assert.True(hidden.activeSelf);
        foreach (var (aspect, size, position) in new[] { (1.5f, 683f, new Vector3(4, 3, -10)), (1.4f, 768f, new Vector3(0, 0, -10)) })
        {
            var own = Make("Own");
            own.AddComponent<Camera>().aspect = aspect;
            own.transform.position = new Vector3(3, 3, -10);
            Add<CorrectCameraSizeAndPos>(own, x => { x.CorrectThisCam = true; x.CameraXShift = 1; });
            Assert.Equal((size, position), (own.GetComponent<Camera>().orthographicSize, own.transform.position));
        }
    }

    [Fact]
    public void PushAdaptiveSizeKeepsTheBannerWidth()
    {
        foreach (var (aspect, size) in new[] { (2f, 4f / 3 * 550 / 2), (0.5f, 3f / 4 * 900 / 0.5f) })
        {
            var go = Make("Push");
            go.AddComponent<Camera>().aspect = aspect;
            Add<MagePushAdaptiveSize>(go, x => { });
            Assert.Equal(size, go.GetComponent<Camera>().orthographicSize, 3);
        }
    }

    [Fact]
    public void CheckAspectNamesTheScreenAndSendsItsEvent()
    {
        var names = new[] { (2436, 1125), (2000, 1000), (1920, 1080), (1600, 1000), (1500, 1000), (1024, 768) }.Select(s =>
        {
            EngineLoop.Reset();
            EngineLoop.SetScreen(s.Item1, s.Item2);
            MainCamera();
            var a = New<DK_CHECKASPECT>(x => { x._4on3 = new FsmEvent("FOURTHREE"); x.saveAspectName = ""; });
            string state = Run(a).ActiveStateName;
            return a.saveAspectName.Value + "," + state;
        });
        Assert.Equal(new[] { "iPhoneX,State", "18on9,State", "16on9,State", "16on10,State", "3on2,State", "4on3,FOURTHREE" }, names);
    }

    [Fact]
    public void GetMainCameraParamReadsTheViewOrSetsSizeAspectAndXyz()
    {
        EngineLoop.SetScreen(1280, 800);
        var cam = MainCamera(new Vector3(1, 2, -10));
        RZ_GetMainCameraParam Param(bool set) => New<RZ_GetMainCameraParam>(x =>
        {
            x.XSize = 0; x.YAndOrtSize = 3; x.Aspect = 2; x.CamPosition = new Vector3(9, 9, 9);
            x.CamPosX = 4; x.CamPosY = 5; x.CamPosZ = -1; x.SetParams = set;
        });
        var get = Param(false);
        Run(get);
        Assert.Equal((8f, 5f, 1.6f, new Vector3(1, 2, -10), 2f), (get.XSize.Value, get.YAndOrtSize.Value, get.Aspect.Value, get.CamPosition.Value, get.CamPosY.Value));
        Run(Param(true));
        Assert.Equal((3f, 2f, new Vector3(4, 5, -1)), (cam.orthographicSize, cam.aspect, cam.transform.position));
    }

    [Fact]
    public void GetSetMainCameraParamReadsOrSetsTheSizeOnly()
    {
        var cam = MainCamera(size: 6);
        var get = New<RZ_GetSetMainCameraParam>(x => { x.OrthographicSize = 0; x.Aspect = 0; });
        Run(get);
        Assert.Equal((6f, 1024f / 768), (get.OrthographicSize.Value, get.Aspect.Value));
        Run(New<RZ_GetSetMainCameraParam>(x => { x.Get = false; x.OrthographicSize = 9; x.Aspect = 3; }));
        Assert.Equal((9f, 1024f / 768), (cam.orthographicSize, cam.aspect));
    }

    [Fact]
    public void ResizeAspectByTimeLerpsTheSizeOverRealTime()
    {
        var cam = MainCamera();
        var a = New<DK_CON_ResizeAspectByTime>(x => { x.TargetOrthographicSize = 7; x._Time = 1; });
        Run(a, frames: 0);
        Time.timeScale = 0f;
        Frames(2, 0.5f);
        Assert.Equal(6f, cam.orthographicSize);
        Frames(2, 0.5f);
        Assert.Equal(7f, cam.orthographicSize);
        Assert.True(a.Finished);
    }

    [Fact]
    public void RotateV2MovesTheOwnerOnACircleOrWritesAPointOnTheViewEllipse()
    {
        EngineLoop.SetScreen(1000, 500);
        MainCamera(size: 4);
        var owner = Make("Owner");
        AN_SPA_rotateV2 Rotate(bool aspect) => New<AN_SPA_rotateV2>(x =>
        {
            x.owner = new FsmOwnerDefault(); x.distance = 3; x.nextPos = Vector3.zero;
            x.setPos = aspect; x.chechAspect = aspect; x.multyPl = 0.5f;
        });
        Run(Rotate(false), owner);
        Vector3 moved = owner.transform.position;
        Assert.Equal(3f, moved.magnitude, 4);
        var ellipse = Rotate(true);
        Run(ellipse, owner);
        Vector3 p = ellipse.nextPos.Value;
        Assert.Equal(1f, p.x * p.x / 16 + p.y * p.y / 4, 4);
        Assert.Equal(moved, owner.transform.position);
    }

    [Fact]
    public void StartPlanterPlacesTheFirstPlanetsAndStoresTheirTransforms()
    {
        EngineLoop.SetScreen(2000, 1000);
        MainCamera();
        var planets = new[] { Make("P0"), Make("P1"), Make("P2") };
        planets[2].transform.position = new Vector3(50, 0, 0);
        var a = New<AN_SPA_STARTPlanter>(x =>
        {
            x.posiblePlanet = new FsmArray { Values = planets.Cast<object>().ToArray() };
            x.activePlanets = new FsmArray(); x.planetCount = 2; x.minDistance = 1; x.distance = 10; x.zPos = 5;
        });
        Run(a);
        Assert.Equal(new object[] { planets[0].transform, planets[1].transform, null, null }, a.activePlanets.Values);
        foreach (GameObject p in planets.Take(2))
        {
            Vector3 v = p.transform.position;
            float radius = new Vector2(v.x, v.y * 2).magnitude;
            Assert.True(v.z == 5 && radius >= 0.99f && radius < 15f, v.ToString());
        }
        Assert.Equal(new Vector3(50, 0, 0), planets[2].transform.position);
        Assert.False(a.Finished);
    }

    [Fact]
    public void MoveControlStoresTheDirectionAndStepsOrSnapsThePlate()
    {
        MainCamera(new Vector3(0, 0, -10));
        AN_SPA_MoveControl Move(bool everyFrame, bool back) => New<AN_SPA_MoveControl>(x =>
        {
            x.owner = new FsmOwnerDefault(); x.CameraX = 3; x.CameraY = 4; x.direction = Vector3.zero; x.everyFrame = everyFrame;
            x.radius = 100; x.timeToMaxDelta = 1; x.startTime = 0; x.moveBack = back; x.zPos = 2;
        });
        var once = Move(false, false);
        Run(once, Make("Plate"));
        Assert.Equal((new Vector3(0.6f, 0.8f, 0), true), (once.direction.Value, once.Finished));
        var far = Make("Far");
        far.transform.position = new Vector3(-50, 0, 0);
        Run(Move(true, false), far);
        Near(new Vector3(-50, 0, 0) + new Vector3(110, 80, 0).normalized * 30 + new Vector3(0, 0, 2), far.transform.position);
        var near = Make("Near");
        Run(Move(true, false), near, 2);
        Near(new Vector3(60, 80, 0) * (1f / 60) + new Vector3(0, 0, 2), near.transform.position);
        var back = Move(true, true);
        var home = Make("Home");
        home.transform.position = new Vector3(10, 0, 0);
        Run(back, home);
        Assert.Equal((new Vector3(0, 0, 2), true), (home.transform.position, back.Finished));
    }

    [Fact]
    public void GetMouseXYStoresPixelsNormalisedOrWorldPoints()
    {
        MainCamera(new Vector3(10, 0, -10));
        EngineLoop.MousePosition = new Vector3(768, 192);
        var norm = New<RZ_GetMouseXY>(x => { x.storeResultX = 0; x.storeResultY = 0; x.everyFrame = true; x.ScreenToWorldPoint = false; });
        var world = New<RZ_GetMouseXY>(x => { x.storeResultX = 0; x.storeResultY = 0; x.normalize = false; x.everyFrame = false; x.ScreenToWorldPoint = true; });
        Run(norm);
        Run(world);
        Assert.Equal((0.75f, 0.25f), (norm.storeResultX.Value, norm.storeResultY.Value));
        Assert.Equal(10 + 0.5f * 5 * 1024 / 768f, world.storeResultX.Value, 4);
        Assert.Equal(-2.5f, world.storeResultY.Value, 4);
        EngineLoop.MousePosition = new Vector3(512, 384);
        Frames(1);
        Assert.Equal((0.5f, 0.5f), (norm.storeResultX.Value, norm.storeResultY.Value));
    }

    static PlayMakerFSM Form(GameObject go)
    {
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Open").AddTransition("Total/SystemCloseForm", "Closed");
        fsm.Fsm.AddState("Closed");
        return fsm;
    }

    static void Back()
    {
        EngineLoop.SetKey(KeyCode.Escape, true);
        Frames(1);
        EngineLoop.SetKey(KeyCode.Escape, false);
        Frames(1);
    }

    [Fact]
    public void SystemBackButtonClosesTheTopFormOfTheScene()
    {
        var owner = Make("Owner");
        var third = new[] { Form(owner), Form(owner), Form(owner) }[2];
        var migration = Make("Migration");
        var migrationForm = Form(Make("Form", migration));
        FsmVariables.GlobalVariables.GetFsmGameObject("Total/MigrationObject").Value = migration;
        Run(new RN_SystemBackButton { StartGameObjectNames = new[] { "Shop" }, MapGameObjectNames = new[] { "Map1", "Map2" } }, owner);
        Back();
        Assert.Equal("Closed", migrationForm.ActiveStateName);

        EngineLoop.SetScenes("MAP");
        var busy = Make("Busy", Make("Slot", MainCamera().gameObject));
        var map2 = Form(Make("CLOSE", Make("Map2")));
        Back();
        Assert.Equal("Open", map2.ActiveStateName);
        UnityEngine.Object.DestroyImmediate(busy);
        Back();
        Assert.Equal("Closed", map2.ActiveStateName);

        EngineLoop.SetScenes("START");
        Back();
        Assert.Equal("Closed", third.ActiveStateName);
    }

    [Fact]
    public void SwitchSoundDragsWithinTheLimitsAndTellsATapFromARelease()
    {
        MainCamera(new Vector3(0, 0, -10));
        EngineLoop.MousePosition = new Vector3(512, 384);
        var thing = Make("Thing");
        thing.transform.position = new Vector3(1, 1, 3);
        Extr Limits(float min, float max) => new Extr { min = min, max = max };
        RZ_SwitchSound Drag() => New<RZ_SwitchSound>(x =>
        {
            x.movementGO = Target(thing); x.onMouseUp = new FsmEvent("UP"); x.onTap = new FsmEvent("TAP");
            x.extrX = Limits(-10, 4); x.extrY = Limits(-10, 10);
        });
        var fsm = Run(Drag());
        EngineLoop.SetMouseButton(0, true);
        EngineLoop.MousePosition = new Vector3(768, 480);
        Frames(1);
        Assert.Equal(new Vector3(4, 2.25f, 3), thing.transform.position);
        EngineLoop.SetMouseButton(0, false);
        Frames(1);
        Assert.Equal("TAP", fsm.ActiveStateName);
        var slow = Run(Drag(), frames: 11);
        EngineLoop.SetMouseButton(0, true);
        Frames(1);
        EngineLoop.SetMouseButton(0, false);
        Frames(1);
        Assert.Equal("UP", slow.ActiveStateName);
    }

    [Fact]
    public void PositionGuiElementsPinsCollidersEdgesToTheViewCorners()
    {
        EngineLoop.SetScreen(1280, 800);
        MainCamera();
        var leftTop = Make("LT");
        leftTop.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1);
        leftTop.transform.localScale = new Vector3(2, 3, 1);
        var rightBottom = Make("RB");
        rightBottom.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
        Run(New<RZ_PositionGUIElements>(x =>
        {
            x.leftTopIndent = 0.5f; x.rightBottom = Target(rightBottom); x.rightBottomIndent = 0.5f;
        }), leftTop);
        Assert.Equal(new Vector3(-6.5f, 3.5f, 0), leftTop.transform.localPosition);
        Assert.Equal(new Vector3(6.5f, -3.5f, 0), rightBottom.transform.localPosition);
    }
}
