/*
 * Rating prompt with localized text, two buttons that both just close it, and a halo turning a
 * full circle every 8 seconds on loop. While show is false, opening closes the window at once and
 * sets nothing up.
 */
using UnityEngine;
using UnityEngine.UI;

public class GradeWindow : UIWindowBase
{
    bool show = false;
    public override void OnClose()
    {
    }

    public override void OnOpen()
    {
        if (!show) {
            UIManager.CloseUIWindow<GradeWindow>();
            return;
        }
        LanStrInfo strinfo = LanguageManager.GetLan(2009);
        SetText("txt_content",strinfo.str);
        GetText("txt_content").font = strinfo.the_font;

        strinfo = LanguageManager.GetLan(2011);
        SetText("txt_later", strinfo.str);
        GetText("txt_later").font = strinfo.the_font;

        strinfo = LanguageManager.GetLan(2010);
        SetText("txt_like", strinfo.str);
        GetText("txt_like").font = strinfo.the_font;

        AddOnClickListener("btn_later", fun_btn_later);
        AddOnClickListener("btn_like", fun_btn_like);
        // The target is the current angle plus 360 degrees, so each 8 s loop is one full turn.
        AnimSystem.Rotate(GetGameObject("halo"), Vector3.zero, GetGameObject("halo").transform.localEulerAngles + new Vector3(0, 0, 360), 8, 0, true, InterpType.Default, false, RepeatType.Loop);
    }

    private void fun_btn_later(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow<GradeWindow>();
    }

    private void fun_btn_like(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow<GradeWindow>();
    }

    public override void OnRefresh()
    {
     
    }
}
