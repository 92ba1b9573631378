// Stand-in for the Unity engine (UnityEngine): a particle system that keeps its settings and emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public float size { get; set; }
            public Vector3 velocity { get; set; }
            public float lifetime { get; set; }
        }

        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public float gravityModifier { get; set; }
        public float emissionRate { get; set; } = 10f;

        // Plays from the start (play on awake), but no particle is ever alive.
        public bool isPlaying => true;
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }
    }
}
