// Stand-in for the UpArpu ad SDK (an ad network, not to be had here). A placement is not ready until it is
// loaded; a load fills it on a later frame and tells the listener; showing plays at once (start, end, closed,
// with the reward for a rewarded video) and empties the placement until the next load. The environment
// variable UPARPU_NO_FILL names placement ids, separated by commas, whose loads never fill: on the frame a fill
// would come, the listener hears that the load failed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UpArpuAds.Api
{
    public interface UpArpuRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string unitId);
        void onRewardedVideoAdLoadFail(string unitId, string code, string message);
        void onRewardedVideoAdPlayStart(string unitId);
        void onRewardedVideoAdPlayEnd(string unitId);
        void onRewardedVideoAdPlayFail(string unitId, string code, string message);
        void onRewardedVideoAdPlayClosed(string unitId, bool isReward);
    }

    public interface UpArpuInterstitialAdListener
    {
        void onInterstitialAdLoad(string unitId);
        void onInterstitialAdLoadFail(string unitId, string code, string message);
        void onInterstitialAdShow(string unitId);
        void onInterstitialAdFailedToShow(string unitId);
        void onInterstitialAdClose(string unitId);
    }

    public class UpArpuRewardedVideo
    {
        public static readonly UpArpuRewardedVideo Instance = new UpArpuRewardedVideo();
        private readonly AdPlacements m_placements = new AdPlacements();
        private UpArpuRewardedVideoListener m_listener;

        public void setListener(UpArpuRewardedVideoListener listener)
        {
            m_listener = listener;
        }

        public void loadVideoAd(string placementId, Dictionary<string, string> extra)
        {
            m_placements.Load(placementId, () => m_listener.onRewardedVideoAdLoaded(placementId),
                () => m_listener.onRewardedVideoAdLoadFail(placementId, AdPlacements.NoFillCode, AdPlacements.NoFillMessage));
        }

        public bool hasAdReady(string placementId)
        {
            return m_placements.IsReady(placementId);
        }

        public void showAd(string placementId)
        {
            if (!m_placements.Take(placementId))
            {
                m_listener.onRewardedVideoAdPlayFail(placementId, "-1", "no ad loaded");
                return;
            }
            Debug.Log("UpArpu: rewarded video " + placementId + " plays");
            // Start, end and closed all come inside this call, and the reward is always given;
            // with the real SDK these arrive while and after the ad plays, and the player may
            // close it early without a reward.
            m_listener.onRewardedVideoAdPlayStart(placementId);
            m_listener.onRewardedVideoAdPlayEnd(placementId);
            m_listener.onRewardedVideoAdPlayClosed(placementId, true);
        }
    }

    public class UpArpuInterstitialAd
    {
        public static readonly UpArpuInterstitialAd Instance = new UpArpuInterstitialAd();
        private readonly AdPlacements m_placements = new AdPlacements();
        private UpArpuInterstitialAdListener m_listener;

        public void setListener(UpArpuInterstitialAdListener listener)
        {
            m_listener = listener;
        }

        public void loadInterstitialAd(string placementId, Dictionary<string, string> extra)
        {
            m_placements.Load(placementId, () => m_listener.onInterstitialAdLoad(placementId),
                () => m_listener.onInterstitialAdLoadFail(placementId, AdPlacements.NoFillCode, AdPlacements.NoFillMessage));
        }

        public bool hasInterstitialAdReady(string placementId)
        {
            return m_placements.IsReady(placementId);
        }

        public void showInterstitialAd(string placementId)
        {
            if (!m_placements.Take(placementId))
            {
                m_listener.onInterstitialAdFailedToShow(placementId);
                return;
            }
            Debug.Log("UpArpu: interstitial " + placementId + " shows");
            m_listener.onInterstitialAdShow(placementId);
            m_listener.onInterstitialAdClose(placementId);
        }
    }

    /// <summary>
    /// Which placements are loaded; loads asked for are filled (or, for a placement named in UPARPU_NO_FILL,
    /// failed) by AdLoader on a later frame.
    /// </summary>
    internal class AdPlacements
    {
        public const string NoFillCode = "3";
        public const string NoFillMessage = "no fill";
        private readonly HashSet<string> m_ready = new HashSet<string>();

        public void Load(string placementId, Action onLoaded, Action onFailed)
        {
            string noFill = Environment.GetEnvironmentVariable("UPARPU_NO_FILL") ?? "";
            if (Array.IndexOf(noFill.Split(','), placementId) >= 0)
            {
                AdLoader.Queue(onFailed);
                return;
            }
            AdLoader.Queue(() =>
            {
                if (m_ready.Add(placementId))
                {
                    onLoaded();
                }
            });
        }

        public bool IsReady(string placementId)
        {
            return m_ready.Contains(placementId);
        }

        public bool Take(string placementId)
        {
            return m_ready.Remove(placementId);
        }
    }

    internal class AdLoader : MonoBehaviour
    {
        private static AdLoader s_instance;
        private readonly List<KeyValuePair<float, Action>> m_queued = new List<KeyValuePair<float, Action>>();

        public static void Queue(Action fill)
        {
            if (s_instance == null)
            {
                s_instance = new GameObject("UpArpuAds").AddComponent<AdLoader>();
            }
            s_instance.m_queued.Add(new KeyValuePair<float, Action>(Time.time, fill));
        }

        // Fills what was asked for before this frame.
        private void Update()
        {
            List<KeyValuePair<float, Action>> due = m_queued.FindAll(q => q.Key < Time.time);
            m_queued.RemoveAll(due.Contains);
            due.ForEach(q => q.Value());
        }
    }
}
