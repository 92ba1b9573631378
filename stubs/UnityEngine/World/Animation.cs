// Stand-in for the Unity engine (UnityEngine): legacy animation with placeholder clips of a fixed length.
// Any clip name asked for exists; clip time advances with the frame time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Animation's Update advances each enabled state by frame time times speed; a Default or Once
    /// state turns off and rewinds after its one-second clip, and Play enables one state and
    /// rewinds all others.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

    public class AnimationClip : Object
    {
        internal float length => 1f;
    }

    public class AnimationState
    {
        internal AnimationState(string name, WrapMode wrapMode)
        {
            this.name = name;
            this.wrapMode = wrapMode;
            clip = new AnimationClip { name = name };
        }

        public string name { get; }
        public AnimationClip clip { get; }
        public WrapMode wrapMode { get; set; }
        public float speed { get; set; } = 1f;
        internal float time;
        internal bool enabled;

        internal void Advance(float deltaTime)
        {
            if (!enabled) return;
            time += deltaTime * speed;
            if ((wrapMode == WrapMode.Default || wrapMode == WrapMode.Once) && (time >= clip.length || time < 0f))
            {
                enabled = false;
                time = 0f;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        Dictionary<string, AnimationState> ownStates = new Dictionary<string, AnimationState>();
        Animation statesOwner;
        WrapMode mode;

        // Instantiate copies components field by field: a copy makes its own states on first use.
        Dictionary<string, AnimationState> states
        {
            get
            {
                if (!ReferenceEquals(statesOwner, this))
                {
                    var copies = new Dictionary<string, AnimationState>();
                    foreach (var pair in ownStates)
                        copies[pair.Key] = new AnimationState(pair.Key, pair.Value.wrapMode) { speed = pair.Value.speed, time = pair.Value.time, enabled = pair.Value.enabled };
                    ownStates = copies;
                    statesOwner = this;
                }
                return ownStates;
            }
        }

        public AnimationCullingType cullingType { get; set; } = AnimationCullingType.BasedOnRenderers;

        // As in Unity, setting the animation's wrap mode sets it on every state.
        public WrapMode wrapMode
        {
            get => mode;
            set { mode = value; foreach (var state in states.Values) state.wrapMode = value; }
        }

        public bool isPlaying
        {
            get { foreach (var state in states.Values) if (state.enabled) return true; return false; }
        }

        public AnimationState this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name)) return null;
                if (!states.TryGetValue(name, out var state)) states[name] = state = new AnimationState(name, mode);
                return state;
            }
        }

        /// <summary>
        /// The clip argument is ignored, unlike Unity, which keeps the given clip: the new state
        /// gets only the name and the current wrap mode.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState(newName, mode);

        public bool Play(string animation)
        {
            var played = this[animation];
            if (played == null) return false;
            foreach (var state in states.Values) if (state != played) { state.enabled = false; state.time = 0f; }
            played.enabled = true;
            return true;
        }

        /// <summary>
        /// Switches at once with no blending, unlike Unity, which fades the weights over fadeLength
        /// seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) => Play(animation);

        public void Stop()
        {
            foreach (var state in states.Values) { state.enabled = false; state.time = 0f; }
        }

        public void Rewind()
        {
            foreach (var state in states.Values) state.time = 0f;
        }

        public IEnumerator GetEnumerator() => new List<AnimationState>(states.Values).GetEnumerator();

        void Update()
        {
            foreach (var state in new List<AnimationState>(states.Values)) state.Advance(Time.deltaTime);
        }
    }
}
