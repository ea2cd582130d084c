// Stand-in for Unity's colliders and 2D rigid body: components that keep their shape and body
// settings (box sizes, polygon paths, mass, velocity, ...); nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>Added to an object with a mesh, it takes the mesh's box, as in Unity.</summary>
        internal override void Added()
        {
            Mesh mesh = GetComponent<MeshFilter>()?.sharedMesh;
            if (mesh == null) return;
            center = mesh.bounds.center;
            size = mesh.bounds.size;
        }
    }

    public class SphereCollider : Collider { }

    public class CapsuleCollider : Collider { }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>Added to an object with a mesh, it takes that mesh, as in Unity.</summary>
        internal override void Added() => sharedMesh = GetComponent<MeshFilter>()?.sharedMesh;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    public class CircleCollider2D : Collider2D { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    /// <summary>Its outline as paths of points; a new one has none.</summary>
    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths = new List<Vector2[]>();

        public int pathCount => paths.Count;

        /// <summary>A copy of the path; a path that doesn't exist throws, as in Unity.</summary>
        public Vector2[] GetPath(int index)
        {
            if (index < 0 || index >= paths.Count) throw new ArgumentOutOfRangeException(nameof(index), "Path " + index + " does not exist.");
            return (Vector2[])paths[index].Clone();
        }

        /// <summary>Sets the path, adding empty ones before it if needed.</summary>
        public void SetPath(int index, Vector2[] points)
        {
            while (paths.Count <= index) paths.Add(new Vector2[0]);
            paths[index] = (Vector2[])points.Clone();
        }

        internal override void AfterCopy(Dictionary<Object, Object> map) => paths = new List<Vector2[]>(paths);
    }

    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }

    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

    public class Rigidbody2D : Component
    {
        public float mass { get; set; } = 1f;

        public float gravityScale { get; set; } = 1f;

        public bool simulated { get; set; } = true;

        public RigidbodyInterpolation2D interpolation { get; set; }

        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        public Vector2 velocity { get; set; }
    }
}
