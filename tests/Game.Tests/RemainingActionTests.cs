/*
 * Tests single PlayMaker actions from the game one at a time. A test builds a small tree with Make
 * and Kids, configures one action through New<T> with FSM variables, runs it with Run, and checks
 * the output variables, the hierarchy or the active state of the FSM that hosts the action. Run
 * returns that FSM. The FSM starts in the state "State", and a sent event is seen as the active
 * state taking that event's name. Some tests reuse one variable across two actions to show that
 * the second run overwrites or keeps it. Others advance frames to follow actions that work over
 * time.
 */
using System;
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TMPro;
using UnityEngine;
using Xunit;

public class RemainingActionTests : EngineTest
{
    /// <summary>
    /// The event the FoundationTests listeners react to. It is shared, so tests compare against one
    /// instance.
    /// </summary>
    static readonly FsmEvent Ping = new FsmEvent("PING");

    /// <summary>
    /// Creates one child of parent for each name, in order, so the array index matches the sibling
    /// index.
    /// </summary>
    static GameObject[] Kids(GameObject parent, params string[] names) => names.Select(n => Make(n, parent)).ToArray();

    static object[] Values(FsmArray a) => a.Values;

    /// <summary>
    /// Up lies above the origin and has no children, so it ends with outDelta 1 and k forced to 1,
    /// while Down lies below the origin with one child and gets an outDelta of 13.
    /// </summary>
    [Fact]
    public void SetDirectionMoveToStepsLeftAboveTheOriginAndForcesKWithoutChildren()
    {
        var up = Make("Up");
        up.transform.localPosition = new Vector3(3, 1, 0);
        var down = Make("Down");
        down.transform.localPosition = new Vector3(3, -1, 0);
        Make("Child", down);
        var a = New<AN_COO_SetDirectionMoveTo>(x => { x.owner = Target(up); x.delta = 2f; x.k = 5f; });
        var b = New<AN_COO_SetDirectionMoveTo>(x => { x.owner = Target(down); x.delta = 2f; x.k = 5f; });
        Run(a);
        Run(b);
        Assert.Equal((1f, 1f), (a.outDelta.Value, a.k.Value));
        Assert.Equal(13f, b.outDelta.Value);
    }

    [Fact]
    public void RandomChildAndIndexStoreAMatchingPairOrNothing()
    {
        var root = Make("Root");
        Kids(root, "A", "B", "C");
        // The index starts at 9 as a marker. A run over three children must overwrite it with an
        // index that matches the stored child.
        var a = New<RZ_GetRandomChildAndIndex>(x => { x.gameObject = Target(root); x.storeResult = new FsmGameObject(); x.storeResultIndex = 9; });
        var none = New<RZ_GetRandomChildAndIndex>(x => { x.gameObject = Target(Make("Empty")); x.storeResultIndex = 9; });
        Run(a);
        Run(none);
        // The stored child and index come from the same pick, so the child at that index is the
        // stored object.
        Assert.Same(root.transform.GetChild(a.storeResultIndex.Value).gameObject, a.storeResult.Value);
        // The childless object stores nothing and leaves the marker 9 untouched.
        Assert.Equal(9, none.storeResultIndex.Value);
    }

