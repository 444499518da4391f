/*
 * Triggers the device's default vibration only while the static isonvibrate switch is true.
 */
using UnityEngine;

/// <summary>
/// 震动 设置里关掉时不震
/// </summary>
public class VibrateTool
{
    public static bool isonvibrate = true;

    public static void Play(long milliseconds)
    {
        if (isonvibrate)
        {
            Handheld.Vibrate();
        }
    }
}
