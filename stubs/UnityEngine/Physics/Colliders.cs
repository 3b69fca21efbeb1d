// Stand-in for UnityEngine.Collider, BoxCollider, Collider2D, BoxCollider2D and Collision (Unity engine), written for the game's scripts.
// Every collider is an axis-aligned box around its transform's position, sized by its size and the lossy scale.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        internal virtual Vector3 Size => Vector3.zero;
        public Bounds bounds => new Bounds(transform.position, Scaled(Size, transform.lossyScale));
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal static Vector3 Scaled(Vector3 s, Vector3 l) => new Vector3(System.Math.Abs(s.x * l.x), System.Math.Abs(s.y * l.y), System.Math.Abs(s.z * l.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Size => size;
    }

    public class Collider2D : Component
    {
        public bool enabled = true, isTrigger;
        internal virtual Vector2 Size => new Vector2(0, 0);
        // 2D boxes lie in the x-y plane: z never keeps two of them apart.
        internal Bounds bounds { get { var s = Size; var b = new Bounds(transform.position, Collider.Scaled(new Vector3(s.x, s.y, 0), transform.lossyScale)); b.extents.z = 1e9f; return b; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    // What OnCollisionEnter/Stay/Exit receive: the other collider and its object.
    public class Collision
    {
        public Collider collider { get; }
        internal Collision(Collider other) { collider = other; }
        public GameObject gameObject => collider.gameObject;
    }
}
