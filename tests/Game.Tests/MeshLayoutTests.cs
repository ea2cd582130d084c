/*
 * Exercises PlayMaker actions and components that do several layout and drawing jobs. They lay out
 * food pieces on slot masks, plates and platforms, clone planets, draw dotted cut lines and slice
 * a pizza along them, and move a hand or spawn cream along paths. Helpers build the scenes: Quad
 * makes centred rectangles, Mask a ten-slot grid, Plate and Platform groups of sized pieces, and
 * PathOf waypoint paths. Point turns a world point into the pointer pixel for the camera from
 * MainCamera. Most results are position arrays compared with Near, which allows 0.01 per vector.
 */
using System.Linq;
using DG.Tweening;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class MeshLayoutTests : EngineTest
{
    /// <summary>An object with a w x h quad mesh round its origin and a renderer.</summary>
    static GameObject Piece(string name, GameObject parent, float w, float h, string shader = "Food")
    {
        var go = Make(name, parent);
        go.AddComponent<MeshFilter>().sharedMesh = Quad(w, h);
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find(shader));
        return go;
    }

    /// <summary>
    /// The corners run bottom-left, top-left, top-right, bottom-right around the origin. The two
    /// triangles cover w by h, and the bounds centre on (0, 0).
    /// </summary>
    static Mesh Quad(float w, float h) => new Mesh
    {
        vertices = new[] { new Vector3(-w / 2, -h / 2), new Vector3(-w / 2, h / 2), new Vector3(w / 2, h / 2), new Vector3(w / 2, -h / 2) },
        triangles = new[] { 0, 1, 2, 2, 3, 0 },
    };

    /// <summary>Ten slots 100 apart: 0-4 in the lower row, 5-9 in the row above.</summary>
    static GameObject Mask()
    {
        var mask = Make("Mask");
        // Slot i sits at (i % 5 * 100, i / 5 * 100), so S7 lands at (200, 100).
        for (int i = 0; i < 10; i++) Make("S" + i, mask).transform.localPosition = new Vector3(i % 5 * 100, i / 5 * 100);
        return mask;
    }

    /// <summary>
    /// Zip stops at the shorter array, so the length check is what catches a missing or extra
    /// vector. On failure the message lists the actual vectors to three decimals.
    /// </summary>
    static void Near(Vector3[] expected, params Vector3[] actual)
        => Assert.True(expected.Zip(actual, Vector3.Distance).All(d => d < 0.01f) && expected.Length == actual.Length, string.Join(" ", actual.Select(v => $"({v.x:F3}, {v.y:F3}, {v.z:F3})")));

    /// <summary>
    /// Children come back in sibling order, so the expected arrays follow that order.
    /// </summary>
    static Vector3[] Local(GameObject group) => group.transform.Cast<Transform>().Select(t => t.localPosition).ToArray();

    static Vector3[] Vectors(FsmArray a) => a.Values.Cast<Vector3>().ToArray();

    static Camera MainCamera()
    {
        var go = Make("Cam");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        return go.AddComponent<Camera>();
    }

    /// <summary>The pointer over a world point of the main camera (size 5 on 1024 x 768).</summary>
    static void Point(float x, float y) => EngineLoop.MousePosition = new Vector3((x / (5f * 1024 / 768) + 1) * 512, (y / 5 + 1) * 384);

    [Fact]
    public void PlanetCreatorClonesTheTemplatesSizedColouredAndTagged()
    {
        var sky = Make("Sky");
        var planet = Make("Planet", sky);
        planet.transform.localPosition = new Vector3(5, 1, 0);
        planet.transform.localScale = new Vector3(2, 2, 2);
        Piece("Top", planet, 1, 1, "BelderoUber/RGB+A/T/Blend: Alpha");
        Piece("Ring", planet, 1, 1, "Sprites/Default");
        var a = New<AN_SPA_PlanetCreator>(x =>
        {
            // Three clones are requested from the single template, with 0.8 as the smallest local
            // scale.
            x.owner = Target(sky); x.planetCount = 3; x.localScaleMin = 0.8f; x.planetList = new FsmArray();
            x.posibleObj = new FsmArray { Values = new object[] { planet } };
            x.posubleColors = new FsmArray { Values = new object[] { new Vector3(0.1f, 0.2f, 0.3f) } };
        });
        Run(a);
        var planets = a.planetList.Values.Cast<GameObject>().ToArray();
        Assert.Equal(planets, sky.transform.Cast<Transform>().Select(t => t.gameObject));
        // Each clone is named with its index and tagged BLU.
        Assert.Equal(new[] { "Planet_0 BLU", "Planet_1 BLU", "Planet_2 BLU" }, planets.Select(p => p.name + " " + p.tag));
        // The first two clones shrink on x and y only, to 0.8 and 0.6, and the third keeps the
        // template's 2. All of them stay at the template's local position.
        Near(new[] { new Vector3(0.8f, 0.8f, 1), new Vector3(0.6f, 0.6f, 1), new Vector3(2, 2, 2) }, planets.Select(p => p.transform.localScale).ToArray());
        Assert.All(planets, p => Assert.Equal(new Vector3(5, 1, 0), p.transform.localPosition));
        Material top = planets[0].transform.GetChild(0).GetComponent<Renderer>().sharedMaterial, ring = planets[0].transform.GetChild(1).GetComponent<Renderer>().sharedMaterial;
        // The child with the alpha-blend shader gets its HSV variant, with _H, _S and _V taken
        // from the colour vector. The Sprites/Default child is left alone.
        Assert.Equal(("BelderoUber/RGB+A/T/Color: HSV", 0.1f, 0.2f, 0.3f), (top.shader.name, top.GetFloat("_H"), top.GetFloat("_S"), top.GetFloat("_V")));
        Assert.Equal(("Sprites/Default", false), (ring.shader.name, ring.HasProperty("_H")));
    }

    [Fact]
    public void FoodMaskComposeFansTheItemsLeftAndRight()
    {
        var group = Make("Group");
        // The third piece starts inactive, and the action activates it along with the others.
        for (int i = 0; i < 3; i++) Piece("F" + i, group, 50, 50).SetActive(i < 2);
        Piece("Wide", Make("Other"), 120, 50);
        AN_SPA_FoodMaskCompose Fan(GameObject g) => New<AN_SPA_FoodMaskCompose>(x =>
        {
            // Count starts at 0 and ends as the number of pieces laid out.
            x.FoodGroup = Target(g); x.ComposeMask = Mask(); x.Count = 0; x.angle = 30; x.angleSecond = 20; x.angleDeltaChanger = 10;
            x.distanceSecond = 100; x.localZPos = 0; x.minSizeToChangeAngle = 100; x.scale = 2;
        });
        var a = Fan(group);
        Run(a);
        // The pieces fan on a radius of 100. The first goes straight up, the next two 30 degrees
        // right and left at 100 sin 30 = 50 and 100 cos 30 = 86.6, each 8 further along z.
        Near(new[] { new Vector3(0, 100, 0), new Vector3(50, 86.6f, 8), new Vector3(-50, 86.6f, 16) }, Local(group));
        // Every piece ends active, scaled 2.3 in x and y with z 0.01.
        Assert.All(group.transform.Cast<Transform>(), t => Assert.Equal((new Vector3(2.3f, 2.3f, 0.01f), true), (t.localScale, t.gameObject.activeSelf)));
        Assert.Equal((3, 30f), (a.Count.Value, a.angle.Value));
        var wide = Fan(GameObject.Find("Other"));
        Run(wide);
        // The single 120-wide piece is over minSizeToChangeAngle. It gets exactly scale 2, and
        // both angles stay as set.
        Assert.Equal((30f, 20f, new Vector3(2, 2, 0.01f)), (wide.angle.Value, wide.angleSecond.Value, GameObject.Find("Wide").transform.localScale));
    }

    [Fact]
    public void FoodMaskComposeV2ScalesPlacesAndCurvesAFreshGroupOnce()
    {
        var group = Make("Group", Make("Plate"));
        group.AddComponent<BoxCollider2D>();
        for (int i = 0; i < 3; i++)
        {
            var food = Make("F" + i, group);
            food.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
            Piece("Pic", Make("Img", food), 100, 100);
        }
        // resize is false on entry, and the first run sets it true.
        var a = New<AN_SPA_FoodMaskCompose_V2>(x => { x.FoodGroup = Target(group); x.ComposeMask = Mask(); x.Count = 0; x.curveDelta = 10; x.localZPos = 0; x.resize = false; x.vectorArray = new FsmArray(); });
        Run(a);
        // The recorded targets are mask slots 1 to 3, with z stepping by 8.
        Near(new[] { new Vector3(100, 0, 8), new Vector3(200, 0, 16), new Vector3(300, 0, 24) }, Vectors(a.vectorArray));
        // The placed positions are those slots times 1.15 on x. The outer two pieces are lowered
        // by curveDelta 10, and the middle one stays on the line.
        Near(new[] { new Vector3(115, -10, 8), new Vector3(230, 0, 16), new Vector3(345, -10, 24) }, Local(group));
        // The last piece is scaled 1.5, and the group's 2D collider is offset to y 180.
        Assert.Equal((true, new Vector3(1.5f, 1.5f, 0.01f), new Vector2(0, 180)), (a.resize.Value, group.transform.GetChild(2).localScale, group.GetComponent<BoxCollider2D>().offset));
        // A second run on the same group resets resize and records nothing new: the array still
        // holds three vectors.
        Run(a);
        Assert.Equal((false, 3), (a.resize.Value, a.vectorArray.Length));
    }

    [Fact]
    public void ConveyorFoodComposeCentresAShortRowOnTheMask()
    {
        var group = Make("Group");
        for (int i = 0; i < 3; i++) Piece("Img(Clone)", Make("F" + i, group), 100, 100);
        var a = New<DK_CON_FoodCompose>(x => { x.FoodGroup = Target(group); x.ComposeMask = Mask(); x.Count = 0; x.SaveVectorArray = new FsmArray { UseVariable = true }; });
        Run(a);
        // Three pieces sit on the middle slots 1-3, not shifted right to 2-4.
        Near(new[] { new Vector3(100, 0, 0), new Vector3(200, 0, 0), new Vector3(300, 0, 0) }, Local(group));
        var img = group.transform.GetChild(0).GetChild(0);
        // Count becomes 3. The mesh child loses its (Clone) suffix and is scaled 1.5 with z 0.01.
        Assert.Equal((3, "Img", new Vector3(1.5f, 1.5f, 0.01f)), (a.Count.Value, img.name, img.localScale));
    }

    [Fact]
    public void LiftComposeMaskRecordsTwoRowsAndSizesTheCollider()
    {
        var group = Make("Group");
        group.AddComponent<BoxCollider>();
        for (int i = 0; i < 7; i++) Piece("UI", Make("F" + i, group), 100, 100);
        var a = New<DK_LIFT_COMPOSE_MASK>(x =>
        {
            x.FoodGroup = Target(group); x.ComposeMask = Mask(); x.Count = 0; x.SaveVectorArray = new FsmArray();
            x.resetScale = true; x.makeBoxCollider = true; x.useParityMask = false;
        });
        Run(a);
        // Seven pieces split into four below and three above. The lower row sits midway between
        // slots, from 50 to 350; the upper row sits on slots 6 to 8, at 100 to 300.
        Near(new[] { 50, 150, 250, 350 }.Select(x => new Vector3(x, 0)).Concat(new[] { 100, 200, 300 }.Select(x => new Vector3(x, 100))).ToArray(), Vectors(a.SaveVectorArray));
        // Only the targets are recorded; the pieces themselves stay at their origin.
        Assert.All(Local(group), p => Assert.Equal(Vector3.zero, p));
        // Each mesh child is scaled 1.5. The group's collider spans 400 by 200, four slot steps
        // wide and two rows high.
        Assert.Equal((new Vector3(1.5f, 1.5f, 0.01f), new Vector3(400, 200, 1)), (group.transform.GetChild(6).GetChild(0).localScale, group.GetComponent<BoxCollider>().size));
    }

    [Fact]
    public void PiecePositioningPutsTheFoodThenPiecesWithPlusSignsOnItsRow()
    {
        var board = Make("Board");
        // A 700 by 350 table mesh sits under the board, and the row is laid out over it.
        Piece("Table", board, 700, 350);
        var row = Make("Row", board);
        var food = Piece("Food", Make("Loose"), 10, 10);
        var piece = Piece("Piece", null, 10, 10, "Slice");
        Material m = piece.GetComponent<Renderer>().sharedMaterial;
        m.mainTexture = new Texture { width = 8 };
        m.mainTextureOffset = new Vector2(0.5f, 0);
        m.SetTexture("_Line", new Texture { width = 4 });
        var a = New<AN_COO_piecePositioning>(x =>
        {
            x.owner = Target(board); x.food = food; x.countOfPieces = 2; x.foodNumber = 1; x.pieces = piece; x.plusGO = Make("Plus");
            x.isHorizontal = true; x.startTabX = 0; x.startTabY = 1; x.InstScale = 0.5f; x.PlusOffset = new Vector2(0.5f, 0.9f); x.PlusOffsetLongY = 0;
        });
        Run(a);
        // Row ends up holding the food, then a Pieces group, then a Plus group; the food leaves
        // its Loose parent.
        Assert.Equal(new[] { "Food", "Pieces", "Plus" }, row.transform.Cast<Transform>().Select(t => t.name));
        Near(new[] { new Vector3(-310, 156.125f, -50) }, food.transform.position);
        // The food is turned to 270 degrees and moved to the RGBA alpha-blend shader.
        Assert.Equal((270f, "BelderoUber/RGBA/T/Blend: Alpha"), (food.transform.eulerAngles.z, food.GetComponent<Renderer>().material.shader.name));
        var pieces = row.transform.Find("Pieces").Cast<Transform>().ToArray();
        // The two pieces sit 100 apart at the food's height, at z -10.
        Near(new[] { new Vector3(-190, 156.125f, -10), new Vector3(-90, 156.125f, -10) }, pieces.Select(t => t.position).ToArray());
        // The first plus sign sits half a step, 50, left of the first piece. The second stays at
        // the origin.
        Near(new[] { new Vector3(-240, 150, -10), Vector3.zero }, row.transform.Find("Plus").Cast<Transform>().Select(t => t.position).ToArray());
        Material copy = pieces[1].GetComponent<Renderer>().sharedMaterial;
        Assert.Equal((new Vector3(0.5f, 0.5f, 0.1f), "Slice", 8, new Vector2(0.5f, 0), 4), (pieces[1].localScale, copy.shader.name, copy.mainTexture.width, copy.mainTextureOffset, copy.GetTexture("_Line").width));
        // Each piece is scaled 0.5 with z 0.1 and gets its own copy of the material. The copy
        // keeps the shader, the main texture, its offset and the _Line texture.
        Assert.NotSame(m, copy);
    }

    /// <summary>Pieces 40 x 30 on a plate 100 x 60; each piece's mesh at child 0/0.</summary>
    static GameObject Plate(int count, out GameObject plate)
    {
        // The plate sits under a Table parent, and its mesh spans 100 by 60 around its centre.
        plate = Make("Plate", Make("Table"));
        plate.AddComponent<MeshFilter>().sharedMesh = Quad(100, 60);
        var food = Make("Food");
        food.AddComponent<BoxCollider>();
        // Each piece is P_i, then A, then a 40 by 30 mesh, so the mesh lies two levels below the
        // piece.
        for (int i = 0; i < count; i++) Piece("Mesh", Make("A", Make("P" + i, food)), 40, 30);
        return food;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CompositionCentresAnOverflowingRowOnThePlate(bool testScene)
    {
        // Three 40-wide pieces need 120, more than the plate's 100, so the spacing becomes 100 /
        // 3. The z offsets -1, -3 and -6 grow by one more step per piece.
        var food = Plate(3, out GameObject plate);
        // Both actions are given the same inputs and must produce the same layout.
        Run(testScene ? New<DK_Composition_TESTSCENE>(x => { x.gameObject = Target(food); x.plate2 = Target(plate); x.foodCount = 3; })
            : New<DK_Composition>(x => { x.gameObject = Target(food); x.plate2 = Target(plate); x.foodCount = 3; }));
        // The spacing shrinks to 33.33 and the row stays centred at 0.
        Near(new[] { new Vector3(-33.33f, 15, -1), new Vector3(0, 15, -3), new Vector3(33.33f, 15, -6) }, Local(food));
        var box = food.GetComponent<BoxCollider>();
        // The collider spans the plate, 100 by 60, with depth 200, centred at z -1.
        Assert.Equal((new Vector3(100, 60, 200), new Vector3(0, 0, -1)), (box.size, box.center));
    }

    [Fact]
    public void CompositionShrinksCrowdedPiecesAndArchesTwoRows()
    {
        foreach (int n in new[] { 4, 6 })
        {
            var food = Plate(n, out GameObject plate);
            // Four pieces are still too wide for the plate and are shrunk; six are split into two
            // rows.
            Run(New<DK_Composition>(x => { x.gameObject = Target(food); x.plate2 = Target(plate); x.foodCount = n; }));
            // The first child's scale shows how many 10% shrink steps were taken.
            var scale = food.transform.GetChild(0).localScale;
            if (n == 4)
            {
                // Five 10% steps leave gaps of 23.89 between pieces 23.62 wide, 0.6 of a piece in from each edge.
                Assert.Equal(0.59049f, scale.x, 4);
                // 0.9 to the fifth is 0.59049, and the z offsets grow -1, -5, -12, -22.
                Near(new[] { new Vector3(-35.83f, 8.86f, -1), new Vector3(-11.94f, 8.86f, -5), new Vector3(11.94f, 8.86f, -12), new Vector3(35.83f, 8.86f, -22) }, Local(food));
            }
            else
            {
                // The first three children arch above the last three, offset by a tenth of a piece.
                Assert.Equal(0.81f, scale.x, 4);
                // Two 10% steps give 0.9 squared, 0.81. The upper row's middle piece sits highest,
                // the lower row's middle lowest, and z keeps growing down the rows.
                Near(new[] { new Vector3(-27.32f, -4.49f, -1), new Vector3(3.24f, -1.57f, -3), new Vector3(33.8f, -4.49f, -6),
                    new Vector3(-30.56f, -17.85f, -10), new Vector3(0, -20.28f, -15), new Vector3(30.56f, -17.85f, -21) }, Local(food));
            }
            // Reset clears the scene, so the next count starts with a fresh plate.
            EngineLoop.Reset();
        }
    }

    /// <summary>Items on a platform 400 wide: each item's shape (scale 0.5, collider 60 high)
    /// holds markers, the first with a mesh 100 x 120 at local y 20.</summary>
    static GameObject Platform(int count)
    {
        // The group sits under a Platform whose 400-wide collider bounds the layout.
        var group = Make("Group", Make("Platform"));
        group.transform.parent.gameObject.AddComponent<BoxCollider>().size = new Vector3(400, 50, 1);
        group.AddComponent<BoxCollider>();
        for (int i = 0; i < count; i++)
        {
            var shape = Make("Shape", Make("Item" + i, group));
            // Each shape is scaled 0.5, so its 60-high collider counts as 30 and the 120-high mesh
            // as 60.
            shape.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            shape.AddComponent<BoxCollider>().size = new Vector3(80, 60, 1);
            var markers = Make("Markers", shape);
            Piece("M0", markers, 100, 120).transform.localPosition = new Vector3(0, 20);
            // Four more markers follow the first, without meshes.
            for (int m = 1; m < 5; m++) Make("M" + m, markers);
        }
        return group;
    }

    [Fact]
    public void CosmoportComposeRecordsTwoInterleavedRowsAndSizesTheGroup()
    {
        var group = Platform(7);
        var a = New<DK_Cosmoport_Food_Compose>(x => { x.FoodGroup = Target(group); x.vectorArray = new FsmArray(); });
        Run(a);
        // Seven items form a row of four, 100 apart and centred, and a row of three 60 higher over
        // the gaps between them.
        Near(new[] { -150, -50, 50, 150 }.Select(x => new Vector3(x, 0)).Concat(new[] { -100, 0, 100 }.Select(x => new Vector3(x, 60))).ToArray(), Vectors(a.vectorArray));
        var box = group.GetComponent<BoxCollider>();
        // The height 60 * 0.5 + 120 * 0.5 = 90 covers a shape's collider and mesh, and the centre
        // rises to 90 / 4 = 22.5.
        Assert.Equal((new Vector3(400, 90, 300), new Vector3(0, 22.5f, 0)), (box.size, box.center));
    }

    [Fact]
    public void CosmoportCompose2GrowsThePiecesToFillThePlatform()
    {
        var group = Platform(7);
        var a = New<DK_Cosmoport_Food_Compose_2>(x => { x.FoodGroup = Target(group); x.vectorArray = new FsmArray(); });
        Run(a);
        // Six 5% steps from 0.5: the row of four is 268 wide, at least the platform less two pieces.
        float s = 0.5f * Mathf.Pow(1.05f, 6), h = 120 * s;
        // The lower row drops to y -10 and the upper row sits at half the scaled mesh height. z
        // climbs by 10 per item, from 0 on the lower row and from 40 on the upper.
        Near(new[] { -150, -50, 50, 150 }.Select((x, i) => new Vector3(x, -10, 10 * i)).Concat(new[] { -100, 0, 100 }.Select((x, i) => new Vector3(x, h / 2, 40 + 10 * i))).ToArray(), Vectors(a.vectorArray));
        Near(new[] { new Vector3(s, s, 0.01f) }, group.transform.GetChild(3).GetChild(0).localScale);
        // The group collider spans the first row's four steps, as in the first version.
        Near(new[] { new Vector3(400, 60 * s + h, 300), new Vector3(0, (60 * s + h) / 4, 0) }, group.GetComponent<BoxCollider>().size, group.GetComponent<BoxCollider>().center);
    }

    [Fact]
    public void TestMeshLaysDottedLinesRoundTheObject()
    {
        // Three lines are requested around an object at z 2, with a 512 square size.
        var t = Make("Test").AddComponent<AG_PIC_testMesh>();
        t.transform.position = new Vector3(0, 0, 2);
        t.num = 3; t.size = new Vector2(512, 512); t.mat0 = new Material(Shader.Find("Dots")); t.matRed = new Material(Shader.Find("Red"));
        Frames(1);
        var lines = EngineLoop.SceneObjects().Where(go => go.GetComponent<MeshFilter>()).ToArray();
        // The lines are 120 degrees apart, clockwise from 90, and only the first uses the red
        // material.
        Assert.Equal(new[] { "90 Red", "330 Dots", "210 Dots" }, lines.Select(l => Mathf.Round(l.transform.eulerAngles.z) + " " + l.GetComponent<Renderer>().sharedMaterial.shader.name));
        Assert.All(lines, l =>
        {
            Vector3[] v = l.GetComponent<MeshFilter>().sharedMesh.vertices;
            // Each line sits one unit lower in z than the object, scaled (1, 3, 1), and its mesh
            // runs half the size, 256.
            Assert.Equal((new Vector3(0, 0, 1), new Vector3(1, 3, 1), 256f), (l.transform.position, l.transform.localScale, v[2].x - v[0].x));
        });
    }

    [Fact]
    public void GenerateDotLinesRunsACutLineFromTheCentreToTheRimForEachSlice()
    {
        var pizza = Make("Pizza");
        pizza.transform.position = new Vector3(1, 2, 5);
        pizza.transform.localScale = new Vector3(2, 2, 2);
        // The pizza's extent comes from its texture, 400 by 200, times its scale of 2.
        pizza.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Food")) { mainTexture = new Texture { width = 400, height = 200 } };
        var lines = Make("Lines");
        var dots = new Material(Shader.Find("Dots")) { mainTexture = new Texture { width = 64, height = 32 }, color = Color.red };
        Run(New<AG_PIC_GenerateDotLines>(x => { x.Pizza = Target(pizza); x.angle = 0; x.count = 4; x.ParentForLines = lines; x.ExMat = dots; }));
        var made = lines.transform.Cast<Transform>().ToArray();
        // Clockwise from up: the rim of a 400 x 200 pizza is 100 up and down and 200 to the sides, doubled by its scale.
        Assert.Equal(new[] { "90 200", "0 400", "270 200", "180 400" }, made.Select(l =>
        {
            Vector3[] v = l.GetComponent<MeshFilter>().sharedMesh.vertices;
            return Mathf.Round(l.eulerAngles.z) + " " + (v[2].x - v[0].x);
        }));
        Assert.All(made, l =>
        {
            Material m = l.GetComponent<Renderer>().sharedMaterial;
            // Every line sits at the pizza's centre one unit lower in z and keeps its FSM
            // disabled. Each gets its own copy of the dotted material, red with the 64-wide
            // texture.
            Assert.Equal((new Vector3(1, 2, 4), new Vector3(1, 3, 1), false, Color.red, 64), (l.position, l.localScale, l.GetComponent<PlayMakerFSM>().enabled, m.color, m.mainTexture.width));
            Assert.NotSame(dots, m);
        });
    }

    [Fact]
    public void StartSliceCutsThePizzaIntoSlicesOneLineAtATime()
    {
        var pizza = Piece("Pizza", null, 512, 512);
        pizza.GetComponent<Renderer>().sharedMaterial.mainTexture = new Texture { width = 512, height = 512 };
        var lines = Make("Lines");
        // Four prepared lines, each with a disabled FSM, are cut one per call.
        for (int i = 0; i < 4; i++) Piece("L" + i, lines, 256, 64, "Dots").AddComponent<PlayMakerFSM>().enabled = false;
        var template = ScriptableObject.CreateInstance<FsmTemplate>();
        template.fsm.AddState("Cut");
        FsmInt num = 0;
        var cut = new Texture();
        // Each call runs a fresh action on a new Knife object, sharing the counter num.
        void Slice() => Run(New<AG_PIC_StartSlice>(x =>
        {
            x.Pizza = Target(pizza); x.ParentForLines = lines; x.angle = 0; x.num = num; x.count = 4;
            x.LineColor = Color.green; x.LineTemplate = template; x.LineTex = cut; x.NotchSize = 8;
        }), Make("Knife"));
        Slice();
        var first = lines.transform.GetChild(0);
        Frames(1);
        Assert.Equal(("Cut", Color.green, new Vector3(256, 192, 0)), (first.GetComponent<PlayMakerFSM>().ActiveStateName, first.GetComponent<Renderer>().sharedMaterial.color, first.GetComponent<BoxCollider>().size));
        Slice();
        Material m = pizza.GetComponent<Renderer>().sharedMaterial;
        Assert.Equal(("Custom/MaskedTextures_A_Pizza_AlphaCut2", 90f, cut, "L1 L2 L3"), (m.shader.name, m.GetFloat("_Angle"), m.GetTexture("_MaskedTex"), string.Join(" ", lines.transform.Cast<Transform>().Select(t => t.name))));
        Slice();
        Slice();
        // Half the pizza is left: the sector from 180 clockwise round to 0.
        Assert.Equal((-90f, -1, true), (m.GetFloat("_Angle2"), System.Math.Sign(pizza.GetComponent<MeshFilter>().sharedMesh.bounds.center.x), lines.transform.GetChild(0).GetComponent<PlayMakerFSM>().enabled));
        // The fifth call makes the last slice.
        Slice();
        // Slice n lies between lines n-1 and n, clockwise from up, n units toward the camera.
        Assert.Equal(new[] { "Part_1 1 1 -1", "Part_2 1 -1 -2", "Part_3 -1 -1 -3", "Part_4 -1 1 -4" }, pizza.transform.Cast<Transform>().Select(p =>
        {
            Vector3 c = p.GetComponent<MeshFilter>().sharedMesh.bounds.center;
            return p.name + " " + System.Math.Sign(c.x) + " " + System.Math.Sign(c.y) + " " + p.position.z;
        }));
        // No lines remain, the pizza's own renderer is hidden behind its parts, and num has
        // counted all five calls.
        Assert.Equal((0, false, 5), (lines.transform.childCount, pizza.GetComponent<Renderer>().enabled, num.Value));
    }

    [Fact]
    public void SevenSlicesAreCutEvenlyAndCoverTheWholePizza()
    {
        var pizza = Piece("Pizza", null, 512, 512);
        pizza.GetComponent<Renderer>().sharedMaterial.mainTexture = new Texture { width = 512, height = 512 };
        var lines = Make("Lines");
        var dots = new Material(Shader.Find("Dots")) { mainTexture = new Texture { width = 64, height = 32 } };
        // 360 / 7 is about 51.43, so stepping clockwise from 90 and rounding gives 39, 347, 296
        // and so on.
        Run(New<AG_PIC_GenerateDotLines>(x => { x.Pizza = Target(pizza); x.angle = 0; x.count = 7; x.ParentForLines = lines; x.ExMat = dots; }));
        // 360/7 degrees apart, clockwise from up.
        Assert.Equal(new[] { 90f, 39f, 347f, 296f, 244f, 193f, 141f }, lines.transform.Cast<Transform>().Select(l => Mathf.Round(l.eulerAngles.z)));
        FsmInt num = 0;
        var template = ScriptableObject.CreateInstance<FsmTemplate>();
        // As four slices took five calls, seven slices take eight.
        for (int i = 0; i <= 7; i++)
            Run(New<AG_PIC_StartSlice>(x => { x.Pizza = Target(pizza); x.ParentForLines = lines; x.angle = 0; x.num = num; x.count = 7; x.LineTemplate = template; x.LineTex = new Texture(); }));
        // The last slice closes the circle at the top, where the first one began.
        Vector3[] last = pizza.transform.Find("Part_7").GetComponent<MeshFilter>().sharedMesh.vertices;
        // The final vertex of the last part sits at x 0 to three decimals.
        Assert.Equal(0f, last[last.Length - 1].x, 3);
    }

    [Fact]
    public void DotLineSliceWantsASwipeFromOneEndToTheOther()
    {
        MainCamera();
        // A 4 by 0.2 line at (1, 1), turned 90 degrees.
        var line = Piece("Line", null, 4, 0.2f);
        line.transform.position = new Vector3(1, 1, 0);
        line.transform.eulerAngles = new Vector3(0, 0, 90);
        // Presses at the first point and starts the action there, then moves to the second point
        // and holds or releases for one frame. A full pass from 4.8 down to 1.2 is good, and
        // stopping at 3 while held still waits. Releasing there is bad, and so is starting two
        // units off the line.
        string Swipe(float x0, float y0, float x1, float y1, bool release)
        {
            EngineLoop.SetMouseButton(0, true);
            Point(x0, y0);
            var fsm = Run(New<AG_PIC_DotLineSlice>(x => { x.DotLine = Target(line); x.range = 0.5f; x.BadInEvent = new FsmEvent("BAD"); x.GoodEvent = new FsmEvent("GOOD"); }), Make("Knife"));
            Point(x1, y1);
            EngineLoop.SetMouseButton(0, !release);
            Frames(1);
            return fsm.ActiveStateName;
        }
        // The line runs up from (1, 1) to (1, 5); either end may start the swipe.
        Assert.Equal(new[] { "GOOD", "State", "BAD", "BAD" }, new[] { Swipe(1, 4.8f, 1, 1.2f, false), Swipe(1, 1.2f, 1, 3, false), Swipe(1, 1.2f, 1, 3, true), Swipe(3, 3, 1, 5, false) });
    }

    [Fact]
    public void HandShowsTheSwipeFromTheFarEndBackToTheLineOrigin()
    {
        var line = Piece("Line", null, 4, 0.2f);
        line.transform.position = new Vector3(1, 1, 0);
        line.transform.eulerAngles = new Vector3(0, 0, 90);
        var hand = Make("Hand");
        var finger = Piece("Finger", hand, 1, 1);
        var h = hand.AddComponent<AG_PIC_Hand>();
        h.DotLine = line; h.speed = 2; h.appearTime = 0.5f; h.zPos = -3;
        // math gives 0.5 s to appear, 4 / 2 = 2 s to cross the line and another 0.5 s, 3 in all.
        Assert.Equal(3f, h.math());
        h.go();
        // The hand starts at the far end, 4 up from the line's origin, at zPos.
        Near(new[] { new Vector3(1, 5, -3) }, hand.transform.position);
        Frames(60, 0.025f);
        // Sixty frames of 0.025 make 1.5 s. After 0.5 s of appearing, 1 s at 2 units per second
        // brings the hand from y 5 to 3.
        Near(new[] { new Vector3(1, 3, -3) }, hand.transform.position);
        Frames(70, 0.025f);
        // After 3.25 s in all, the hand is back at the origin and the finger has faded out.
        Near(new[] { new Vector3(1, 1, -3) }, hand.transform.position);
        Assert.Equal(0f, finger.GetComponent<Renderer>().sharedMaterial.color.a);
        // Stopped while it fades in, it fades out and stays hidden.
        h.go();
        Frames(5);
        h.Stop();
        Frames(40);
        Assert.Equal(0f, finger.GetComponent<Renderer>().sharedMaterial.color.a);
    }

    [Fact]
    public void HandGoDemonstratesTheFirstLineLeft()
    {
        var lines = Make("Lines");
        var first = Piece("L0", lines, 4, 0.2f);
        first.transform.position = new Vector3(1, 1);
        Piece("L1", lines, 8, 0.2f);
        var h = Make("Hand").AddComponent<AG_PIC_Hand>();
        FsmFloat time = 9;
        AG_PIC_HandGo Go(GameObject parent) => New<AG_PIC_HandGo>(x => { x.Hand = Target(h.gameObject); x.appearTime = 0.5f; x.speed = 2; x.zPos = -3; x.DotLineParent = parent; x.storeTime = time; });
        // An empty parent has no line to show. storeTime keeps 9 and the action finishes, though
        // the speed has already reached the hand.
        var none = Go(Make("Empty"));
        Run(none);
        Assert.Equal((9f, true, 2f), (time.Value, none.Finished, h.speed));
        Run(Go(lines));
        // The first line, 4 long, is chosen. Its time is 0.5 + 4 / 2 + 0.5 = 3, and the hand
        // starts at its far end, (5, 1).
        Assert.Equal((3f, first, new Vector3(5, 1, -3)), (time.Value, h.DotLine, h.transform.position));
    }

    [Fact]
    public void AppearDisappearFadesTheMaterialAfterItsDelayThenGoes()
    {
        var r = Piece("Cream", null, 1, 1).GetComponent<Renderer>();
        var fade = r.gameObject.AddComponent<AG_CAK_Appear_Disappear>();
        fade.time = 2; fade.delay = 0.5f; fade.colorPropName = "_TintColor";
        // Seven frames of 0.25 make 1.75 s, past the 0.5 s delay, and the tint alpha reads 0.5.
        Frames(7, 0.25f);
        Assert.Equal(new Color(1, 1, 1, 0.5f), r.sharedMaterial.GetColor("_TintColor"));
        Frames(5, 0.25f);
        // At 3 s the tint is fully clear and the component has been destroyed.
        Assert.Equal((new Color(1, 1, 1, 0), false), (r.sharedMaterial.GetColor("_TintColor"), (bool)r.GetComponent<AG_CAK_Appear_Disappear>()));
    }

    static GameObject PathOf(string name, GameObject parent, Vector3 at, params Vector3[] wps)
    {
        var go = Make(name, parent);
        go.transform.position = at;
        go.AddComponent<DOTweenPath>().wps = wps;
        return go;
    }

    [Fact]
    public void SetHandParamsResamplesEachPathForTheHand()
    {
        var paths = Make("Paths");
        Make("Guide", paths);
        PathOf("P1", paths, Vector3.zero, new Vector3(2.5f, 0), new Vector3(2.5f, 2));
        PathOf("P2", paths, new Vector3(0, 5), new Vector3(1, 5));
        var pc = Make("Hand").AddComponent<AG_CAK_Hand_PathContainer>();
        pc.zPos = -2; pc.Index = 7;
        // The Guide child has no path and adds no points.
        Run(New<AG_CAK_SetHandParams>(x => { x.owner = Target(paths); x.DistanseBetweenPoint = 1; x.Hand = pc.gameObject; }));
        // Each path is resampled every 1 unit from its start, without the start itself. P1 gives
        // 1, 2, its corner at 2.5, then 1 and 2 up; P2's single step gives (1, 5). Every point
        // takes z -2.
        Near(new[] { new Vector3(1, 0, -2), new Vector3(2, 0, -2), new Vector3(2.5f, 0, -2), new Vector3(2.5f, 1, -2), new Vector3(2.5f, 2, -2), new Vector3(1, 5, -2) }, pc.PathPoints);
        // Each index marks the last point of a path.
        Assert.Equal(new[] { 4, 5 }, pc.PathPointsIndexes);
        // length holds the distance left to the path's end; from (1, 0) that is 1.5 + 2 = 3.5.
        Assert.Equal(new[] { 3.5f, 2.5f, 2, 1, 0, 0 }, pc.length);
        // Index is reset to 0.
        Assert.Equal(0, pc.Index);
    }

    static AG_CAK_Hand_PathContainer Container()
    {
        var pc = Make("Hand").AddComponent<AG_CAK_Hand_PathContainer>();
        Piece("Finger", pc.gameObject, 1, 1);
        // Two paths: points 0 to 2 run along x and points 3 to 4 up the y axis, starting at
        // indexes 0 and 3.
        pc.PathPoints = new[] { new Vector3(1, 0), new Vector3(2, 0), new Vector3(4, 0), new Vector3(0, 5), new Vector3(0, 6) };
        pc.PathPointsIndexes = new System.Collections.Generic.List<int> { 0, 3 };
        pc.speed = 2; pc.appearTime = 0.5f;
        return pc;
    }

    [Fact]
    public void HandPathContainerTimesAndTracesEachPathToItsEnd()
    {
        var pc = Container();
        pc.zPos = -1;
        pc.MathLength();
        // MathLength turns the start indexes into end indexes, 2 and 4.
        Assert.Equal(new[] { 2, 4 }, pc.PathPointsIndexes);
        // Remaining lengths are 1 + 2 = 3 from (1, 0) and 2 from (2, 0), then 1 and 0 on the
        // second path.
        Assert.Equal(new[] { 3f, 2, 0, 1, 0 }, pc.length);
        // StartMove reports 4 s in all and puts the hand on the first point at zPos.
        Assert.Equal(4f, pc.StartMove());
        Assert.Equal(new Vector3(1, 0, -1), pc.transform.position);
        // The first path's move runs from 0.5 s to 2 s and ends on its last point.
        Frames(80, 0.025f);
        Near(new[] { new Vector3(4, 0, -1) }, pc.transform.position);
        // Four and a half seconds in, the hand has reached the second path's end.
        Frames(100, 0.025f);
        Near(new[] { new Vector3(0, 6, -1) }, pc.transform.position);
        pc.StartMove();
        Frames(5);
        pc.Stop();
        Frames(40);
        // Stopped shortly after a new start, the finger ends fully transparent.
        Assert.Equal(0f, pc.GetComponentInChildren<Renderer>().sharedMaterial.color.a);
    }

    [Fact]
    public void CakeHandGoResumesThePathAtTheHandsIndex()
    {
        var pc = Container();
        pc.MathLength();
        pc.Index = 1;
        FsmFloat time = 0;
        // Each run stores a time and the path number and moves the hand. Path 0, resumed from
        // index 1, gives 3.5 s at (2, 0); path 1 gives 1 s at (0, 6).
        foreach (var (path, seconds, at) in new[] { (0, 3.5f, new Vector3(2, 0)), (1, 1f, new Vector3(0, 6)) })
        {
            Run(New<AG_CAK_Hand_Go>(x => { x.PathNum = path; x.storeTime = time; }), pc.gameObject);
            Assert.Equal((seconds, path, at), (time.Value, pc.PathNum, pc.transform.position));
        }
    }

    /// <summary>Drawing along a path from (0, y) to (3, y), pressed at its start: points every
    /// 0.25, a piece every 0.5.</summary>
    static (PlayMakerFSM, GameObject) Draw(float y, AG_CAK_Hand_PathContainer pc, System.Action<AG_CAK_Drawing> set = null)
    {
        // The path runs from (0, y) to (3, y) and carries a CircleCollider2D that the action
        // moves.
        var path = PathOf("Path", null, new Vector3(0, y), new Vector3(3, y));
        path.AddComponent<CircleCollider2D>();
        // The button is already held at the path's start when the action begins.
        EngineLoop.SetMouseButton(0, true);
        Point(0, y);
        return (Run(New<AG_CAK_Drawing>(x =>
        {
            x.DrawingPathParent = Target(path); x.DistanceForSpawningObj = 0.5f; x.DistanceForDrawingZone = 0.5f; x.PointMultiplier = 2;
            x.RotateAngle = 10; x.CurrZPosForObj = 0; x.SpawningObj = Make("Cream"); x.Hand = pc.gameObject;
            x.MaskLeaved = new FsmEvent("LEFT"); x.DrawingFinished = new FsmEvent("DONE");
            // set adjusts the action after these defaults are applied.
            set?.Invoke(x);
        })), path);
    }

    static void Trace(float x, float y, bool held = true)
    {
        // Moves the pointer, sets the button and runs one frame.
        Point(x, y);
        EngineLoop.SetMouseButton(0, held);
        Frames(1);
    }

    [Fact]
    public void DrawingSpawnsCreamAlongTheTraceUntilItsEnd()
    {
        MainCamera();
        var pc = Make("Hand").AddComponent<AG_CAK_Hand_PathContainer>();
        var (fsm, cake) = Draw(0, pc);
        Trace(1, 0.05f);
        // Points lie every 0.5 / 2 = 0.25, so x 1 is the fourth point after the start, index 3.
        Assert.Equal(3, pc.Index);
        // At x 1.3 the pointer is only 0.3 past the last cream, under the 0.5 spawning distance,
        // so no cream is added; at 1.7 one is.
        Trace(1.3f, 0);
        Trace(1.7f, 0);
        Trace(2.6f, 0);
        // Reaching 2.6 finishes the drawing, resets the hand index and moves the collider to the
        // last point.
        Assert.Equal(("DONE", 0, new Vector2(2.6f, 0)), (fsm.ActiveStateName, pc.Index, cake.GetComponent<CircleCollider2D>().offset));
        // Cream goes where the pointer was, each piece 0.1 further down z than the last.
        Near(new[] { Vector3.zero, new Vector3(1, 0.05f, -0.1f), new Vector3(1.7f, 0, -0.2f), new Vector3(2.6f, 0, -0.3f) }, Local(cake));
        // Each piece turns 10 degrees further, starting from 350.
        Assert.Equal(new[] { 350f, 340, 330, 320 }, cake.transform.Cast<Transform>().Select(t => Mathf.Round(t.eulerAngles.z)));
        var (left, _) = Draw(-3, pc);
        // At y -1 the pointer is two units off a path at y -3, outside the 0.5 zone, so the
        // drawing reports LEFT.
        Trace(0.2f, -1);
        Assert.Equal("LEFT", left.ActiveStateName);
    }

    [Fact]
    public void DrawingSnapsPiecesOntoThePathInPerfectModeAndJudgesARelease()
    {
        MainCamera();
        var pc = Make("Hand").AddComponent<AG_CAK_Hand_PathContainer>();
        var (perfect, cake) = Draw(0, pc, x => x.PerfectMode = true);
        Trace(1, 0.2f);
        // The second trace at the same spot still adds a piece, snapped one spacing further along
        // the path.
        Trace(1, 0.2f);
        // On the path, about a piece's spacing apart.
        Assert.Equal(new[] { "(0.0, 0.0, 0.0)", "(0.5, 0.0, -0.1)", "(1.0, 0.0, -0.2)" }, Local(cake).Select(v => v.ToString()));
        // Releasing at x 1, far short of the end at x 3, ends the perfect-mode drawing with LEFT.
        Trace(1, 0.2f, false);
        // With no hand given, as the action allows.
        var (near, _) = Draw(-3, pc, x => { x.FinishMouseUpDistance = 3; x.Hand.Value = null; });
        Trace(1, -3);
        Trace(1.7f, -3);
        Trace(2.3f, -3);
        Trace(2.3f, -3, false);
        // Released 0.95 short of the end point: within 1.5 pieces it counts as done, far off it does not.
        Assert.Equal(("LEFT", "DONE"), (perfect.ActiveStateName, near.ActiveStateName));
    }
}
