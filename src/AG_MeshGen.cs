using UnityEngine;

/// <summary>
/// The scene's mesh maker for cutting food: dotted cut lines and pie sectors of the food's
/// texture, in texture pixels round the pivot. Angles run clockwise from up, as the cut lines are
/// turned (90 - angle about z), and the food's rim is the ellipse round the pivot that touches
/// the nearer texture edge on each axis.
/// </summary>
public class AG_MeshGen : MonoBehaviour
{
    static AG_MeshGen _instance;

    /// <summary>
    /// The scene's AG_MeshGen; one is made on an object of its own when the scene holds none.
    /// </summary>
    public static AG_MeshGen instance
    {
        get
        {
            if (_instance == null)
                new GameObject("AG_MeshGen").AddComponent<AG_MeshGen>();
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// v turned clockwise by degrees: up turned 90 is right, so RotateV2(right, -z) is the +x axis
    /// of an object turned z degrees about the z axis.
    /// </summary>
    public Vector2 RotateV2(Vector2 v, float degrees)
    {
        float s = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float c = Mathf.Cos(degrees * Mathf.Deg2Rad);
        return new Vector2(v.x * c + v.y * s, -v.x * s + v.y * c);
    }

    /// <summary>
    /// The dotted cut line from the pivot to the rim at angle, as a strip along +x that the caller
    /// turns: texHeight high and as long as the rim's distance times the owner's x scale, so
    /// vertices[2].x - vertices[0].x is its length. The dot texture repeats along it once every
    /// texWidth * (1 + gap).
    /// </summary>
    public Mesh GenerateDottedLine(GameObject owner, Vector2 size, Vector2 pivot, float angle, float texWidth, float texHeight, float gap)
    {
        float length = Rim(pivot, size, angle).magnitude * owner.transform.lossyScale.x;
        float h = texHeight / 2;
        float repeats = length / (texWidth * (1 + gap));
        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[] { new Vector3(0, -h), new Vector3(0, h), new Vector3(length, -h), new Vector3(length, h) };
        mesh.uv = new Vector2[] { Vector2.zero, Vector2.up, new Vector2(repeats, 0), new Vector2(repeats, 1) };
        mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
        return mesh;
    }

    /// <summary>
    /// The sector of the food swept clockwise from angleFrom to angleTo (over 0 when angleTo is
    /// the smaller; a whole round when they meet): a fan from the pivot to the rim in steps of at
    /// most 10 degrees, with the texture's uv. The notch moves the sector that many pixels out
    /// along its middle, so a cut slice stands apart from the rest.
    /// </summary>
    public Mesh AngleMesh(Vector2 pivot, Vector2 size, float angleFrom, float angleTo, float notch)
    {
        float sweep = ((angleTo - angleFrom) % 360 + 360) % 360;
        if (sweep == 0)
            sweep = 360;
        int steps = Mathf.CeilToInt(sweep / 10);
        Vector2 shift = RotateV2(Vector2.up, angleFrom + sweep / 2) * notch;
        Vector3[] vertices = new Vector3[steps + 2];
        Vector2[] uv = new Vector2[steps + 2];
        int[] triangles = new int[steps * 3];
        vertices[0] = shift;
        uv[0] = pivot;
        for (int i = 0; i <= steps; i++)
        {
            Vector2 rim = Rim(pivot, size, angleFrom + sweep * i / steps);
            vertices[i + 1] = rim + shift;
            uv[i + 1] = pivot + rim.Div(size);
            if (i < steps)
            {
                triangles[i * 3 + 1] = i + 1;
                triangles[i * 3 + 2] = i + 2;
            }
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        return mesh;
    }

    /// <summary>
    /// The rim's point at angle, in pixels from the pivot.
    /// </summary>
    Vector2 Rim(Vector2 pivot, Vector2 size, float angle)
    {
        Vector2 d = RotateV2(Vector2.up, angle);
        float a = Mathf.Min(pivot.x, 1 - pivot.x) * size.x;
        float b = Mathf.Min(pivot.y, 1 - pivot.y) * size.y;
        return d / Mathf.Sqrt(d.x * d.x / (a * a) + d.y * d.y / (b * b));
    }
}
