// Stand-in for Unity's UI components (UnityEngine.UI): a graphic's colour and material, and the
// vertex list a graphic's mesh is built from; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        static Material defaultGraphicMaterial;
        Material assigned;

        public Color color { get; set; } = Color.white;

        /// <summary>The material set on it, or the UI's shared default material while none is.</summary>
        public virtual Material material
        {
            get => assigned != null ? assigned : defaultMaterial;
            set => assigned = value;
        }

        /// <summary>The UI's shared default material (white, with _Color).</summary>
        public virtual Material defaultMaterial
            => defaultGraphicMaterial ?? (defaultGraphicMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material", color = Color.white });
    }

    public class Image : Graphic { }

    /// <summary>The vertices and triangles a graphic's mesh is built from.</summary>
    public class VertexHelper
    {
        readonly List<(Vector3 position, Color32 color, Vector2 uv0)> vertices = new List<(Vector3, Color32, Vector2)>();
        readonly List<int> indices = new List<int>();

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => vertices.Add((position, color, uv0));

        public void AddTriangle(int idx0, int idx1, int idx2) => indices.AddRange(new[] { idx0, idx1, idx2 });
    }
}
