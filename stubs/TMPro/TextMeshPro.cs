// Stand-in for TextMesh Pro's TextMeshPro component (TMPro): the text colour and the text's own
// font material, kept and drawn by nothing.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        Material material;

        public Color color { get; set; } = Color.white;

        /// <summary>The text's own instance of its font material, made on first use (the font
        /// asset is a blank placeholder here).</summary>
        public Material fontMaterial => material ?? (material = new Material(Shader.Find("TextMeshPro/Distance Field")));
    }
}
