/*
 * Keeps a list of EventTimer objects and, on each Update, adds the real time since the previous
 * Update to every timer, calling OnTimeUp when a timer's count reaches its endTime. Start must run
 * before the first Update so that lastTime has a value. Clear keeps only the timers marked
 * isDonnotDel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定时器管理：按真实时间计时（慢动作时也一样）
/// </summary>
public class EventTimerManager : MonoBehaviour
{
    private List<EventTimer> timers = new List<EventTimer>();
    private float lastTime;

    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        float delta = Time.realtimeSinceStartup - lastTime;
        lastTime = Time.realtimeSinceStartup;
        // The loop walks a copy so that OnTimeUp can Add or Del timers, and the Contains check
        // skips timers already removed during this pass.
        foreach (EventTimer timer in timers.ToArray())
        {
            if (!timers.Contains(timer))
            {
                continue;
            }
            timer.passTime += delta;
            if (timer.passTime >= timer.endTime)
            {
                timer.OnTimeUp();
                timer.passTime = 0;
                if (timer.isRemove)
                {
                    timers.Remove(timer);
                }
            }
        }
    }

    public void Add(EventTimer timer)
    {
        timers.Add(timer);
    }

    public void Del(EventTimer timer)
    {
        timers.Remove(timer);
    }

    // 删除所有定时器，保留isDonnotDel的
    public void Clear()
    {
        timers.RemoveAll(timer => !timer.isDonnotDel);
    }
}
