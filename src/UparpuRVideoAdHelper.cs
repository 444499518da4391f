/*
 * Wraps the UpArpu rewarded-video SDK for four placements and routes each close event back to the
 * caller's FinishFun. baseShowRVideo stores the callback in finishFun_hashMap under the placement
 * id before showing. UparpuRvideoListener looks the callback up by the id the SDK reports on
 * close, passes isReward to it, and reloads that placement. initAllReVideo registers the one
 * listener and preloads all four placements, readiness checks also start a load when nothing is
 * cached, and failed loads retry up to a per-placement limit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UpArpuAds.Api;
public class UparpuRVideoAdHelper
{
    /// <summary>
    /// 不要直接挣改，否则会报错。
    /// 点击回调事件
    /// </summary>
    /// <param name="isReward">是否是奖励</param>
    public delegate void FinishFun(bool isReward);
    /// <summary>
    /// Holds one pending callback per placement id. An entry is not removed after it is invoked;
    /// the next show for the same id replaces it.
    /// </summary>
    public static Dictionary<string, FinishFun> finishFun_hashMap = new Dictionary<string, FinishFun>();
    /// <summary>
    /// 监听
    /// </summary>
    public static UparpuRvideoListener uparpuRvideoListener;
    /// <summary>需要测试广告修改广告位ID
    /// 复活激励广告位(底部)
    /// </summary>
    public static string back2lifeRVid = "YOUR_BACK2LIFE_RV_PLACEMENT_ID";
    /// <summary>
    /// 获取金币激励视频(底部)
    /// </summary>
    public static string getCoinRVid = "YOUR_GET_COIN_RV_PLACEMENT_ID";
    /// <summary>
    /// 双倍金币激励视频(底部)
    /// </summary>
    public static string doubleCoinRVid = "YOUR_DOUBLE_COIN_RV_PLACEMENT_ID";
    /// <summary>
    /// 试用皮肤位激励视频(底部)
    /// </summary>
    public static string trySkinRVid = "YOUR_TRY_SKIN_RV_PLACEMENT_ID";



    /// <summary>
    /// 激励是否可以播放
    /// </summary>
    /// <param name="rvid"></param>
    /// <returns></returns>
    public static bool baseIsRVReady(string rvid)
    {
        // A readiness check has a side effect: when the result is false, it requests a load so a
        // later check can succeed.
        bool ready = UpArpuRewardedVideo.Instance.hasAdReady(rvid);
        Debug.Log("baseIsRVReady(" + rvid + ") : " + ready);

        if (!ready)
        {
            baseLoadRVideo(rvid);
        }
        return ready;
    }

    /// <summary>
    /// 加载广告
    /// </summary>
    /// <param name="rvid"></param>
    public static void baseLoadRVideo(string rvid)
    {
        Debug.Log("load rv id: " + rvid);

        // Unlike the interstitial baseLoadInterByID, there is no cache check before this request.
        UpArpuRewardedVideo.Instance.loadVideoAd(rvid, null);
    }
    /// <summary>
    /// 播放广告
    /// </summary>
    /// <param name="rvid"></param>
    public static void baseShowRVideo(string rvid, FinishFun finishFun)
    {
        Debug.Log("show222 rv id: " + rvid + " (finishFun is null ?=" + (finishFun == null) + "）");
        // The remove-then-Add pair is needed because Dictionary.Add throws on a duplicate key; the
        // net effect is a replace.
        if (finishFun_hashMap.ContainsKey(rvid))
        {
            finishFun_hashMap.Remove(rvid);
        }
        finishFun_hashMap.Add(rvid, finishFun);
        Debug.Log("show rv id: " + rvid);

        // There is no readiness check here. The stored callback runs only when the SDK reports a
        // close for this id.
        UpArpuRewardedVideo.Instance.showAd(rvid);
    }

    /// <summary>
    /// 复活广告是否可以
    /// </summary>
    /// <returns></returns>
    public static bool isBack2lifeRVReady()
    {
        Debug.Log("load 获取复活AD");
        return baseIsRVReady(back2lifeRVid);
    }


    /// <summary>
    /// 加载复活广告
    /// </summary>
    public static void loadBack2lifeRVideo()
    {
        Debug.Log("load 获取复活AD");
        baseLoadRVideo(back2lifeRVid);
    }


    public static void showBack2lifeRVideo(FinishFun finishFun)
    {
        int stageid = GameModel.GetBigStageId();
        Debug.Log("show 获取复活AD -当前大关:" + stageid);
        // The current big stage is saved under isshowlastrv before showing. showDoubleCoinRVideo
        // writes the same key, so it holds the stage of whichever of the two ran last.
        PlayerPrefs.SetInt("isshowlastrv", stageid);
        PlayerPrefs.Save();
        baseShowRVideo(back2lifeRVid, finishFun);
    }


    /// <summary>
    /// 获取金币广告是否可以
    /// </summary>
    /// <returns></returns>
    public static bool isGetCoinRVReady()
    {
        Debug.Log("load 获取金币AD");
        return baseIsRVReady(getCoinRVid);
    }


    /// <summary>
    /// 初始化获取金币广告
    /// </summary>
    public static void loadGetCoinRVideo()
    {
        Debug.Log("load 获取金币AD");
        baseLoadRVideo(getCoinRVid);
    }


    /// <summary>
    /// 播放获取金币广告
    /// </summary>
    /// <param name="finishFun"></param>
    public static void showGetCoinRVideo(FinishFun finishFun)
    {
        Debug.Log("show 获取金币AD");
        baseShowRVideo(getCoinRVid, finishFun);
    }
    /// <summary>
    /// 获取双倍金币广告是否准备好
    /// </summary>
    /// <returns></returns>
    public static bool isDoubleCoinRVReady()
    {
        Debug.Log("load 获取双倍金币AD");
        return baseIsRVReady(doubleCoinRVid);
    }

    /// <summary>
    /// 加载获取双倍金币广告
    /// </summary>
    public static void loadDoubleCoinRVideo()
    {
        Debug.Log("load 获取双倍金币AD");
        baseLoadRVideo(doubleCoinRVid);
    }


    public static void showDoubleCoinRVideo(FinishFun finishFun)
    {
        int stageid = GameModel.GetBigStageId();
        Debug.Log("show 获取双倍金币AD -当前大关:" + stageid);
        PlayerPrefs.SetInt("isshowlastrv", stageid);
        PlayerPrefs.Save();
        baseShowRVideo(doubleCoinRVid, finishFun);
    }
    /// <summary>
    /// 获取试用皮肤是否准备好
    /// </summary>
    /// <returns></returns>
    public static bool isTrySkinRVReady()
    {
        Debug.Log("isTrySkinRVReady 获取试用皮肤AD");
        return baseIsRVReady(trySkinRVid);
    }
    public static void loadTrySkinRVideo()
    {
        Debug.Log("load 获取试用皮肤AD");
        baseLoadRVideo(trySkinRVid);
    }


    public static void showTrySkinRVideo(FinishFun finishFun)
    {
        Debug.Log("show 获取试用皮肤AD");
        baseShowRVideo(trySkinRVid, finishFun);
    }


    /// <summary>
    /// 初始化所有资源
    /// </summary>
    public static void initAllReVideo()
    {
        // The listener is created once and reused. Setting it before the loads means their results
        // reach it.
        if (uparpuRvideoListener == null)
        {
            uparpuRvideoListener = new UparpuRvideoListener();
        }
        UpArpuRewardedVideo.Instance.setListener(uparpuRvideoListener);
        loadBack2lifeRVideo();
        loadGetCoinRVideo();
        loadDoubleCoinRVideo();
        loadTrySkinRVideo();

    }

}




public class UparpuRvideoListener : UpArpuRewardedVideoListener
{
    /// <summary>
    /// Consecutive load failures per placement id, with the same limit as the interstitial
    /// listener.
    /// </summary>
    private Dictionary<string, int> requesttime_error = new Dictionary<string, int>();
    public void onRewardedVideoAdLoaded(string unitId)
    {
        Debug.Log("onRewardedVideoAdLoaded --" + unitId);
        requesttime_error[unitId] = 0;
    }

    public void onRewardedVideoAdLoadFail(string unitId, string code, string message)
    {
        Debug.LogError("onRewardedVideoAdLoaded --" + unitId + " message :" + message);
        int tries;
        requesttime_error.TryGetValue(unitId, out tries);
        // This allows 21 immediate retries per placement. A successful load resets the counter to
        // 0.
        if (tries > 20) return;//超过20次强制不在继续请求
        requesttime_error[unitId] = tries + 1;
        UparpuRVideoAdHelper.baseLoadRVideo(unitId);
    }

    public void onRewardedVideoAdPlayClicked(string unitId)
    {
        Debug.Log("onRewardedVideoAdPlayClicked --" + unitId);

    }

    public void onRewardedVideoAdPlayClosed(string unitId, bool isReward)
    {
        Debug.Log("onRewardedVideoAdPlayClosed --" + unitId);
        UparpuRVideoAdHelper.FinishFun finishFun;
        // The callback runs only if this id has an entry. isReward is passed through unchanged, so
        // the caller decides whether to grant anything.
        if (UparpuRVideoAdHelper.finishFun_hashMap.TryGetValue(unitId, out finishFun))
        {
            Debug.Log("finishFun --" + unitId);
            finishFun(isReward);
        }

        // The placement is reloaded after every close, whatever the reward outcome and whether or
        // not a callback was found.
        UparpuRVideoAdHelper.baseLoadRVideo(unitId);
    }

    public void onRewardedVideoAdPlayEnd(string unitId)
    {
        Debug.Log("onRewardedVideoAdPlayEnd --" + unitId);
    }

    public void onRewardedVideoAdPlayFail(string unitId, string code, string message)
    {
        Debug.LogError("onRewardedVideoAdPlayFail --" + unitId + " message :" + message);
    }

    public void onRewardedVideoAdPlayStart(string unitId)
    {
        Debug.Log("onRewardedVideoAdPlayStart --" + unitId);
    }
}
