/*
 * Turns a held touch into repeated clicks. While a game is running, a long press marks a hold, and
 * a 20 ms timer dispatches ON_CLICK whenever SavePerTime has passed. Update_Score events during
 * the hold raise CoinCount. On release a last ON_CLICK may fire, and CoinCount picks one of three
 * pop-up effects before TOUCH_END is dispatched. A 100 ms timer cycles the fly_eff sprite while
 * ON_FLY/ON_FLY_END have it shown, and game events toggle the skin button. OnClose removes the
 * listeners and destroys both timers.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class SceneWindow : UIWindowBase
{
    /// <summary>
    /// Count of Update_Score events during the current hold; it is reset on press, on release and
    /// on ResetScore.
    /// </summary>
    private int CoinCount;
    /// <summary>
    /// Minimum seconds between ON_CLICK dispatches while holding, read from absorb_time.
    /// </summary>
    private float SavePerTime;
    /// <summary>
    /// realtimeSinceStartup of the last hold-driven ON_CLICK; it is set to 0 on press so the next
    /// timer tick passes the interval check.
    /// </summary>
    private float StartTouchTime;
    private bool IsLongPress;
    /// <summary>
    /// Start position of the pop-up effects, and the offset they rise by below it.
    /// </summary>
    private Vector3 Efx_pos = new Vector3(0.0f, 230f, -4000f);
    private Vector3 Efx_pos_move = new Vector3(0.0f, 50f, 0.0f);
    private float Efx_movetime = 0.2f;
    private float Efx_alphatime = 1f;
    /// <summary>
    /// Current speed-line frame, cycling 1, 2, 3.
    /// </summary>
    private int fly_eff = 1;
    private TimerEvent GameTimer;
    private TimerEvent CoinTimer;
    /// <summary>
    /// Kept in fields so OnClose removes the same delegates that the lambdas in OnOpen created.
    /// </summary>
    private EventHandle FlyHandle;
    private EventHandle FlyEndHandle;

    public SceneWindow()
    {
    }

    public override void OnClose()
    {
        GlobalEvent.RemoveEvent(Enums.Game.StartGame, this.StartGame);
        GlobalEvent.RemoveEvent(Enums.Game.Win, this.Win);
        GlobalEvent.RemoveEvent(Enums.Game.Lost, this.Lost);
        GlobalEvent.RemoveEvent(Enums.Game.Restart, this.Restart);
        GlobalEvent.RemoveEvent(Enums.PlayerProperty.ChangeGold, this.Update_PlayerProperty);
        Timer.DestroyTimer(this.GameTimer);
        Timer.DestroyTimer(this.CoinTimer);
        GlobalEvent.RemoveEvent(ClickEvent.ON_FLY, this.FlyHandle);
        GlobalEvent.RemoveEvent(ClickEvent.ON_FLY_END, this.FlyEndHandle);
        GlobalEvent.RemoveEvent(Enums.Game.EFX_COOL, this.fun_EFX_COOL);
        GlobalEvent.RemoveEvent(Enums.Game.EFX_WON, this.fun_EFX_WON);
        GlobalEvent.RemoveEvent(Enums.Game.EFX_AMA, this.fun_EFX_AMA);
        GlobalEvent.RemoveEvent(Enums.Game.Update_Score, this.fun_MoreGetCheck);
        GlobalEvent.RemoveEvent(Enums.Game.ResetScore, this.fun_ResetScore);
    }

    public override void OnOpen()
    {
        GameAnalytics.Initialize();
        GameAnalytics.NewDesignEvent("start_game");
        GlobalEvent.AddEvent(Enums.Game.StartGame, this.StartGame);
        GlobalEvent.AddEvent(Enums.Game.Win, this.Win);
        GlobalEvent.AddEvent(Enums.Game.Lost, this.Lost);
        GlobalEvent.AddEvent(Enums.Game.Restart, this.Restart);
        GlobalEvent.AddEvent(Enums.PlayerProperty.ChangeGold, this.Update_PlayerProperty);
        this.Update_PlayerProperty();
        this.AddLongPressListener("touch", this.OneTouchLong);
        this.AddOnClickListener("btn_skin", this.Btn_skin);
        this.IsLongPress = false;
        // Both timers repeat for the window's life; OnClose destroys them.
        this.GameTimer = Timer.AddTimer(0.1f, false, 999999, "game_time", this.Game_100MS);
        this.CoinTimer = Timer.AddTimer(0.02f, false, 999999, "auto_coin", this.Game_20MS);
        GlobalEvent.AddEvent(ClickEvent.ON_FLY, this.FlyHandle = a => this.GetGameObject("fly_eff").SetActive(true));
        GlobalEvent.AddEvent(ClickEvent.ON_FLY_END, this.FlyEndHandle = a => this.GetGameObject("fly_eff").SetActive(false));
        GlobalEvent.AddEvent(Enums.Game.EFX_COOL, this.fun_EFX_COOL);
        GlobalEvent.AddEvent(Enums.Game.EFX_WON, this.fun_EFX_WON);
        GlobalEvent.AddEvent(Enums.Game.EFX_AMA, this.fun_EFX_AMA);
        GlobalEvent.AddEvent(Enums.Game.Update_Score, this.fun_MoreGetCheck);
        GlobalEvent.AddEvent(Enums.Game.ResetScore, this.fun_ResetScore);
        this.SavePerTime = DataManager.GetData("other_config").GetLineFromKey("absorb_time").GetFloat("value");
        this.SetActive("btn_ad", false);
    }

    private void fun_EFX_COOL(object[] args = null)
    {
        this.MoreGetEfx(this.GetGameObject("moreget_cool"));
    }

    private void fun_EFX_WON(object[] args = null)
    {
        this.MoreGetEfx(this.GetGameObject("moreget_won"));
    }

    private void fun_EFX_AMA(object[] args = null)
    {
        this.MoreGetEfx(this.GetGameObject("moreget_ama"));
    }

    /// <summary>
    /// Snaps the pop-up transparent at Efx_pos and stops its running animations so a repeat
    /// restarts it. It then fades in while rising 50 units over 0.2 s, and 1.0 s after the start
    /// fades out over 0.3 s.
    /// </summary>
    private void MoreGetEfx(GameObject go)
    {
        go.SetActive(true);
        AnimSystem.UguiAlpha(go, 0.0f, 0.0f, 0.01f);
        go.transform.localPosition = this.Efx_pos;
        AnimSystem.StopAnim(go, false);
        AnimSystem.UguiAlpha(go, 0.0f, 1f, this.Efx_movetime);
        AnimSystem.Move(go, go.transform.localPosition, go.transform.localPosition + this.Efx_pos_move, 0.0f, this.Efx_movetime);
        Timer.DelayCallBack(this.Efx_movetime + 0.8f, b => AnimSystem.UguiAlpha(go, 1f, 0.01f, this.Efx_alphatime * 0.3f));
    }

    private void fun_MoreGetCheck(object[] args = null)
    {
        // Counts only during a hold, so score updates outside a press leave the effect choice
        // unchanged.
        if (!this.IsLongPress)
            return;
        ++this.CoinCount;
    }

    private void fun_ResetScore(object[] args = null)
    {
        this.CoinCount = 0;
    }

    public void Game_100MS(object[] l_objs)
    {
        // Advances only while fly_eff is visible, showing speed_line01, 02 and 03 in turn before
        // wrapping back to 1.
        if (!this.GetGameObject("fly_eff").activeSelf)
            return;
        UGUITool.set_icon(this.GetImage("fly_eff"), ("speed_line0" + this.fly_eff), false);
        ++this.fly_eff;
        if (this.fly_eff <= 3)
            return;
        this.fly_eff = 1;
    }

    public void Game_20MS(object[] l_objs)
    {
        // Fires at most once per SavePerTime while held; with 0.1 s and this 20 ms timer, that is
        // about every fifth tick.
        if (!this.IsLongPress || UnityEngine.Time.realtimeSinceStartup - this.StartTouchTime < this.SavePerTime)
            return;
        this.StartTouchTime = UnityEngine.Time.realtimeSinceStartup;
        GlobalEvent.DispatchEvent(ClickEvent.ON_CLICK);
    }

    private void OneTouchLong(InputUILongPressEvent e)
    {
        // Outside a running game, any press or release only clears the hold.
        if (!CCGame.GetInstence().IsGameing)
        {
            this.IsLongPress = false;
        }
        else
        {
            // A press resets the timing and the count and announces TOUCH_START; the 20 ms timer
            // sends the clicks.
            if (e.m_LongPressType == InputUIEventType.PressDown)
            {
                this.StartTouchTime = 0.0f;
                this.IsLongPress = true;
                this.CoinCount = 0;
                GlobalEvent.DispatchEvent(Enums.Game.TOUCH_START);
            }
            if (e.m_LongPressType != InputUIEventType.PressUp)
                return;
            // A release fires one more ON_CLICK if the interval has passed since the last one.
            if (UnityEngine.Time.realtimeSinceStartup - this.StartTouchTime >= this.SavePerTime)
            {
                this.StartTouchTime = UnityEngine.Time.realtimeSinceStartup;
                GlobalEvent.DispatchEvent(ClickEvent.ON_CLICK);
            }
            this.IsLongPress = false;
            // Checked from the highest threshold: 21 or more gives EFX_AMA, 11–20 EFX_WON, 5–10
            // EFX_COOL, and fewer than 5 nothing; 12 gives EFX_WON.
            if (this.CoinCount >= 21)
            {
                AudioManager.PlaySound2D("effect");
                GlobalEvent.DispatchEvent(Enums.Game.EFX_AMA);
            }
            else if (this.CoinCount >= 11)
            {
                AudioManager.PlaySound2D("effect");
                GlobalEvent.DispatchEvent(Enums.Game.EFX_WON);
            }
            else if (this.CoinCount >= 5)
            {
                AudioManager.PlaySound2D("effect");
                GlobalEvent.DispatchEvent(Enums.Game.EFX_COOL);
            }
            this.CoinCount = 0;
            UnityEngine.Debug.Log("TOUCH_END=========");
            GlobalEvent.DispatchEvent(Enums.Game.TOUCH_END);
        }
    }

    private void OneTouch(InputUIOnClickEvent e)
    {
        UnityEngine.Debug.Log("单次点击==");
        GlobalEvent.DispatchEvent(ClickEvent.ON_CLICK);
    }

    public override void OnRefresh()
    {
    }

    private void StartGame(object[] args = null)
    {
        // Starting a game hides the skin button; Restart, Lost and Win show it again.
        GameModel.isShowGameADbtn = false;
        this.Update_ADBtn();
    }

    private void Restart(object[] args = null)
    {
        GameModel.isShowGameADbtn = true;
        this.Update_ADBtn();
    }

    private void Lost(object[] args = null)
    {
        GameModel.isShowGameADbtn = true;
        this.Update_ADBtn();
    }

    private void Win(object[] args = null)
    {
        GameModel.isShowGameADbtn = true;
        this.Update_ADBtn();
    }

    private void Update_PlayerProperty(object[] args = null)
    {
        // The red dot follows HaveNewSkin once at open and on every gold change.
        this.SetActive("img_redp", PlayerModel.HaveNewSkin());
    }

    private void Update_ADBtn()
    {
        this.SetActive("btn_skin", GameModel.isShowGameADbtn);
        // btn_ad stays hidden whatever the flag.
        this.SetActive("btn_ad", false);
    }

    private void Btn_skin(InputUIOnClickEvent inputEvent)
    {
        UIManager.OpenUIWindow<ChooseSkinWindow>();
    }
}
