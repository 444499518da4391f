/*
 * Drives the in-game application state. On entry it subscribes to game events, loads player and
 * stage data, and shows a loading screen that starts CCGame once four windows are loaded; on exit
 * it unsubscribes and clears those windows' pools. Event handlers open the win, lost or revive
 * windows and report level start, completion and failure to GameAnalytics. BeginLevel stamps the
 * start time, which the win and loss handlers subtract to report how long the level took.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;

public class GameingStatus : IApplicationStatus
{
    float _beginTime;
    private bool showInv;

    /// <summary>
    /// Removes the same eight event and handler pairs that OnEnterStatus adds.
    /// </summary>
    public override void OnExitStatus()
    {
        GlobalEvent.RemoveEvent(Enums.Game.Relife, Relife);
        GlobalEvent.RemoveEvent(Enums.Game.Lost, Lost);
        GlobalEvent.RemoveEvent(Enums.Game.Win, Win);
        GlobalEvent.RemoveEvent(Enums.Game.BeginGame, BeginLevel);
        GlobalEvent.RemoveEvent(Enums.Game.levelLos, LevLost);
        GlobalEvent.RemoveEvent(Enums.Game.levelWin, LevWin);
        GlobalEvent.RemoveEvent(Enums.Game.Relifed, Relifed);
        GlobalEvent.RemoveEvent(Enums.Game.ADRelife, AdRevive);

        LoadManager.GetInstance().UnLoadRes(res);
    }

    /// <summary>
    /// Names of the windows loaded on entry, kept so OnExitStatus unloads the same list.
    /// </summary>
    private List<string> res=new List<string> ();
    public override void OnEnterStatus()
    {
        GameModel.isShowLogo = true;
        GlobalEvent.AddEvent(Enums.Game.Relife, Relife);
        GlobalEvent.AddEvent(Enums.Game.Lost, Lost);
        GlobalEvent.AddEvent(Enums.Game.Win, Win);
        GlobalEvent.AddEvent (Enums.Game.BeginGame, BeginLevel);
        GlobalEvent.AddEvent (Enums.Game.levelLos, LevLost);
        GlobalEvent.AddEvent (Enums.Game.levelWin, LevWin);

        GlobalEvent.AddEvent (Enums.Game.Relifed, Relifed);
        GlobalEvent.AddEvent(Enums.Game.ADRelife,AdRevive);
        // Player and stage records are loaded here, before the loading callback starts CCGame.
        PlayerModel.Init ();
        GameModel.Init ();
        res=new List<string>{"GameWindow","WinWindow","LostWindow", "ChooseSkinWindow"};
        LoadManager.GetInstance().ShowLoading(res,()=>{
            Debug.Log("开始游戏状态");
            CCGame.GetInstence ().Init ();
            CCGame.GetInstence ().StartGame ();
        },0.5f);
    }

    /// <summary>
    /// The duration is whole seconds since BeginLevel, truncated: a start at 12.0 and a win at 47.6
    /// report 35.
    /// </summary>
    void LevWin(object[] args)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, 
            GameModel.GetBigStageId().ToString(), 
            GameModel.GetSmallStageId().ToString(), 
            (int)(GlobalTimer.curTime - _beginTime)); 
    }

    void LevLost(object[] args)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, 
            GameModel.GetBigStageId().ToString(), 
            GameModel.GetSmallStageId().ToString(), 
            (int)(GlobalTimer.curTime - _beginTime));
    }

    void Win(object[] args)
    {
        GameAnalytics.NewDesignEvent("level_win");
        UIManager.OpenUIWindow<WinWindow>();
    }

    /// <summary>
    /// The revive window is closed first so that only the lost window stays open.
    /// </summary>
    void Lost(object[] args)
    {
        UIManager.CloseUIWindow<RelifeWindow>();
        UIManager.OpenUIWindow<LostWindow>();
    }

    void BeginLevel(object[] args) {
        int tskin = 0;
        // A skin id that is not a number leaves tskin at 0.
        int.TryParse(PlayerModel.GetInstence().GetPlayerSkin(), out tskin);
        _beginTime = GlobalTimer.curTime;
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start,  
            GameModel.GetBigStageId().ToString(), 
            GameModel.GetSmallStageId().ToString(), tskin);
        
        int nscenelv = GameModel.GetSmallStageId();

        Debug.Log("GameModel.GetSmallStageId() = "+ nscenelv);
        
        Debug.LogError("BeginLevel---- "+ nscenelv);
         
        int smallStageId = GameModel.GetSmallStageId();
        int bigStageId = GameModel.GetBigStageId();

        Debug.Log("小关继续 ("+bigStageId+")("+smallStageId+")");
        // The first small stage shows no interstitial. Later ones show it only if one is ready,
        // and any exception from the ad helper is logged instead of interrupting the level.
        if(smallStageId == 1){
        }
        else{
			try{
                if(UparpuInterAdHelper.isRoundInterReady()){
                    UparpuInterAdHelper.showRoundInterAd();
                }
			}catch(Exception e){
                Debug.LogError(e.ToString());
			}
        }
    }

    /// <summary>
    /// Offers the revive window only when a rewarded video is ready; without one, or if the check
    /// throws, the lost window opens instead.
    /// </summary>
    void Relife(object[] args)
    {
        GameAnalytics.NewDesignEvent("continue_window");
        try{
            if(UparpuRVideoAdHelper.isBack2lifeRVReady()){
                UIManager.OpenUIWindow<RelifeWindow>();
                UIManager.CloseUIWindow<LostWindow>();
            }else{
                UIManager.OpenUIWindow<LostWindow>();
            }
        }
        catch(Exception){

            UIManager.OpenUIWindow<LostWindow>();
        }

    }

    void Relifed(object[] args)
    {
        GameAnalytics.NewDesignEvent("level_continue");
    }

    void AdRevive(object[] args)
    {
        GameAnalytics.NewDesignEvent("level_continue");
    }

    public override void OnUpdate()
    {

    }
}
