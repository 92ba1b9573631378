// Stand-in for the Unity engine (UnityEngine): silent audio. Clips have only a name and a length; a source
// "plays" for the clip's length in real time (or on and on when looping).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        internal static AudioClip CreatePlaceholder(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        float Elapsed => Time.realtimeSinceStartup - startedAt;

        public bool isPlaying => playing && clip != null && (loop || Elapsed < clip.length);

        // Play position in seconds within the clip.
        public float time
        {
            get => !isPlaying ? 0f : loop && clip.length > 0f ? Elapsed % clip.length : Elapsed;
            set => startedAt = Time.realtimeSinceStartup - value;
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.realtimeSinceStartup;
        }

        public void Stop() => playing = false;
    }
}
