// Stand-in for Unity's Mesh, MeshFilter and TextMesh: they keep what the code sets (a mesh's
// vertex, triangle, uv and colour arrays, and the bounds of its vertices); nothing is drawn.
namespace UnityEngine
{
    /// <summary>As in Unity, the arrays are copied in and out, and the bounds are computed again
    /// when triangles are set or RecalculateBounds is called.</summary>
    public class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0];
        int[] triangleArray = new int[0];
        Vector2[] uvArray = new Vector2[0];
        Vector2[] uv2Array = new Vector2[0];
        Color32[] colorArray = new Color32[0];

        public Vector3[] vertices { get => (Vector3[])vertexArray.Clone(); set => vertexArray = (Vector3[])value.Clone(); }

        public int[] triangles
        {
            get => (int[])triangleArray.Clone();
            set
            {
                triangleArray = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector2[] uv { get => (Vector2[])uvArray.Clone(); set => uvArray = (Vector2[])value.Clone(); }

        public Vector2[] uv2 { get => (Vector2[])uv2Array.Clone(); set => uv2Array = (Vector2[])value.Clone(); }

        public Color32[] colors32 { get => (Color32[])colorArray.Clone(); set => colorArray = (Color32[])value.Clone(); }

        public Bounds bounds { get; set; }

        /// <summary>The box around every vertex, used by a triangle or not.</summary>
        public void RecalculateBounds()
        {
            if (vertexArray.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var box = new Bounds(vertexArray[0], Vector3.zero);
            foreach (Vector3 v in vertexArray) box.Encapsulate(v);
            bounds = box;
        }

        /// <summary>Nothing reads normals back, so none are kept.</summary>
        public void RecalculateNormals() { }

        public void Clear()
        {
            vertexArray = new Vector3[0];
            triangleArray = new int[0];
            uvArray = new Vector2[0];
            uv2Array = new Vector2[0];
            colorArray = new Color32[0];
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        bool hasInstance;

        public Mesh sharedMesh
        {
            get => shared;
            set
            {
                shared = value;
                hasInstance = false;
            }
        }

        /// <summary>The filter's own copy of its shared mesh, made on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (!hasInstance && shared != null)
                {
                    shared = Object.Instantiate(shared);
                    hasInstance = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                hasInstance = true;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
