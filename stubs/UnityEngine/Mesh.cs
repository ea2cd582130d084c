// Stand-in for Unity's Mesh, MeshFilter and TextMesh: they keep what the code sets; nothing is
// drawn.
namespace UnityEngine
{
    public class Mesh : Object { }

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
