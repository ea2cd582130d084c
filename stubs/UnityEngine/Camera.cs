// Stand-in for Unity's Camera: the main camera, its projection settings and its aspect (from the
// screen size EngineLoop holds, unless set). Nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float? fixedAspect;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main => EngineLoop.SceneObjects()
            .Where(go => go.activeInHierarchy && go.CompareTag("MainCamera"))
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float aspect
        {
            get => fixedAspect ?? (float)Screen.width / Screen.height;
            set => fixedAspect = value;
        }
    }
}
