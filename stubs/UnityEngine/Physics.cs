// Stand-in for Unity's colliders: components that keep their shape settings; nothing is simulated.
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
    }

    public class SphereCollider : Collider { }

    public class CapsuleCollider : Collider { }

    public class Collider2D : Behaviour { }

    public class PolygonCollider2D : Collider2D { }
}
