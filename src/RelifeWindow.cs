/*
 * Shows a countdown screen offering a rewarded video. OnOpen reads the countdown length from
 * config, resets the timer state, subscribes to the V_Relife ad event and fills the labels. It
 * also reveals the decline button after two seconds. Update drains the img_clock ring and ticks
 * txt_clock_num down until it reaches zero. At zero it hides the video button and the clock and
 * sets the background for the current stage. The video button plays a rewarded video whose
 * callback starts a second video tied to V_Relife, and that event closes the window and dispatches
 * ADRelife. Declining closes it and dispatches Restart.
 */
using GameAnalyticsSDK;
using UnityEngine.UI;

public class RelifeWindow : UIWindowBase
{
    /// <summary>
    /// Countdown length from config; it stays -1 until OnOpen runs, which keeps Update idle.
    /// </summary>
    private int clockcfg = -1;
    /// <summary>
    /// Set once the player declines or the countdown ends, so the end-of-countdown work runs at
    /// most once.
    /// </summary>
    private bool isover;
    private Image circl;
    /// <summary>
    /// Gates Update; it is cleared on decline and at zero, and flipped by Btn_videoAD.
    /// </summary>
    private bool isclock;
    /// <summary>
    /// Accumulates progress toward the next whole tick of the count.
    /// </summary>
    private float amout;
    /// <summary>
    /// Remaining whole count shown in txt_clock_num.
    /// </summary>
    private int clock = -1;
    private bool isShowNative;

    public RelifeWindow()
    {
    }

    public void OnEnable()
    {
        // Reports a continue_window design event to GameAnalytics.
        GameAnalytics.NewDesignEvent("continue_window");
    }

    public override void OnClose()
    {
        GlobalEvent.RemoveEvent(Enums.AD.V_Relife, this.AD_Relife);
    }

    public override void OnOpen()
    {
        this.circl = null;
        this.isover = false;
        this.isclock = true;
        // Both start from the same configured value; clockcfg stays fixed while clock counts down.
        this.clockcfg = PlayerModel.GetOtherCfgItem("countdown").GetInt("value");
        this.clock = PlayerModel.GetOtherCfgItem("countdown").GetInt("value");
        this.amout = 0.0f;
        this.SetActive("btn_use", true);
        this.SetActive("lay_clock", true);
        GlobalEvent.AddEvent(Enums.AD.V_Relife, this.AD_Relife);
        this.circl = this.GetImage("img_clock");
        this.circl.fillAmount = 1f;
        this.AddOnClickListener("btn_use", this.Btn_videoAD);
        this.AddOnClickListener("btn_no", this.Btn_no);
        // Hidden for two seconds; the delayed call at the end of OnOpen shows it again.
        this.SetActive("btn_no", false);
        LanStrInfo lanLevel = LanguageManager.GetLan(1003);
        LanStrInfo lanPass = LanguageManager.GetLan(1007);
        LanStrInfo lanScore = LanguageManager.GetLan(1004);
        LanStrInfo lanBest = LanguageManager.GetLan(1005);
        LanStrInfo lanAd = LanguageManager.GetLan(1010);
        LanStrInfo lanTips = LanguageManager.GetLan(1011);
        this.SetText("txt_level", string.Format(lanLevel.str, GameModel.GetBigStageId()));
        this.SetText("txt_coin", string.Format("{0}", PlayerModel.GetGold()));
        this.SetText("txt_clock_num", string.Format("{0}", this.clock));
        // Here % is appended after formatting, and the value is CCGame's coin percentage.
        this.SetText("txt_pass", string.Format(lanPass.str, CCGame.GetInstence().GetCoinPer()) + "%");
        this.SetText("txt_score_num", string.Format("{0}", CCGame.GetInstence().GetScore()));
        this.SetText("txt_best_num", string.Format("{0}", GameModel.GetMaxScore()));
        this.SetText("txt_score", lanScore.str);
        this.SetText("txt_best", lanBest.str);
        this.SetText("txt_ad", lanAd.str);
        this.SetText("txt_tips", lanTips.str);
        // All labels use the font of the first language entry.
        this.GetText("txt_level").font = lanLevel.the_font;
        this.GetText("txt_coin").font = lanLevel.the_font;
        this.GetText("txt_clock_num").font = lanLevel.the_font;
        this.GetText("txt_pass").font = lanLevel.the_font;
        this.GetText("txt_score_num").font = lanLevel.the_font;
        this.GetText("txt_best_num").font = lanLevel.the_font;
        this.GetText("txt_score").font = lanLevel.the_font;
        this.GetText("txt_best").font = lanLevel.the_font;
        this.GetText("txt_ad").font = lanLevel.the_font;
        this.GetText("txt_tips").font = lanLevel.the_font;
        Timer.DelayCallBack(2f, t => this.SetActive("btn_no", true));
    }

