/*
 * Offers a randomly chosen trial skin in exchange for watching a rewarded video. On open it closes
 * at once if no trial video is ready; otherwise it shows the skin's icon and localized texts and
 * reveals the close button after 2 seconds. Btn_use plays the V_FreeTry video through
 * AD.PlayVideo, the V_FreeTry event handler shows the rewarded video, and a rewarded finish grants
 * the trial skin and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GameAnalyticsSDK;

public class FreeTrailWindow : UIWindowBase
{
    private int skinid;
    public override void OnClose()
    {
        GlobalEvent.RemoveEvent(Enums.AD.V_FreeTry, AD_FreeTry);
    }

    public override void OnOpen()
    {
        try
        {
            // Returns before the V_FreeTry handler is added, so nothing stays registered; an
            // exception from this check is logged and the window opens anyway.
            if (!UparpuRVideoAdHelper.isTrySkinRVReady())
            {
                Btn_close();
                return;
            }
        }
        catch (Exception e){
            Debug.LogError(e.ToString());
        }

        GlobalEvent.AddEvent(Enums.AD.V_FreeTry, AD_FreeTry);
        bool count = PlayerModel.Set_DAY_Limit("TryPage", 3, 1);
        skinid = PlayerModel.GetRandomTrySkinID();
        SingleData skin = PlayerModel.GetSkinCfgItem(skinid);
        UGUITool.set_icon(GetImage("img_head"), skin.GetString("icon1"));
        SetActive("btn_close", false);
        AddOnClickListener("btn_use", Btn_use);
        AddOnClickListener("btn_close", Btn_close);
        Timer.DelayCallBack(2, (d) =>
        {
            SetActive("btn_close", true);
        });

        LanStrInfo info = LanguageManager.GetLan(1016);
        SetText("txt_free", info.str);
        GetText("txt_free").font = info.the_font;

        info = LanguageManager.GetLan(1013);
        SetText("txt_time", info.str);
        GetText("txt_time").font = info.the_font;


        info = LanguageManager.GetLan(1012);
        SetText("txt_ad", info.str);
        GetText("txt_ad").font = info.the_font;

        GameAnalytics.NewDesignEvent("trial_skin_window");
    }

    public void onVideoEnd(bool isRv)
    {
        // After 0.1 s, a rewarded finish sets skinid as the trial skin and closes; otherwise the
        // window stays open.
        Timer.DelayCallBack(0.1f, (d) =>
        {
            if (isRv)
            {
                PlayerModel.SetTrySkin(skinid);
                Btn_close();
            }
        });
    }

    private void AD_FreeTry(object[] args)
    {
        try
        {
            if (UparpuRVideoAdHelper.isTrySkinRVReady())
            {
                UparpuRVideoAdHelper.showTrySkinRVideo(onVideoEnd);
                GameAnalytics.NewDesignEvent("trial_skin_window_click");
            }
            else
            {
                Debug.LogError("not ready");
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            // If showing the video fails, the window closes.
            Btn_close();
        }

    }

    private void Btn_close(InputUIOnClickEvent inputEvent = null)
    {
        UIManager.CloseUIWindow<FreeTrailWindow>();
        // Sent on every close, including the automatic ones.
        GameAnalytics.NewDesignEvent("trial_skin_window_x");
    }

    private void Btn_use(InputUIOnClickEvent inputEvent)
    {
        AD.PlayVideo(AD.V_FreeTry, Enums.AD.V_FreeTry);
    }
}
