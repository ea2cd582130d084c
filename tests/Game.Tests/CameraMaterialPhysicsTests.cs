/*
 * Exercises camera, material, shader and physics actions and components from the scene against a
 * simulated engine, one fact per behaviour. Each test builds a small scene with the shared
 * helpers: a main camera, renderers with their own material, and components whose fields are set
 * before Awake. It then runs an action or component for a set number of frames and asserts on the
 * state it leaves. Screen size, mouse, keys, scenes and frame time are driven through EngineLoop.
 * Several facts step time with Frames and expect the first update after entry not to advance a
 * timed action.
 */
using System;
using System.IO;
using System.Linq;
using Beldero.Utils;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each fact starts from the scene state EngineLoop holds; the aspect fact resets it per screen
/// size because it builds a camera for each.
/// </summary>
public class CameraMaterialPhysicsTests : EngineTest
{
    /// <summary>
    /// The finish event shared by the colour fades; its name is also the state the FSM lands in
    /// when it is sent.
    /// </summary>
    static readonly FsmEvent Done = new FsmEvent("DONE");
    /// <summary>
    /// Full shader names the actions are expected to switch to; both use the RGB+A/TC variant.
    /// </summary>
    const string Silhouette = "BelderoUber/RGB+A/TC/Color: Silhouette Alpha", Outline = "BelderoUber/RGB+A/TC/Compose: Outline";

    /// <summary>
    /// Builds an orthographic camera tagged MainCamera, which is the camera the actions find as the
    /// main one; position defaults to the origin and size to 5.
    /// </summary>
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
        // Unity defers Awake on an inactive object, so deactivating first lets set fill the fields
        // that Awake reads.
        go.SetActive(false);
        var c = go.AddComponent<T>();
        set(c);
        // Activation runs Awake (and OnEnable) with the fields already in place.
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// Each renderer gets its own Sprites/Default material, so changes made on one test object
    /// never reach another through a shared material.
    /// </summary>
    static MeshRenderer Rend(string name, GameObject parent = null, Color? color = null)
    {
        var r = Make(name, parent).AddComponent<MeshRenderer>();
        r.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
        // Color is only written when given, so a renderer made without one keeps the shader's
        // default colour.
        if (color is Color c) r.sharedMaterial.color = c;
        return r;
    }

    /// <summary>
    /// Compares positions within 1e-4 and prints the actual vector on failure, for results built
    /// from normalised vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-4f, actual.ToString());

