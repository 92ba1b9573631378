/*
 * Holds one sound's source, clip, effect, load and play flags, leave timers.
 */
using UnityEngine;

public class SoundHelper
{
    public AudioSource audio_source;
    public SoundEffect sfx;
    public AudioClip clip;
    public bool asset_loaded;
    public float leave_start_time;
    public bool is_playing;
    public float leave_dead_time = 1.0f;

}
