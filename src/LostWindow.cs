/// <summary>
/// Shows the level-failure screen. On open it subscribes to the gold-change and double-gold ad
/// events and fills its labels from the game and player models. It also wires four buttons and
/// plays staggered fade-and-slide animations for its sections. The restart button stays hidden for
/// two seconds and then pulses. Restarting closes the window, dispatches the game restart event,
/// and may open the free-trial window depending on the player's skin state and a daily counter. A
/// finished double-gold ad reaches ADD_DB_Gold, which adds the level gold and then takes the same
/// restart path.
/// </summary>
public class LostWindow : UIWindowBase
{
    /// <summary>
    /// Set to true in OnOpen; nothing in this class sets it back to false.
    /// </summary>
    public bool isOpen;

    public LostWindow()
    {
    }

    public override void OnClose()
    {
        UnityEngine.Debug.Log("失败界面,显示广告");
        // The try/catch keeps an error while unsubscribing from breaking the close; the exception
        // is only logged.
        try
        {
            GlobalEvent.RemoveEvent(Enums.PlayerProperty.ChangeGold, this.Update_PlayerProperty);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError(ex.ToString());
        }
    }

    public override void OnOpen()
    {
        this.isOpen = true;
        // Keeps txt_coin current while the window is open, for example after ADD_DB_Gold changes
        // the gold.
        GlobalEvent.AddEvent(Enums.PlayerProperty.ChangeGold, this.Update_PlayerProperty);
        // Btn_db_gold_ad passes this same event id to AD.PlayVideo, so the reward is handled by
        // ADD_DB_Gold.
        GlobalEvent.AddEvent(Enums.AD.V_DB_Gold, this.ADD_DB_Gold);
        // Shows the bonus the ad grants; a CurrlvGold of 50 renders "+50", and the same value is
        // added in ADD_DB_Gold.
        this.SetText("txt_db_ad", string.Format("+{0}", GameModel.CurrlvGold));
        LanStrInfo lanLevel = LanguageManager.GetLan(1003);
        LanStrInfo lanScore = LanguageManager.GetLan(1004);
        LanStrInfo lanBest = LanguageManager.GetLan(1005);
        LanStrInfo lanAd = LanguageManager.GetLan(1015);
        LanStrInfo lanUnlock = LanguageManager.GetLan(1014);
        LanStrInfo lanTips = LanguageManager.GetLan(1009);
        LanStrInfo lanPass = LanguageManager.GetLan(1007);
        this.SetText("txt_coin", string.Format("{0}", PlayerModel.GetGold()));
        // The first language string is a format pattern whose {0} is filled with the big stage id.
        this.SetText("txt_level", string.Format(lanLevel.str, GameModel.GetBigStageId()));
        this.SetText("txt_score_num", string.Format("{0}", CCGame.GetInstence().GetScore()));
        this.SetText("txt_best_num", string.Format("{0}", GameModel.GetMaxScore()));
        // A literal % is appended to the pattern before formatting, so a pattern ending in {0}
        // with progress 75 ends in "75%".
        this.SetText("txt_pass", string.Format(lanPass.str + "%", GameModel.GetGameProgress()));
        this.SetText("txt_score", lanScore.str);
        this.SetText("txt_best", lanBest.str);
        this.SetText("txt_ad", lanAd.str);
        this.SetText("txt_unlock", lanUnlock.str);
        this.SetText("txt_tips", lanTips.str);
        // All ten labels take the font of the first language entry fetched, so they share one
        // font.
        this.GetText("txt_coin").font = lanLevel.the_font;
        this.GetText("txt_level").font = lanLevel.the_font;
        this.GetText("txt_score_num").font = lanLevel.the_font;
        this.GetText("txt_best_num").font = lanLevel.the_font;
        this.GetText("txt_pass").font = lanLevel.the_font;
        this.GetText("txt_score").font = lanLevel.the_font;
        this.GetText("txt_best").font = lanLevel.the_font;
        this.GetText("txt_ad").font = lanLevel.the_font;
        this.GetText("txt_unlock").font = lanLevel.the_font;
        this.GetText("txt_tips").font = lanLevel.the_font;
        this.AddOnClickListener("btn_no_ad", this.Btn_noAD);
        this.AddOnClickListener("btn_unlock_skin", this.Btn_unlock_skin);
        this.AddOnClickListener("btn_restart", this.Btn_restart);
        this.AddOnClickListener("btn_db_gold_ad", this.Btn_db_gold_ad);
        // UpdateBtns chooses the offer buttons first; restart is then hidden so the delayed call
        // below can reveal it.
        this.UpdateBtns();
        this.SetActive("btn_restart", false);
        // Each section fades in from alpha 0 while sliding 150 units down into place; the
        // durations grow 0.4, 0.5, 0.6 and 0.8 s, so the sections settle one after another.
        AnimSystem.UguiAlpha(this.GetGameObject("lay_ani_head"), 0.0f, 1f, 0.4f);
        AnimSystem.UguiMove(this.GetGameObject("lay_ani_head"), UnityEngine.Vector3.up * 150f, UnityEngine.Vector3.zero, 0.4f);
        AnimSystem.UguiAlpha(this.GetGameObject("lay_ani_score"), 0.0f, 1f, 0.5f);
        AnimSystem.UguiMove(this.GetGameObject("lay_ani_score"), UnityEngine.Vector3.up * 150f, UnityEngine.Vector3.zero, 0.5f);
        AnimSystem.UguiAlpha(this.GetGameObject("lay_ani_ad"), 0.0f, 1f, 0.6f);
        AnimSystem.UguiMove(this.GetGameObject("lay_ani_ad"), UnityEngine.Vector3.up * 150f, UnityEngine.Vector3.zero, 0.6f);
        AnimSystem.UguiAlpha(this.GetGameObject("lay_ani_btn"), 0.0f, 1f, 0.8f);
        AnimSystem.UguiMove(this.GetGameObject("lay_ani_btn"), UnityEngine.Vector3.up * 150f, UnityEngine.Vector3.zero, 0.8f);
        // After two seconds the restart button appears and loops a ping-pong fade between
        // transparent and opaque.
        Timer.DelayCallBack(2f, d =>
        {
            this.SetActive("btn_restart", true);
            AnimSystem.UguiAlpha(this.GetGameObject("btn_restart"), 0.0f, 1f, 0.5f, 0.0f, InterpType.Default, true, false, RepeatType.PingPang);
        });
        // The three offer buttons pulse between 100% and 104% scale in a half-second ping-pong
        // loop, including the ones UpdateBtns hid.
        AnimSystem.Scale(this.GetGameObject("btn_unlock_skin"), UnityEngine.Vector3.one, UnityEngine.Vector3.one * 1.04f, 0.5f, InterpType.Default, false, RepeatType.PingPang);
        AnimSystem.Scale(this.GetGameObject("btn_no_ad"), UnityEngine.Vector3.one, UnityEngine.Vector3.one * 1.04f, 0.5f, InterpType.Default, false, RepeatType.PingPang);
        AnimSystem.Scale(this.GetGameObject("btn_db_gold_ad"), UnityEngine.Vector3.one, UnityEngine.Vector3.one * 1.04f, 0.5f, InterpType.Default, false, RepeatType.PingPang);
        // Reports a level_failure design event to GameAnalytics each time the window opens.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("level_failure");
        this.GetImage("img_logo").enabled = true;
    }

