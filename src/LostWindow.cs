public class LostWindow : UIWindowBase
{
    public bool isOpen;

    public LostWindow()
    {
    }

    public override void OnClose()
    {
        UnityEngine.Debug.Log((object)"失败界面,显示广告");
        try
        {
            GlobalEvent.RemoveEvent((System.Enum)Enums.PlayerProperty.ChangeGold, new EventHandle(this.Update_PlayerProperty));
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError((object)((object)ex).ToString());
        }
    }

    public override void OnOpen()
    {
        this.isOpen = true;
        GlobalEvent.AddEvent((System.Enum)Enums.PlayerProperty.ChangeGold, new EventHandle(this.Update_PlayerProperty));
        GlobalEvent.AddEvent((System.Enum)Enums.AD.V_DB_Gold, new EventHandle(this.ADD_DB_Gold));
        this.SetText("txt_db_ad", string.Format("+{0}", (object)GameModel.CurrlvGold));
        LanStrInfo lan1 = LanguageManager.GetLan(1003);
        LanStrInfo lan2 = LanguageManager.GetLan(1004);
        LanStrInfo lan3 = LanguageManager.GetLan(1005);
        LanStrInfo lan4 = LanguageManager.GetLan(1015);
        LanStrInfo lan5 = LanguageManager.GetLan(1014);
        LanStrInfo lan6 = LanguageManager.GetLan(1009);
        LanStrInfo lan7 = LanguageManager.GetLan(1007);
        this.SetText("txt_coin", string.Format("{0}", (object)PlayerModel.GetGold()));
        this.SetText("txt_level", string.Format(lan1.str, (object)GameModel.GetBigStageId()));
        this.SetText("txt_score_num", string.Format("{0}", (object)CCGame.GetInstence().GetScore()));
        this.SetText("txt_best_num", string.Format("{0}", (object)GameModel.GetMaxScore()));
        this.SetText("txt_pass", string.Format(lan7.str + "%", (object)GameModel.GetGameProgress()));
        this.SetText("txt_score", lan2.str);
        this.SetText("txt_best", lan3.str);
        this.SetText("txt_ad", lan4.str);
        this.SetText("txt_unlock", lan5.str);
        this.SetText("txt_tips", lan6.str);
        ((UnityEngine.UI.Text) this.GetText("txt_coin")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_level")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_score_num")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_best_num")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_pass")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_score")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_best")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_ad")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_unlock")).font = lan1.the_font;
        ((UnityEngine.UI.Text) this.GetText("txt_tips")).font = lan1.the_font;
        this.AddOnClickListener("btn_no_ad", new InputEventHandle<InputUIOnClickEvent>(this.Btn_noAD));
        this.AddOnClickListener("btn_unlock_skin", new InputEventHandle<InputUIOnClickEvent>(this.Btn_unlock_skin));
        this.AddOnClickListener("btn_restart", new InputEventHandle<InputUIOnClickEvent>(this.Btn_restart));
        this.AddOnClickListener("btn_db_gold_ad", new InputEventHandle<InputUIOnClickEvent>(this.Btn_db_gold_ad));
        this.UpdateBtns();
        this.SetActive("btn_restart", false);
        AnimSystem.UguiAlpha(this.GetGameObject("lay_ani_head"), new float?(0.0f), 1f, 0.4f);
        AnimSystem.UguiMove(this.GetGameObject("lay_ani_head"), new UnityEngine.Vector3?(UnityEngine.Vector3.up * 150f), UnityEngine.Vector3.zero, 0.4f);
        AnimSystem.UguiAlpha(this.GetGameObject("lay_ani_score"), new float?(0.0f), 1f, 0.5f);
        AnimSystem.UguiMove(this.GetGameObject("lay_ani_score"), new UnityEngine.Vector3?(UnityEngine.Vector3.up * 150f), UnityEngine.Vector3.zero, 0.5f);
        AnimSystem.UguiAlpha(this.GetGameObject("lay_ani_ad"), new float?(0.0f), 1f, 0.6f);
        AnimSystem.UguiMove(this.GetGameObject("lay_ani_ad"), new UnityEngine.Vector3?(UnityEngine.Vector3.up * 150f), UnityEngine.Vector3.zero, 0.6f);
        AnimSystem.UguiAlpha(this.GetGameObject("lay_ani_btn"), new float?(0.0f), 1f, 0.8f);
        AnimSystem.UguiMove(this.GetGameObject("lay_ani_btn"), new UnityEngine.Vector3?(UnityEngine.Vector3.up * 150f), UnityEngine.Vector3.zero, 0.8f);
        Timer.DelayCallBack(2f, (TimerCallBack) (d =>
        {
            this.SetActive("btn_restart", true);
            AnimSystem.UguiAlpha(this.GetGameObject("btn_restart"), new float?(0.0f), 1f, 0.5f, 0.0f, InterpType.Default, true, false, RepeatType.PingPang);
        }), new object[0]);
        AnimSystem.Scale(this.GetGameObject("btn_unlock_skin"), new UnityEngine.Vector3?(UnityEngine.Vector3.one), UnityEngine.Vector3.one * 1.04f, 0.5f, InterpType.Default, false, RepeatType.PingPang);
        AnimSystem.Scale(this.GetGameObject("btn_no_ad"), new UnityEngine.Vector3?(UnityEngine.Vector3.one), UnityEngine.Vector3.one * 1.04f, 0.5f, InterpType.Default, false, RepeatType.PingPang);
        AnimSystem.Scale(this.GetGameObject("btn_db_gold_ad"), new UnityEngine.Vector3?(UnityEngine.Vector3.one), UnityEngine.Vector3.one * 1.04f, 0.5f, InterpType.Default, false, RepeatType.PingPang);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("level_failure");
        ((UnityEngine.Behaviour) this.GetImage("img_logo")).enabled = true;
    }

    private void UpdateBtns()
    {
        this.SetActive("btn_unlock_skin", false);
        this.SetActive("btn_no_ad", false);
        this.SetActive("btn_db_gold_ad", false);
        this.SetActive("fx_rot", false);
        this.SetActive("fx_rot_line", false);
        bool flag1 = PlayerModel.HaveNewSkin();
        if (flag1)
        {
            this.SetActive("btn_unlock_skin", true);
        }
        else
        {
            this.SetActive("btn_no_ad", false);
        }
    }

    private void Update_PlayerProperty(object[] args = null)
    {
        this.SetText("txt_coin", string.Format("{0}", (object) PlayerModel.GetGold()));
    }

    private void Btn_noAD(InputUIOnClickEvent inputevent)
    {
    }

    private void ADD_DB_Gold(object[] args)
    {
        PlayerModel.ChangeGold(GameModel.CurrlvGold);
        this.Btn_restart((InputUIOnClickEvent) null);
    }

    private void Btn_db_gold_ad(InputUIOnClickEvent inputEvent)
    {
        AD.PlayVideo(AD.V_DB_Gold, Enums.AD.V_DB_Gold);
    }

    private void Btn_unlock_skin(InputUIOnClickEvent inputEvent)
    {
        UIManager.OpenUIWindow<ChooseSkinWindow>();
    }

    private void Btn_restart(InputUIOnClickEvent inputEvent = null)
    {
        UIManager.CloseUIWindow<LostWindow>();
        GlobalEvent.DispatchEvent((System.Enum)Enums.Game.Restart);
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
