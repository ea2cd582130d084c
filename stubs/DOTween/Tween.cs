// Stand-in for DOTween (DG.Tweening), the tweening plug-in: tweens that move a transform to a
// point (DOMove) or through waypoints (DOPath) at an even pace over their duration, advanced by
// the engine loop each frame until they end; the path a tween runs, with its segment lengths and
// the points it is drawn through.
using System.Collections.Generic;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal Transform target;
        internal Path path;
        internal float duration, elapsed;

        /// <summary>Has the engine loop advance it each frame from now on.</summary>
        internal Tween Play()
        {
            EngineLoop.steps.Add(Step);
            return this;
        }

        /// <summary>Moves the target to where the tween is after the frame's time; false once it
        /// has arrived, or when its target is gone.</summary>
        bool Step(float deltaTime)
        {
            if (target == null) return false;
            elapsed += deltaTime;
            float t = duration > 0f ? Mathf.Min(elapsed / duration, 1f) : 1f;
            target.position = path.PointAt(t);
            return t < 1f;
        }
    }

    public class Tweener : Tween { }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => (Tweener)Made(target, new[] { endValue }, duration, PathType.Linear).Play();

        /// <summary>From the target's position through the waypoints.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
            => (Tweener)Made(target, path, duration, pathType).Play();

        /// <summary>A tween from the target's position through the waypoints, not yet playing.</summary>
        internal static Tweener Made(Transform target, Vector3[] waypoints, float duration, PathType pathType)
        {
            var points = new List<Vector3> { target.position };
            points.AddRange(waypoints);
            return new Tweener { target = target, path = new Path(pathType, points.ToArray()), duration = duration };
        }
    }

    public static class TweenExtensions
    {
        /// <summary>The world points the tween's path is drawn through: for a linear path its
        /// waypoints, start first (subdivisions only split curved paths); null for a tween that
        /// runs no path.</summary>
        public static Vector3[] PathGetDrawPoints(this Tween t, int subdivisionsXSegment = 10)
            => t.path == null ? null : (Vector3[])t.path.wps.Clone();
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        public PathType type;

        /// <summary>The waypoints, the start first.</summary>
        public Vector3[] wps;

        /// <summary>The length of the segment that ends at each waypoint (0 for the start).</summary>
        public float[] wpLengths;

        public float length;

        internal Path(PathType type, Vector3[] wps)
        {
            this.type = type;
            this.wps = wps;
            wpLengths = new float[wps.Length];
            for (int i = 1; i < wps.Length; i++) length += wpLengths[i] = Vector3.Distance(wps[i - 1], wps[i]);
        }

        /// <summary>The point the given share of the length along the path.</summary>
        internal Vector3 PointAt(float t)
        {
            float left = t * length;
            for (int i = 1; i < wps.Length; i++)
            {
                if (left <= wpLengths[i] && wpLengths[i] > 0f) return Vector3.Lerp(wps[i - 1], wps[i], left / wpLengths[i]);
                left -= wpLengths[i];
            }
            return wps[wps.Length - 1];
        }
    }
}
