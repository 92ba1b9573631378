// Stand-in for the Unity engine (UnityEngine): a camera with a plain perspective projection on the screen; nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float? fixedAspect;
        Rect? fixedRect;

        // The enabled camera of the active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                GameObject tagged = GameObject.FindWithTag("MainCamera");
                Camera camera = tagged ? tagged.camera : null;
                return camera && camera.enabled ? camera : null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public bool hdr { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect pixelRect { get => fixedRect ?? new Rect(0, 0, Screen.width, Screen.height); set => fixedRect = value; }
        public float aspect { get => fixedAspect ?? pixelRect.width / pixelRect.height; set => fixedAspect = value; }

        float TanHalfFov => System.MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // World point -> viewport (0..1 across the view, z = distance along the view direction).
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = TanHalfFov, z = local.z;
            return new Vector3((local.x / (z * tan * aspect) + 1f) * 0.5f, (local.y / (z * tan) + 1f) * 0.5f, z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        // Screen point (pixels, bottom-left origin) -> ray from the camera through that point of the near plane.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect r = pixelRect;
            float tan = TanHalfFov, z = nearClipPlane;
            var local = new Vector3(((position.x - r.x) / r.width * 2f - 1f) * z * tan * aspect, ((position.y - r.y) / r.height * 2f - 1f) * z * tan, z);
            return new Ray(transform.position + transform.rotation * local, transform.rotation * local);
        }
    }
}
