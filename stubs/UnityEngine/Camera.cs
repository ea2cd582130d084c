// Stand-in for Unity's Camera: the main camera, its projection settings and its aspect (from the
// screen size EngineLoop holds, or its target texture, unless set), and the orthographic view's
// screen-to-world arithmetic. Nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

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
            get => fixedAspect ?? (float)pixelWidth / pixelHeight;
            set => fixedAspect = value;
        }

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public Color backgroundColor { get; set; }

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public int cullingMask { get; set; } = -1;

        /// <summary>Where Render draws, or the screen when null.</summary>
        public RenderTexture targetTexture { get; set; }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;

        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        /// <summary>Draws nothing.</summary>
        public void Render() { }

        /// <summary>The orthographic view (the game's cameras are orthographic): screen x and y
        /// span the view's width and height around the camera; z is the distance in front.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x / pixelWidth * 2f - 1f) * orthographicSize * aspect,
                (position.y / pixelHeight * 2f - 1f) * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>The ray of the orthographic view through a screen point: it starts on the near
        /// plane and runs forward.</summary>
        public Ray ScreenPointToRay(Vector3 position)
            => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction { get; set; }
    }
}
