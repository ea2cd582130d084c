// Stand-in for Unity's Renderer, MeshRenderer, Material, Shader, Texture and RenderTexture: they
// keep the state the code writes (material instances, shader, named properties, keywords, texture
// sizes), compute a renderer's bounds from its mesh and transform, and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        bool hasInstance;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => shared;
            set
            {
                shared = value;
                hasInstance = false;
            }
        }

        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!hasInstance && shared != null)
                {
                    shared = new Material(shared) { name = shared.name + " (Instance)" };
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

        /// <summary>A copy's renderer makes its own instance on first use.</summary>
        internal override void AfterCopy(Dictionary<Object, Object> map) => hasInstance = false;

        /// <summary>The world box around the object's mesh (its MeshFilter's) as its transform
        /// places it; a point at the object's position without a mesh.</summary>
        public Bounds bounds
        {
            get
            {
                Mesh mesh = GetComponent<MeshFilter>()?.sharedMesh;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Matrix4x4 world = transform.localToWorldMatrix;
                Bounds local = mesh.bounds;
                var box = new Bounds(world.MultiplyPoint3x4(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    box.Encapsulate(world.MultiplyPoint3x4(local.center + Vector3.Scale(local.extents,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return box;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        static readonly List<string> propertyNames = new List<string>();

        internal static IEnumerable<Shader> loaded => shaders.Values;

        /// <summary>Every shader the code names is taken to be in the project.</summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }

        /// <summary>One number for each property name, the same wherever it is asked for.</summary>
        public static int PropertyToID(string name)
        {
            if (!propertyNames.Contains(name)) propertyNames.Add(name);
            return propertyNames.IndexOf(name);
        }

        internal static string PropertyName(int id) => propertyNames[id];
    }

    /// <summary>A material holds the properties set on it (by the scene or the code); HasProperty
    /// answers for those. Colours and vectors share their storage, as in Unity; a texture's offset
    /// and scale are kept as its "_ST" vector.</summary>
    public class Material : Object
    {
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        internal readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader) => this.shader = shader;

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
            keywords = new HashSet<string>(source.keywords);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public Vector2 mainTextureOffset
        {
            get => GetTextureOffset("_MainTex");
            set => SetTextureOffset("_MainTex", value);
        }

        public Vector2 mainTextureScale
        {
            get => GetTextureScale("_MainTex");
            set => SetTextureScale("_MainTex", value);
        }

        public bool HasProperty(string name) => properties.ContainsKey(name);

        public Color GetColor(string name) => GetVector(name);

        public Color GetColor(int id) => GetColor(Shader.PropertyName(id));

        public void SetColor(string name, Color value) => properties[name] = (Vector4)value;

        public void SetColor(int id, Color value) => SetColor(Shader.PropertyName(id), value);

        public Vector4 GetVector(string name) => properties.TryGetValue(name, out object v) && v is Vector4 c ? c : Vector4.zero;

        public Vector4 GetVector(int id) => GetVector(Shader.PropertyName(id));

        public void SetVector(string name, Vector4 value) => properties[name] = value;

        public void SetVector(int id, Vector4 value) => SetVector(Shader.PropertyName(id), value);

        public float GetFloat(string name) => properties.TryGetValue(name, out object v) && v is float f ? f : 0f;

        public float GetFloat(int id) => GetFloat(Shader.PropertyName(id));

        public void SetFloat(string name, float value) => properties[name] = value;

        public void SetFloat(int id, float value) => SetFloat(Shader.PropertyName(id), value);

        public Texture GetTexture(string name) => properties.TryGetValue(name, out object v) ? v as Texture : null;

        public Texture GetTexture(int id) => GetTexture(Shader.PropertyName(id));

        public void SetTexture(string name, Texture value) => properties[name] = value;

        public void SetTexture(int id, Texture value) => SetTexture(Shader.PropertyName(id), value);

        /// <summary>(0, 0) until set.</summary>
        public Vector2 GetTextureOffset(string name) => properties.TryGetValue(name + "_ST", out object v) ? new Vector2(((Vector4)v).z, ((Vector4)v).w) : Vector2.zero;

        public Vector2 GetTextureOffset(int id) => GetTextureOffset(Shader.PropertyName(id));

        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector2 scale = GetTextureScale(name);
            properties[name + "_ST"] = new Vector4(scale.x, scale.y, value.x, value.y);
        }

        public void SetTextureOffset(int id, Vector2 value) => SetTextureOffset(Shader.PropertyName(id), value);

        /// <summary>(1, 1) until set.</summary>
        public Vector2 GetTextureScale(string name) => properties.TryGetValue(name + "_ST", out object v) ? (Vector2)(Vector4)v : Vector2.one;

        public Vector2 GetTextureScale(int id) => GetTextureScale(Shader.PropertyName(id));

        public void SetTextureScale(string name, Vector2 value)
        {
            Vector2 offset = GetTextureOffset(name);
            properties[name + "_ST"] = new Vector4(value.x, value.y, offset.x, offset.y);
        }

        public void SetTextureScale(int id, Vector2 value) => SetTextureScale(Shader.PropertyName(id), value);

        public void EnableKeyword(string keyword) => keywords.Add(keyword);

        public void DisableKeyword(string keyword) => keywords.Remove(keyword);

        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        internal override Object CloneObject() => new Material(this);
    }

    /// <summary>A texture's size; its pixels are not kept.</summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture2D : Texture
    {
        static Texture2D black;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Unity's one 4x4 black texture.</summary>
        public static Texture2D blackTexture => black ?? (black = new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = "BlackTexture" });
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        /// <summary>Nothing to allocate: it always succeeds.</summary>
        public bool Create() => true;
    }
}
