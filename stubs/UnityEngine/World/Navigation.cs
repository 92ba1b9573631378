// Stand-in for the Unity engine (UnityEngine): navigation on the ground plane y = 0, with straight-line paths.
namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The nearest point of the walkable plane within maxDistance.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            bool found = Mathf.Abs(sourcePosition.y) <= maxDistance;
            hit = found ? new NavMeshHit { position = new Vector3(sourcePosition.x, 0f, sourcePosition.z) } : default;
            return found;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasPath, stopped;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;

        // Straight-line distance left to the destination, right from the call that set it.
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;

        public bool SetDestination(Vector3 target)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            this.target = new Vector3(target.x, 0f, target.z);
            hasPath = true;
            stopped = false;
            return true;
        }

        public void Stop() => stopped = true;

        // As in Unity, a disabled agent drops its path.
        void OnDisable() => hasPath = false;

        // Walks toward the destination at speed, turning toward the way it goes at angularSpeed.
        void Update()
        {
            if (!hasPath || stopped) return;
            Vector3 toTarget = target - transform.position;
            float left = toTarget.magnitude;
            if (left < 1e-4f) return;
            transform.position += toTarget * (Mathf.Min(speed * Time.deltaTime, left) / left);
            var flat = new Vector3(toTarget.x, 0f, toTarget.z);
            if (flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
        }
    }
}
