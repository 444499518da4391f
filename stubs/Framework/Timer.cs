// Replacement for the Unity framework's Timer, written from its callers: callbacks after a delay, a number of
// times or forever, on the simulated time, ticked by FrameworkTicker. A timer's name is only a label.
using System.Collections.Generic;
using UnityEngine;

public delegate void TimerCallBack(params object[] objs);

public class TimerEvent
{
    internal float m_spaceTime;
    internal float m_nextTime;
    internal int m_callBackCount;
    internal TimerCallBack m_callBack;
    internal object[] m_objs;
    internal bool m_isDone;
}

public static class Timer
{
    private static readonly List<TimerEvent> s_timers = new List<TimerEvent>();

    /// <summary>
    /// Calls back every spaceTime seconds, callBackCount times (-1: until destroyed).
    /// </summary>
    public static TimerEvent AddTimer(float spaceTime, bool isIgnoreTimeScale, int callBackCount, string timerName, TimerCallBack callBack, params object[] objs)
    {
        FrameworkTicker.Ensure();
        TimerEvent timer = new TimerEvent
        {
            m_spaceTime = spaceTime,
            m_nextTime = Time.time + spaceTime,
            m_callBackCount = callBackCount,
            m_callBack = callBack,
            m_objs = objs
        };
        s_timers.Add(timer);
        return timer;
    }

    public static TimerEvent DelayCallBack(float delayTime, TimerCallBack callBack, params object[] objs)
    {
        return AddTimer(delayTime, false, 1, null, callBack, objs);
    }

    public static TimerEvent CallBackOfIntervalTimer(float spaceTime, TimerCallBack callBack, params object[] objs)
    {
        return AddTimer(spaceTime, false, -1, null, callBack, objs);
    }

    public static void DestroyTimer(TimerEvent timer)
    {
        timer.m_isDone = true;
        s_timers.Remove(timer);
    }

    // At most one call per timer and frame.
    internal static void Tick()
    {
        foreach (TimerEvent timer in s_timers.ToArray())
        {
            if (timer.m_isDone || Time.time < timer.m_nextTime)
            {
                continue;
            }
            timer.m_nextTime += timer.m_spaceTime;
            if (timer.m_callBackCount > 0 && --timer.m_callBackCount == 0)
            {
                DestroyTimer(timer);
            }
            timer.m_callBack(timer.m_objs);
        }
    }
}

/// <summary>
/// The framework's own MonoBehaviour: ticks Timer, AnimSystem and the application status every frame.
/// </summary>
public class FrameworkTicker : MonoBehaviour
{
    private static FrameworkTicker s_instance;

    internal static void Ensure()
    {
        if (s_instance == null)
        {
            s_instance = new GameObject("Framework").AddComponent<FrameworkTicker>();
        }
    }

    private void Update()
    {
        Timer.Tick();
        AnimSystem.Tick();
        ApplicationStatusManager.Tick();
    }
}
