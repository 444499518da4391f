/*
 * Wraps the UpArpu interstitial SDK for three placements: splash, end-of-level balance and round.
 * Each show method checks the SDK cache and either hands the placement to baseShowInterByID or
 * starts a load, so a show that finds nothing cached displays nothing now. baseShowInterByID
 * applies a frequency cap stored in PlayerPrefs before asking the SDK to show. initAllInterAd
 * registers the single UparpuInterListener, which reloads a placement after it closes and retries
 * failed loads with a per-placement counter; until it runs, closes and failures trigger no reload.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;
using UpArpuAds.Api;

public class UparpuInterAdHelper
{
    /// <summary>
    ///  需要测试广告修改广告位ID
    /// </summary>
    /// 页面开屏广告
    public static string splashInterID = "YOUR_SPLASH_INTER_PLACEMENT_ID";
    //结算广告位id
    public static string endBalanceInterID = "YOUR_END_BALANCE_INTER_PLACEMENT_ID";
    //关卡广告位id
    public static string roundInterID = "YOUR_ROUND_INTER_PLACEMENT_ID";

    /// <summary>
    /// 监听器
    /// </summary>
    private static UparpuInterListener uparpuInterListener;
    /// <summary>
    /// 是否结算插屏显示中，避免通过暂停弹出游戏页面去掉，用此标记显示中
    /// </summary>
    public static bool isEndBalanceInterShow = false;


    /// <summary>
    /// 展示开屏广告
    /// </summary>
    public static void showSplashInterAD()
    {
        Debug.Log("show 开屏AD");
        // A cached ad goes to the capped show path. Otherwise control falls to loadSplashInterAD,
        // which only logs and sends no request to the SDK.
        if (UpArpuInterstitialAd.Instance.hasInterstitialAdReady(splashInterID))
        {
            // The design event fires as soon as an ad is ready, before the frequency cap in
            // baseShowInterByID, so it also counts attempts the cap then suppresses.
            GameAnalytics.NewDesignEvent("ads_interstital_start");
            baseShowInterByID(splashInterID);
        }
        else
        {
            loadSplashInterAD();
        }
    }

    /// <summary>
    /// 加载开屏广告
    /// </summary>
    public static void loadSplashInterAD()
    {
        Debug.Log("load 开屏AD");
    }

    /// <summary>
    /// 展示结算广告
    /// </summary>
    public static void showEndBalanceInterAD()
    {
        Debug.Log("show 结算AD");
        if (UpArpuInterstitialAd.Instance.hasInterstitialAdReady(endBalanceInterID))
        {
            GameAnalytics.NewDesignEvent("ads_interstital_win");
            baseShowInterByID(endBalanceInterID);
        }
        else
        {
            loadEndBalanceInterAD();
        }
    }

    /// <summary>
    /// 加载结算广告
    /// </summary>
    public static void loadEndBalanceInterAD()
    {
        Debug.Log("load 结算AD");
        baseLoadInterByID(endBalanceInterID);
    }


    /// <summary>
    /// 结算广告是否准备好
    /// </summary>
    /// <returns></returns>
    public static bool isEndBalanceInterReady()
    {

        // This is a pure query: unlike the show methods, it starts no load when nothing is cached.
        return UpArpuInterstitialAd.Instance.hasInterstitialAdReady(endBalanceInterID);
    }
    /// <summary>
    /// 关卡广告是否准备好
    /// </summary>
    /// <returns></returns>
    public static bool isRoundInterReady()
    {

        return UpArpuInterstitialAd.Instance.hasInterstitialAdReady(roundInterID);
    }

    /// <summary>
    /// 展示关卡广告
    /// </summary>
    public static void showRoundInterAd()
    {
        Debug.Log("show 关卡AD");
        if (UpArpuInterstitialAd.Instance.hasInterstitialAdReady(roundInterID))
        {
            GameAnalytics.NewDesignEvent("ads_interstital_island");
            baseShowInterByID(roundInterID);
        }
        else
        {
            loadRoundInterAd();
        }
    }

    /// <summary>
    /// Shows interid only if more than 30 seconds have passed since the last show through this
    /// method and the current big stage differs from the one saved at that show. Both values sit
    /// under fixed PlayerPrefs keys shared by every placement, so a splash or end-balance show also
    /// holds back a round show.
    /// </summary>
    public static void baseShowInterByID(string interid)
    {
        int stageid = GameModel.GetSmallStageId();//小
        int bigstageid = GameModel.GetBigStageId();//大
        Debug.Log("小关继续 尝试触发广告(关卡广告)(" + bigstageid + ")(" + stageid + ")");
        string key_lastshowtime = "showRoundInterAd";
        // The time is kept as a decimal string because PlayerPrefs has no long setter. A missing
        // key reads as 0, so the first show always passes the interval test.
        long lastshowtime = PlayerPrefs.HasKey(key_lastshowtime) ? long.Parse(PlayerPrefs.GetString(key_lastshowtime)) : 0;
        string key_bigstageid = "showadbiglevel";
        // This reads as -1 when absent, so the stage test passes unless GameModel returns -1.
        long val_bigstageid = PlayerPrefs.HasKey(key_bigstageid) ? PlayerPrefs.GetInt(key_bigstageid) : -1;
        long nowtime_tamp = System.DateTime.Now.Ticks;
        System.DateTime dt_1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        // Ticks are 100 ns units, so dividing by 10000 gives milliseconds since the DateTime built
        // above. DateTime.Now makes this local time, the same unit and basis as the stored value.
        long nowtime_tamp_midm = (nowtime_tamp - dt_1970.Ticks) / 10000;   //除10000调整为13位      
        // For a stored value of 1,000,000 ms, a current time of 1,045,000 gives 45 s and passes,
        // while 1,020,000 gives 20 s and fails. A negative gap, as after the device clock moves
        // back, is also allowed, so a future stored time cannot block ads.
        long notshowtime = (nowtime_tamp_midm - lastshowtime) / 1000;
        Debug.LogWarning("尝试显示关卡广告 " + nowtime_tamp_midm + ",,,,," + lastshowtime + " 间隔（" + notshowtime + "s）");
        bool canshow = false;
        if (notshowtime > 30 || notshowtime < 0)//n秒后在显示
        {
            Debug.LogWarning("间隔时间满足 ");
            canshow = true;
        }
        // This runs after the interval test and overrides it: the same big stage blocks a show
        // even after a long gap.
        if (val_bigstageid == bigstageid)
        {//小关显示过的大关卡不在显示
            Debug.LogWarning("大关卡展示过，不在展示 ");
            canshow = false;
        }
        // When blocked, nothing else happens: no load is started and no listener callback follows.
        if (canshow)
        {
            // The time and stage are saved before showInterstitialAd, so the cap counts the
            // attempt even if the SDK then fails to show.
            PlayerPrefs.SetString(key_lastshowtime, nowtime_tamp_midm.ToString());//更新最后更新时间
            PlayerPrefs.SetInt(key_bigstageid, bigstageid);//更新大关卡id
            PlayerPrefs.Save();
            UpArpuInterstitialAd.Instance.showInterstitialAd(interid);
        }

    }

    /// <summary>
    /// 根据广告id加载广告
    /// </summary>
    /// <param name="interid"></param> 
    public static void baseLoadInterByID(string interid)
    {
        Debug.Log("load AD " + interid);
        // This skips a second request when the SDK already holds an ad for this id.
        if (UpArpuInterstitialAd.Instance.hasInterstitialAdReady(interid))
        {
            Debug.Log("load by cached ");
        }
        else
        {
            UpArpuInterstitialAd.Instance.loadInterstitialAd(interid, null);
        }
    }

    /// <summary>
    /// 加载关卡
    /// </summary>
    public static void loadRoundInterAd()
    {
        Debug.Log("load 关卡AD");
        baseLoadInterByID(roundInterID);
    }

    /// <summary>
    /// 开始所有
    /// </summary>

    public static void initAllInterAd()
    {
        // The listener is created once and reused on repeated init, and setListener is called on
        // every init.
        if (uparpuInterListener == null)
        {
            uparpuInterListener = new UparpuInterListener();
        }
        UpArpuInterstitialAd.Instance.setListener(uparpuInterListener);
        // Only the round and end-balance placements are preloaded here; splash is not.
        loadRoundInterAd();
        loadEndBalanceInterAD();
    }


}


public class UparpuInterListener : UpArpuInterstitialAdListener
{
    /// <summary>
    /// Counts consecutive load failures per placement id; a successful load resets the count to 0.
    /// </summary>
    private Dictionary<string, int> requesttime_error = new Dictionary<string, int>();

    public void onInterstitialAdClick(string unitId)
    {
        Debug.Log("onInterstitialAdClick--->" + unitId);
    }

    public void onInterstitialAdClose(string unitId)
    {
        Debug.Log("onInterstitialAdClose--->" + unitId);
        // The closed placement is reloaded at once, using the id the SDK reports, so the next show
        // can find a cached ad.
        UparpuInterAdHelper.baseLoadInterByID(unitId);
    }

    public void onInterstitialAdEndPlayingVideo(string unitId)
    {
        Debug.Log("onInterstitialAdEndPlayingVideo--->" + unitId);

    }

    public void onInterstitialAdFailedToPlayVideo(string unitId, string code, string message)
    {
        Debug.LogError("onInterstitialAdFailedToPlayVideo--->" + unitId + "code:" + code + " msg:" + message);

    }

    public void onInterstitialAdFailedToShow(string unitId)
    {
        Debug.LogError("onInterstitialAdFailedToShow--->" + unitId);
    }

    public void onInterstitialAdLoad(string unitId)
    {
        Debug.LogError("onInterstitialAdLoad--->" + unitId);
        requesttime_error[unitId] = 0;
    }

    public void onInterstitialAdLoadFail(string unitId, string code, string message)
    {
        Debug.LogError("onInterstitialAdFailedToPlayVideo--->" + unitId + "code:" + code + " msg:" + message);
        int tries;
        requesttime_error.TryGetValue(unitId, out tries);
        // TryGetValue leaves tries at 0 for an unseen id. Failures 1 to 21 store counts 1 to 21
        // and each retries, so the 22nd consecutive failure stops retrying until a load succeeds
        // and resets the count.
        if (tries > 20) return;//超过20次强制不在继续请求
        requesttime_error[unitId] = tries + 1;
        // The retry is immediate, with no delay between attempts.
        UparpuInterAdHelper.baseLoadInterByID(unitId);
    }

    public void onInterstitialAdShow(string unitId)
    {
        Debug.LogError("onInterstitialAdShow--->" + unitId);
    }

    public void onInterstitialAdStartPlayingVideo(string unitId)
    {
        Debug.LogError("onInterstitialAdStartPlayingVideo--->" + unitId);
    }
}