    private void UpdateBtns()
    {
        // Everything is hidden first so only what the check below enables becomes visible; the
        // double-gold button and both rotation effects stay hidden.
        this.SetActive("btn_unlock_skin", false);
        this.SetActive("btn_no_ad", false);
        this.SetActive("btn_db_gold_ad", false);
        this.SetActive("fx_rot", false);
        this.SetActive("fx_rot_line", false);
        // The unlock-skin button shows only when the player has a new skin available.
        if (PlayerModel.HaveNewSkin())
        {
            this.SetActive("btn_unlock_skin", true);
        }
        else
        {
            this.SetActive("btn_no_ad", false);
        }
    }

    /// <summary>
    /// Gold-change handler; args is ignored, and the null default lets it be called without
    /// arguments.
    /// </summary>
    private void Update_PlayerProperty(object[] args = null)
    {
        this.SetText("txt_coin", string.Format("{0}", PlayerModel.GetGold()));
    }

    private void Btn_noAD(InputUIOnClickEvent inputevent)
    {
    }

    /// <summary>
    /// Adds CurrlvGold to the player's gold, then reuses the restart path, which closes this
    /// window.
    /// </summary>
    private void ADD_DB_Gold(object[] args)
    {
        PlayerModel.ChangeGold(GameModel.CurrlvGold);
        this.Btn_restart();
    }

    private void Btn_db_gold_ad(InputUIOnClickEvent inputEvent)
    {
        // The reward is not granted here; it follows from the V_DB_Gold event that OnOpen
        // subscribed to.
        AD.PlayVideo(AD.V_DB_Gold, Enums.AD.V_DB_Gold);
    }

    private void Btn_unlock_skin(InputUIOnClickEvent inputEvent)
    {
        // Opens the skin chooser; this window is not closed.
        UIManager.OpenUIWindow<ChooseSkinWindow>();
    }

    /// <summary>
    /// The null default lets ADD_DB_Gold call this without a click event.
    /// </summary>
    private void Btn_restart(InputUIOnClickEvent inputEvent = null)
    {
        // Closing and the restart dispatch always happen before the free-trial checks.
        UIManager.CloseUIWindow<LostWindow>();
        GlobalEvent.DispatchEvent(Enums.Game.Restart);
        // The free-trial window opens only when the player is not on a trial skin, the daily
        // TryPage count is below 3, and NotHaveSkin is true; a count of 3 returns early.
        bool flag = PlayerModel.isTrySkin();
        bool num1 = PlayerModel.NotHaveSkin();
        int num2 = PlayerModel.Get_DAY_Limit("TryPage");
        if (flag || num2 >= 3)
            return;
        if (!num1)
            return;
        UIManager.CloseUIWindow<LostWindow>();
        UIManager.OpenUIWindow<FreeTrailWindow>();
    }
}
