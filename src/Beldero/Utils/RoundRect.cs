/*
 * Holds serializable settings for a rounded rectangle drawn with the BelderoUI/RoundRect shader,
 * and pushes them into material instances and quad meshes. UpdateMaterial merges these fields with
 * a source material according to the overrides flags, writes the merged values into an instance
 * material, and enlarges the caller's size when displacement is on. UpdateShadowMaterial copies
 * every property from one such material into another. UpdateRect works out the rectangle that
 * covers the quad plus any shadow, and the two PopulateMesh overloads build a single quad from
 * that data. Shader property IDs live in static fields filled on first use, and the materials and
 * meshes these methods prepare get one fixed set of hide flags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Beldero.Utils
{
    /// <summary>
    /// Each group of fields below has one or more bits in Overrides; in UpdateMaterial a field only
    /// wins over a RoundRect source material when its bit is set.
    /// </summary>
    [Serializable] public class RoundRect
    {
        public enum GradientType { None, Linear, Radial }
        /// <summary>
        /// One bit per overridable setting; all sets every bit, so every field then takes
        /// precedence over the source material.
        /// </summary>
        [Flags] public enum Overrides
        {
            none = 0, all = ~0,
            texture = 1 << 0,
            texturePosition = 1 << 1,
            textureSize = 1 << 2,
            gradientType = 1 << 3,
            gradientRelative = 1 << 4,
            gradientColor0 = 1 << 5,
            gradientColor1 = 1 << 6,
            gradientPosition = 1 << 7,
            gradientSize = 1 << 8,
            gradientAngle = 1 << 9,
            borderColor = 1 << 10,
            borderRadius = 1 << 11,
            borderSize = 1 << 12,
            borderBlur = 1 << 13,
            displaceTexture = 1 << 14,
            displaceUV = 1 << 15,
            displaceConst = 1 << 16,
            displaceFactor = 1 << 17,
            shadowColor = 1 << 18,
            shadowPosition = 1 << 19,
            shadowDeltaSize = 1 << 20,
            shadowDeltaBlur = 1 << 21
        }
        //Size Fitting
        public bool fitToChildren = false;
        public Vector2 fitMargin = Vector2.zero;
        //Solid Color
        public Overrides overrides = Overrides.none;
        public Texture   texture         = null;
        public Vector2   texturePosition = Vector2.zero;
        public Vector2   textureSize     = Vector2.one;
        //Gradient
        public GradientType gradientType    = GradientType.None;
        public bool         gradientRelative = false;
        public Color        gradientColor0  = Color.white;
        public Color        gradientColor1  = Color.white;
        public Vector2      gradientPosition= Vector2.zero;
        public Vector2      gradientSize    = Vector2.one;
        public float        gradientAngle   = 0.0f;
        //Border
        public Color borderColor  = Color.black;
        public float borderRadius = 0.0f;
        public float borderSize   = 0.0f;
        public float borderBlur   = 0.0f;
        //Displacement
        public Texture displaceTexture = null;
        public Vector2 displaceUV = Vector2.zero;
        public float   displaceConst = 0.0f;
        public float   displaceFactor = 0.0f;//set to zero to disable displacement
        //Shadow
        const HideFlags hideFlags = HideFlags.HideInInspector | HideFlags.DontSaveInEditor | HideFlags.NotEditable | HideFlags.DontSaveInBuild | HideFlags.DontUnloadUnusedAsset;
        /// <summary>
        /// Each mask groups the bits that feed one packed Vector4 property. When none of its bits
        /// is set, the whole vector comes from the source material; otherwise the vector starts
        /// from a fixed default and only the flagged components are replaced.
        /// </summary>
        const Overrides mask_GradientXYWH = Overrides.gradientPosition | Overrides.gradientSize;
        const Overrides mask_DisplaceUVCF = Overrides.displaceUV | Overrides.displaceConst | Overrides.displaceFactor;
        const Overrides mask_ShadowXYSB   = Overrides.shadowPosition | Overrides.shadowDeltaSize | Overrides.shadowDeltaBlur;

        public Color shadowColor = Color.black;
        public Vector2 shadowPosition = Vector2.zero;
        public float shadowDeltaSize = 0.0f;
        public float shadowDeltaBlur = 0.0f;

        //Shader Data
        private static Shader shader = null;
        /// <summary>
        /// Filled by InitStaticData. UpdateMaterial and UpdateShadowMaterial call it first whenever
        /// shader is unset.
        /// </summary>
        private static int
            id_QuadXYWH,
            id_MainTex,
                id_GradientRelative,
                id_GradientColor0, id_GradientColor1,
                id_GradientXYWH, id_GradientAngle,
                id_BorderColor, id_BorderRadius,
                id_BorderSize, id_BorderBlur,
                id_DisplaceTex, id_DisplaceUVCF,
                id_ShadowColor, id_ShadowXYSB;

        /// <summary>
        /// The body runs only while shader is unset, and a missing or destroyed shader counts as
        /// unset through Unity's bool conversion. If Shader.Find finds nothing, the IDs are looked
        /// up again on the next call.
        /// </summary>
        private static void InitStaticData()
        {
            if (shader) return;
            shader = Shader.Find("BelderoUI/RoundRect");

            id_QuadXYWH = Shader.PropertyToID("_QuadXYWH");
            id_MainTex = Shader.PropertyToID("_MainTex");
            id_GradientRelative = Shader.PropertyToID("_GradientRelative");
            id_GradientColor0 = Shader.PropertyToID("_GradientColor0");
            id_GradientColor1 = Shader.PropertyToID("_GradientColor1");
            id_GradientXYWH = Shader.PropertyToID("_GradientXYWH");
            id_GradientAngle = Shader.PropertyToID("_GradientAngle");
            id_BorderColor = Shader.PropertyToID("_BorderColor");
            id_BorderRadius = Shader.PropertyToID("_BorderRadius");
            id_BorderSize = Shader.PropertyToID("_BorderSize");
            id_BorderBlur = Shader.PropertyToID("_BorderBlur");
            id_DisplaceTex = Shader.PropertyToID("_DisplaceTex");
            id_DisplaceUVCF = Shader.PropertyToID("_DisplaceUVCF");
            id_ShadowColor = Shader.PropertyToID("_ShadowColor");
            id_ShadowXYSB = Shader.PropertyToID("_ShadowXYSB");
        }


        /// <summary>
        /// Recognises objects prepared here by their hide flags. The comparison is exact, so any
        /// extra or missing flag gives false, and so does null or a destroyed object.
        /// </summary>
        public static bool Dependent(UnityEngine.Object obj)
        { return obj ? obj.hideFlags == hideFlags : false; }

        /// <summary>
        /// True when any bit of mask is set, so a multi-bit mask such as mask_ShadowXYSB counts as
        /// overridden if just one of its members is.
        /// </summary>
        public bool Overridden(Overrides mask)
        { return (overrides & mask) != Overrides.none; }

        /// <summary>
        /// Builds or refreshes mat from src and this object's fields, then widens size when
        /// displacement is on. mat is created on first call, as a copy of src when there is one,
        /// and it is forced onto the RoundRect shader either way. _QuadXYWH is written from size
        /// before the enlargement, so the material holds the unexpanded quad while the caller gets
        /// the expanded one.
        /// </summary>
        public void UpdateMaterial(ref Material mat, Material src, ref Vector2 size)
        {
            if (!shader) InitStaticData();

            //Instance
            if (!mat)
            {
                mat = src ? new Material(src) : new Material(shader);
                mat.name = "RoundRect (Instance)";
            }
            // Set on every call, not only on creation, so a material handed in from elsewhere is
            // also marked in the way Dependent checks for.
            mat.hideFlags = hideFlags;
            // Next, the local overrides follow this.overrides only when src exists and already
            // uses the RoundRect shader. Otherwise every bit is set, so no property is read from
            // src, and a null src is never touched.
            if (mat.shader != shader) mat.shader = shader;                

            //0.Pick the properties
            Overrides overrides = src && src.shader == shader
                ? this.overrides
                : Overrides.all;

            //1.Solid Color
            var _Texture         = (overrides & Overrides.texture        ) != Overrides.none
                ? texture           : src.GetTexture(id_MainTex);
            var _TexturePosition = (overrides & Overrides.texturePosition) != Overrides.none
                ? texturePosition   : src.GetTextureOffset(id_MainTex);
            var _TextureSize     = (overrides & Overrides.textureSize) != Overrides.none
                ? textureSize       : src.GetTextureScale(id_MainTex);
            //2.Gradient
            bool _GradientLinear = (overrides & Overrides.gradientType) != Overrides.none
                ? gradientType == GradientType.Linear
                : src.IsKeywordEnabled("_GRADIENT_LINEAR");
            bool _GradientRadial = (overrides & Overrides.gradientType) != Overrides.none
                ? gradientType == GradientType.Radial
                : src.IsKeywordEnabled("_GRADIENT_RADIAL");
            // The bool is passed to the shader as a float, 1 or 0.
            float _GradientRelative = (overrides & Overrides.gradientRelative) != Overrides.none
                ? gradientRelative ? 1.0f : 0.0f
                : src.GetFloat(id_GradientRelative);
            Color _GradientColor0 = (overrides & Overrides.gradientColor0) != Overrides.none
                ? gradientColor0 : src.GetColor(id_GradientColor0);
            Color _GradientColor1 = (overrides & Overrides.gradientColor1) != Overrides.none
                ? gradientColor1 : src.GetColor(id_GradientColor1);
            // Example: with only gradientPosition flagged and gradientPosition (0.2, 0.3), the
            // vector becomes (0.2, 0.3, 1, 1). The size half then comes from this default, not
            // from src.
            Vector4 _GradientXYWH = (overrides & mask_GradientXYWH) == Overrides.none
                ? src.GetVector(id_GradientXYWH)
                : new Vector4(0.0f, 0.0f, 1.0f, 1.0f);
            if ((overrides & Overrides.gradientPosition) != Overrides.none)
            { _GradientXYWH.x = gradientPosition.x; _GradientXYWH.y = gradientPosition.y; }
            if ((overrides & Overrides.gradientSize) != Overrides.none)
            { _GradientXYWH.z = gradientSize.x; _GradientXYWH.w = gradientSize.y; }
            float _gradientAngle = (overrides & Overrides.gradientAngle) != Overrides.none
                ? gradientAngle : src.GetFloat(id_GradientAngle);
            // When ColorExt.SameAs reports the two colours as the same, both gradient keywords are
            // turned off. Otherwise linear takes priority, so when src had both keywords on only
            // _GRADIENT_LINEAR stays, and at most one is enabled.
            if (ColorExt.SameAs(_GradientColor0, _GradientColor1))
                _GradientLinear = _GradientRadial = false;
            else if (_GradientLinear)
                _GradientRadial = false;
            //3.Border
            Color _BorderColor = (overrides & Overrides.borderColor) != Overrides.none
                    ? borderColor   : src.GetColor(id_BorderColor);
            float _BorderRadius = (overrides & Overrides.borderRadius) != Overrides.none
                    ? borderRadius  : src.GetFloat(id_BorderRadius);
            float _BorderSize   = (overrides & Overrides.borderSize  ) != Overrides.none
                    ? borderSize    : src.GetFloat(id_BorderSize);
            float _BorderBlur   = (overrides & Overrides.borderBlur  ) != Overrides.none
                    ? borderBlur    : src.GetFloat(id_BorderBlur);
            //4.Displace
            Texture _DisplaceTex = (overrides & Overrides.displaceTexture) != Overrides.none
                    ? displaceTexture : src.GetTexture(id_DisplaceTex);
            // The default is all zeros, so if any displacement bit is flagged but displaceFactor
            // is not, w stays 0 and displacement ends up off.
            Vector4 _DisplaceUVCF = (overrides & mask_DisplaceUVCF) == Overrides.none
                    ? src.GetVector(id_DisplaceUVCF)
                    : new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
            if ((overrides & Overrides.displaceUV) != Overrides.none)
            { _DisplaceUVCF.x = displaceUV.x; _DisplaceUVCF.y = displaceUV.y; }
            if ((overrides & Overrides.displaceConst) != Overrides.none)
                _DisplaceUVCF.z = displaceConst;
            if ((overrides & Overrides.displaceFactor) != Overrides.none)
                _DisplaceUVCF.w = displaceFactor;
            // Only the factor (w) decides USE_DISPLACE; any nonzero value, negative included,
            // turns it on.
            bool _UseDisplace = _DisplaceUVCF.w != 0.0f;
            //5.Shadow
            Color _ShadowColor = (overrides & Overrides.shadowColor) != Overrides.none
                    ? shadowColor   : src.GetColor(id_ShadowColor);
            // Same rule as the gradient and displacement vectors. If any of the three shadow bits
            // is set, the unflagged components are 0 rather than src's values.
            Vector4 _ShadowXYSB = (overrides & mask_ShadowXYSB) == Overrides.none
                    ? src.GetVector(id_ShadowXYSB)
                    : new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
            if ((overrides & Overrides.shadowPosition) != Overrides.none)
            { _ShadowXYSB.x = shadowPosition.x; _ShadowXYSB.y = shadowPosition.y; }
            if ((overrides & Overrides.shadowDeltaSize) != Overrides.none)
                _ShadowXYSB.z = shadowDeltaSize;
            if ((overrides & Overrides.shadowDeltaBlur) != Overrides.none)
                _ShadowXYSB.w = shadowDeltaBlur;

            //0.QuadXYWH
            mat.SetVector(id_QuadXYWH, new Vector4(0.0f, 0.0f, size.x, size.y));
            //1.Solid Colors
            mat.SetTexture(id_MainTex, _Texture);
            mat.SetTextureOffset(id_MainTex, _TexturePosition);
            mat.SetTextureScale(id_MainTex, _TextureSize);
            //2.Gradient
            SetKeyword(mat, "_GRADIENT_LINEAR", _GradientLinear);
            SetKeyword(mat, "_GRADIENT_RADIAL", _GradientRadial);
            mat.SetFloat(id_GradientRelative, _GradientRelative);
            mat.SetColor(id_GradientColor0, _GradientColor0);
            mat.SetColor(id_GradientColor1, _GradientColor1);
            mat.SetVector(id_GradientXYWH , _GradientXYWH);
            mat.SetFloat(id_GradientAngle, _gradientAngle);
            //3.Border
            mat.SetColor(id_BorderColor, _BorderColor);
            mat.SetFloat(id_BorderRadius, _BorderRadius);
            mat.SetFloat(id_BorderSize  , _BorderSize);
            mat.SetFloat(id_BorderBlur  , _BorderBlur);
            //4.Displace
            SetKeyword(mat, "USE_DISPLACE", _UseDisplace);
            mat.SetTexture(id_DisplaceTex, _DisplaceTex);
            mat.SetVector(id_DisplaceUVCF, _DisplaceUVCF);

            //5.Shadow
            mat.SetColor(id_ShadowColor, _ShadowColor);
            mat.SetVector(id_ShadowXYSB, _ShadowXYSB);

            //Resize
            if (_UseDisplace)
            {
                // The outset is twice the larger of (0 - c) * f and (1 - c) * f, added to both
                // axes. Example: c = 0.25 and f = 8 give low -2, high 6 and outset 12, so a size
                // of 100 x 50 becomes 112 x 62. With c = 2 and f = 4 both ends are negative, and
                // the outset is -8, which shrinks the size.
                var c = _DisplaceUVCF.z;
                var f = _DisplaceUVCF.w;
                var low = (0.0f - c) * f;
                var high = (1.0f - c) * f;
                float outset = Mathf.Max(low, high);
                outset *= 2;
                size.x += outset;
                size.y += outset;
            }
        }

        /// <summary>
        /// Makes mat carry every RoundRect property of src, _QuadXYWH included, with no overrides
        /// and no resizing. src must be non-null: it is cloned when mat is missing and is read
        /// unconditionally.
        /// </summary>
        public static void UpdateShadowMaterial(ref Material mat, Material src)
        {
            if (!shader) InitStaticData();
            if (!mat)
            {
                mat = new Material(src);
                mat.name = "RoundRect (Instance)";
            }
            mat.hideFlags = hideFlags;
            if (mat.shader != shader) mat.shader = shader;

            var _Texture         = src.GetTexture(id_MainTex);
            var _TexturePosition = src.GetTextureOffset(id_MainTex);
            var _TextureSize     = src.GetTextureScale(id_MainTex);
            bool _GradientLinear = src.IsKeywordEnabled("_GRADIENT_LINEAR");
            bool _GradientRadial = src.IsKeywordEnabled("_GRADIENT_RADIAL");
            float _GradientRelative = src.GetFloat(id_GradientRelative);
            Color _GradientColor0 = src.GetColor(id_GradientColor0);
            Color _GradientColor1 = src.GetColor(id_GradientColor1);
            Vector4 _GradientXYWH = src.GetVector(id_GradientXYWH);
            float _gradientAngle  = src.GetFloat(id_GradientAngle);
            Color _BorderColor = src.GetColor(id_BorderColor);
            float _BorderRadius = src.GetFloat(id_BorderRadius);
            float _BorderSize   = src.GetFloat(id_BorderSize  );
            float _BorderBlur   = src.GetFloat(id_BorderBlur  );
            Texture _DisplaceTex = src.GetTexture(id_DisplaceTex);
            Vector4 _DisplaceUVCF = src.GetVector(id_DisplaceUVCF);
            // Derived from the copied factor by the same rule as in UpdateMaterial.
            bool _UseDisplace = _DisplaceUVCF.w != 0.0f;
            Color _ShadowColor = src.GetColor(id_ShadowColor);
            Vector4 _ShadowXYSB = src.GetVector(id_ShadowXYSB);

            mat.SetVector(id_QuadXYWH, src.GetVector(id_QuadXYWH));
            mat.SetTexture(id_MainTex, _Texture);
            mat.SetTextureOffset(id_MainTex, _TexturePosition);
            mat.SetTextureScale(id_MainTex, _TextureSize);
            SetKeyword(mat, "_GRADIENT_LINEAR", _GradientLinear);
            SetKeyword(mat, "_GRADIENT_RADIAL", _GradientRadial);
            mat.SetFloat(id_GradientRelative, _GradientRelative);
            mat.SetColor(id_GradientColor0, _GradientColor0);
            mat.SetColor(id_GradientColor1, _GradientColor1);
            mat.SetVector(id_GradientXYWH, _GradientXYWH);
            mat.SetFloat(id_GradientAngle , _gradientAngle);
            mat.SetColor(id_BorderColor, _BorderColor);
            mat.SetFloat(id_BorderRadius, _BorderRadius);
            mat.SetFloat(id_BorderSize  , _BorderSize); 
            mat.SetFloat(id_BorderBlur  , _BorderBlur);  
            SetKeyword(mat, "USE_DISPLACE", _UseDisplace);
            mat.SetTexture(id_DisplaceTex, _DisplaceTex);
            mat.SetVector(id_DisplaceUVCF, _DisplaceUVCF);
            mat.SetColor(id_ShadowColor, _ShadowColor);
            mat.SetVector(id_ShadowXYSB, _ShadowXYSB);
        }

        private static void SetKeyword(Material m, string kw, bool state)
        {
            if (state) m.EnableKeyword(kw);
            else m.DisableKeyword(kw);
        }

        /// <summary>
        /// Fills vh with one quad of four vertices and two triangles, plus two vertices at
        /// total_rect.min and total_rect.max. The quad spans expand_size placed by pivot: with
        /// pivot (0.5, 0.5) and expand_size (120, 50), the corners run from (-60, -25) to (60, 25).
        /// UVs are centred on zero and scaled by expand_size / size. With size (100, 50) they run
        /// from (-0.6, -0.5) to (0.6, 0.5), so with a centred pivot uv ±0.5 still falls on the edge
        /// of the unexpanded rectangle.
        /// </summary>
        public static void PopulateMesh(VertexHelper vh,
            Vector2 pivot, Vector2 size, Vector2 expand_size, Rect total_rect, Color32 color)
        {
            // A zero expand_size falls back to size, which gives UVs of exactly ±0.5.
            if (expand_size.magnitude <= Single.Epsilon) expand_size = size;
            var v0 = Vector2.Scale(Vector2.zero - pivot, expand_size);
            var v1 = Vector2.Scale(Vector2.one - pivot, expand_size);
            var d0 = new Vector2(expand_size.x / size.x, expand_size.y / size.y);
            var t0 = new Vector2(-0.5f * d0.x, -0.5f * d0.y);
            var t1 = new Vector2(0.5f * d0.x, 0.5f * d0.y);
            vh.Clear();
            vh.AddVert(new Vector3(
                v0.x, v0.y), color, new Vector2(t0.x, t0.y));
            vh.AddVert(new Vector3(
                v0.x, v1.y), color, new Vector2(t0.x, t1.y));
            vh.AddVert(new Vector3(
                v1.x, v1.y), color, new Vector2(t1.x, t1.y));
            vh.AddVert(new Vector3(
                v1.x, v0.y), color, new Vector2(t1.x, t0.y));
            // These two vertices are not referenced by any triangle.
            vh.AddVert(total_rect.min, color, Vector2.zero);
            vh.AddVert(total_rect.max, color, Vector2.zero);
            // The triangles walk the corners in the order bottom-left, top-left, top-right,
            // bottom-right.
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>
        /// Scratch buffers reused by the Mesh overload of PopulateMesh. Being [ThreadStatic], each
        /// thread starts with null and allocates its own set on first use.
        /// </summary>
        [ThreadStatic] private static Vector3[] _vpos;
        [ThreadStatic] private static Color32[] _vcol;
        [ThreadStatic] private static Vector2[] _vtex;
        [ThreadStatic] private static int[]     _tris;

        /// <summary>
        /// Produces the same geometry, UVs and two extra vertices as the VertexHelper overload, but
        /// writes them into a Mesh that is created on demand and given the shared hide flags.
        /// </summary>
        public static void PopulateMesh(ref Mesh mesh,
            Vector2 pivot, Vector2 size, Vector2 expand_size, Rect total_rect, Color32 color)
        {
            if (!mesh)
            {
                mesh = new Mesh();
                mesh.name = "RoundRect (Instance)";
            }
            mesh.hideFlags = hideFlags;
            if (expand_size.magnitude <= Single.Epsilon) expand_size = size;

            var vmin = Vector2.Scale(Vector2.zero - pivot, expand_size);
            var vmax = Vector2.Scale(Vector2.one  - pivot, expand_size);
            var d0 = new Vector2(expand_size.x / size.x, expand_size.y / size.y);
            var t0 = new Vector2(-0.5f * d0.x, -0.5f * d0.y);
            var t1 = new Vector2( 0.5f * d0.x,  0.5f * d0.y);

            Color32 c = color;

            // Testing only _tris is enough because all four buffers are created together on the
            // same thread.
            if (_tris == null)
            {
                _vpos = new Vector3[6];
                _vcol = new Color32[6];
                _vtex = new Vector2[6];
                _tris = new int[6];
            }
            _vpos[0] = new Vector3(vmin.x, vmin.y);    _vcol[0] = c;   _vtex[0] = new Vector2(t0.x, t0.y);
            _vpos[1] = new Vector3(vmin.x, vmax.y);    _vcol[1] = c;   _vtex[1] = new Vector2(t0.x, t1.y);
            _vpos[2] = new Vector3(vmax.x, vmax.y);    _vcol[2] = c;   _vtex[2] = new Vector2(t1.x, t1.y);
            _vpos[3] = new Vector3(vmax.x, vmin.y);    _vcol[3] = c;   _vtex[3] = new Vector2(t1.x, t0.y);
            _vpos[4] = total_rect.min;
            _vpos[5] = total_rect.max;

            _tris[0] = 0; _tris[1] = 1; _tris[2] = 2; _tris[3] = 2; _tris[4] = 3; _tris[5] = 0;

            // Clearing first drops the previous triangle list before new vertex data is assigned.
            // Triangles are set last, after the vertices they index.
            mesh.Clear();
            mesh.vertices = _vpos;
            mesh.uv = _vtex;
            mesh.colors32 = _vcol;
            mesh.triangles = _tris;
            mesh.RecalculateBounds();
        }

        /// <summary>
        /// Builds the rectangle centred on center with the given size and, unless the shadow is
        /// drawn separately, combines it with the shadow's rectangle. It stores that rectangle in
        /// total_rect and size in expand_size, and returns true only when either of them changed.
        /// mat must already hold the shadow properties.
        /// </summary>
        public static bool UpdateRect(Vector2 center, Vector2 size, Material mat,
            Color color, ref Vector2 expand_size, ref Rect total_rect, bool external_shadow)
        {
            Rect rect = new Rect(Vector2.zero, size);
            rect.center = center;
            // With an external shadow, the shadow colour on mat is made fully clear, and the rect
            // stays the bare quad.
            if (external_shadow)
            { mat.SetColor(id_ShadowColor, Color.clear); }
            else
            {
                // The shadow alpha is scaled by color.a and written back. Calling this twice on
                // the same material without resetting the colour therefore scales it twice.
                var shadow_color = mat.GetColor(id_ShadowColor);
                shadow_color.a *= color.a;
                mat.SetColor(id_ShadowColor, shadow_color);
                var shadow_extents = mat.GetVector(id_ShadowXYSB);
                // Only position (x, y) and size delta (z) shape the shadow rect; the blur in w is
                // not used. Example: size (100, 40), center (0, 0) and extents (4, -4, 0.1) give a
                // 110 x 44 shadow centred at (4, -4), which rect.Encapsulate then combines with
                // the quad.
                if (shadow_color.a > 0.0f)
                {
                    var shadow_rect = new Rect(Vector2.zero,
                        size * (1.0f + shadow_extents.z));
                    shadow_rect.center = center
                        + new Vector2(shadow_extents.x, shadow_extents.y);
                    rect = rect.Encapsulate(shadow_rect);
                }
            }
            // expand_size is reset to the plain size here, not to an enlarged one.
            if (expand_size != size || total_rect != rect)
            {
                expand_size = size;
                total_rect = rect;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes stfm follow tfm in x/y position, rotation and world scale while keeping its own z.
        /// Rotation is copied before worldToLocalMatrix is read, so tfm's axes are compared in the
        /// already rotated frame. Each world axis of tfm is mapped into stfm's local space, and its
        /// matching component multiplies stfm.localScale. Example: tfm's world x axis has length 3,
        /// and stfm has localScale.x 1.5 under an unscaled parent. Then eX.x is 2, and localScale.x
        /// becomes 3.
        /// </summary>
        public static void UpdateShadowMatrix(Transform tfm, Transform stfm)
        {
            //Position
            var pos = tfm.position;
            var pos_stfm = stfm.position;
            // Only z is kept from stfm's current position.
            pos.z = pos_stfm.z;
            stfm.position = pos;
            //Rotation
            stfm.rotation = tfm.rotation;
            //Scale, a little bit of linear algebra work
            var matrix = tfm.localToWorldMatrix;
            var eX = matrix.GetColumn(0);
            var eY = matrix.GetColumn(1);
            var eZ = matrix.GetColumn(2);
            var imatrix = stfm.worldToLocalMatrix;

            eX = imatrix.MultiplyVector(eX);
            eY = imatrix.MultiplyVector(eY);
            eZ = imatrix.MultiplyVector(eZ);
            stfm.localScale = Vector3.Scale(stfm.localScale, new Vector3(eX.x, eY.y, eZ.z));
        }
    }
}