    /// <summary>
    /// A unit-UV quad spanning (x0,y0) to (x1,y1) at z 0, wound as two triangles; its bounds are
    /// what the size and snapshot tests measure.
    /// </summary>
    static Mesh Quad(float x0, float y0, float x1, float y1) => new Mesh
    {
        vertices = new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) },
        uv = new[] { Vector2.zero, Vector2.up, Vector2.one, Vector2.right },
        triangles = new[] { 0, 1, 2, 2, 3, 0 },
    };

    /// <summary>
    /// At 1920x1080 the main camera is expected at size 681 and shifted right by CameraXShift (1 +
    /// 5 = 6). The null entry in SetActiveGameObjects must be skipped while the inactive object is
    /// switched on.
    /// </summary>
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
        // With CorrectThisCam the component sizes its own camera: aspect 1.5 gives 683 with x 3 +
        // 1 = 4, while aspect 1.4 gives 768 and the position at (0, 0, -10).
        foreach (var (aspect, size, position) in new[] { (1.5f, 683f, new Vector3(4, 3, -10)), (1.4f, 768f, new Vector3(0, 0, -10)) })
        {
            var own = Make("Own");
            own.AddComponent<Camera>().aspect = aspect;
            own.transform.position = new Vector3(3, 3, -10);
            Add<CorrectCameraSizeAndPos>(own, x => { x.CorrectThisCam = true; x.CameraXShift = 1; });
            Assert.Equal((size, position), (own.GetComponent<Camera>().orthographicSize, own.transform.position));
        }
    }

    /// <summary>
    /// The expected half-width size times aspect stays fixed per case: aspect 2 gives 366.67 * 2 =
    /// 733.3, that is 4/3 * 550, and aspect 0.5 gives 1350 * 0.5 = 675, that is 3/4 * 900.
    /// </summary>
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
        // Each screen size gets a fresh engine and main camera, so one run's aspect cannot leak
        // into the next.
        var names = new[] { (2436, 1125), (2000, 1000), (1920, 1080), (1600, 1000), (1500, 1000), (1024, 768) }.Select(s =>
        {
            EngineLoop.Reset();
            EngineLoop.SetScreen(s.Item1, s.Item2);
            MainCamera();
            var a = New<DK_CHECKASPECT>(x => { x._4on3 = new FsmEvent("FOURTHREE"); x.saveAspectName = ""; });
            string state = Run(a).ActiveStateName;
            return a.saveAspectName.Value + "," + state;
        });
        // Only 1024x768 sends the four-by-three event; every other size keeps the FSM in its
        // starting state and is told apart by the saved name alone.
        Assert.Equal(new[] { "iPhoneX,State", "18on9,State", "16on9,State", "16on10,State", "3on2,State", "4on3,FOURTHREE" }, names);
    }

    /// <summary>
    /// At 1280x800 and size 5 the read gives aspect 1.6 and XSize 5 * 1.6 = 8. The set mode uses
    /// CamPosX/Y/Z (4, 5, -1) rather than the CamPosition vector (9, 9, 9).
    /// </summary>
    [Fact]
    public void GetMainCameraParamReadsTheViewOrSetsSizeAspectAndXyz()
    {
        EngineLoop.SetScreen(1280, 800);
        var cam = MainCamera(new Vector3(1, 2, -10));
        // Every instance starts with the same preset values, so the read case must overwrite them
        // and the set case must apply them.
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

    /// <summary>
    /// With no screen set, the default 1024x768 gives aspect 1024/768. Setting Aspect to 3 is
    /// expected to leave the camera's aspect unchanged.
    /// </summary>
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

    /// <summary>
    /// Time scale is zero while frames run, so any progress must come from unscaled time.
    /// </summary>
    [Fact]
    public void ResizeAspectByTimeLerpsTheSizeOverRealTime()
    {
        var cam = MainCamera();
        var a = New<DK_CON_ResizeAspectByTime>(x => { x.TargetOrthographicSize = 7; x._Time = 1; });
        Run(a, frames: 0);
        Time.timeScale = 0f;
        // The first update after entry does not advance, so two half-second frames reach only the
        // midpoint: 5 + (7 - 5) * 0.5 = 6.
        Frames(2, 0.5f);
        Assert.Equal(6f, cam.orthographicSize);
        Frames(2, 0.5f);
        // Two more frames complete the second half and the action finishes at the target size.
        Assert.Equal(7f, cam.orthographicSize);
        Assert.True(a.Finished);
    }

    /// <summary>
    /// The screen is 1000x500 and the size is 4, so the view spans half-extents of 8 by 4. With
    /// multyPl 0.5 the point lies on the ellipse with semi-axes 4 and 2, hence x²/16 + y²/4 = 1.
    /// </summary>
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
        // Without setPos the owner is moved to a point at distance 3 from the origin.
        Run(Rotate(false), owner);
        Vector3 moved = owner.transform.position;
        Assert.Equal(3f, moved.magnitude, 4);
        var ellipse = Rotate(true);
        Run(ellipse, owner);
        Vector3 p = ellipse.nextPos.Value;
        Assert.Equal(1f, p.x * p.x / 16 + p.y * p.y / 4, 4);
        // The ellipse mode writes only nextPos, so the owner keeps the position the circle run
        // gave it.
        Assert.Equal(moved, owner.transform.position);
    }

    /// <summary>
    /// At aspect 2 a placed planet lies on an ellipse, so doubling y before taking the magnitude
    /// yields a radius comparable with minDistance 1 and distance 10.
    /// </summary>
    [Fact]
    public void StartPlanterPlacesTheFirstPlanetsAndStoresThem()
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
        // Two planets are placed into a four-slot array and the unused slots stay null; the third
        // candidate is never moved from x 50.
        Assert.Equal(new object[] { planets[0], planets[1], null, null }, a.activePlanets.Values);
        foreach (GameObject p in planets.Take(2))
        {
            Vector3 v = p.transform.position;
            float radius = new Vector2(v.x, v.y * 2).magnitude;
            Assert.True(v.z == 5 && radius >= 0.99f && radius < 15f, v.ToString());
        }
        Assert.Equal(new Vector3(50, 0, 0), planets[2].transform.position);
        // The action stays unfinished after placing its starting planets.
        Assert.False(a.Finished);
    }

    [Fact]
    public void StartPlanterKeepsPlanetsApartAtAnyDepth()
    {
        EngineLoop.SetScreen(2000, 1000);
        MainCamera();
        // Waiting far off, so that only the planets placed count.
        var planets = Enumerable.Range(0, 15).Select(i => Make("P" + i).transform).ToArray();
        // Distinct x offsets of 100 + 10 * i keep every waiting pair at least 10 apart, so any
        // pair closer than 3 must come from placement.
        foreach (Transform p in planets) p.position = new Vector3(100 + 10 * p.GetSiblingIndex(), 0, 0);
        Run(New<AN_SPA_STARTPlanter>(x =>
        {
            x.posiblePlanet = new FsmArray { Values = planets.Select(p => (object)p.gameObject).ToArray() };
            x.activePlanets = new FsmArray(); x.planetCount = 15; x.minDistance = 3; x.distance = 10; x.zPos = 5;
        }));
        // Checks every ordered pair of the fifteen, placed at z 5, for at least minDistance 3 in
        // full 3D distance.
        Assert.All(planets, p => Assert.All(planets.Where(q => q != p), q => Assert.True(Vector3.Distance(p.position, q.position) >= 3, p.position + " " + q.position)));
    }

    /// <summary>
    /// CameraX 3 and CameraY 4 normalise to the direction (0.6, 0.8); with radius 100 the goal
    /// point is (60, 80).
    /// </summary>
    [Fact]
    public void MoveControlStoresTheDirectionAndStepsOrSnapsThePlate()
    {
        MainCamera(new Vector3(0, 0, -10));
        // Builds the action for the owner of the run, with a one-second ramp to its maximum step
        // and z fixed at 2.
        AN_SPA_MoveControl Move(bool everyFrame, bool back) => New<AN_SPA_MoveControl>(x =>
        {
            x.owner = new FsmOwnerDefault(); x.CameraX = 3; x.CameraY = 4; x.direction = Vector3.zero; x.everyFrame = everyFrame;
            x.radius = 100; x.timeToMaxDelta = 1; x.startTime = 0; x.moveBack = back; x.zPos = 2;
        });
        var once = Move(false, false);
        Run(once, Make("Plate"));
        // A single run stores the direction and finishes at once.
        Assert.Equal((new Vector3(0.6f, 0.8f, 0), true), (once.direction.Value, once.Finished));
        var far = Make("Far");
        far.transform.position = new Vector3(-50, 0, 0);
        Run(Move(true, false), far);
        // From (-50, 0) the vector to the goal is (110, 80); the plate is expected 30 units along
        // it, with z set to 2.
        Near(new Vector3(-50, 0, 0) + new Vector3(110, 80, 0).normalized * 30 + new Vector3(0, 0, 2), far.transform.position);
        var near = Make("Near");
        Run(Move(true, false), near, 2);
        // Run over two frames from the origin, the plate is expected to cover 1/60 of the way to
        // (60, 80).
        Near(new Vector3(60, 80, 0) * (1f / 60) + new Vector3(0, 0, 2), near.transform.position);
        var back = Move(true, true);
        var home = Make("Home");
        home.transform.position = new Vector3(10, 0, 0);
        Run(back, home);
        // With moveBack the plate snaps to the origin at z 2 and the action finishes.
        Assert.Equal((new Vector3(0, 0, 2), true), (home.transform.position, back.Finished));
    }

    /// <summary>
    /// The camera sits at x 10 with size 5 on the default 1024x768 screen.
    /// </summary>
    [Fact]
    public void GetMouseXYStoresPixelsNormalisedOrWorldPoints()
    {
        MainCamera(new Vector3(10, 0, -10));
        EngineLoop.MousePosition = new Vector3(768, 192);
        var norm = New<RZ_GetMouseXY>(x => { x.storeResultX = 0; x.storeResultY = 0; x.everyFrame = true; x.ScreenToWorldPoint = false; });
        var world = New<RZ_GetMouseXY>(x => { x.storeResultX = 0; x.storeResultY = 0; x.everyFrame = false; x.ScreenToWorldPoint = true; });
        Run(norm);
        Run(world);
        // Pixel (768, 192) normalises to 768/1024 = 0.75 and 192/768 = 0.25.
        Assert.Equal((0.75f, 0.25f), (norm.storeResultX.Value, norm.storeResultY.Value));
        // World x is 10 + (0.75 - 0.5) * 2 * 5 * aspect = 10 + 0.5 * 5 * 1024/768.
        Assert.Equal(10 + 0.5f * 5 * 1024 / 768f, world.storeResultX.Value, 4);
        // World y is (0.25 - 0.5) * 2 * 5 = -2.5.
        Assert.Equal(-2.5f, world.storeResultY.Value, 4);
        EngineLoop.MousePosition = new Vector3(512, 384);
        Frames(1);
        // The every-frame reader follows the mouse to the centre; the world reader ran once and is
        // not checked again.
        Assert.Equal((0.5f, 0.5f), (norm.storeResultX.Value, norm.storeResultY.Value));
    }

    /// <summary>
    /// A form is an FSM that leaves Open for Closed on the global close event. It stays Open when
    /// the back button picks some other form.
    /// </summary>
    static PlayMakerFSM Form(GameObject go)
    {
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Open").AddTransition("Total/SystemCloseForm", "Closed");
        fsm.Fsm.AddState("Closed");
        return fsm;
    }

    /// <summary>
    /// Holds Escape for one frame, then releases it for one frame, so each call starts from a
    /// released key and counts as a fresh press.
    /// </summary>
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
        // The owner holds three forms and only the last is kept. The START scene case expects that
        // one to close.
        var third = new[] { Form(owner), Form(owner), Form(owner) }[2];
        var migration = Make("Migration");
        var migrationForm = Form(Make("Form", migration));
        // A form under the global migration object takes the press first, ahead of the owner's
        // forms.
        FsmVariables.GlobalVariables.GetFsmGameObject("Total/MigrationObject").Value = migration;
        Run(new RN_SystemBackButton { StartGameObjectNames = new[] { "Shop" }, MapGameObjectNames = new[] { "Map1", "Map2" } }, owner);
        Back();
        Assert.Equal("Closed", migrationForm.ActiveStateName);

        EngineLoop.SetScenes("MAP");
        // An object under a Slot child of the main camera keeps the map form open. Once it is
        // destroyed, the next press closes the form named CLOSE under Map2.
        var busy = Make("Busy", Make("Slot", MainCamera().gameObject));
        var map2 = Form(Make("CLOSE", Make("Map2")));
        Back();
        Assert.Equal("Open", map2.ActiveStateName);
        UnityEngine.Object.DestroyImmediate(busy);
        Back();
        Assert.Equal("Closed", map2.ActiveStateName);

        // In the START scene the press reaches the owner's topmost form.
        EngineLoop.SetScenes("START");
        Back();
        Assert.Equal("Closed", third.ActiveStateName);
    }

    [Fact]
    public void SwitchSoundDragsWithinTheLimitsAndTellsATapFromARelease()
    {
        // On the default 1024x768 screen with size 5 one pixel is 10/768 world units, and the
        // mouse starts at the screen centre.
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
        // The drag moves by (256, 96) pixels, that is (3.33, 1.25) units, so x goes 1 + 3.33 =
        // 4.33 and is clamped to extrX max 4, while y becomes 2.25. Z stays 3.
        EngineLoop.MousePosition = new Vector3(768, 480);
        Frames(1);
        Assert.Equal(new Vector3(4, 2.25f, 3), thing.transform.position);
        EngineLoop.SetMouseButton(0, false);
        Frames(1);
        // A press and release right after entry count as a tap.
        Assert.Equal("TAP", fsm.ActiveStateName);
        // The same press and release after 11 frames in the state are expected to send the
        // mouse-up event instead of the tap.
        var slow = Run(Drag(), frames: 11);
        EngineLoop.SetMouseButton(0, true);
        Frames(1);
        EngineLoop.SetMouseButton(0, false);
        Frames(1);
        Assert.Equal("UP", slow.ActiveStateName);
    }

    /// <summary>
    /// At 1280x800 and size 5 the view spans x from -8 to 8 and y from -5 to 5. Each object is
    /// expected pinned inside its corner with the given indents, using its collider and scale.
    /// </summary>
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

    /// <summary>
    /// The coloured renderer's instance material turns red while the shared material it was copied
    /// from stays white.
    /// </summary>
    [Fact]
    public void SetColorWritesTheInstanceColourOnlyWhereThereIsOne()
    {
        var coloured = Rend("Coloured", color: Color.white);
        var plain = Rend("Plain");
        Material shared = coloured.sharedMaterial;
        Run(New<SetColor>(x => { x.obj = Target(coloured.gameObject); x.color = Color.red; x.everyFrame = false; }));
        Run(New<SetColor>(x => { x.obj = Target(plain.gameObject); x.color = Color.red; x.everyFrame = false; }));
        Assert.Equal((Color.red, Color.white), (coloured.material.color, shared.color));
        // The plain renderer is expected to have no _Color on its material after the action.
        Assert.False(plain.material.HasProperty("_Color"));
    }

    /// <summary>
    /// Black to (1, 0, 1, 0) over one second. The first update does not advance, so two half-second
    /// frames give the midpoint (0.5, 0, 0.5, 0.5).
    /// </summary>
    [Fact]
    public void RzSetColorFadesFromTheSecondUpdateAndSwapsAShaderWithoutColour()
    {
        var r = Rend("Plain");
        var fsm = Run(New<RZ_SetColor>(x =>
        {
            x.GO = Target(r.gameObject); x.FromColor = Color.black; x.ToColor = new Color(1, 0, 1, 0); x.time = 1; x.finishEvent = Done;
        }), frames: 0);
        Frames(2, 0.5f);
        // The material had no colour of its own, so its shader is expected to be swapped to the
        // silhouette shader.
        Assert.Equal((Silhouette, new Color(0.5f, 0, 0.5f, 0.5f)), (r.material.shader.name, r.material.color));
        Frames(1, 0.5f);
        // One more half second reaches the target and sends DONE.
        Assert.Equal((new Color(1, 0, 1, 0), "DONE"), (r.material.color, fsm.ActiveStateName));

        var parent = Rend("Parent", color: new Color(0, 0, 1, 1));
        var image = Make("Image", parent.gameObject).AddComponent<Image>();
        image.material = new Material(Shader.Find("UI/Default")) { color = Color.white };
        image.color = new Color(0, 1, 0, 1);
        // FromSelfColor with isRecursive fades both the parent renderer and the child Image toward
        // red.
        var both = Run(New<RZ_SetColor>(x => { x.GO = Target(parent.gameObject); x.FromSelfColor = true; x.isRecursive = true; x.ToColor = Color.red; x.time = 1; x.finishEvent = Done; }), frames: 0);
        // If the finish event were sent a second time, this transition would move the FSM on to
        // AGAIN.
        both.Fsm.GetState("DONE").AddTransition("DONE", "AGAIN");
        both.Fsm.AddState("AGAIN");
        Frames(2, 0.25f);
        // After half a second of fade the Image is at 0.25 of the way from its green (0.25, 0.75,
        // 0). The parent is expected at (0.125, 0.875, 0).
        Assert.Equal((new Color(0.125f, 0.875f, 0, 1), new Color(0.25f, 0.75f, 0, 1)), (parent.material.color, image.material.color));
        // The parent reaches the colour first in a frame, and the finish event still goes once.
        Frames(2, 0.5f);
        Assert.Equal((Color.red, Color.red, "DONE"), (parent.material.color, image.material.color, both.ActiveStateName));
    }

    /// <summary>
    /// Alpha 1.4 is clamped to 1 and written back into the action. The first run is recursive, so
    /// the child also ends at alpha 1.
    /// </summary>
    [Fact]
    public void SetAlphaClampsAndSetsTheHierarchysAlpha()
    {
        var root = Rend("Root", color: Color.red);
        var child = Rend("Child", root.gameObject);
        var a = New<RZ_SetAlpha>(x => { x.owner = Target(root.gameObject); x.alpha = 1.4f; x.everyFrame = false; });
        Run(a);
        root.material.color = new Color(1, 0, 0, 0.2f);
        // The second run sets alpha -1, clamped to 0, on the root only, leaving the child's alpha
        // at 1.
        Run(New<RZ_SetAlpha>(x => { x.owner = Target(root.gameObject); x.alpha = -1; x.isRecursive = false; x.everyFrame = false; }));
        Assert.Equal((1f, 0f, 1f), (a.alpha.Value, root.material.color.a, child.material.color.a));
    }

    /// <summary>
    /// The RGBA shader name is rewritten to its RGB+A form and stored back. R 2 clamps to 1 and B
    /// -1 to 0, so the child gets (1, 0.5, 0, 1).
    /// </summary>
    [Fact]
    public void SetShaderAndColorRewritesRgbaAndClampsTheChannels()
    {
        var root = Rend("Root");
        var child = Rend("Child", root.gameObject);
        var a = New<RZ_SetShaderAndColor>(x =>
        {
            x.owner = Target(root.gameObject); x.shaderName = "BelderoUber/RGBA/TC/Glow"; x.R = 2; x.G = 0.5f; x.B = -1; x.A = 1;
        });
        Run(a);
        Assert.Equal(("BelderoUber/RGB+A/TC/Glow", 1f, 0f), (a.shaderName.Value, a.R.Value, a.B.Value));
        Assert.Equal(("BelderoUber/RGB+A/TC/Glow", new Color(1, 0.5f, 0, 1)), (child.material.shader.name, child.material.color));
    }

    /// <summary>
    /// R 1.5 clamps to 1 and OutlineB -2 to 0. The recursive run writes colour, outline size,
    /// texture influence and outline colour onto the child's material.
    /// </summary>
    [Fact]
    public void OutlineShaderParametersWriteColourSizeInfluenceAndOutlineColour()
    {
        var root = Rend("Root");
        var child = Rend("Child", root.gameObject);
        var a = New<SetOutlineShaderParameters>(x =>
        {
            x.objs = new FsmGameObject[] { root.gameObject }; x.R = 1.5f; x.G = 0; x.B = 0; x.A = 1; x.OutlineSize = 3; x.TextureInfluence = 0.5f;
            x.OutlineR = 0; x.OutlineG = 1; x.OutlineB = -2; x.OutlineA = 1; x.recursive = true; x.everyFrame = false;
        });
        Run(a);
        Material m = child.material;
        Assert.Equal((1f, Color.red, 3f, 0.5f), (a.R.Value, m.color, m.GetFloat("_OutlineSize"), m.GetFloat("_TexInfluence")));
        Assert.Equal(new Vector4(0, 1, 0, 1), m.GetVector("_OutlineColor"));
        // Every frame repeats the owner-only write.
        Run(New<SetOutlineShaderParameters>(x => { x.objs = new FsmGameObject[] { root.gameObject }; x.R = 0; x.G = 0; x.B = 1; x.A = 1; x.recursive = false; x.everyFrame = true; }), frames: 3);
        // The non-recursive every-frame run turns the root blue but leaves the child red from the
        // first run.
        Assert.Equal((new Color(0, 0, 1, 1), Color.red), (root.material.color, m.color));
    }

    /// <summary>
    /// isRecursive reaches the grandchild under Group, while the renderer named in
    /// UnprocessedObjectsNames keeps Sprites/Default.
    /// </summary>
    [Fact]
    public void MakeOutlineSwitchesTheHierarchyOrFadesTheOutlineIn()
    {
        var root = Rend("Root");
        var skipped = Rend("Skip", root.gameObject);
        var deep = Rend("Deep", Make("Group", root.gameObject));
        Run(New<DK_CON_MakeOutline>(x =>
        {
            x.GO = Target(root.gameObject); x.OutlineColor = Color.red; x.OutlineSize = 4; x.Use8Sample = true; x.isRecursive = true; x.SetOutlineByTime = false;
            x.UnprocessedObjectsNames = new FsmArray { Values = new object[] { "Skip" } };
        }));
        // Use8Sample true is written to the material as the float 1.
        Assert.Equal((Outline, Color.red, 4f, 1f), (deep.material.shader.name, deep.material.GetColor("_OutlineColor"), deep.material.GetFloat("_OutlineSize"), deep.material.GetFloat("_Use8Samples")));
        Assert.Equal("Sprites/Default", skipped.material.shader.name);

        var fade = New<DK_CON_MakeOutline>(x =>
        {
            x.GO = Target(root.gameObject); x.OutlineColor = new Color(0, 0, 1, 0); x.OutlineSize = 0; x.SetOutlineByTime = true; x._Time = 1;
            x.Use8Sample = false; x.isRecursive = true; x.UnprocessedObjectsNames = new FsmArray();
        });
        // The fade targets outline size 0 and alpha 0 from the first run's size 4 and alpha 1.
        // After the non-advancing first update, two half-second frames halve them to 2 and 0.5.
        Run(fade, frames: 0);
        Frames(2, 0.5f);
        Assert.Equal(0.5f, root.material.GetColor("_OutlineColor").a, 5);
        Assert.Equal(2f, root.material.GetFloat("_OutlineSize"), 5);
        Frames(2, 0.5f);
        // Two more half-second frames reach size 0 on every renderer in the hierarchy, and the
        // action finishes.
        Assert.Equal((0f, true), (deep.material.GetFloat("_OutlineSize"), fade.Finished));
    }

    /// <summary>
    /// Three slices clear _MaskedColor3, while four slices leave the material without even a
    /// _MaskedColor property.
    /// </summary>
    [Fact]
    public void SliceAlphaHidesTheMasksBelowFourSlices()
    {
        var three = Rend("Three");
        var four = Rend("Four");
        Run(New<AN_COO_SetChaderSDliceAlpha>(x => { x.owner = new FsmOwnerDefault(); x.sliceCount = 3; }), three.gameObject);
        Run(New<AN_COO_SetChaderSDliceAlpha>(x => { x.owner = new FsmOwnerDefault(); x.sliceCount = 4; }), four.gameObject);
        Assert.Equal(Color.clear, three.material.GetColor("_MaskedColor3"));
        Assert.False(four.material.HasProperty("_MaskedColor"));
    }

    /// <summary>
    /// The quad spans -1..3 by 0..2, so its local bounds size is 4 by 2. The scale of 5 is ignored.
    /// </summary>
    [Fact]
    public void GetTextureSizeStoresTheMeshsLocalBoundsSize()
    {
        var go = Make("Quad");
        go.transform.localScale = new Vector3(5, 5, 5);
        go.AddComponent<MeshFilter>().sharedMesh = Quad(-1, 0, 3, 2);
        var a = New<RZ_GetTextureSize>(x => { x.gameObject = Target(go); x.X = 0; x.Y = 0; });
        // An object with no mesh leaves the outputs at their preset 7.
        var none = New<RZ_GetTextureSize>(x => { x.gameObject = Target(Make("Empty")); x.X = 7; x.Y = 7; });
        Run(a);
        Run(none);
        Assert.Equal((4f, 2f, 7f), (a.X.Value, a.Y.Value, none.X.Value));
    }

    /// <summary>
    /// The two meshes under the target span x from -4 to 6.5 and y from -50 to 50, giving a 10.5 by
    /// 100 box centred at local x 1.25, world x 11.25.
    /// </summary>
    [Fact]
    public void RenderTextureShowsASnapshotOfTheHierarchyOnANewQuad()
    {
        var main = MainCamera();
        var target = Make("Pic");
        target.transform.position = new Vector3(10, 0, 0);
        Rend("Right", target).gameObject.AddComponent<MeshFilter>().sharedMesh = Quad(0, 0, 6.5f, 50);
        Rend("Left", target).gameObject.AddComponent<MeshFilter>().sharedMesh = Quad(-4, -50, 0, 0);
        var texParent = Make("Tex");
        var mat = new Material(Shader.Find("Unlit/Texture")) { name = "Snap" };
        Run(New<RZ_RenderTexture>(x => { x.gameObject = Target(target); x.TexParent = texParent; x.mat = mat; }));
        Camera cam = main.transform.GetChild(0).GetComponent<Camera>();
        // The snapshot camera is a child of the main camera, sized to half the box height (50)
        // with aspect 10.5/100. It renders only layer 10 (mask 1024) and is left inactive.
        Assert.Equal((50f, 10.5f / 100, 1024, false), (cam.orthographicSize, cam.aspect, cam.cullingMask, cam.gameObject.activeSelf));
        Assert.Equal(new Vector3(11.25f, 0, -500), cam.transform.position);
        GameObject quad = texParent.transform.GetChild(0).gameObject;
        // The quad is named after the target with _REND and placed at the target's x and y at z
        // -50.
        Assert.Equal(("Pic_REND", new Vector3(10, 0, -50)), (quad.name, quad.transform.position));
        var tex = (RenderTexture)quad.GetComponent<MeshRenderer>().material.mainTexture;
        Assert.Same(tex, cam.targetTexture);
        // The 10x100 texture goes onto the quad's own material instance, so the material passed in
        // keeps a null main texture.
        Assert.Equal((10, 100, null), (tex.width, tex.height, mat.mainTexture));
        Mesh mesh = quad.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(new Bounds(new Vector3(1.25f, 0), new Vector3(10.5f, 100)), mesh.bounds);
    }

    /// <summary>
    /// The hierarchy is turned into silhouettes in place, and the destruction takes effect by the
    /// end of the following frame.
    /// </summary>
    [Fact]
    public void CreateShadowObjectTurnsTheHierarchyIntoTintedSilhouettes()
    {
        var root = Rend("Root");
        var tex = new Texture { name = "Tex" };
        root.sharedMaterial.mainTexture = tex;
        var extra = Rend("Extra", root.gameObject);
        var plain = Make("Plain", root.gameObject);
        Material before = root.material;
        Run(New<RZ_CreateShadowObject>(x => { x.obj = Target(root.gameObject); x.color = Color.black; x.namesForDestroy = new FsmArray { Values = new object[] { "Extra" } }; }), frames: 0);
        Frames(1);
        Material m = root.sharedMaterial;
        // The root is renamed SHADOW and gets a black silhouette material that keeps the original
        // texture.
        Assert.Equal(("SHADOW", Silhouette, Color.black, tex), (root.name, m.shader.name, m.color, m.mainTexture));
        Assert.Matches("^SHADOW_ID[0-9]+_mat$", m.name);
        // The bool conversion of a Unity object is false once it is destroyed. The renderer named
        // in namesForDestroy and the old instance material are gone, while the object without a
        // renderer keeps its name.
        Assert.Equal(("Plain", false, false), (plain.name, (bool)extra, (bool)before));
    }

    [Fact]
    public void IapGamesOrderGivesEachSlotTheMaterialOfItsGame()
    {
        // The order string lists games by name, and the materials are matched to slots by their
        // names.
        PlayerPrefs.SetString("Total/GamesOrder", "FUN_NUM_PIZ");
        var slots = Enumerable.Range(0, 3).Select(i => Make("Slot" + i).AddComponent<Image>()).ToArray();
        slots[2].material = new Material(Shader.Find("UI/Default"));
        Material num = new Material(Shader.Find("UI/Default")) { name = "NUM" }, fun = new Material(num) { name = "FUN" };
        var order = New<Total_IAPGamesOrder>(x =>
        {
            x.gameObjects = slots.Select(s => (FsmGameObject)s.gameObject).ToArray();
            x.gameMaterials = new FsmMaterial[] { num, fun };
        });
        Run(order);
        // FUN and NUM go to the first two slots. PIZ has no material, so the third slot is
        // expected back on the Image default material, though it had one set.
        Assert.Equal(new[] { fun, num, slots[0].defaultMaterial }, slots.Select(s => s.material));
        PlayerPrefs.SetString("Total/GamesOrder", "NUM_FUN_PIZ");
        Run(order);
        // Rerunning the same action after the order changes swaps the two materials.
        Assert.Equal(new[] { num, fun }, slots.Take(2).Select(s => s.material));
    }

    [Fact]
    public void RazborMeshaCopiesTheMeshArraysOnStart()
    {
        var go = Make("Mesh");
        go.AddComponent<MeshFilter>().sharedMesh = Quad(0, 0, 1, 1);
        var copy = go.AddComponent<RazborMesha>();
        Frames(1);
        // After one frame the copy holds the quad's 4 vertices, 6 indices and UVs, and an empty
        // second UV set.
        Assert.Equal((4, 6, Vector2.up, 0), (copy.vert.Length, copy.tria.Length, copy.uv[1], copy.uv1.Length));
    }

    /// <summary>
    /// A full shader name parses into its short name and variant flags: RGB+A means separate alpha
    /// and TC means no vertex colour.
    /// </summary>
    [Fact]
    public void UberShaderParsesAndSwitchesVariantsAndGrayscaleModes()
    {
        Shader.Find(Silhouette);
        var info = (UberShader.Info)Silhouette;
        Assert.Equal(("Color: Silhouette Alpha", true, true, false), (info.Name, info.UseSeparateAlpha, info.UseConstantColor, info.UseVertexColor));
        // A name outside the family converts to a false Info.
        Assert.False((UberShader.Info)"Sprites/Default");
        Assert.Contains("Color: Silhouette Alpha", UberShader.Names);

        var mat = new Material(Shader.Find("Particles/Additive")) { color = Color.white };
        // Setting a name on a non-family shader picks the RGBA/TVC variant. After switching
        // separate alpha on and vertex colour off, the next Set lands on RGB+A/TC.
        UberShader.Set(mat, "Glow");
        Assert.Equal("BelderoUber/RGBA/TVC/Glow", mat.shader.name);
        Assert.Contains("Glow", UberShader.Names);
        UberShader.UseSeparateAlpha(mat, true);
        UberShader.UseVertexColor(mat, false);
        UberShader.Set(mat, "Blur");
        Assert.Equal("BelderoUber/RGB+A/TC/Blur", mat.shader.name);

        // Every grayscale mode must survive the round trip through its Vector4 encoding.
        foreach (GrayscaleMode mode in Enum.GetValues(typeof(GrayscaleMode)))
            Assert.Equal(mode, UberShader.Vector4ToGrayscaleMode(UberShader.GrayscaleModeToVector4(mode)));
    }

    /// <summary>
    /// Only texturePosition and shadowColor are overridden at first, so the texture and scale come
    /// from the source material while the offset comes from the RoundRect.
    /// </summary>
    [Fact]
    public void RoundRectMergesItsMaterialAndBuildsMeshAndRects()
    {
        var round = new RoundRect
        {
            overrides = RoundRect.Overrides.texturePosition | RoundRect.Overrides.shadowColor,
            texture = new Texture(), texturePosition = new Vector2(0.5f, 0), textureSize = new Vector2(3, 3), shadowColor = Color.red,
            displaceFactor = 10, displaceConst = 0.5f,
        };
        var srcTex = new Texture();
        var src = new Material(Shader.Find("BelderoUI/RoundRect")) { mainTexture = srcTex, mainTextureScale = new Vector2(2, 2) };
        src.SetVector("_ShadowXYSB", new Vector4(1, -1, 0.5f, 0));
        Material mat = null;
        var size = new Vector2(10, 10);
        // Material starts null and is created by the call, while size is passed by ref.
        round.UpdateMaterial(ref mat, src, ref size);
        Assert.Equal((srcTex, new Vector2(0.5f, 0), new Vector2(2, 2)), (mat.mainTexture, mat.mainTextureOffset, mat.mainTextureScale));
        Assert.Equal((new Vector2(10, 10), true), (size, RoundRect.Dependent(mat)));
        Material shadow = null;
        RoundRect.UpdateShadowMaterial(ref shadow, mat);
        Assert.Equal((Color.red, srcTex), (shadow.GetColor("_ShadowColor"), shadow.mainTexture));

        // With every override on, the size is expected to double to 20, the scale to take
        // textureSize, and the displace keyword to be enabled.
        round.overrides = RoundRect.Overrides.all;
        round.UpdateMaterial(ref mat, src, ref size);
        Assert.Equal((new Vector2(20, 20), new Vector2(3, 3), true), (size, mat.mainTextureScale, mat.IsKeywordEnabled("USE_DISPLACE")));

        Vector2 expand = Vector2.zero;
        var rect = new Rect();
        mat.SetVector("_ShadowXYSB", new Vector4(2, -2, 0.5f, 0));
        // A shadow offset of (2, -2) shifts the 30x30 rect so its centre is at (-13 + 15, -17 +
        // 15) = (2, -2). The call returns true when the rect changes.
        Assert.True(RoundRect.UpdateRect(Vector2.zero, size, mat, Color.white, ref expand, ref rect, false));
        Assert.Equal(new Rect(-13, -17, 30, 30), rect);
        // A second call with identical inputs returns false.
        Assert.False(RoundRect.UpdateRect(Vector2.zero, size, mat, Color.white, ref expand, ref rect, false));

        Mesh mesh = null;
        RoundRect.PopulateMesh(ref mesh, new Vector2(0.5f, 0.5f), new Vector2(10, 10), size, rect, Color.white);
        Assert.Equal((new Vector3(-10, -10, 0), new Vector2(-1, -1)), (mesh.vertices[0], mesh.uv[0]));
        // The mesh's first vertex and UV are at (-10, -10) and (-1, -1), and its bounds match the
        // rect.
        Assert.Equal(new Bounds(new Vector3(2, -2), new Vector3(30, 30)), mesh.bounds);

        Transform owner = Make("Owner").transform, follower = Make("Shadow").transform;
        owner.position = new Vector3(1, 2, 3);
        owner.localScale = new Vector3(2, 3, 1);
        follower.position = new Vector3(0, 0, 9);
        // The follower takes the owner's x, y and scale but keeps its own z of 9.
        RoundRect.UpdateShadowMatrix(owner, follower);
        Assert.Equal((new Vector3(1, 2, 9), new Vector3(2, 3, 1)), (follower.position, follower.localScale));
    }

    /// <summary>
    /// With both flags false, interpolation stays Extrapolate and detection stays Discrete while
    /// mass, gravity and simulated are still set.
    /// </summary>
    [Fact]
    public void Rigidbody2DSetsTheBodyAndSwitchesOnlyTheFlagsThatAreSet()
    {
        var body = Make("Body").AddComponent<Rigidbody2D>();
        body.interpolation = RigidbodyInterpolation2D.Extrapolate;
        DK_CON_RIGIDBODY2D Set(bool flags) => New<DK_CON_RIGIDBODY2D>(x =>
        {
            x.gameObject = Target(body.gameObject); x.Mass = 3; x.GravityScale = 0; x.Simulated = false;
            x.Interpolatate = flags; x.ContiniousDetectionMode = flags;
        });
        Run(Set(false));
        Assert.Equal((3f, 0f, false, RigidbodyInterpolation2D.Extrapolate, CollisionDetectionMode2D.Discrete),
            (body.mass, body.gravityScale, body.simulated, body.interpolation, body.collisionDetectionMode));
        Run(Set(true));
        Assert.Equal((RigidbodyInterpolation2D.Interpolate, CollisionDetectionMode2D.Continuous), (body.interpolation, body.collisionDetectionMode));
    }

    /// <summary>
    /// Without EveryFrame the velocity is set once and the action finishes. With it, a velocity
    /// zeroed between frames is restored on the next frame.
    /// </summary>
    [Fact]
    public void Rigidbody2DVelocityIsSetOnEntryAndKeptEveryFrame()
    {
        var body = Make("Body").AddComponent<Rigidbody2D>();
        var once = New<DK_CON_RIGIDBODY2D_VELOCITY>(x => { x.gameObject = Target(body.gameObject); x.Velocity = new Vector2(1, 2); x.EveryFrame = false; });
        Run(once);
        Assert.Equal((new Vector2(1, 2), true), (body.velocity, once.Finished));
        Run(New<DK_CON_RIGIDBODY2D_VELOCITY>(x => { x.gameObject = Target(body.gameObject); x.Velocity = new Vector2(0, -3); x.EveryFrame = true; }));
        body.velocity = Vector2.zero;
        Frames(1);
        Assert.Equal(new Vector2(0, -3), body.velocity);
    }

    /// <summary>
    /// The box is 400 by 300 at x 1000, and items are expected within x 900..1100, y -50..50 and z
    /// 100, reparented under the area.
    /// </summary>
    [Fact]
    public void CleverRandPositionScattersEveryItemInsideTheBox()
    {
        var area = Make("Area");
        area.transform.position = new Vector3(1000, 0, 0);
        area.AddComponent<BoxCollider>().size = new Vector3(400, 300, 1);
        var food = Make("Food");
        var items = Enumerable.Range(0, 4).Select(i => Make("Item" + i, food)).ToArray();
        Run(New<RZ_CleverRandPosition>(x => { x.go = area; x.eda = food; }));
        Assert.Equal(0, food.transform.childCount);
        foreach (GameObject item in items)
        {
            Vector3 p = item.transform.position;
            Assert.True(p.x >= 900 && p.x <= 1100 && p.y >= -50 && p.y <= 50 && p.z == 100 && item.transform.parent == area.transform, p.ToString());
        }
        // The four items get z angles 72, 144, 216 and 288. Both sides are sorted because the test
        // does not fix which item gets which angle.
        Assert.Equal(new[] { 72f, 144f, 216f, 288f }.OrderBy(z => z), items.Select(i => (float)Math.Round(i.transform.eulerAngles.z)).OrderBy(z => z));
    }

    [Fact]
    public void ResizePolycolScalesPathZeroAndLogsWithoutACollider()
    {
        var go = Make("Poly");
        var poly = go.AddComponent<PolygonCollider2D>();
        poly.SetPath(0, new[] { new Vector2(1, 1), new Vector2(-2, 0) });
        // Two runs with koef 2 scale path 0 by 2 * 2 = 4, so (1, 1) becomes (4, 4).
        Run(New<AN_COO_resizePolycol>(x => { x.owner = new FsmOwnerDefault(); x.koef = 2; }), go);
        Run(New<AN_COO_resizePolycol>(x => { x.owner = new FsmOwnerDefault(); x.koef = 2; }), go);
        Assert.Equal(new[] { new Vector2(4, 4), new Vector2(-8, 0) }, poly.GetPath(0));
        var console = Console.Out;
        var log = new StringWriter();
        // Console output is captured to check the log and is restored in finally even if an
        // assertion fails.
        Console.SetOut(log);
        try
        {
            var none = New<AN_COO_resizePolycol>(x => { x.owner = new FsmOwnerDefault(); x.koef = 2; });
            Run(none);
            // Without a polygon collider on the owner, the action logs noPolyCol! and still
            // finishes.
            Assert.True(none.Finished);
        }
        finally { Console.SetOut(console); }
        Assert.Contains("noPolyCol!", log.ToString());
    }

    /// <summary>
    /// The detector at x 3 under the Water passes hits with a rigidbody, of velocity (1, -8) and
    /// mass 5, to the water as a splash at (3, -1).
    /// </summary>
    [Fact]
    public void WaterDetectorSplashesTheParentsWaterForBodiesOnly()
    {
        var water = Make("Water").AddComponent<Water>();
        var point = Make("Point", water.gameObject);
        point.transform.position = new Vector3(3, 0, 0);
        point.AddComponent<WaterDetector>();
        Collider2D Hit(string tag, bool body)
        {
            var go = Make("Thing");
            go.tag = tag;
            if (body) go.AddComponent<Rigidbody2D>().velocity = new Vector2(1, -8);
            if (body) go.GetComponent<Rigidbody2D>().mass = 5;
            return go.AddComponent<BoxCollider2D>();
        }
        // The collider with no body is expected to add no splash. The untagged body gives flag
        // true and the BRO body gives false.
        foreach (Collider2D hit in new[] { Hit("Untagged", true), Hit("BRO", true), Hit("Untagged", false) })
            EngineLoop.SendMessage(point, "OnTriggerEnter2D", hit);
        Assert.Equal(new[] { new Vector2(3, -1), new Vector2(3, -1) }, water.splashes);
        Assert.Equal(new[] { true, false }, water.splashFlags);
    }

    /// <summary>
    /// The box face spans x from 1 - 2 to 1 + 2 and y from -1 to 1, at z 0.01. The mesh collider
    /// replaces the box collider.
    /// </summary>
    [Fact]
    public void MeshColliderFromBoxColliderCoversTheBoxFace()
    {
        var go = Make("Box");
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(4, 2, 6);
        box.center = new Vector3(1, 0, 0);
        Run(New<RZ_CreateMeshColliderFromBoxCollider>(x => x.obj = Target(go)));
        Mesh mesh = go.GetComponent<MeshCollider>().sharedMesh;
        Assert.Equal("New_Mesh_For_Collider", mesh.name);
        Assert.Null(go.GetComponent<BoxCollider>());
        Assert.Equal(new[] { new Vector3(-1, -1, 0.01f), new Vector3(3, -1, 0.01f), new Vector3(3, 1, 0.01f), new Vector3(-1, 1, 0.01f) }, mesh.vertices);
    }
}
