using GameAnalyticsSDK;
using UnityEngine.UI;

public class RelifeWindow : UIWindowBase
{
    private int clockcfg = -1;
    private bool isover;
    private Image circl;
    private bool isclock;
    private float amout;
    private int clock = -1;
    private bool isShowNative;

    public RelifeWindow()
    {
    }

    public void OnEnable()
    {
        GameAnalytics.NewDesignEvent("continue_window");
    }

    public override void OnClose()
    {
        GlobalEvent.RemoveEvent((System.Enum) Enums.AD.V_Relife, new EventHandle(this.AD_Relife));
    }

    public override void OnOpen()
    {
        this.circl = (Image) null;
        this.isover = false;
        this.isclock = true;
        this.clockcfg = PlayerModel.GetOtherCfgItem("countdown").GetInt("value");
        this.clock = PlayerModel.GetOtherCfgItem("countdown").GetInt("value");
        this.amout = 0.0f;
        this.SetActive("btn_use", true);
        this.SetActive("lay_clock", true);
        GlobalEvent.AddEvent((System.Enum) Enums.AD.V_Relife, new EventHandle(this.AD_Relife));
        this.circl = (Image) this.GetImage("img_clock");
        this.circl.fillAmount = 1f;
        this.AddOnClickListener("btn_use", new InputEventHandle<InputUIOnClickEvent>(this.Btn_videoAD));
        this.AddOnClickListener("btn_no", new InputEventHandle<InputUIOnClickEvent>(this.Btn_no));
        this.SetActive("btn_no", false);
        LanStrInfo lan1 = LanguageManager.GetLan(1003);
        LanStrInfo lan2 = LanguageManager.GetLan(1007);
        LanStrInfo lan3 = LanguageManager.GetLan(1004);
        LanStrInfo lan4 = LanguageManager.GetLan(1005);
        LanStrInfo lan5 = LanguageManager.GetLan(1010);
        LanStrInfo lan6 = LanguageManager.GetLan(1011);
        this.SetText("txt_level", string.Format(lan1.str, (object) GameModel.GetBigStageId()));
        this.SetText("txt_coin", string.Format("{0}", (object) PlayerModel.GetGold()));
        this.SetText("txt_clock_num", string.Format("{0}", (object) this.clock));
        this.SetText("txt_pass", string.Format(lan2.str, (object) CCGame.GetInstence().GetCoinPer()) + "%");
        this.SetText("txt_score_num", string.Format("{0}", (object) CCGame.GetInstence().GetScore()));
        this.SetText("txt_best_num", string.Format("{0}", (object) GameModel.GetMaxScore()));
        this.SetText("txt_score", lan3.str);
        this.SetText("txt_best", lan4.str);
        this.SetText("txt_ad", lan5.str);
        this.SetText("txt_tips", lan6.str);
        ((UnityEngine.UI.Text) this.GetText("txt_level")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_coin")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_clock_num")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_pass")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_score_num")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_best_num")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_score")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_best")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_ad")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_tips")).font = lan1.the_font;
        Timer.DelayCallBack(2f, (TimerCallBack) (t => this.SetActive("btn_no", true)), new object[0]);
    }

    private void AD_Relife(object[] args)
    {
        UIManager.CloseUIWindow<RelifeWindow>();
        GlobalEvent.DispatchEvent((System.Enum) Enums.Game.ADRelife);
    }

    private void Btn_no(InputUIOnClickEvent inputEvent)
    {
        UnityEngine.Debug.Log((object) "放弃-------->");
        this.isShowNative = false;
        this.isclock = false;
        this.isover = true;
        if (UparpuInterAdHelper.isEndBalanceInterReady())
            UparpuInterAdHelper.showEndBalanceInterAD();
        UIManager.CloseUIWindow<RelifeWindow>();
        GlobalEvent.DispatchEvent((System.Enum) Enums.Game.Restart);
    }

    public void onVideoEnd(bool isRv)
    {
        UnityEngine.Debug.Log((object)("复活激励：" + isRv.ToString()));
        Timer.DelayCallBack(0.1f, (TimerCallBack) (d =>
        {
            if (!isRv)
                return;
            AD.PlayVideo(102, Enums.AD.V_Relife);
        }), new object[0]);
    }

    private void Btn_videoAD(InputUIOnClickEvent inputEvent)
    {
        UnityEngine.Debug.Log((object)"选择复活");
        try
        {
            UparpuRVideoAdHelper.showBack2lifeRVideo(new UparpuRVideoAdHelper.FinishFun(this.onVideoEnd));
            GameAnalytics.NewDesignEvent("continue_window_click");
            GameAnalytics.NewDesignEvent("ads_dv_continue");
        }
        catch (System.Exception ex)
        {
            return;
        }
        this.isclock = !this.isclock;
    }

    public void Update()
    {
        if (this.clockcfg == -1 || !this.isclock)
            return;
        this.circl.fillAmount -= 1f / (float) this.clockcfg * UnityEngine.Time.deltaTime;
        this.amout += 1f / (float) this.clockcfg * UnityEngine.Time.deltaTime;
        if ((double) this.amout < 1.0 / (double) this.clockcfg)
            return;
        --this.clock;
        if (this.clock >= 1)
        {
            this.amout = 0.0f;
            this.SetText("txt_clock_num", string.Format("{0}", (object) this.clock));
        }
        else
        {
            this.isclock = false;
            if (this.isover)
                return;
            this.SetActive("btn_use", false);
            this.SetActive("lay_clock", false);
            this.isover = true;
            UnityEngine.Debug.LogError((object) "倒计时结束 显示失败的NATIVE 广告 或者LOGO--->");
            UnityEngine.Debug.LogError((object) "show LOGO--->");
            DataTable dataTable = DataManager.ReGetData("level_config");
            int bigStageId = GameModel.GetBigStageId();
            string target = "bg-USA";
            foreach (string key in dataTable.Keys)
            {
                SingleData lineFromKey = dataTable.GetLineFromKey(key.ToString());
                if (lineFromKey.GetInt("level_id") == bigStageId)
                    target = lineFromKey.GetString("bg_png").Replace(".png", string.Empty);
            }
            UGUITool.set_icon((UnityEngine.UI.Image) this.GetImage("bg_img"), target, false);
        }
    }
}
