/*
 * Holds one shock's playback state: angle, cycle timings, play flag, leave timers.
 */
using UnityEngine;

public class ShockHelper
{
    public ShockEffect source;

    public float leave_start_time;
    public float shock_angle;
    public float cycle_time;
    public float change_time;
    public bool is_playing;
    public float leave_dead_time = 1.0f;
}
