/*
 * Tests PlayMaker-style actions one at a time: each test builds an action with New, sets its
 * fields in the lambda, runs it with Run, and then checks the fields it wrote, the scene objects
 * it changed or the fsm's ActiveStateName. A sent event shows up as an active state named after
 * that event, such as "DONE", while "State" means no event was sent. Frames advances further
 * frames, optionally with a given time step, for actions that wait or act every update. Scene
 * objects come from Make(name, parent), and Target wraps an object, or null, as an action's
 * target.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class PlainActionTests : EngineTest
{
    /// <summary>
    /// Shared finish event for the waiting actions; when it is sent, the active state becomes
    /// "DONE".
    /// </summary>
    static readonly FsmEvent Done = new FsmEvent("DONE");

    [Fact]
    public void FloatRoundRoundsToTheDegreeWithHalvesToEven()
    {
        // Builds, runs and reads back one rounding action, so each case below is one call.
        float Round(float value, float degree)
        {
            var a = New<RZ_FloatRound>(x => { x.floatVariable = value; x.degreeVariable = degree; });
            Run(a);
            return a.floatVariable.Value;
        }
        // Degree 2 keeps two decimals: 2.567 becomes 2.57, compared to four digits to absorb float
        // error.
        Assert.Equal(2.57f, Round(2.567f, 2), 4);
        // 2.5 at degree 0 gives 2, not 3, because a half rounds to the even neighbour.
        Assert.Equal(2f, Round(2.5f, 0));
        // A negative degree does not round to tens: 3.7 gives 4, the same as degree 0.
        Assert.Equal(4f, Round(3.7f, -1));
        // A fractional degree of 0.5 gives 1.3 for 1.26, the result of rounding to one decimal.
        Assert.Equal(1.3f, Round(1.26f, 0.5f), 4);
    }

    [Fact]
    public void SetStringValueWritesEmptyForNone()
    {
        var a = New<RZ_SetStringValue>(x => { x.stringVariable = "old"; x.stringValue = "abc"; });
        // UseVariable with no name marks the value as None, and the action writes "" instead of
        // leaving "old".
        var none = New<RZ_SetStringValue>(x => { x.stringVariable = "old"; x.stringValue = new FsmString { UseVariable = true }; });
        Run(a);
        Run(none);
        Assert.Equal("abc", a.stringVariable.Value);
        Assert.Equal("", none.stringVariable.Value);
    }

    [Fact]
    public void SetVector2OverridesTheAxesThatAreSet()
    {
        var a = New<RZ_SetVector2>(x =>
        {
            x.Vector2Variable = Vector2.zero;
            x.Vector2Value = new Vector2(1, 2);
            x.x = 5f;
            // y is None, so only x replaces its axis: the value (1, 2) with x = 5 becomes (5, 2).
            x.y = new FsmFloat { UseVariable = true };
        });
        Run(a);
        Assert.Equal(new Vector2(5, 2), a.Vector2Variable.Value);
    }

    [Fact]
    public void RemoveStringPartRemovesTheFirstOccurrence()
    {
        // Only the first "-" in "a-b-c" is removed, giving "ab-c"; Finished shows the action ends
        // in the same run.
        var a = New<RZ_RemoveStringPart>(x => { x.inputStr = "a-b-c"; x.deleteStr = "-"; });
        Run(a);
        Assert.Equal("ab-c", a.outputStr.Value);
        Assert.True(a.Finished);
    }

    [Fact]
    public void StringComparatorSendsWhetherAnyPartIsContained()
    {
        // Each comparator checks its text against the parts "xy" and "ell" and starts with
        // storeResult false.
        AN_COO_StringComarator Compare(string text) => New<AN_COO_StringComarator>(x =>
        {
            x.stringVariable = text;
            x.containsString = new FsmArray { Values = new object[] { "xy", "ell" } };
            x.trueEvent = new FsmEvent("YES");
            x.falseEvent = new FsmEvent("NO");
            x.storeResult = false;
        });
        // "hello" contains "ell", so it sends YES; "world" contains neither part, so it sends NO.
        AN_COO_StringComarator yes = Compare("hello"), no = Compare("world");
        Assert.Equal("YES", Run(yes).ActiveStateName);
        Assert.Equal("NO", Run(no).ActiveStateName);
        // The result is also stored: false is overwritten with true for the match.
        Assert.True(yes.storeResult.Value);
    }

    [Fact]
    public void WaitFramesSendsOnTheNthUpdateOrAtOnceForZero()
    {
        // With frames = 3, two frames leave the fsm in "State" and the third sends DONE; with
        // frames = 0, one frame is enough.
        var fsm = Run(New<RZ_WaitFrames>(x => { x.frames = 3; x.finishEvent = Done; }), frames: 2);
        Assert.Equal("State", fsm.ActiveStateName);
        Frames(1);
        Assert.Equal("DONE", fsm.ActiveStateName);
        Assert.Equal("DONE", Run(New<RZ_WaitFrames>(x => { x.frames = 0; x.finishEvent = Done; }), frames: 1).ActiveStateName);
    }

    [Fact]
    public void RandomWaitWaitsItsDrawOrEndsAtOnceOnABadRange()
    {
        // Equal bounds fix the drawn wait at 0.5 seconds, so the test does not depend on the
        // random draw.
        var fsm = Run(New<RZ_RandomWait>(x => { x.fromTime = 0.5f; x.toTime = 0.5f; x.finishEvent = Done; }), frames: 2);
        // After the first 0.25-second step the wait is not yet over; the second step ends it.
        Frames(1, 0.25f);
        Assert.Equal("State", fsm.ActiveStateName);
        Frames(1, 0.25f);
        Assert.Equal("DONE", fsm.ActiveStateName);
        // fromTime 2 above toTime 1 is an invalid range, and the action finishes in the initial
        // run without further frames.
        Assert.Equal("DONE", Run(New<RZ_RandomWait>(x => { x.fromTime = 2f; x.toTime = 1f; x.finishEvent = Done; })).ActiveStateName);
    }

    [Fact]
    public void TimerIsEmptyWhileRunningAndTheElapsedSecondsOnExit()
    {
        // The timer field starts as "x", which shows that the action clears it while the state is
        // active.
        var timer = New<RN_Timer>(x => x.timer = "x");
        var fsm = Run(timer);
        Assert.Equal("", timer.timer.Value);
        // A STOP transition into a new "Stopped" state lets the test leave the state so the
        // action's exit code runs.
        fsm.Fsm.GetState("State").AddTransition("STOP", "Stopped");
        fsm.Fsm.AddState("Stopped");
        fsm.SendEvent("STOP");
        // On exit the field holds a float that parses and is not negative.
        Assert.True(float.Parse(timer.timer.Value) >= 0f);
    }

    [Fact]
    public void GetNameAndTagReadTheTarget()
    {
        var cat = Make("Cat");
        cat.tag = "Pet";
        var name = New<RZ_GetName>(x => { x.gameObject = Target(cat); x.storeName = "old"; });
        // With a null target, the stored name is set to "" rather than left as "old".
        var missing = New<RZ_GetName>(x => { x.gameObject = Target(null); x.storeName = "old"; });
        var tag = New<RZ_GetTag>(x => { x.gameObject = Target(cat); x.storeResult = ""; });
        Run(name);
        Run(missing);
        Run(tag);
        Assert.Equal(new[] { "Cat", "", "Pet" }, new[] { name.storeName.Value, missing.storeName.Value, tag.storeResult.Value });
    }

    [Fact]
    public void GetChildNumNumTakesEachIndexModuloTheChildCount()
    {
        var root = Make("Root");
        Make("A", root);
        var b = Make("B", root);
        var b1 = Make("B1", b);
        // B0 is moved in front of B1, so B's children are ordered B0, B1.
        Make("B0", b).transform.SetAsFirstSibling();
        // Root has two children (A, B): index 3 mod 2 = 1 picks B, then 1 mod 2 = 1 picks B1 under
        // B.
        var a = New<GetChildNumNum>(x => { x.gameObject = Target(root); x.childIndexes = new FsmInt[] { 3, 1 }; x.store = new FsmGameObject(); });
        Run(a);
        Assert.Same(b1, a.store.Value);
    }

    [Fact]
    public void GetParentNumNumClimbsOrGivesNullPastTheRoot()
    {
        var top = Make("Top");
        var child = Make("Child", Make("Middle", top));
        // Level 1 from Child is Middle and level 2 is Top.
        var two = New<RZ_GetParentNumNum>(x => { x.gameObject = Target(child); x.parentLevel = 2; x.storeResult = new FsmGameObject(); });
        // Level 5 goes past Top, so null is stored, and the action still finishes.
        var five = New<RZ_GetParentNumNum>(x => { x.gameObject = Target(child); x.parentLevel = 5; x.storeResult = new FsmGameObject(); });
        Run(two);
        Run(five);
        Assert.Same(top, two.storeResult.Value);
        Assert.Null(five.storeResult.Value);
        Assert.True(five.Finished);
    }

    [Fact]
    public void SetParentMovesUnderTheParentOrToTheRoot()
    {
        var parent = Make("Parent");
        parent.transform.position = new Vector3(5, 0, 0);
        var go = Make("Go", Make("Old"));
        go.transform.position = new Vector3(1, 1, 0);
        // The world position (1, 1, 0) is kept, so under a parent at (5, 0, 0) the local position
        // is (-4, 1, 0).
        Run(New<RZ_SetParent>(x => { x.gameObject = Target(go); x.parent = Target(parent); }));
        Assert.Equal(new Vector3(-4, 1, 0), go.transform.localPosition);
        // A null parent moves the object to the scene root, and resetLocalPosition puts it at the
        // origin.
        Run(New<RZ_SetParent>(x => { x.gameObject = Target(go); x.parent = Target(null); x.resetLocalPosition = true; }));
        Assert.Null(go.transform.parent);
        Assert.Equal(Vector3.zero, go.transform.position);
    }

    [Fact]
    public void SetActiveGOSetsTheTargetsActiveFlag()
    {
        var go = Make("Go");
        Run(New<SetActiveGO>(x => { x.gameObject = Target(go); x.IsActive = false; }));
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void SetLayerReachesDescendantsWhenRecursive()
    {
        var root = Make("Root");
        var leaf = Make("Leaf", Make("Branch", root));
        // The target is an array; with isRecursive, layer 5 reaches Leaf two levels below Root.
        Run(New<RZ_SetLayer>(x => { x.gameObject = new[] { Target(root) }; x.layer = 5; x.isRecursive = true; }));
        Assert.Equal(5, leaf.layer);
    }

    [Fact]
    public void DestroyObjectDestroysAtTheFrameEndKeepingDetachedChildren()
    {
        var box = Make("Box");
        var toy = Make("Toy", box);
        var later = Make("Later");
        var owner = Make("Owner");
        // Owner is passed as the object the fsm runs on; DestroySelf destroys it, and
        // detachChildren unparents Toy so it survives Box.
        Run(New<RZ_DestroyObject>(x => { x.gameObject = new FsmGameObject[] { box }; x.detachChildren = true; x.DestroySelf = true; }), owner);
        Run(New<RZ_DestroyObject>(x => { x.gameObject = new FsmGameObject[] { later }; x.delay = 1f; }));
        // Unity's == null is true for destroyed objects, so this checks that both were destroyed.
        Assert.True(box == null && owner == null);
        Assert.True(toy != null && toy.transform.parent == null);
        // With delay 1, Later still exists after the run and is gone after 60 more frames.
        Assert.True(later != null);
        Frames(60);
        Assert.True(later == null);
    }

    [Fact]
    public void CreateObjectMakesCopiesUnderTheParentWithThePrefabsTag()
    {
        var prefab = Make("Apple");
        prefab.tag = "Food";
        prefab.transform.position = new Vector3(1, 2, 3);
        var basket = Make("Basket");
        basket.transform.position = new Vector3(10, 0, 0);
        var a = New<RZ_CreateObject>(x =>
        {
            x.gameObject = prefab;
            x.parentObject = Target(basket);
            x.getSourceObjectName = true;
            // Two copies are made; storeObject keeps the last one, which is child 1 of Basket.
            x.newObjectCount = 2;
            x.storeObject = new FsmGameObject();
        });
        Run(a);
        Assert.Equal(2, basket.transform.childCount);
        GameObject copy = a.storeObject.Value;
        Assert.Same(basket.transform.GetChild(1).gameObject, copy);
        // getSourceObjectName gives the copy the prefab's plain name, and the tag is copied too.
        Assert.Equal(("Apple", "Food"), (copy.name, copy.tag));
        // The copy keeps the prefab's world position (1, 2, 3), which is (-9, 2, 3) relative to
        // Basket at (10, 0, 0).
        Assert.Equal(new Vector3(-9, 2, 3), copy.transform.localPosition);
    }

    [Fact]
    public void SendEventToChildFollowsTheIndexPath()
    {
        var root = Make("Root");
        Make("A", root);
        var b = FoundationTests.Listener(Make("B", root));
        var b0 = FoundationTests.Listener(Make("B0", b.gameObject));
        Frames(1);
        // The path {1, 0} picks child 1 of Root (B) and then child 0 of B (B0); only the end of
        // the path gets PING, so B stays "Idle".
        Run(New<RZ_SendEventToChild>(x => { x.gameObject = Target(root); x.sendEvent = new FsmEvent("PING"); x.childLevel = new FsmInt[] { 1, 0 }; }));
        Assert.Equal(("Idle", "Got"), (b.ActiveStateName, b0.ActiveStateName));
    }

    [Fact]
    public void SendEventToParentSendsToTheParentNotItself()
    {
        var grandparent = FoundationTests.Listener(Make("Grandparent"));
        var parent = FoundationTests.Listener(Make("Parent", grandparent.gameObject));
        var self = FoundationTests.Listener(Make("Self", parent.gameObject));
        Frames(1);
        // Level 1 reaches only Parent; neither Self nor Grandparent changes.
        Run(New<RZ_SendEventToParent>(x => { x.gameObject = Target(self.gameObject); x.sendEvent = new FsmEvent("PING"); x.parentLevel = 1; }));
        Assert.Equal(("Idle", "Got", "Idle"), (grandparent.ActiveStateName, parent.ActiveStateName, self.ActiveStateName));
        Run(New<RZ_SendEventToParent>(x => { x.gameObject = Target(self.gameObject); x.sendEvent = new FsmEvent("PING"); x.parentLevel = 2; }));
        Assert.Equal("Got", grandparent.ActiveStateName);
        // Grandparent has no parent, yet the action still finishes.
        var root = New<RZ_SendEventToParent>(x => { x.gameObject = Target(grandparent.gameObject); x.sendEvent = new FsmEvent("PING"); x.parentLevel = 1; });
        Run(root);
        Assert.True(root.Finished);
    }

    [Fact]
    public void ResetGlobalVariablesSetsDefaults()
    {
        // Non-default values are set first so the reset can be seen.
        FsmVariables.GlobalVariables.GetFsmInt("Score").Value = 7;
        FsmVariables.GlobalVariables.GetFsmString("Name").Value = "Tom";
        Run(New<RZ_ResetGlobalVariables>(x =>
        {
            // A named FsmInt with UseVariable refers to the global of that name; the empty arrays
            // leave the other kinds out of the reset.
            x.intVariable = new[] { new FsmInt { Name = "Score", UseVariable = true } };
            x.floatVariable = new FsmFloat[0];
            x.stringVariable = new[] { new FsmString { Name = "Name", UseVariable = true } };
            x.gameobjectVariable = new FsmGameObject[0];
        }));
        Assert.Equal(0, FsmVariables.GlobalVariables.GetFsmInt("Score").Value);
        Assert.Equal("", FsmVariables.GlobalVariables.GetFsmString("Name").Value);
    }

    [Fact]
    public void CurrentSceneNameReportsPiccaAsPiccaLevels()
    {
        // The scene "PICCA" is reported under the name "PICCA_LEVELS".
        EngineLoop.SetScenes("PICCA");
        var a = New<RZ_GetCurrentSceneName>();
        Run(a);
        Assert.Equal("PICCA_LEVELS", a.storeResult.Value);
    }

    [Fact]
    public void OpenWebPageOpensOnlyTextHoldingAnAddress()
    {
        // Only text that contains an address is opened, and it is passed on whole, with its
        // surrounding words.
        Run(New<RZ_OpenWebPage>(x => x.URL = "see https://example.org/app"));
        Run(New<RZ_OpenWebPage>(x => x.URL = "no address"));
        Assert.Equal(new[] { "see https://example.org/app" }, EngineLoop.OpenedUrls);
    }

    [Fact]
    public void ShakeObjectKeepsTheTargetWithinTheRadiusEveryFrame()
    {
        var go = Make("Go");
        // The object starts at z = 5, outside the radius, so the check below shows that the shake
        // positions are set from the local origin.
        go.transform.localPosition = new Vector3(0, 0, 5);
        var a = New<DK_CON_ShakeObject>(x => { x.GO = Target(go); x.ShakeRadius = 2f; });
        Run(a, frames: 10);
        // After ten frames the offset lies within radius 2 in the x-y plane with z at 0, and the
        // action keeps running.
        Assert.True(go.transform.localPosition.magnitude <= 2f && go.transform.localPosition.z == 0f);
        Assert.False(a.Finished);
    }
}
