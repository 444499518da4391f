/*
 * In-game HUD: it shows gold, the big-level title and background, a row of small-stage markers,
 * best or current score, a tips layer, and a settings panel with sound and vibration toggles.
 * OnOpen subscribes to game events and OnClose removes them; each handler redraws only its own
 * part. The logo stays until the first Fire event, after which the window switches to live score
 * updates. The tips layer follows GameModel.isShowGameADbtn, which StartGame clears and Win, Lost
 * and Restart set.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class GameWindow : UIWindowBase
{
    private bool showset;
    /// <summary>
    /// Makes the owned-skin analytics event go out once per window instance, not on every open.
    /// </summary>
    private bool firstTime = true;
    public override void OnClose()
    {
        GlobalEvent.RemoveEvent(Enums.Game.ChangeBigLevel, Update_BigLevel_Text);
        GlobalEvent.RemoveEvent(Enums.Game.ChangeSmallLevel, Update_SmallLevel_Text);
        GlobalEvent.RemoveEvent(Enums.Game.ChangeSmallLevel_max, Update_SmallLevel_Text_toMax);
        GlobalEvent.RemoveEvent(Enums.Game.Update_Score, Update_Score);

        GlobalEvent.RemoveEvent(Enums.PlayerProperty.ChangeGold, Update_PlayerProperty);
        GlobalEvent.RemoveEvent(Enums.Game.Fire, Update_Logo);

        GlobalEvent.RemoveEvent(Enums.Game.StartGame, StartGame);
        GlobalEvent.RemoveEvent(Enums.Game.Win, Win);
        GlobalEvent.RemoveEvent(Enums.Game.Lost, Lost);
        GlobalEvent.RemoveEvent(Enums.Game.Restart, Restart);
        
    }

    public override void OnOpen()
    {
        if (firstTime)
        {
            GameAnalytics.NewDesignEvent("skin_count", PlayerModel.GetAllOwnSkin());
            firstTime = false;
        }
        GlobalEvent.AddEvent(Enums.Game.ChangeBigLevel, Update_BigLevel_Text);
        GlobalEvent.AddEvent(Enums.Game.ChangeSmallLevel, Update_SmallLevel_Text);
        GlobalEvent.AddEvent(Enums.Game.ChangeSmallLevel_max, Update_SmallLevel_Text_toMax);

        GlobalEvent.AddEvent(Enums.PlayerProperty.ChangeGold, Update_PlayerProperty);
        GlobalEvent.AddEvent(Enums.Game.Fire, Update_Logo);

        GlobalEvent.AddEvent(Enums.Game.StartGame, StartGame);
        GlobalEvent.AddEvent(Enums.Game.Win, Win);
        GlobalEvent.AddEvent(Enums.Game.Lost, Lost);
        GlobalEvent.AddEvent(Enums.Game.Restart, Restart);

        AddOnClickListener("load_config", load_config);
        AddOnClickListener("btn_setting", Btn_setting);
        AddOnClickListener("btn_sound_open", Btn_music);
        AddOnClickListener("btn_sound_close", Btn_music);
        AddOnClickListener("btn_shake_open", Btn_shake);
        AddOnClickListener("btn_shake_close", Btn_shake);
        AddOnClickListener("btn_setting_mask", Btn_setting);
        // The debug stage loader is hidden at open; load_config reads its daguan and xiaoguan
        // fields.
        GetGameObject("debug").SetActive(false);
        Update_PlayerProperty();
        Update_BigLevel_Text();
        LanStrInfo strinfo = LanguageManager.GetLan(1002);
        SetText("txt_tip", strinfo.str);
        GetText("txt_tip").font = strinfo.the_font;

        strinfo = LanguageManager.GetLan(1001);
        SetText("txt_best", string.Format(strinfo.str,GameModel.GetMaxScore()));
        GetText("txt_best").font = strinfo.the_font;
    }

    /// <summary>
    /// Runs on the first Fire after opening: it starts listening for score updates, hides the logo
    /// and unsubscribes itself so later shots do nothing here.
    /// </summary>
    private void Update_Logo(object[] args)
    {
        
        GlobalEvent.AddEvent(Enums.Game.Update_Score, Update_Score);
        Update_Score();
        GameModel.isShowLogo = false;
        GlobalEvent.RemoveEvent(Enums.Game.Fire, Update_Logo);
        SetActive("img_logo", GameModel.isShowLogo);
        Update_ADBtn();
    }

    private void Restart(object[] args = null)
    {
        GameModel.isShowGameADbtn = true;
        Update_ADBtn();
    }

    private void Lost(object[] args = null)
    {
        GameModel.isShowGameADbtn = true;
        Update_ADBtn();
    }

    private void Win(object[] args = null)
    {
        GameModel.isShowGameADbtn = true;
        Update_ADBtn();
    }

    private void StartGame(object[] args = null)
    {
        GameModel.isShowGameADbtn = false;
        Update_ADBtn();
        // Called with no event, so it only closes the settings panel if it is open and never opens
        // it.
        Btn_setting();
    }

    private void Update_ADBtn()
    {
        SetActive("lay_tips", GameModel.isShowGameADbtn);
    }

    private void Update_PlayerProperty(object[] args = null)
    {
        SetText("txt_coin", string.Format("{0}", PlayerModel.GetGold()));

    }

    private void Update_Score(object[] args = null)
    {
        LanStrInfo strinfo = LanguageManager.GetLan(1004);
        // The score is appended after the localized text, unlike the best-score line, which
        // formats it into text 1001's placeholder.
        SetText("txt_best", string.Format(strinfo.str+" {0}", CCGame.GetInstence().GetScore()));
    }

    private void Update_BigLevel_Text(object[] args = null)
    {
        LanStrInfo strinfo = LanguageManager.GetLan(1003);
        GetText("txt_level").font = strinfo.the_font;
        SetText("txt_level", string.Format(strinfo.str, GameModel.GetBigStageId()));

        int bigid = GameModel.GetBigStageId();

        DataTable table = DataManager.ReGetData("level_config");

        // Fallback background when no level_config row has this level_id.
        string bgname = "bg-USA";
        Debug.Log("更换地图事件 " + bigid);
        // Scans every row; if several share the level_id, the last one read wins. The .png suffix
        // is stripped, so desert.png becomes the sprite name desert.
        foreach (string key in table.Keys)
        {
            SingleData data = table.GetLineFromKey(key + "");
            int id = data.GetInt("level_id");
            if (id == bigid)
            {
                bgname = data.GetString("bg_png").Replace(".png", string.Empty);
            }
        }
     
        Debug.Log("更换地图事件 "+ bigid+" " +bgname);
        UGUITool.set_icon(GetImage("bg_img"), bgname);

    }

    /// <summary>
    /// Used when all small stages are done: every marker is drawn as passed.
    /// </summary>
    private void Update_SmallLevel_Text_toMax(object[] args = null)
    {
        int total = GameModel.GetTotalSmallStage();
        CleanItem();
        for (int i = 0; i < total; i++)
        {
            UIBase item = CreateItem("GameItem", "lay_tg");
            item.SetActive("img_0", true);
            item.SetActive("img_1", false);
            item.SetActive("img_2", true);
        }
    }

    private void Update_SmallLevel_Text(object[] args = null)
    {
        int total = GameModel.GetTotalSmallStage();
        int currid = GameModel.GetSmallStageId();
        Debug.Log("获取小关数量 " + total+" 当前小关号 " + currid);
        CleanItem();
        for (int i = 0; i < total; i++)
        {
            UIBase item = CreateItem("GameItem", "lay_tg");
            Debug.Log("小关 "+ (i + 1 > currid) +" " +(i+1==currid));
            // Stage numbers are 1-based: with total 5 and currid 3, markers 1 and 2 show img_0
            // (passed), marker 3 shows img_1 (current), and 4 and 5 show only img_2.
            item.SetActive("img_0", i + 1 < currid);
            item.SetActive("img_1", i + 1 == currid);
            item.SetActive("img_2", true);
        }

    }

    private void load_config(InputUIOnClickEvent e)
    {
        CCGame.GetInstence().DebugStageInfo(GetInputField("daguan").text, GetInputField("xiaoguan").text);
    }

    public override void OnRefresh()
    {
      
    }

    private void Btn_shake(InputUIOnClickEvent inputEvent)
    {
        bool shakeable = PlayerModel.GetVibrate();
        PlayerModel.SetVibrate((!shakeable));
        Update_Btns();
    }

    private void Btn_music(InputUIOnClickEvent inputEvent)
    {
        bool musicable = PlayerModel.GetMusic();
        PlayerModel.SetMusic(!musicable);
        Update_Btns();
    }

    private void Btn_setting(InputUIOnClickEvent e = null) {

        // A null event is a close request from code: it is ignored while the panel is already
        // hidden.
        if (e == null && !showset) {
            return;
        }
        showset = !showset;
        Update_Btns();
        SetActive("btn_setting_mask", showset);
        GameObject setw = GetGameObject("lay_setting");
        // Stopping running tweens first keeps a quick double toggle from fighting over alpha and
        // position.
        AnimSystem.StopAnim(setw);
        if (showset)
        {
            SetActive("lay_sound", showset);
            SetActive("lay_shake", showset);
            SetActive("btn_restore", false);
            // Fades in while sliding down from 100 units above, over 0.2 s.
            AnimSystem.UguiAlpha(setw, 0, 1, 0.2f,0);
            AnimSystem.UguiMove(setw, Vector3.up*100 , Vector3.zero, 0.2f);
            
        }
        else
        {
            AnimSystem.UguiAlpha(setw, 1, 0, 0.2f, 0);
            // The layouts are deactivated only when the slide-out finishes, so they stay visible
            // while fading.
            AnimSystem.UguiMove(setw, null, Vector3.up * 100, 0.2f,0,InterpType.Default,false,RepeatType.Once,-1,(args)=> {
                SetActive("lay_sound", false);
                SetActive("lay_shake", false);
                SetActive("btn_restore", false);
            });
        }
        
    }

    private void Update_Btns() {
        // Each toggle has an on and an off button, and exactly one of each pair is active.
        bool music = PlayerModel.GetMusic();
        SetActive("btn_sound_open", music);
        SetActive("btn_sound_close", !music);

        bool shakeable = PlayerModel.GetVibrate();
        SetActive("btn_shake_open", shakeable);
        SetActive("btn_shake_close", !shakeable);
    }
}
