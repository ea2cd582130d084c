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

    static Mesh Quad(float w, float h) => new Mesh
    {
        vertices = new[] { new Vector3(-w / 2, -h / 2), new Vector3(-w / 2, h / 2), new Vector3(w / 2, h / 2), new Vector3(w / 2, -h / 2) },
        triangles = new[] { 0, 1, 2, 2, 3, 0 },
    };

    /// <summary>Ten slots 100 apart: 0-4 in the lower row, 5-9 in the row above.</summary>
    static GameObject Mask()
    {
        var mask = Make("Mask");
        for (int i = 0; i < 10; i++) Make("S" + i, mask).transform.localPosition = new Vector3(i % 5 * 100, i / 5 * 100);
        return mask;
    }

    static void Near(Vector3[] expected, params Vector3[] actual)
        => Assert.True(expected.Zip(actual, Vector3.Distance).All(d => d < 0.01f) && expected.Length == actual.Length, string.Join(" ", actual));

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
            x.owner = Target(sky); x.planetCount = 3; x.localScaleMin = 0.8f; x.planetList = new FsmArray();
            x.posibleObj = new FsmArray { Values = new object[] { planet } };
            x.posubleColors = new FsmArray { Values = new object[] { new Vector3(0.1f, 0.2f, 0.3f) } };
        });
        Run(a);
        var planets = a.planetList.Values.Cast<GameObject>().ToArray();
        Assert.Equal(planets, sky.transform.Cast<Transform>().Select(t => t.gameObject));
        Assert.Equal(new[] { "Planet_0 BLU", "Planet_1 BLU", "Planet_2 BLU" }, planets.Select(p => p.name + " " + p.tag));
        Near(new[] { new Vector3(0.8f, 0.8f, 1), new Vector3(0.6f, 0.6f, 1), new Vector3(2, 2, 2) }, planets.Select(p => p.transform.localScale).ToArray());
        Assert.All(planets, p => Assert.Equal(new Vector3(5, 1, 0), p.transform.localPosition));
        Material top = planets[0].transform.GetChild(0).GetComponent<Renderer>().sharedMaterial, ring = planets[0].transform.GetChild(1).GetComponent<Renderer>().sharedMaterial;
        Assert.Equal(("BelderoUber/RGB+A/T/Color: HSV", 0.1f, 0.2f, 0.3f), (top.shader.name, top.GetFloat("_H"), top.GetFloat("_S"), top.GetFloat("_V")));
        Assert.Equal(("Sprites/Default", false), (ring.shader.name, ring.HasProperty("_H")));
    }

    [Fact]
    public void FoodMaskComposeFansTheItemsLeftAndRight()
    {
        var group = Make("Group");
        for (int i = 0; i < 3; i++) Piece("F" + i, group, 50, 50).SetActive(i < 2);
        Piece("Wide", Make("Other"), 120, 50);
        AN_SPA_FoodMaskCompose Fan(GameObject g) => New<AN_SPA_FoodMaskCompose>(x =>
        {
            x.FoodGroup = Target(g); x.ComposeMask = Mask(); x.Count = 0; x.angle = 30; x.angleSecond = 20; x.angleDeltaChanger = 10;
            x.distanceSecond = 100; x.localZPos = 0; x.minSizeToChangeAngle = 100; x.scale = 2;
        });
        var a = Fan(group);
        Run(a);
        Near(new[] { new Vector3(0, 100, 0), new Vector3(50, 86.6f, 8), new Vector3(-50, 86.6f, 16) }, Local(group));
        Assert.All(group.transform.Cast<Transform>(), t => Assert.Equal((new Vector3(2.3f, 2.3f, 0.01f), true), (t.localScale, t.gameObject.activeSelf)));
        Assert.Equal((3, 30f), (a.Count.Value, a.angle.Value));
        var wide = Fan(GameObject.Find("Other"));
        Run(wide);
        Assert.Equal((31.9f, new Vector3(2, 2, 0.01f)), (wide.angle.Value, GameObject.Find("Wide").transform.localScale));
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
        // Made as the game loads it: the editor's Reset, which clears the slot table, runs only in the editor.
        var a = new AN_SPA_FoodMaskCompose_V2 { FoodGroup = Target(group), ComposeMask = Mask(), Count = 0, curveDelta = 10, localZPos = 0, resize = false, vectorArray = new FsmArray() };
        Run(a);
        Near(new[] { new Vector3(100, 0, 8), new Vector3(200, 0, 16), new Vector3(300, 0, 24) }, Vectors(a.vectorArray));
        Near(new[] { new Vector3(115, -10, 8), new Vector3(230, 0, 16), new Vector3(345, -10, 24) }, Local(group));
        Assert.Equal((true, new Vector3(1.5f, 1.5f, 0.01f), new Vector2(0, 180)), (a.resize.Value, group.transform.GetChild(2).localScale, group.GetComponent<BoxCollider2D>().offset));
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
        Near(new[] { 50, 150, 250, 350 }.Select(x => new Vector3(x, 0)).Concat(new[] { 100, 200, 300 }.Select(x => new Vector3(x, 100))).ToArray(), Vectors(a.SaveVectorArray));
        Assert.All(Local(group), p => Assert.Equal(Vector3.zero, p));
        Assert.Equal((new Vector3(1.5f, 1.5f, 0.01f), new Vector3(400, 200, 1)), (group.transform.GetChild(6).GetChild(0).localScale, group.GetComponent<BoxCollider>().size));
    }

    [Fact]
    public void PiecePositioningPutsTheFoodThenPiecesWithPlusSignsOnItsRow()
    {
        var board = Make("Board");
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
        Assert.Equal(new[] { "Food", "Pieces", "Plus" }, row.transform.Cast<Transform>().Select(t => t.name));
        Near(new[] { new Vector3(-310, 156.125f, -50) }, food.transform.position);
        Assert.Equal((270f, "BelderoUber/RGBA/T/Blend: Alpha"), (food.transform.eulerAngles.z, food.GetComponent<Renderer>().material.shader.name));
        var pieces = row.transform.Find("Pieces").Cast<Transform>().ToArray();
        Near(new[] { new Vector3(-190, 156.125f, -10), new Vector3(-90, 156.125f, -10) }, pieces.Select(t => t.position).ToArray());
        Near(new[] { new Vector3(-240, 150, -10), Vector3.zero }, row.transform.Find("Plus").Cast<Transform>().Select(t => t.position).ToArray());
        Material copy = pieces[1].GetComponent<Renderer>().sharedMaterial;
        Assert.Equal((new Vector3(0.5f, 0.5f, 0.1f), "Slice", 8, new Vector2(0.5f, 0), 4), (pieces[1].localScale, copy.shader.name, copy.mainTexture.width, copy.mainTextureOffset, copy.GetTexture("_Line").width));
        Assert.NotSame(m, copy);
    }

    /// <summary>Pieces 40 x 30 on a plate 100 x 60; each piece's mesh at child 0/0.</summary>
    static GameObject Plate(int count, out GameObject plate)
    {
        plate = Make("Plate", Make("Table"));
        plate.AddComponent<MeshFilter>().sharedMesh = Quad(100, 60);
        var food = Make("Food");
        food.AddComponent<BoxCollider>();
        for (int i = 0; i < count; i++) Piece("Mesh", Make("A", Make("P" + i, food)), 40, 30);
        return food;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CompositionCentresAnOverflowingRowOnThePlate(bool testScene)
    {
        var food = Plate(3, out GameObject plate);
        Run(testScene ? New<DK_Composition_TESTSCENE>(x => { x.gameObject = Target(food); x.plate2 = Target(plate); x.foodCount = 3; })
            : New<DK_Composition>(x => { x.gameObject = Target(food); x.plate2 = Target(plate); x.foodCount = 3; }));
        // The spacing shrinks to 33.33 and the row stays centred at 0.
        Near(new[] { new Vector3(-33.33f, 15, -1), new Vector3(0, 15, -3), new Vector3(33.33f, 15, -6) }, Local(food));
        var box = food.GetComponent<BoxCollider>();
        Assert.Equal((new Vector3(100, 60, 200), new Vector3(0, 0, -1)), (box.size, box.center));
    }

    /// <summary>Items on a platform 400 wide: each item's shape (scale 0.5, collider 60 high)
    /// holds markers, the first with a mesh 100 x 120 at local y 20.</summary>
    static GameObject Platform(int count)
    {
        var group = Make("Group", Make("Platform"));
        group.transform.parent.gameObject.AddComponent<BoxCollider>().size = new Vector3(400, 50, 1);
        group.AddComponent<BoxCollider>();
        for (int i = 0; i < count; i++)
        {
            var shape = Make("Shape", Make("Item" + i, group));
            shape.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            shape.AddComponent<BoxCollider>().size = new Vector3(80, 60, 1);
            var markers = Make("Markers", shape);
            Piece("M0", markers, 100, 120).transform.localPosition = new Vector3(0, 20);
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
        Near(new[] { -150, -50, 50, 150 }.Select(x => new Vector3(x, 0)).Concat(new[] { -100, 0, 100 }.Select(x => new Vector3(x, 60))).ToArray(), Vectors(a.vectorArray));
        var box = group.GetComponent<BoxCollider>();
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
        Near(new[] { -150, -50, 50, 150 }.Select((x, i) => new Vector3(x, -10, 10 * i)).Concat(new[] { -100, 0, 100 }.Select((x, i) => new Vector3(x, h / 2, 40 + 10 * i))).ToArray(), Vectors(a.vectorArray));
        Near(new[] { new Vector3(s, s, 0.01f) }, group.transform.GetChild(3).GetChild(0).localScale);
        // The group collider spans the first row's four steps, as in the first version.
        Near(new[] { new Vector3(400, 60 * s + h, 300), new Vector3(0, (60 * s + h) / 4, 0) }, group.GetComponent<BoxCollider>().size, group.GetComponent<BoxCollider>().center);
    }
}
