/*
 * Forwards ad and game commands from Unity to static methods of one Java class on Android through
 * AndroidJavaClass. Callers reach a shared instance through getInstance. Every Java call goes
 * through getBridge, which creates and caches the Java class handle on first use. Each Java call
 * sits in a try/catch that logs and swallows any exception, so a missing class or method never
 * reaches the caller.
 */
using UnityEngine;

public class UparpuAndroidBridge
{

    /// <summary>
    /// Fully qualified Java class name that every CallStatic targets; getBridge is its only reader.
    /// </summary>
    private static readonly string AndroidBridge = "com.es.common.vivosdkdemo.ad.AdHelper";
    public static UparpuAndroidBridge _instance;
    /// <summary>
    /// Static, so every instance shares it. It stays null while construction keeps failing, so
    /// later calls try again.
    /// </summary>
    private static AndroidJavaClass _AndroidJavaClass;

    public UparpuAndroidBridge()
    {
        Debug.Log("uparpu create");
    }

    #region SDK封装
    public void showRewardedVideo()
    {
        try
        {
            Debug.Log("uparpu showRewardedVideo");
            getBridge().CallStatic("showVideoAd");
        }
        catch (System.Exception)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }

    }

    public bool isRewardedVideoAvailable()
    {
        try
        {
            Debug.Log("uparpu isRewardedVideoAvailable");
            // When the Java side reports no video ready, a load is requested so a later check can
            // find one.
            bool b = getBridge().CallStatic<bool>("isVideoAdReady");
            if (!b)
            {
                getBridge().CallStatic("requestVideoAd");
            }
        }
        catch (System.Exception)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }

        return true;
    }

    public void showInterstitial()
    {
        try
        {
            Debug.Log("uparpu showInterstitial");
            getBridge().CallStatic("requestInterAd");
        }
        catch (System.Exception)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }

    }

    public bool isInterstitialReady()
    {
        Debug.Log("uparpu isInterstitialReady");
        return true;
    }

    /// <summary>
    /// Creates the instance on first access and returns that same object afterwards.
    /// </summary>
    public static UparpuAndroidBridge getInstance
    {
        get
        {
            if (UparpuAndroidBridge._instance == null)
            {
                UparpuAndroidBridge._instance = new UparpuAndroidBridge();
            }
            return UparpuAndroidBridge._instance;
        }
    }

    #endregion

    public void requestVideoAd()
    {
        try
        {
            Debug.Log("uparpu requestVideoAd");
            getBridge().CallStatic("requestVideoAd");
        }
        catch (System.Exception)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }
    }

    /// <summary>
    /// If construction throws, this logs and returns null; the caller's CallStatic then throws
    /// inside its own try block, where it is logged.
    /// </summary>
    private AndroidJavaClass getBridge()
    {
        try
        {
            if (UparpuAndroidBridge._AndroidJavaClass == null)
            {
                UparpuAndroidBridge._AndroidJavaClass = new AndroidJavaClass(UparpuAndroidBridge.AndroidBridge);
            }
        }
        catch (System.Exception)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }

        return UparpuAndroidBridge._AndroidJavaClass;
    }

    public void exitGame()
    {
        try
        {
            Debug.Log("uparpu exitGame");
            getBridge().CallStatic("exitGame");
        }
        catch (System.Exception)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }
    }

    public void showToastMsg()
    {
        try
        {
            Debug.Log("uparpu showToastMsg");
            getBridge().CallStatic("showToastMsg");
        }
        catch (System.Exception)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }

    }
}
