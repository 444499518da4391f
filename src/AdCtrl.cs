/// <summary>
/// 广告控制 创建时初始化激励视频和插屏
/// </summary>
public class AdCtrl
{
    /// <summary>
    /// The first call builds the one instance, whose constructor sets up the ad helpers; later
    /// calls return that same instance.
    /// </summary>
    private static AdCtrl _inst;

    public static AdCtrl getIntacne()
    {
        if (_inst == null)
        {
            _inst = new AdCtrl();
        }
        return _inst;
    }

    private AdCtrl()
    {
        UparpuRVideoAdHelper.initAllReVideo();
        UparpuInterAdHelper.initAllInterAd();
    }

    public void UpdateBanner()
    {
        AD.ShowBanner();
    }
}
