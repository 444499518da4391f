// Replacement for the Unity framework's AnimSystem, written from its callers: tweens of local position, Euler
// angles, scale and UI alpha on the simulated time, ticked by FrameworkTicker. There is one space here (local)
// and no time scale, so isLocal and isIgnoreTimeScale change nothing.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public delegate void AnimCallBack(params object[] objs);

public enum InterpType
{
    Default,
    InCubic,
}

public enum RepeatType
{
    Once,
    Loop,
    PingPang,
}

public static class AnimSystem
{
    private class Anim
    {
        public GameObject go;
        public Action<float> apply;
        public float delayTime;
        public float time;
        public float elapsed;
        public InterpType interp;
        public RepeatType repeatType;
        public int repeatCount;
        public AnimCallBack callBack;
        public object[] parameter;
    }

    private static readonly List<Anim> s_anims = new List<Anim>();

    public static void Move(GameObject go, Vector3? from, Vector3 to, float delayTime = 0f, float time = 0.5f, bool isLocal = true, InterpType interp = InterpType.Default, bool isIgnoreTimeScale = false, RepeatType repeatType = RepeatType.Once, int repeatCount = -1, AnimCallBack callBack = null, object[] parameter = null)
    {
        Vector3 start = from ?? go.transform.localPosition;
        Add(go, t => go.transform.localPosition = Vector3.Lerp(start, to, t), delayTime, time, interp, repeatType, repeatCount, callBack, parameter);
    }

    public static void Rotate(GameObject go, Vector3? from, Vector3 to, float time = 0.5f, float delayTime = 0f, bool isLocal = true, InterpType interp = InterpType.Default, bool isIgnoreTimeScale = false, RepeatType repeatType = RepeatType.Once, int repeatCount = -1, AnimCallBack callBack = null, object[] parameter = null)
    {
        Vector3 start = from ?? go.transform.localEulerAngles;
        Add(go, t => go.transform.localEulerAngles = Vector3.Lerp(start, to, t), delayTime, time, interp, repeatType, repeatCount, callBack, parameter);
    }

    public static void Scale(GameObject go, Vector3? from, Vector3 to, float time = 0.5f, InterpType interp = InterpType.Default, bool isIgnoreTimeScale = false, RepeatType repeatType = RepeatType.Once)
    {
        Vector3 start = from ?? go.transform.localScale;
        Add(go, t => go.transform.localScale = Vector3.Lerp(start, to, t), 0f, time, interp, repeatType, -1, null, null);
    }

    /// <summary>
    /// Fades the alpha of the object's graphics (and its children's, with isChild).
    /// </summary>
    public static void UguiAlpha(GameObject go, float? from, float to, float time = 0.5f, float delayTime = 0f, InterpType interp = InterpType.Default, bool isChild = true, bool isIgnoreTimeScale = false, RepeatType repeatType = RepeatType.Once)
    {
        List<Graphic> graphics = new List<Graphic>();
        CollectGraphics(go.transform, isChild, graphics);
        float start = from ?? (graphics.Count > 0 ? graphics[0].alpha : 1f);
        Add(go, t => graphics.ForEach(g => g.alpha = Mathf.Lerp(start, to, t)), delayTime, time, interp, repeatType, -1, null, null);
    }

    /// <summary>
    /// Moves a UI element (its anchored position is its local position here).
    /// </summary>
    public static void UguiMove(GameObject go, Vector3? from, Vector3 to, float time = 0.5f, float delayTime = 0f, InterpType interp = InterpType.Default, bool isIgnoreTimeScale = false, RepeatType repeatType = RepeatType.Once, int repeatCount = -1, AnimCallBack callBack = null)
    {
        Move(go, from, to, delayTime, time, true, interp, false, repeatType, repeatCount, callBack);
    }

    public static void StopAnim(GameObject go, bool isCallBack = false)
    {
        foreach (Anim anim in s_anims.FindAll(a => a.go == go))
        {
            s_anims.Remove(anim);
            if (isCallBack && anim.callBack != null)
            {
                anim.callBack(anim.parameter);
            }
        }
    }

    internal static void Tick()
    {
        foreach (Anim anim in s_anims.ToArray())
        {
            if (!s_anims.Contains(anim))
            {
                continue;
            }
            anim.elapsed += Time.deltaTime;
            if (anim.elapsed < anim.delayTime)
            {
                continue;
            }
            float progress = anim.time > 0f ? (anim.elapsed - anim.delayTime) / anim.time : 1f;
            int cycles = (int)Math.Floor(progress);
            bool done = anim.repeatType == RepeatType.Once ? progress >= 1f : anim.repeatCount > 0 && cycles >= anim.repeatCount;
            float t;
            if (anim.repeatType == RepeatType.Once || done)
            {
                t = anim.repeatType == RepeatType.PingPang && anim.repeatCount % 2 == 0 ? 0f : 1f;
            }
            else
            {
                t = progress - cycles;
                if (anim.repeatType == RepeatType.PingPang && cycles % 2 == 1)
                {
                    t = 1f - t;
                }
            }
            anim.apply(anim.interp == InterpType.InCubic ? t * t * t : t);
            if (done)
            {
                s_anims.Remove(anim);
                if (anim.callBack != null)
                {
                    anim.callBack(anim.parameter);
                }
            }
        }
    }

    private static void Add(GameObject go, Action<float> apply, float delayTime, float time, InterpType interp, RepeatType repeatType, int repeatCount, AnimCallBack callBack, object[] parameter)
    {
        FrameworkTicker.Ensure();
        s_anims.Add(new Anim { go = go, apply = apply, delayTime = delayTime, time = time, interp = interp, repeatType = repeatType, repeatCount = repeatCount, callBack = callBack, parameter = parameter ?? new object[0] });
    }

    private static void CollectGraphics(Transform transform, bool isChild, List<Graphic> graphics)
    {
        Graphic graphic = transform.GetComponent<Graphic>();
        if (graphic != null)
        {
            graphics.Add(graphic);
        }
        for (int i = 0; isChild && i < transform.childCount; i++)
        {
            CollectGraphics(transform.GetChild(i), true, graphics);
        }
    }
}
