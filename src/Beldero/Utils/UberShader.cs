/*
 * Maps between uber shader paths of the form BelderoUber/<alpha>/<colour>/<name> and their parts,
 * and moves materials between those variants. Names lists the distinct base names found through
 * ShaderInfo.All(), sorted and cached until ShaderInfo.LastUpdated changes. The Set overloads and
 * the UseSeparateAlpha, UseConstantColor and UseVertexColor methods all work the same way: they
 * parse the material's current shader into Info, change it, and assign the shader found for the
 * rebuilt path. Two helpers convert between GrayscaleMode and a Vector4.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Beldero.Utils
{
    public static class UberShader
    {
        public static string[] Names
        {
            get
            {
                // The cache is rebuilt on first use and whenever ShaderInfo.LastUpdated differs
                // from the stamp saved with it. The HashSet merges base names shared by several
                // variants; for example, RGBA/T/Glow and RGB+A/TV/Glow both give Glow.
                if (shader_names == null || last_updated != ShaderInfo.LastUpdated)
                {
                    var names = new List<string>(new HashSet<string>(IterUberNames()));
                    names.Sort();
                    shader_names = names.ToArray();
                    last_updated = ShaderInfo.LastUpdated;
                }
                return shader_names;
            }
        }

        private static IEnumerable<string> IterUberNames()
        {
            foreach (var shader_info in ShaderInfo.All())
            {
                // Names that are not uber paths parse to an Info with an empty Name, which
                // converts to false and is skipped.
                var info = (Info)shader_info.ShaderName;
                if (info) yield return info.Name;
            }
        }

        /// <summary>
        /// Picks starting flags from the material itself: separate alpha if it has _MainTex_Alpha,
        /// constant colour if it has _Color, and vertex colour if its shader name contains
        /// Particle. These flags only matter when the material is not already on an uber shader.
        /// </summary>
        public static void Set(Material material, string name)
        {
            if (!material) return;
            string shader_name = material.shader ? material.shader.name : string.Empty;
            bool alpha = material.HasProperty("_MainTex_Alpha");
            bool color = material.HasProperty("_Color");
            bool vertex = shader_name.Contains("Particle");
            Set(material, name, alpha, color, vertex);
        }

        /// <summary>
        /// A material already on an uber shader keeps its current flags, and only its base name
        /// changes; any other material takes alpha, color and vertex. Nothing happens when the base
        /// name already matches.
        /// </summary>
        public static void Set(Material material, string name, bool alpha, bool color, bool vertex)
        {
            if (!material) return;
            var info = (Info)material.shader;
            if (info.Name == name) return;
            if (string.IsNullOrEmpty(info.Name))
            {
                info.UseSeparateAlpha = alpha;
                info.UseConstantColor = color;
                info.UseVertexColor = vertex;
            }
            info.Name = name;
            material.shader = (Shader)info;
        }

        public static void UseSeparateAlpha(Material material, bool value)
        {
            if (!material) return;
            var info = (Info)material.shader;
            // Only materials already on an uber shader are changed. Asking for the flag value the
            // shader already has returns without reassigning.
            if (string.IsNullOrEmpty(info.Name)) return;
            if (info.UseSeparateAlpha == value) return;
            info.UseSeparateAlpha = value;
            material.shader = (Shader)info;
        }

        public static void UseConstantColor(Material material, bool value)
        {
            if (!material) return;
            var info = (Info)material.shader;
            if (string.IsNullOrEmpty(info.Name)) return;
            if (info.UseConstantColor == value) return;
            info.UseConstantColor = value;
            material.shader = (Shader)info;
        }

        public static void UseVertexColor(Material material, bool value)
        {
            if (!material) return;
            var info = (Info)material.shader;
            if (string.IsNullOrEmpty(info.Name)) return;
            if (info.UseVertexColor == value) return;
            info.UseVertexColor = value;
            material.shader = (Shader)info;
        }

        /// <summary>
        /// Reverses GrayscaleModeToVector4 by testing the sign of w, then thresholds on y and z.
        /// Luminosity (y 0.72, z 0.07) is caught by z &lt; 0.1, while W3C (y 0.587, z 0.114) passes
        /// both tests. Vector4.zero, which is returned for unknown modes, reads back as Average.
        /// </summary>
        public static GrayscaleMode Vector4ToGrayscaleMode(Vector4 v)
        {
            if (v.w < 0.0f) return GrayscaleMode.Lightness;
            if (v.w > 0.0f) return GrayscaleMode.Perceived;
            if (v.y < 0.5f) return GrayscaleMode.Average;
            if (v.z < 0.1f) return GrayscaleMode.Luminosity;
            return GrayscaleMode.W3C;
        }

        public static Vector4 GrayscaleModeToVector4(GrayscaleMode value)
        {
            switch (value)
            {
                case GrayscaleMode.Lightness:
                    return new Vector4(1.0f, 1.0f, 1.0f, -1.0f);
                case GrayscaleMode.Luminosity:
                    return new Vector4(0.21f, 0.72f, 0.07f, 0.0f);
                case GrayscaleMode.Average:
                    return new Vector4(1.0f / 3.0f, 1.0f / 3.0f, 1.0f / 3.0f, 0.0f);
                case GrayscaleMode.Perceived:
                    return new Vector4(0.490918f, 0.831264f, 0.260768f, 1.0f);
                case GrayscaleMode.W3C:
                    return new Vector4(0.299f, 0.587f, 0.114f, 0.0f);
                default:
                    return Vector4.zero;
            }
        }

        public static string[] uber_prop_names = new string[] { "?Shader", "?RGB+A", "?Color", "?Vertex" };
        private static string[] shader_names = null;
        /// <summary>
        /// Value of ShaderInfo.LastUpdated taken when shader_names was last built.
        /// </summary>
        private static string last_updated = null;

        /// <summary>
        /// Splits an uber shader name "BelderoUber/&lt;alpha&gt;/&lt;colour&gt;/&lt;name&gt;" into
        /// a base name and three variant flags. An empty Name means the shader is not an uber
        /// variant.
        /// </summary>
        public struct Info
        {
            public string Name;
            public bool UseSeparateAlpha;
            public bool UseConstantColor;
            public bool UseVertexColor;

            /// <summary>
            /// An Info is true only when it parsed as an uber path with a non-empty base name.
            /// </summary>
            public static implicit operator bool(Info info)
            { return !string.IsNullOrEmpty(info.Name); }

            public static explicit operator Info(Shader shader)
            {
                if (!shader) return default(Info);
                return (Info)shader.name;
            }

            public static explicit operator Info(string shader_name)
            {
                var info = default(Info);
                if (string.IsNullOrEmpty(shader_name)) return info;
                if (!shader_name.StartsWith("BelderoUber/")) return info;
                // 12 is the length of BelderoUber/. Each IndexOf below searches exactly as many
                // characters as its pattern, so it only matches when the pattern starts at pos.
                // Example: BelderoUber/RGB+A/TVC/Glow matches RGB+A/ (pos becomes 18), then TVC/
                // (pos becomes 22), leaving the Name Glow.
                int pos = 12;
                if (shader_name.IndexOf("RGBA/", pos, 5) >= 0)
                {
                    info.UseSeparateAlpha = false;
                    pos += 5;
                }
                else if (shader_name.IndexOf("RGB+A/", pos, 6) >= 0)
                {
                    info.UseSeparateAlpha = true;
                    pos += 6;
                }
                else return info;

                // An unknown colour segment returns with Name still empty, so the shader counts as
                // non-uber even though the alpha flag was already set.
                if (shader_name.IndexOf("T/", pos, 2) >= 0)
                {
                    info.UseConstantColor = false;
                    info.UseVertexColor = false;
                    pos += 2;
                }
                else if (shader_name.IndexOf("TC/", pos, 3) >= 0)
                {
                    info.UseConstantColor = true;
                    info.UseVertexColor = false;
                    pos += 3;
                }
                else if (shader_name.IndexOf("TV/", pos, 3) >= 0)
                {
                    info.UseConstantColor = false;
                    info.UseVertexColor = true;
                    pos += 3;
                }
                else if (shader_name.IndexOf("TVC/", pos, 4) >= 0)
                {
                    info.UseConstantColor = true;
                    info.UseVertexColor = true;
                    pos += 4;
                }
                else return info;

                info.Name = shader_name.Substring(pos);
                return info;
            }

            public static explicit operator Shader(Info info)
            {
                if (string.IsNullOrEmpty(info.Name)) return null;
                // Looks up the rebuilt path, so the result is null when no shader exists for that
                // exact variant.
                return Shader.Find((string)info);
            }

            /// <summary>
            /// Builds the full shader path, for example RGB+A with vertex and constant colour on
            /// and base name Glow gives "BelderoUber/RGB+A/TVC/Glow".
            /// </summary>
            public static explicit operator string(Info info)
            {
                if (string.IsNullOrEmpty(info.Name)) return null;
                string alpha_part = info.UseSeparateAlpha ? "RGB+A" : "RGBA";
                string color_part;
                if (info.UseVertexColor)
                    color_part = info.UseConstantColor ? "TVC" : "TV";
                else
                    color_part = info.UseConstantColor ? "TC" : "T";
                return string.Format("BelderoUber/{0}/{1}/{2}", alpha_part, color_part, info.Name);
            }
        }
    }
}
