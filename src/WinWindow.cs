/*
 * The victory window for a big stage. On open it fills in the title from language entry 1003 with
 * the stage id and that entry's font, plus score, best score and gold, and wires the next button.
 * The next button closes the window, picks the following stage id from level_config and dispatches
 * NextLevel.
 */
using UnityEngine;

/// <summary>
/// 大关胜利界面
/// </summary>
public class WinWindow : UIWindowBase
{
    public bool isOpen;

    public override void OnClose()
    {
        this.isOpen = false;
    }

    public override void OnOpen()
    {
        this.isOpen = true;
        LanStrInfo lanLevel = LanguageManager.GetLan(1003);
        this.SetText("txt_level", string.Format(lanLevel.str, GameModel.GetBigStageId()));
        this.SetText("txt_score_num", string.Format("{0}", CCGame.GetInstence().GetScore()));
        this.SetText("txt_best_num", string.Format("{0}", GameModel.GetMaxScore()));
        this.SetText("txt_coin", string.Format("{0}", PlayerModel.GetGold()));
        this.GetText("txt_level").font = lanLevel.the_font;
        this.AddOnClickListener("btn_next", Btn_next);
    }

    /// <summary>
    /// 下一个大关 最后一个之后回到第一个
    /// </summary>
    private void Btn_next(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow<WinWindow>();
        DataTable table = DataManager.GetData("level_config");
        int current = GameModel.GetBigStageId();
        int next = -1;
        foreach (string key in table.TableIDs)
        {
            int id = table.GetLineFromKey(key).GetInt("level_id");
            // Picks the first id after the current one in file order, or keeps the first row's id
            // when none is greater. With ids 1, 2, 3 and current 2, next goes 1, then 3. With
            // current 3, next stays 1, which wraps back to the start.
            if (next == -1 || (id > current && next <= current))
            {
                next = id;
            }
        }
        GameModel.SetBigStageId(next);
        GlobalEvent.DispatchEvent(Enums.Game.NextLevel);
    }
}
