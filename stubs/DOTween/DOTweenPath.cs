// Stand-in for DOTween's DOTweenPath component: a path laid out in the scene (its waypoints in
// world space, its type and duration), with the tween that runs it from the object's position.
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public Vector3[] wps = new Vector3[0];
        public float duration = 1f;
        public PathType pathType;

        Tween made;

        /// <summary>Made from the waypoints when first asked for; the scene's paths are guides
        /// that don't play.</summary>
        public Tween tween => made ?? (made = ShortcutExtensions.Made(transform, wps, duration, pathType));

        public Path path => tween.path;
    }
}
