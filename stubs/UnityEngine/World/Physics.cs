// Stand-in for the Unity engine (UnityEngine): plain physics. The only solid ground is the plane y = 0
// (on the Default layer); character controllers move their transforms and stand on that plane.
namespace UnityEngine
{
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
    }

    // What OnCollisionEnter receives (only the ground plane is solid, so no collision is ever reported).
    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Box around the collider in world space.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal float MaxScale { get { Vector3 s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }

        // Ray against this collider's bounds (slab test).
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!enabled) return false;
            Bounds b = bounds;
            Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
            float near = 0f, far = maxDistance;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (System.MathF.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near) near = t1;
                if (t2 < far) far = t2;
                if (near > far) return false;
            }
            hitInfo = new RaycastHit { point = ray.GetPoint(near), collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // The box keeps the scaled size on the world axes and ignores rotation, unlike
                // Unity, whose bounds enclose the rotated box. A cube turned 45 degrees about y is
                // size.x wide here but about 1.41 times size.x in Unity.
                return new Bounds(transform.position + transform.rotation * new Vector3(center.x * s.x, center.y * s.y, center.z * s.z), new Vector3(size.x * s.x, size.y * s.y, size.z * s.z));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds => new Bounds(transform.position, Vector3.one * (2f * radius * MaxScale));
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float slopeLimit { get; set; } = 45f;
        public bool isGrounded { get; private set; }

        public override Bounds bounds
        {
            get
            {
                float scale = MaxScale;
                return new Bounds(transform.position, new Vector3(2f * radius * scale, height * scale, 2f * radius * scale));
            }
        }

        // Moves the transform by motion; the feet (the transform's position) stop on the ground plane y = 0.
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
            Vector3 position = transform.position + motion;
            isGrounded = position.y <= 0f;
            if (isGrounded) position.y = 0f;
            transform.position = position;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static Collider ground;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // Only the ground plane is solid here, so there are no layer pairs to keep apart.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }

        // The collider standing for the ground plane (a scene object on the Default layer, remade after a level load).
        static Collider Ground
        {
            get
            {
                if (ground == null) ground = new GameObject("Ground").AddComponent<BoxCollider>();
                return ground;
            }
        }

        // Where a sphere of the given radius moving along the ray first touches the ground plane.
        static bool CastGround(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = default;
            direction = direction.normalized;
            if ((layerMask & 1) == 0 || System.MathF.Abs(direction.y) < 1e-6f) return false;
            float side = origin.y >= 0f ? 1f : -1f;
            float distance = (side * radius - origin.y) / direction.y;
            if (distance < 0f || distance > maxDistance || side * direction.y > 0f) return false;
            Vector3 center = origin + direction * distance;
            hit = new RaycastHit { point = new Vector3(center.x, 0f, center.z), collider = Ground };
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            CastGround(origin, 0f, direction, maxDistance, layerMask, out hitInfo);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            CastGround(ray.origin, 0f, ray.direction, maxDistance, layerMask, out hitInfo);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            CastGround(origin, 0f, direction, maxDistance, layerMask, out var hit) ? new[] { hit } : new RaycastHit[0];

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            CastGround(origin, radius, direction, distance, layerMask, out hitInfo);

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            CastGround(origin, radius, direction, distance, layerMask, out var hit) ? new[] { hit } : new RaycastHit[0];

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
            CastGround(start, 0f, end - start, (end - start).magnitude, layerMask, out hitInfo);
    }
}
