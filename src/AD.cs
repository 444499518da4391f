using UnityEngine;

/// <summary>
/// 广告事件
/// </summary>
public class AD
{
    /// <summary>
    /// 添加金币
    /// </summary>
    public static int V_SkinAddGold = 100;
    /// <summary>
    /// 复活
    /// </summary>
    public static int V_Relife = 200;
    /// <summary>
    /// 免费拿鲨克
    /// </summary>
    public static int V_FreeTry = 300;
    /// <summary>
    /// 3pep金币
    /// </summary>
    public static int V_DB_Gold = 400;

    public static Enums.AD AType;

    public static bool isVideoPlaying;
    public static int currADid;

    public AD()
    {
        
    }

    /// <summary>
    /// 播放视频广告
    /// </summary>
    public static void PlayVideo(int id, Enums.AD type)
    {
        if (isVideoPlaying)
            return;

        currADid = id;
        isVideoPlaying = true;
        AType = type;
        // Completion runs at once, so the reward event fires and the playing flag clears before
        // this method returns.
        VideoPlayComplete();
    } 
    /// <summary>
    /// 视频广告是否准备好
    /// </summary>
    public static bool CanPlayVideo()
    {
        bool b = true;
        // Depends only on the playing flag, since b is always true.
        return b && !isVideoPlaying;
    }
    /// <summary>
    /// 播放视频广告失败时的反馈
    /// </summary>
    public static void VideoPlayFaild()
    {
        isVideoPlaying = false;
    }

    /// <summary>
    /// 视频社广告播放完成
    /// </summary>
    public static void VideoPlayComplete()
    {
        // Cleared before dispatch so a handler can start another video.
        isVideoPlaying = false;
        GlobalEvent.DispatchEvent(AType, currADid);
    }

    /// <summary>
    /// 播放插页广告
    /// </summary>
    public static void PlayInterstitial(int id, Enums.AD type)
    {
        // Shares the fields read by video completion, so whichever play call came last decides
        // what gets dispatched.
        AType = type;
        currADid = id;
    }
    public static void InterstitialComplete()
    {
        GlobalEvent.DispatchEvent(AType, currADid);
    }

    /// <summary>
    /// banner广告
    /// </summary>
    public static void ShowBanner()
    {
    }
    public static void HideBanner()
    {
    }
}