    private void AD_Relife(object[] args)
    {
        // Handler for the V_Relife event; the window closes before ADRelife is dispatched to other
        // listeners.
        UIManager.CloseUIWindow<RelifeWindow>();
        GlobalEvent.DispatchEvent(Enums.Game.ADRelife);
    }

    private void Btn_no(InputUIOnClickEvent inputEvent)
    {
        UnityEngine.Debug.Log("放弃-------->");
        // Stopping the clock and marking the window over keeps Update's end branch from running
        // after a decline.
        this.isShowNative = false;
        this.isclock = false;
        this.isover = true;
        // An interstitial is shown only if one is ready; the close and restart happen either way.
        if (UparpuInterAdHelper.isEndBalanceInterReady())
            UparpuInterAdHelper.showEndBalanceInterAD();
        UIManager.CloseUIWindow<RelifeWindow>();
        GlobalEvent.DispatchEvent(Enums.Game.Restart);
    }

    /// <summary>
    /// Rewarded-video callback. When isRv is true, it waits 0.1 s and plays ad 102 with the
    /// V_Relife event id, whose handler AD_Relife closes the window; when false, the window stays
    /// open.
    /// </summary>
    public void onVideoEnd(bool isRv)
    {
        UnityEngine.Debug.Log("复活激励：" + isRv.ToString());
        Timer.DelayCallBack(0.1f, d =>
        {
            if (!isRv)
                return;
            AD.PlayVideo(102, Enums.AD.V_Relife);
        });
    }

    private void Btn_videoAD(InputUIOnClickEvent inputEvent)
    {
        UnityEngine.Debug.Log("选择复活");
        // If showing the video throws, the method returns early and the countdown keeps its
        // current state.
        try
        {
            UparpuRVideoAdHelper.showBack2lifeRVideo(new UparpuRVideoAdHelper.FinishFun(this.onVideoEnd));
            GameAnalytics.NewDesignEvent("continue_window_click");
            GameAnalytics.NewDesignEvent("ads_dv_continue");
        }
        catch (System.Exception)
        {
            return;
        }
        // Toggles rather than sets, so a first tap pauses the countdown and a second tap resumes
        // it.
        this.isclock = !this.isclock;
    }

    public void Update()
    {
        // Does nothing before OnOpen (clockcfg is -1) or while paused.
        if (this.clockcfg == -1 || !this.isclock)
            return;
        // Both the ring and amout move by deltaTime/clockcfg per frame. With clockcfg 5 the ring
        // empties in about 5 s, and amout reaches 1/5, one tick, after about 1 s.
        this.circl.fillAmount -= 1f / this.clockcfg * UnityEngine.Time.deltaTime;
        this.amout += 1f / this.clockcfg * UnityEngine.Time.deltaTime;
        if (this.amout < 1.0 / this.clockcfg)
            return;
        // With clockcfg 5 the label shows 4, 3, 2 and 1; on the fifth tick clock reaches 0 and the
        // branch below runs.
        --this.clock;
        if (this.clock >= 1)
        {
            this.amout = 0.0f;
            this.SetText("txt_clock_num", string.Format("{0}", this.clock));
        }
        else
        {
            this.isclock = false;
            if (this.isover)
                return;
            this.SetActive("btn_use", false);
            this.SetActive("lay_clock", false);
            this.isover = true;
            UnityEngine.Debug.LogError("倒计时结束 显示失败的NATIVE 广告 或者LOGO--->");
            UnityEngine.Debug.LogError("show LOGO--->");
            // Scans every level_config row and takes the bg_png of the row whose level_id matches
            // the current stage, without .png. If several rows match, the last one scanned wins;
            // if none match, bg-USA is used.
            DataTable dataTable = DataManager.ReGetData("level_config");
            int bigStageId = GameModel.GetBigStageId();
            string bgname = "bg-USA";
            foreach (string key in dataTable.Keys)
            {
                SingleData lineFromKey = dataTable.GetLineFromKey(key.ToString());
                if (lineFromKey.GetInt("level_id") == bigStageId)
                    bgname = lineFromKey.GetString("bg_png").Replace(".png", string.Empty);
            }
            UGUITool.set_icon(this.GetImage("bg_img"), bgname, false);
        }
    }
}