    [Fact]
    public void ConvertColorToFloatCopiesEachChannel()
    {
        var a = New<RZ_ConvertColorToFloat>(x => { x.Color = new Color(0.1f, 0.2f, 0.3f, 0.4f); x.R = 0f; x.G = 0f; x.B = 0f; x.A = 0f; });
        Run(a);
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.4f }, new[] { a.R.Value, a.G.Value, a.B.Value, a.A.Value });
    }

    /// <summary>
    /// With "--" as separator: before gives "a", the text before the first match, and after gives
    /// "b--c", the rest after the first match. Text without the separator comes back whole, "abc".
    /// </summary>
    [Fact]
    public void SubstringTakesThePartBeforeOrAfterTheWholeSeparator()
    {
        string Split(string text, bool before)
        {
            var a = New<RZ_GetSubstringBeforeAfterSeporator>(x => { x.inputStr = text; x.seporator = "--"; x.before = before; x.outputStr = ""; });
            Run(a);
            return a.outputStr.Value;
        }
        Assert.Equal(new[] { "a", "b--c", "abc" }, new[] { Split("a--b--c", true), Split("a--b--c", false), Split("abc", false) });
    }

    [Fact]
    public void FastDestroyObjectLeavesItsParentAtOnceAndCanFreeItsChildren()
    {
        var box = Make("Box");
        var toy = Make("Toy", box);
        var ball = Make("Ball", toy);
        // detachChildren frees Ball before Toy goes, and Toy leaves Box within the same Run.
        Run(New<RZ_FastDestroyObject>(x => { x.gameObject = toy; x.detachChildren = true; }));
        Assert.Equal(0, box.transform.childCount);
        // Unity's == reports a destroyed object as null, while Ball survives at the scene root.
        Assert.True(toy == null && ball != null && ball.transform.parent == null);
    }

    [Fact]
    public void GetLastChildStoresTheLastChildAndItsIndex()
    {
        var root = Make("Root");
        var kids = Kids(root, "A", "B", "C");
        var a = New<RZ_GetLastChild>(x => { x.gameObject = Target(root); x.store = new FsmGameObject(); });
        Run(a);
        // Three children give index 2, with C as the stored object.
        Assert.Equal((2, kids[2]), (a.lastChildIndex.Value, a.store.Value));
        // This run shares the first action's variables and has a childless target, so it
        // overwrites them with -1 and null.
        Run(New<RZ_GetLastChild>(x => { x.gameObject = Target(kids[0]); x.store = a.store; x.lastChildIndex = a.lastChildIndex; }));
        Assert.Equal((-1, null), (a.lastChildIndex.Value, a.store.Value));
    }

    /// <summary>
    /// P2 is inactive and F1 is inactive in the buffer. Food is taken from the buffer in order,
    /// inactive or not, and only active plates get one.
    /// </summary>
    [Fact]
    public void CountControlMovesOneBufferedFoodIntoEachActiveChild()
    {
        var plates = Make("Plates");
        var p = Kids(plates, "P1", "P2", "P3");
        p[1].SetActive(false);
        var buffer = Make("Buffer");
        var food = Kids(buffer, "F1", "F2", "F3");
        food[0].SetActive(false);
        Run(New<AN_SPA_CountControlo>(x => { x.owner = Target(plates); x.foodBuffer = buffer; }));
        // F1 goes to P1 and F2 to P3, skipping the inactive P2.
        Assert.Equal((food[0].transform, food[1].transform), (p[0].transform.GetChild(0), p[2].transform.GetChild(0)));
        Assert.Equal(0, p[1].transform.childCount);
        Assert.True(food[0].activeSelf);
        // Moved food is turned on and set to local position (0,0,-10) and scale 0.1.
        Assert.Equal((new Vector3(0, 0, -10), Vector3.one * 0.1f), (food[0].transform.localPosition, food[0].transform.localScale));
    }

    [Fact]
    public void TwoPointsInRadiusLieOnTheCircleAndTheStartIsTurnedBy180MinusDelta()
    {
        // With delta 0, the start point is turned a full 180 degrees from the finish, which puts
        // it at -finish.
        var a = New<AN_SPA_GetTwoPointInRadius>(x => { x.radius = 10f; x.checkStart = true; x.delta = 0f; x.finishPos = Vector3.zero; x.startPos = Vector3.zero; });
        Run(a);
        Vector3 finish = a.finishPos.Value;
        Assert.Equal(10f, finish.magnitude, 3);
        float angle = Vector2.Angle(Vector2.up, finish);
        // The finish sits at a whole-degree angle from up, to two decimals.
        Assert.Equal(Mathf.Round(angle), angle, 2);
        Assert.True(a.startPos.Value == -finish);
    }

    [Fact]
    public void DestroyFaceFindsTheControlsAnywhereBelow()
    {
        // ROT_CONTROL sits two levels below the root, under Head, so the action has to search
        // deeper than direct children.
        GameObject Face(out GameObject rot)
        {
            var pers = Make("Pers");
            rot = Make("ROT_CONTROL", Make("Head", pers));
            return pers;
        }
        var hidden = Face(out GameObject rot);
        // With DisactiveFace the controls are only deactivated. Without it, as on the next object,
        // they are destroyed.
        Run(New<RZ_DestroyFace>(x => { x.gameObject = Target(hidden); x.DisactiveFace = true; }));
        var gone = Face(out GameObject rot2);
        Run(New<RZ_DestroyFace>(x => x.gameObject = Target(gone)));
        Assert.False(rot.activeSelf);
        Assert.True(rot2 == null);
    }

    [Fact]
    public void SelectRandomEventFollowsTheWeightsAndSendsNothingWithoutWeight()
    {
        RZ_SelectRandomEvent Pick(params FsmFloat[] weights) => New<RZ_SelectRandomEvent>(x =>
        {
            // The events are built fresh for each pick. A run that sends one leaves the FSM in the
            // state of that name.
            x.events = new[] { new FsmEvent("LEFT"), new FsmEvent("RIGHT") };
            x.weights = weights;
        });
        Assert.Equal("RIGHT", Run(Pick(0f, 1f)).ActiveStateName);
        // With both weights at 0, no event is sent and the FSM stays in "State".
        Assert.Equal("State", Run(Pick(0f, 0f)).ActiveStateName);
    }

    [Fact]
    public void RandomChildWithoutRepeatPicksEachChildOnceThenSendsNoChildren()
    {
        var root = Make("Root");
        Kids(root, "A", "B");
        var a = New<RZ_GetRandomChild>(x => { x.gameObject = Target(root); x.noRepeat = true; x.noChildren = new FsmEvent("NONE"); });
        var fsm = Run(a);
        // A self-transition lets the test re-enter the state, so the action runs again on the same
        // variables.
        fsm.Fsm.GetState("State").AddTransition("AGAIN", "State");
        GameObject first = a.storeResult.Value;
        fsm.SendEvent("AGAIN");
        Assert.NotSame(first, a.storeResult.Value);
        // Both children have been picked, so the third entry sends NONE.
        fsm.SendEvent("AGAIN");
        Assert.Equal("NONE", fsm.ActiveStateName);
    }

    [Fact]
    public void NearestChildMeasuresWorldPositionsOnAChain()
    {
        // Parent is at world (10,0,0) with scale 2, so A lands at (12,0,0) and B at (16,0,10).
        var parent = Make("Parent", Make("Top"));
        parent.transform.parent.position = new Vector3(10, 0, 0);
        parent.transform.localScale = Vector3.one * 2;
        var kids = Kids(parent, "A", "B");
        kids[0].transform.localPosition = new Vector3(1, 0, 0);
        kids[1].transform.localPosition = new Vector3(3, 0, 5);
        var from = Make("From", Make("Other"));
        from.transform.position = new Vector3(15, 0, 0);
        RZ_GetNearestChild Near(float max) => New<RZ_GetNearestChild>(x =>
        {
            x.fromObj = Target(from);
            x.parent = parent;
            x.maxNeedDistance = max;
            x.storeGameObject = new FsmGameObject();
        });
        // From is at (15,0,0). In x and y, B is 1 away and A is 3 away. In 3D, B would be about
        // 10.05 away and out of range, so finding B with a maximum of 2 shows z is left out. With
        // a maximum of 0.5, neither child is in range.
        RZ_GetNearestChild near = Near(2f), none = Near(0.5f);
        Run(near);
        Run(none);
        Assert.Same(kids[1], near.storeGameObject.Value);
        Assert.Null(none.storeGameObject.Value);
    }

    [Fact]
    public void DestroyAllChildrenKeepsTheExcludedNames()
    {
        var root = Make("Root");
        var kids = Kids(root, "A", "B", "C");
        // Only children whose names are listed are kept.
        Run(New<RZ_DestroyAllChildrenGO>(x => { x.gameObject = Target(root); x.ExcludedNamesGo = new FsmString[] { "B" }; }));
        Assert.Equal(new[] { kids[1].transform }, root.transform.Cast<Transform>());
    }

    [Fact]
    public void RandIntSkipsTheExceptionAndCanIncludeTheMax()
    {
        int Draw(bool inclusive, bool on)
        {
            // The range is 2 to 3 with 2 excluded. storeResult starts at 7 so a run that writes
            // nothing shows.
            var a = New<RZ_RandIntWithParams>(x => { x.min = 2; x.max = 3; x.inclusiveMax = inclusive; x.except = 2; x.on = on; x.storeResult = 7; });
            Run(a);
            return a.storeResult.Value;
        }
        // With the max inclusive, the candidates are 2 and 3. Dropping the exception leaves 3.
        Assert.Equal(3, Draw(true, true));
        // With on false, nothing is drawn and 7 stays.
        Assert.Equal(7, Draw(true, false));
        // A range holding only the exception gives the exception.
        Assert.Equal(2, Draw(false, true));
    }

    [Fact]
    public void ScreenOrientationFixesUnlocksPairsOrSetsTheOrientation()
    {
        // Fixing the orientation turns off autorotation both to landscape and to portrait.
        Run(New<RZ_SetScreenOrientation>(x => x.fixOrientation = true));
        Assert.False(Screen.autorotateToLandscapeLeft || Screen.autorotateToPortrait);
        // Portrait brings upside-down portrait with it and turns landscape left off.
        Run(New<RZ_SetScreenOrientation>(x => x.autorotateToPortrait = true));
        Assert.True(Screen.autorotateToPortrait && Screen.autorotateToPortraitUpsideDown && !Screen.autorotateToLandscapeLeft);
        Run(New<RZ_SetScreenOrientation>(x => x.orientation = ScreenOrientation.Portrait));
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
    }

    [Fact]
    public void PiecesManagerSplitsThreeAsTwoAndOneAndRebalancesTheTotals()
    {
        (int, int) Split(int pieces, int prevFirst)
        {
            // Both dispersions bound how far a split may stray. prevPiecesCountFirst carries the
            // totals from earlier rounds.
            var a = New<AN_COO_PiecesManager>(x =>
            {
                x.numberOfPieces = pieces;
                x.dispersionInRound = 1;
                x.dispersionAll = 2;
                x.prevPiecesCountFirst = prevFirst;
                x.prevPiecesCountSecond = 0;
            });
            Run(a);
            return (a.piecesInFirstCase.Value, a.piecesInSecondCase.Value);
        }
        // Three pieces with no history split as two and one.
        Assert.Equal((2, 1), Split(3, 0));
        // The split is random, so it is checked ten times. With 5 already in the first case, six
        // pieces give the first case at most 3. Two pieces with no history come back as a total of
        // 4.
        for (int i = 0; i < 10; i++)
        {
            (int first, int second) = Split(6, 5);
            Assert.True(first <= 3 && first + second == 6);
            (int a, int b) = Split(2, 0);
            Assert.Equal(4, a + b);
        }
    }

    [Fact]
    public void NessesaryArrayAppendsZerosAndMarksDistinctSlots()
    {
        // Five marks are spread over eight slots. The array starts empty and ends with
        // CountInCycle entries of 1 or 0.
        var a = New<DK_CON_GenerateNessesaryArray>(x => { x.nessesaryCount = 5; x.CountInCycle = 8; x.NessesaryArray = new FsmArray(); });
        Run(a);
        object[] v = Values(a.NessesaryArray);
        Assert.Equal(8, v.Length);
        Assert.Equal(5, v.Count(x => (int)x == 1));
        // As many marks as slots: every slot, the last too, is marked.
        var full = New<DK_CON_GenerateNessesaryArray>(x => { x.nessesaryCount = 3; x.CountInCycle = 4; x.NessesaryArray = new FsmArray(); });
        Run(full);
        Assert.Equal(new object[] { 1, 1, 1, 1 }, Values(full.NessesaryArray));
    }

    [Fact]
    public void BlinkObjectsFollowTheTableByChildAndBlinkCount()
    {
        GameObject[] Blink(int children, int count)
        {
            var row = Make("Row");
            Kids(row, Enumerable.Range(0, children).Select(i => "C" + i).ToArray());
            // StoreArray starts with the row in it, so the results show it is replaced, not
            // appended to.
            var a = New<DK_GetBlinkObjectsArray>(x => { x.gameObject = Target(row); x.blinkCount = count; x.StoreArray = new FsmArray { Values = new object[] { row } }; });
            Run(a);
            return Values(a.StoreArray).Cast<GameObject>().ToArray();
        }
        // Seven children and five blinks give C6 C5 C3 C2 C1. Four children and two blinks give C2
        // C3. Two children and two blinks give nothing.
        Assert.Equal("C6 C5 C3 C2 C1", string.Join(" ", Blink(7, 5).Select(g => g.name)));
        Assert.Equal("C2 C3", string.Join(" ", Blink(4, 2).Select(g => g.name)));
        Assert.Empty(Blink(2, 2));
    }

    [Fact]
    public void TimeActionsStampTheClockAndSubtractTwoStamps()
    {
        // The stamp format is two-digit hours, minutes and seconds with one decimal of seconds.
        var now = New<DK_GetCurrentTime>(x => x.storeTimeString = "");
        var total = New<DK_GetTotalTime>(x => { x.firstTimeString = "12:00:05.5"; x.secondTimeString = "12:00:01.0"; x.totalMiliseconds = 0f; x.ShowTime = true; });
        Run(now);
        Run(total);
        Assert.Matches(@"^\d\d:\d\d:\d\d\.\d$", now.storeTimeString.Value);
        // 12:00:05.5 minus 12:00:01.0 is 4.5 seconds, stored as 4500 milliseconds.
        Assert.Equal(4500f, total.totalMiliseconds.Value);
    }

    [Fact]
    public void SetGlobalScaleReachesTheWorldScaleOnAChainAndAtTheRoot()
    {
        var top = Make("Top");
        top.transform.localScale = Vector3.one * 2;
        var middle = Make("Middle", top);
        middle.transform.localScale = new Vector3(1, 4, 1);
        var leaf = Make("Leaf", middle);
        // Leaf's world scale starts at (2,8,2). Setting x to 8 needs a local x of 4 under a parent
        // world x of 2, and y and z stay as they are.
        Run(New<RZ_SetGlobalScale>(x => { x.obj = Target(leaf); x.x = 8f; }));
        Assert.Equal(new Vector3(8, 8, 2), leaf.transform.lossyScale);
        // At the root, world scale equals local scale, so the vector is written to localScale as
        // is.
        Run(New<RZ_SetGlobalScale>(x => { x.obj = Target(top); x.vector = Vector3.one * 3; }));
        Assert.Equal(Vector3.one * 3, top.transform.localScale);
    }

    [Fact]
    public void PlatformSetActiveTurnsOnTheAndroidDescendant()
    {
        var owner = Make("Owner");
        var android = Make("Android", Make("Body", owner));
        android.SetActive(false);
        var a = New<RZ_PlatformSetActiveGO>();
        // This Run overload hosts the action on owner. Android sits two levels below it and is
        // switched on.
        Run(a, owner);
        Assert.True(android.activeSelf);
        // The action doesn't finish after turning it on.
        Assert.False(a.Finished);
    }

    [Fact]
    public void ConveyerValuesAlternateTheOrderAndKeepTheGapsAndValuesDistinct()
    {
        // The two arrays grow with each entry and are never cleared, so each entry is checked on
        // its newest three pairs only.
        var a = New<DK_CON_GenerateConveyerValues>(x => { x.maxValue = 9; x.ConvValuesArray = new FsmArray(); x.BoxBaluesArray = new FsmArray(); });
        // Entered again and again, then at 6, where a stage may find no legal pair left: each
        // entry appends three more pairs that keep the rules.
        for (int n = 1; n <= 20; n++)
        {
            // From the third entry on, the range shrinks to 6, where legal pairs are scarce.
            if (n == 3) a.maxValue = 6;
            Run(a);
            int[] box = Values(a.ConvValuesArray).Cast<int>().Skip(3 * n - 3).ToArray(), val = Values(a.BoxBaluesArray).Cast<int>().Skip(3 * n - 3).ToArray();
            // The order of box and value alternates: value below box, then above it, then below
            // again.
            Assert.True(val[0] < box[0] && box[1] < val[1] && val[2] < box[2]);
            // All six numbers of a stage differ, and every box is 2 to 5 away from its value.
            Assert.Equal(6, box.Concat(val).Distinct().Count());
            Assert.All(box.Zip(val, (b, v) => Math.Abs(b - v)), d => Assert.InRange(d, 2, 5));
        }
        // At 2 the third box can't be told apart, yet it ends.
        var two = New<DK_CON_GenerateConveyerValues>(x => { x.maxValue = 2; x.ConvValuesArray = new FsmArray(); x.BoxBaluesArray = new FsmArray(); });
        Run(two);
        // At 2 the action still finishes instead of looping.
        Assert.True(two.Finished);
    }

    [Fact]
    public void LevelControllerNamesEachLevelAndFillsItWithOneKindPerBlock()
    {
        var buffer = Make("Buffer");
        var levels = Kids(buffer, "L0", "L1", "L2");
        var foods = Make("Foods");
        Kids(foods, "Apple", "Pear", "Plum", "Kiwi");
        // Levels are named from firstLevel through thirdLevel, and food comes from FoodContainter.
        Run(New<AN_SPA_LevelController>(x =>
        {
            x.trueFoodBuffer = buffer;
            x.FoodContainter = foods;
            x.gameMode = true;
            x.firstLevel = 1;
            x.secondLevel = 2;
            x.thirdLevel = 3;
            x.truePlanatCount = 2;
        }));
        Assert.Equal(new[] { "1", "2", "3" }, levels.Select(l => l.name));
        // The levels get 2, 4 and 6 children, twice their numbers 1, 2 and 3. One of the four
        // kinds stays behind in Foods.
        Assert.Equal(new[] { 2, 4, 6 }, levels.Select(l => l.transform.childCount));
        Assert.Equal(1, foods.transform.childCount);
        Transform third = levels[2].transform;
        // In the third level, children 0 and 2 share one kind.
        Assert.Equal(third.GetChild(0).name, third.GetChild(2).name);
    }

    [Fact]
    public void CosmoportNumsMapMaxValueToRoundRanges()
    {
        DK_COSMOPORT_MAKENUMS Make(int max) => New<DK_COSMOPORT_MAKENUMS>(x =>
        {
            x.MaxValue = max;
            (x.firstRoundMin, x.firstRoundMax, x.secondRoundMin, x.secondRoundMax, x.thirdRoundMin, x.thirdRoundMax) = (-1, -1, -1, -1, -1, -1);
        });
        DK_COSMOPORT_MAKENUMS ten = Make(10), two = Make(2);
        Run(ten);
        Run(two);
        // Ten is split into rounds of 1 to 4, 5 to 7 and 8 to 10.
        Assert.Equal(new[] { 1, 4, 5, 7, 8, 10 }, new[] { ten.firstRoundMin.Value, ten.firstRoundMax.Value, ten.secondRoundMin.Value, ten.secondRoundMax.Value, ten.thirdRoundMin.Value, ten.thirdRoundMax.Value });
        // A max of 2 leaves the third round unwritten at -1, yet the action still finishes.
        Assert.Equal(-1, two.thirdRoundMax.Value);
        Assert.True(two.Finished);
    }

    [Fact]
    public void FoodToTarelkaCopiesUpToTheWindowsAndSendsTheComparison()
    {
        var group = Make("Group");
        var kids = Kids(group, "A", "B", "C");
        AN_SPA_FoodToTarelka Plate(int windows, bool resize) => New<AN_SPA_FoodToTarelka>(x =>
        {
            x.FoodGroup = Target(group);
            x.windowsCount = windows;
            x.resize = resize;
            // originalArray holds the group's children in reverse order, so the result shows which
            // order is used.
            x.originalArray = new FsmArray { Values = new object[] { kids[2], kids[1], kids[0] } };
            x.vectorArray = new FsmArray();
            x.trueCount = false;
            (x.moreChild, x.lessChild, x.equelChild) = (new FsmEvent("MORE"), new FsmEvent("LESS"), new FsmEvent("EQUAL"));
        });
        AN_SPA_FoodToTarelka more = Plate(2, true), equal = Plate(3, false);
        // Two windows for three children sends MORE. The vector gets the first two children in
        // hierarchy order, A and B, and resize is cleared.
        Assert.Equal("MORE", Run(more).ActiveStateName);
        Assert.Equal(kids.Take(2), Values(more.vectorArray));
        Assert.False(more.resize.Value);
        // Three windows for three children sends EQUAL, copies the original reversed order, and
        // sets trueCount.
        Assert.Equal("EQUAL", Run(equal).ActiveStateName);
        Assert.Equal(new[] { kids[2], kids[1], kids[0] }, Values(equal.vectorArray));
        Assert.True(equal.trueCount.Value);
    }

    [Fact]
    public void DateConvertorCountsDaysLeftOrHidesTheBanner()
    {
        int Days(string date, out GameObject banner)
        {
            banner = Make("Banner");
            PlayerPrefs.SetString("FF2soonDate", date);
            // The owner sits two levels under Banner, which the action destroys when it hides the
            // banner.
            Run(New<RZ_DateConvertor>(), Make("Owner", Make("Frame", banner)));
            return FsmVariables.GlobalVariables.GetFsmInt("FF2/soonDays").Value;
        }
        // A date three days ahead in yyyy_M_d form gives 3, written both to the global variable
        // and to PlayerPrefs.
        Assert.Equal(3, Days(DateTime.Now.AddDays(3).ToString("yyyy_M_d"), out GameObject kept));
        Assert.Equal(3, PlayerPrefs.GetInt("FF2/soonDays"));
        // "update" gives 0 days.
        Assert.Equal(0, Days("update", out _));
        // The saved key is removed here, so the check at the end only sees what the "no" run
        // writes.
        PlayerPrefs.DeleteKey("FF2/soonDays");
        // Text that isn't a date gives 10, destroys its banner and saves no days.
        Assert.Equal(10, Days("no", out GameObject hidden));
        Assert.True(kept != null && hidden == null);
        Assert.False(PlayerPrefs.HasKey("FF2/soonDays"));
    }

    [Fact]
    public void ChildCountWithTagCountsDirectChildrenByTagOrName()
    {
        var box = Make("Box");
        var kids = Kids(box, "A", "B", "A");
        // Deep also has the tag, but as a grandchild it isn't counted.
        kids[0].tag = kids[1].tag = "Food";
        Make("Deep", kids[1]).tag = "Food";
        DK_CON_ChildCountWithTag Count(string tag, string name) => New<DK_CON_ChildCountWithTag>(x =>
        {
            x.gameObject = Target(box);
            x.tag = tag;
            x.ChildName = name;
            x.storeResult = new FsmInt();
            // ArrayResult starts with the box in it, so the results show it is replaced.
            x.ArrayResult = new FsmArray { Values = new object[] { box } };
        });
        // An empty tag switches the action to matching by name. The two children named A give 2,
        // the same count as the tag gives.
        DK_CON_ChildCountWithTag byTag = Count("Food", ""), byName = Count("", "A");
        Run(byTag);
        Run(byName);
        Assert.Equal(new object[] { kids[0], kids[1] }, Values(byTag.ArrayResult));
        Assert.Equal((2, 2), (byTag.storeResult.Value, byName.storeResult.Value));
        Assert.Same(kids[2], Values(byName.ArrayResult)[1]);
    }

    [Fact]
    public void RandFoodAnimPicksATickedToggle()
    {
        // With PERS_URA the only box ticked, the pick can only be PERS_URA.
        var a = New<RZ_RandFoodAnim>(x => { x.PERS_URA = true; x.storeString = ""; });
        Run(a);
        Assert.Equal("PERS_URA", a.storeString.Value);
        // With nothing ticked, the action finishes and leaves the shared string as it was.
        var none = New<RZ_RandFoodAnim>(x => x.storeString = a.storeString);
        Run(none);
        Assert.Equal((true, "PERS_URA"), (none.Finished, a.storeString.Value));
    }

    [Fact]
    public void CheckWeightPicksTheAnimationSoundAndColouredSign()
    {
        var holder = Make("Signs");
        TextMeshPro[] signs = Kids(holder, ">", "<", "=").Select(s => s.AddComponent<TextMeshPro>()).ToArray();
        DK_LIFT_CHECKWEIGHT Weigh(int left, int right, string state) => New<DK_LIFT_CHECKWEIGHT>(x =>
        {
            (x.lPlecho, x.rPlecho, x.currentAnimState, x.trueStageIndex, x.znakHolder) = (left, right, state, 2, holder);
            (x.AnimationName, x.successBool, x.currentZnak, x.currentSoundZnak, x.currentAnimSound) = ("", false, new FsmGameObject(), "", "");
        });
        // All three use stage index 2. 3 against 1 in state "mm" is tilted, and the same weights
        // in "dt" are tilted again. 2 against 2 is equal.
        DK_LIFT_CHECKWEIGHT more = Weigh(3, 1, "mm"), again = Weigh(3, 1, "dt"), equal = Weigh(2, 2, "dt");
        Run(more);
        // A tilt from "mm" gives Vesi_12, moves the state to "dt", picks the ">" sign, the "more"
        // sound and the long move, and counts as success.
        Assert.Equal(("Vesi_12", "dt", "more", "Lift_LongMove", true), (more.AnimationName.Value, more.currentAnimState.Value, more.currentSoundZnak.Value, more.currentAnimSound.Value, more.successBool.Value));
        // The chosen sign is recoloured with red 0.
        Assert.Equal((signs[0].gameObject, 0f), (more.currentZnak.Value, signs[0].color.r));
        Run(again);
        // The same tilt from "dt" gives Vesi_22 and the short move.
        Assert.Equal(("Vesi_22", "Lift_ShortMove"), (again.AnimationName.Value, again.currentAnimSound.Value));
        Run(equal);
        // Equal weights from "dt" give Vesi_21, go back to "mm" and fail. The "=" sign gets green
        // 0.
        Assert.Equal(("Vesi_21", "mm", false), (equal.AnimationName.Value, equal.currentAnimState.Value, equal.successBool.Value));
        Assert.Equal(0f, signs[2].color.g);
    }

    [Fact]
    public void CustomSendEventRedirectsToTheParentOrAChildOrSendsLater()
    {
        var parent = FoundationTests.Listener(Make("Parent"));
        var target = Make("Target", parent.gameObject);
        var child = FoundationTests.Listener(Make("Kid", target));
        var later = FoundationTests.Listener(Make("Later"));
        // One frame lets the listener FSMs start in Idle.
        Frames(1);
        RZ_CustomSendEvent Send(GameObject to, Action<RZ_CustomSendEvent> set) => New<RZ_CustomSendEvent>(x =>
        {
            x.eventTarget = new FsmEventTarget { target = FsmEventTarget.EventTarget.GameObject, gameObject = Target(to) };
            x.sendEvent = Ping;
            set(x);
        });
        // SendToParent sends past Target to its parent.
        Run(Send(target, x => x.SendToParent = true));
        // SendToChildName delivers to Kid, the child of that name below the target.
        var named = Run(Send(target, x => x.SendToChildName = "Kid"));
        // The last send still goes to the target, not to the sender's own FSM.
        Assert.Equal(("Got", "Got", "State"), (parent.ActiveStateName, child.ActiveStateName, named.ActiveStateName));
        var delayed = Send(later.gameObject, x => x.delay = 0.5f);
        // With a 0.5 second delay, the event hasn't arrived 20 frames after Run, and has after 15
        // more. The action finishes once it has sent.
        Run(delayed, frames: 20);
        Assert.Equal("Idle", later.ActiveStateName);
        Frames(15);
        Assert.Equal("Got", later.ActiveStateName);
        Assert.True(delayed.Finished);
    }

    [Fact]
    public void PiecesManagerCasesColoursTheNextSlotUntilTheBowlIsFull()
    {
        var zadnik = Make("Zadnik");
        // Each slot is reached through the second child at each level under zadnik: B1, then R1,
        // then Pieces.
        var rows = Kids(Kids(zadnik, "B0", "B1")[1], "R0", "R1");
        var slots = Kids(Kids(rows[1], "X", "Pieces")[1], "S0", "S1", "S2").Select(s =>
        {
            var fsm = s.AddComponent<PlayMakerFSM>();
            // A slot moves from Idle to Set when it receives the colour event, so its state shows
            // whether it was told.
            fsm.Fsm.AddState("Idle").AddTransition("AN/COO/SetColorValue", "Set");
            fsm.Fsm.AddState("Set");
            return fsm;
        }).ToArray();
        Frames(1);
        AN_COO_PiecesManagerCases Drop(int pieces, int colour)
        {
            var bowl = Make("KASTR_BOWL");
            Kids(bowl, Enumerable.Repeat("Piece", pieces).ToArray());
            // The bowl's child count stands for the pieces dropped. Each drop starts with a fresh
            // bowl and a previous count of 0.
            var a = New<AN_COO_PiecesManagerCases>(x =>
            {
                (x.owner, x.zadnik, x.foodNumber, x.prevChildCount, x.curColorPiece1) = (Target(bowl), zadnik, 0, 0, colour);
                (x.sendEventToColor, x.checkFull, x.full, x.firstComplete) = (true, true, false, false);
                (x.TooManyChilds, x.enoughtChildren) = (new FsmEvent("FULL"), new FsmEvent("ENOUGH"));
            });
            Run(a);
            return a;
        }
        var below = Drop(1, 0);
        // One piece colours slot 0 only and moves the colour to 1.
        Assert.Equal(("Set", "Idle", 1), (slots[0].ActiveStateName, slots[1].ActiveStateName, below.curColorPiece1.Value));
        var full = Drop(3, 2);
        // Three pieces colour slot 2, wrap the colour from 2 back to 0, send FULL and set both
        // flags.
        Assert.Equal(("FULL", "Set", 0), (full.Fsm.ActiveStateName, slots[2].ActiveStateName, full.curColorPiece1.Value));
        Assert.True(full.full.Value && full.firstComplete.Value);
        // A single piece with colour 5 sends ENOUGH.
        Assert.Equal("ENOUGH", Drop(1, 5).Fsm.ActiveStateName);
    }

    [Fact]
    public void LiftValuesGiveDistinctCountsAndStagesAndOptionsAroundTheAnswer()
    {
        var a = New<DK_LIFT_GenerateValues>(x =>
        {
            x.MaxValue = 6;
            (x.SaveGiriArray, x.SaveFoodNumsArray, x.SaveStageArray, x.SaveFoodStageArray) = (new FsmArray(), new FsmArray(), new FsmArray(), new FsmArray());
        });
        Run(a);
        int[] foods = Values(a.SaveFoodNumsArray).Cast<int>().ToArray(), stages = Values(a.SaveStageArray).Cast<int>().ToArray();
        int[] giri = Values(a.SaveGiriArray).Cast<int>().ToArray();
        // Three distinct food counts, each between 2 and 5 for a max of 6.
        Assert.Equal(3, foods.Distinct().Count(n => n >= 2 && n <= 5));
        Assert.Equal(new[] { 1, 2, 3 }, stages.OrderBy(n => n));
        for (int k = 0; k < 3; k++)
        {
            // Each block of three options has the matching food count in the middle and stays
            // within 1 to 6.
            int[] options = giri.Skip(3 * k).Take(3).OrderBy(n => n).ToArray();
            Assert.True(options[0] >= 1 && options[1] == foods[k] && options[2] <= 6);
        }
        // The food-stage array holds the stages in the order third, first, second.
        Assert.Equal(new object[] { stages[2], stages[0], stages[1] }, Values(a.SaveFoodStageArray));
    }

    [Fact]
    public void WaterBobsFirstDownLevelledAfterADropThenUp()
    {
        var go = Make("Box");
        FsmBool dropped = true;
        // The speed is high enough that two frames reach the low point.
        Run(New<DK_CON_WaterBehaviour>(x => { x.gameObject = Target(go); x.speed = 6000f; x.dropped = dropped; }), frames: 2);
        Vector3 low = go.transform.localPosition;
        // After a drop, the box goes down first, to between -50 and -100, with no sideways move
        // and no tilt.
        Assert.True(low.x == 0f && low.y >= -100f && low.y <= -50f);
        // The drop is cleared on the variable the FSM holds, so it sees the next one.
        Assert.False(dropped.Value);
        Assert.Equal(0f, go.transform.localRotation.z, 4);
        Frames(2);
        // Two frames later it is above the origin, between 50 and 100.
        Assert.InRange(go.transform.localPosition.y, 50f, 100f);
    }

    [Fact]
    public void BezierMoveArcsAboveTheLineAndEndsOnTheTarget()
    {
        var go = Make("Ball");
        // The target is 20 away and the arc is 5 high, at speed 10. 62 frames are checked against
        // the middle of the way.
        var fsm = Run(New<DK_Quadratic_Bezier_Moving>(x => { x.gameObject = Target(go); x.TargetPosition = new Vector3(20, 0, 0); x.Heigh = 5f; x.Speed = 10f; x.FinishEvent = new FsmEvent("LANDED"); }), frames: 62);
        // Half the time along the arc, about 20.8 long, is half the way.
        Assert.InRange(go.transform.position.x, 9f, 11f);
        Assert.True(go.transform.position.y > 2f);
        Frames(80);
        // After 80 more frames the ball sits on the target within 1e-3, and the finish event has
        // been sent.
        Assert.Equal("LANDED", fsm.ActiveStateName);
        Assert.True((go.transform.position - new Vector3(20, 0, 0)).magnitude < 1e-3f);
    }

    [Fact]
    public void BezierJumpTellsTheGroundOnceAndEndsOnTheTarget()
    {
        var go = Make("Ball");
        var ground = FoundationTests.Listener(Make("Ground"));
        // A second PING would send Got back to Idle, so ending in Got shows the ground heard
        // exactly one landing.
        ground.Fsm.GetState("Got").AddTransition("PING", "Idle");
        var fsm = Run(New<DK_Quadratic_Bezier_Moving_JUMP>(x =>
        {
            (x.gameObject, x.TargetPosition, x.Heigh, x.Speed, x.ImitateJump) = (Target(go), new Vector3(10, 0, 0), 5f, 60f, false);
            (x.JumpEventTarget, x.JumpOnGroundEvent, x.FinishEvent) = (new FsmEventTarget { target = FsmEventTarget.EventTarget.GameObject, gameObject = Target(ground.gameObject) }, Ping, new FsmEvent("LANDED"));
        }), frames: 60);
        Assert.Equal(("LANDED", "Got"), (fsm.ActiveStateName, ground.ActiveStateName));
        Assert.True((go.transform.position - new Vector3(10, 0, 0)).magnitude < 1e-3f);
        // Imitating the jump with no landing event, it lands, settles its scale and finishes.
        var still = Make("Still");
        // With no jump target and ImitateJump on, the ball still lands and its scale is back to
        // one at the end.
        var jump = Run(New<DK_Quadratic_Bezier_Moving_JUMP>(x => (x.gameObject, x.TargetPosition, x.Heigh, x.Speed, x.ImitateJump, x.FinishEvent) = (Target(still), new Vector3(10, 0, 0), 5f, 60f, true, new FsmEvent("LANDED"))), frames: 120);
        Assert.Equal(("LANDED", Vector3.one), (jump.ActiveStateName, still.transform.localScale));
    }

    [Fact]
    public void TextMeshSetAlphaWritesTheTextColourWithAByteAlphaToTheFontMaterial()
    {
        var text = Make("Text").AddComponent<TextMeshPro>();
        text.color = new Color(1f, 0.5f, 0f);
        // The alpha is given as a byte value, 128, and isn't scaled from a 0 to 1 range.
        Run(New<DK_TextMeshSetAlpha>(x => { x.owner = Target(text.gameObject); x.alpha = 128f; }));
        Color32 c = text.fontMaterial.color;
        // The text colour's red and green carry over to the font material, and its alpha becomes
        // 128.
        Assert.Equal("RGBA(255, 127, 0, 128)", c.ToString());
    }

    [Fact]
    public void PlanerFoodCreatorFillsTheFreePlanetsWithFoodOutsideTheirColour()
    {
        var planets = Enumerable.Range(0, 6).Select(i =>
        {
            var p = Make("P" + i);
            p.tag = "BLU";
            // Food is placed under each planet's child Holder, then its child Food, the object
            // counted below.
            Make("Food", Make("Holder", p));
            return p;
        }).ToArray();
        var buf = Make("Buf");
        Make("Leaf", buf).tag = "GRE";
        foreach (string n in new[] { "A", "B", "C", "D", "E", "F" }) Make(n, buf).tag = "RED";
        Run(New<AN_SPA_PlanerFoodCreator>(x =>
        {
            x.posibleObj = new FsmArray { Values = planets };
            x.activePlanetsGO = new FsmArray { Values = new object[] { planets[5] } };
            (x.foodBuf, x.level, x.foodCount, x.truePlanetWithFood, x.destoyChild) = (buf, 0, 3, 1, false);
        }));
        int[] counts = planets.Select(p => p.transform.GetChild(0).GetChild(0).childCount).ToArray();
        // P4 gets three items and the active planet P5 gets none.
        Assert.Equal((3, 0), (counts[4], counts[5]));
        Assert.DoesNotContain(3, counts.Take(4));
        // Only RED items are moved in: the GRE leaf is outside the planets' colour and stays in
        // the buffer.
        Assert.All(planets.SelectMany(p => p.transform.GetChild(0).GetChild(0).Cast<Transform>()), f => Assert.Equal("RED", f.tag));
        Assert.Equal("GRE", buf.transform.GetChild(0).tag);
    }

    [Fact]
    public void DebugVector2LogsTheNamedValueOrNone()
    {
        var log = new StringWriter();
        TextWriter console = Console.Out;
        // Log output reaches Console.Out in this harness. It is captured here and restored in the
        // finally block so later tests write normally.
        Console.SetOut(log);
        try
        {
            Run(New<RZ_DebugVector2>(x => x.vector2Variable = new FsmVector2 { Name = "pos", UseVariable = true, Value = new Vector2(1, 2) }));
            // Without a variable, the action logs its name as "None".
            Run(New<RZ_DebugVector2>());
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Info Owner : FSM: pos: (1.0, 2.0)", log.ToString());
        Assert.Contains(": None", log.ToString());
    }

    [Fact]
    public void SetGOTemplateRunsTheTemplateOnTheTargetsFsm()
    {
        var template = ScriptableObject.CreateInstance<FsmTemplate>();
        // The template's only state is Walk, so a target that takes the template ends up in Walk.
        template.fsm.AddState("Walk");
        var target = FoundationTests.Listener(Make("Target"));
        Frames(1);
        var set = New<RZ_SetGOTemplate>(x => { x.GameObject = Target(target.gameObject); x.template = template; });
        // Plain has no FSM, so the action can't apply the template and doesn't finish.
        var missing = New<RZ_SetGOTemplate>(x => { x.GameObject = Target(Make("Plain")); x.template = template; });
        Run(set);
        Run(missing);
        Assert.Equal("Walk", target.ActiveStateName);
        Assert.True(set.Finished);
        Assert.False(missing.Finished);
    }

    [Fact]
    public void DestroyAllChildrenGODestroysEveryChildAtTheFrameEnd()
    {
        var root = Make("Root");
        var kids = Kids(root, "A", "B");
        Run(New<DestroyAllChildrenGO>(x => x.gameObject = Target(root)));
        // Both children are gone by the end of Run, and the root itself stays.
        Assert.True(kids[0] == null && kids[1] == null && root != null);
    }

    [Fact]
    public void RandomValuePicksAnEntryButSomeFoodsHaveFixedCounts()
    {
        AN_COO_randomValue Pick(string owner)
        {
            var a = New<AN_COO_randomValue>(x => { x.owner = Target(Make(owner)); x.value = new FsmInt[] { 7 }; x.result = 0; });
            Run(a);
            return a;
        }
        // A list with only 7 gives 7. An owner named ONION_PERS_CONTROL_FOOD ignores the list and
        // gives 4.
        Assert.Equal((7, 4), (Pick("Apple").result.Value, Pick("ONION_PERS_CONTROL_FOOD").result.Value));
    }

    [Fact]
    public void GetDistanceSendsExitOnceTheXYDistanceCrossesTheTarget()
    {
        var from = Make("From");
        var to = Make("To");
        // In x and y, the distance is √(9+20.25) ≈ 5.41, more than 5. The z of -100 is left out.
        to.transform.position = new Vector3(3, 4.5f, -100);
        var fsm = Run(New<RZ_GetDistance>(x =>
        {
            x.GOfrom = Target(from);
            x.GOto = Target(to);
            x.targetDistance = 5f;
            x.GreaterLess = Distance.Less;
            x.Exit = new FsmEvent("EXIT");
        }));
        Assert.Equal("State", fsm.ActiveStateName);
        // Now √(9+15.21) ≈ 4.92 is under 5 while z jumps to 100, so the next frame sends EXIT.
        to.transform.position = new Vector3(3, 3.9f, 100);
        Frames(1);
        Assert.Equal("EXIT", fsm.ActiveStateName);
    }
}
