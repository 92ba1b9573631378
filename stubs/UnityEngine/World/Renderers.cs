// Stand-in for the Unity engine (UnityEngine): renderers and meshes hold their data; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] ownShared = new Material[0];
        Renderer sharedOwner;
        bool instanced;

        // Instantiate copies components field by field: a copy takes its own array, sharing the materials in it.
        Material[] shared
        {
            get
            {
                if (!ReferenceEquals(sharedOwner, this)) { ownShared = (Material[])ownShared.Clone(); sharedOwner = this; instanced = false; }
                return ownShared;
            }
            set { ownShared = value; sharedOwner = this; }
        }

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        // In view of the main camera.
        public bool isVisible
        {
            get
            {
                // Tests the main camera's frustum at the moment of reading, unlike Unity, where
                // isVisible reports whether any camera, the scene view included, rendered the
                // renderer.
                Camera camera = Camera.main;
                return enabled && gameObject.activeInHierarchy && camera && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(camera), bounds);
            }
        }
        /// <summary>
        /// Always a zero-size box at the transform's position, unlike Unity, whose renderer bounds
        /// enclose the drawn mesh in world space. As a result, isVisible here tests only that
        /// single point.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material[] sharedMaterials { get => shared; set { shared = value ?? new Material[0]; instanced = false; } }
        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set { if (shared.Length > 0) shared[0] = value; else shared = new[] { value }; instanced = false; }
        }

        // As in Unity, reading material(s) gives this renderer its own copies of the shared materials.
        public Material[] materials
        {
            get
            {
                Material[] list = shared;
                if (!instanced)
                {
                    for (int i = 0; i < list.Length; i++)
                        if (list[i] != null) list[i] = new Material(list[i]) { name = list[i].name + " (Instance)" };
                    instanced = true;
                }
                return (Material[])list.Clone();
            }
            set { shared = value ?? new Material[0]; instanced = true; }
        }

        public Material material
        {
            get
            {
                if (shared.Length == 0) { shared = new[] { new Material((Shader)null) { name = "Default (Instance)" } }; instanced = true; }
                return materials[0];
            }
            set { sharedMaterial = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];

        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min = vertices[0], max = vertices[0];
                foreach (var v in vertices)
                {
                    min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                    max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; }
        public void MarkDynamic() { }

        // Indices only matter to drawing, which does not happen here.
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { }
    }

    public class MeshFilter : Component
    {
        Mesh instance;
        MeshFilter instanceOwner;

        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get
            {
                if (instance == null || instance != sharedMesh || !ReferenceEquals(instanceOwner, this))
                {
                    var copy = new Mesh { name = sharedMesh != null ? sharedMesh.name + " Instance" : "" };
                    if (sharedMesh != null) { copy.vertices = (Vector3[])sharedMesh.vertices.Clone(); copy.uv = (Vector2[])sharedMesh.uv.Clone(); }
                    instance = sharedMesh = copy;
                    instanceOwner = this;
                }
                return instance;
            }
            set { instance = sharedMesh = value; instanceOwner = this; }
        }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Does nothing here, unlike Unity, which combines the given objects' meshes into static
        /// batches under the root.
        /// </summary>
        public static void Combine(GameObject[] gameObjects, GameObject staticBatchRoot) { }
    }

    public static class GeometryUtility
    {
        // The six planes (left, right, bottom, top, near, far) facing into the camera's view volume.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var rotation = camera.transform.rotation;
            Vector3 p = camera.transform.position, f = rotation * Vector3.forward, r = rotation * Vector3.right, u = rotation * Vector3.up;
            float tanV = System.MathF.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), tanH = tanV * camera.aspect;
            Vector3 left = f * tanH - r, right = f * tanH + r, bottom = f * tanV - u, top = f * tanV + u;
            return new[]
            {
                new Plane(Vector3.Cross(u, left).normalized, p),
                new Plane(Vector3.Cross(right, u).normalized, p),
                new Plane(Vector3.Cross(bottom, r).normalized, p),
                new Plane(Vector3.Cross(r, top).normalized, p),
                new Plane(f, p + f * camera.nearClipPlane),
                new Plane(-f, p + f * camera.farClipPlane),
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var plane in planes)
            {
                Vector3 n = plane.normal, e = bounds.extents;
                float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
                if (plane.GetDistanceToPoint(bounds.center) + reach < 0) return false;
            }
            return true;
        }
    }
}
