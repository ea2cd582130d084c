// Stand-in for Unity's Renderer, MeshRenderer, Material and Shader: they keep the state the code
// writes (material instances, shader, named properties) and draw nothing.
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
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>Every shader the code names is taken to be in the project.</summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>A material holds the properties set on it (by the scene or the code); HasProperty
    /// answers for those.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader) => this.shader = shader;

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public bool HasProperty(string name) => properties.ContainsKey(name);

        public Color GetColor(string name) => properties.TryGetValue(name, out object v) && v is Color c ? c : new Color(0f, 0f, 0f, 0f);

        public void SetColor(string name, Color value) => properties[name] = value;

        internal override Object CloneObject() => new Material(this);
    }
}
