/*
 * Checks game rules by calling PlayerModel, GameModel, GlobalEvent and the ad helpers directly.
 * Most of these tests run without Fresh.Run and change the static and saved state in place. The
 * collection attribute groups them so that xUnit never runs them in parallel. The last three tests
 * go through Fresh.Run and Host like the play tests and reuse the PlayTests helpers. Logged swaps
 * Console.Error for a writer around one action so the test can read what the ad code logs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The in-process rules share the game's static state and the engine's objects: they run alone.
/// </summary>
[CollectionDefinition("RuleTests in process", DisableParallelization = true)]
public class RuleTestsInProcess
{
}

[Collection("RuleTests in process")]
public class RuleTests
{
    [Fact]
    public void DailyLimitStopsOverTheLimitAndResetsOnANewDay()
    {
        string key = "RuleTests.limit";
        // Under a limit of 2, the first two calls return false and count. The third returns true
        // and leaves the count at 2.
        Assert.False(PlayerModel.Set_DAY_Limit(key, 2, 1));
        Assert.False(PlayerModel.Set_DAY_Limit(key, 2, 1));
        Assert.True(PlayerModel.Set_DAY_Limit(key, 2, 1));
        Assert.Equal(2, PlayerModel.Get_DAY_Limit(key));
        // Saving 0 into the M_DAY record makes the next call treat the day as new: it returns
        // false and restarts the count at 1.
        RecordManager.SaveRecord("M_DAY", "M_DAY", 0);
        Assert.False(PlayerModel.Set_DAY_Limit(key, 2, 1));
        Assert.Equal(1, PlayerModel.Get_DAY_Limit(key));
    }

    [Fact]
    public void SkinsBoughtLentAndGivenBack()
    {
        PlayerModel.Init();
        Assert.Equal(1, PlayerModel.GetSkin().GetInt("ID"));
        Assert.False(PlayerModel.HaveSkin(2));
        // ChangeGold takes a delta, so this sets the gold to exactly 99 whatever it was before.
        PlayerModel.ChangeGold(99 - PlayerModel.GetGold());
        Assert.False(PlayerModel.HaveNewSkin());
        PlayerModel.ChangeGold(1);
        // At 100 coins, HaveNewSkin turns true; 100 is the price the shop shows for skin 2.
        Assert.True(PlayerModel.HaveNewSkin());
        PlayerModel.SetSkin(2);
        Assert.True(PlayerModel.HaveSkin(2));
        Assert.Equal(2, PlayerModel.GetSkin().GetInt("ID"));
        Assert.False(PlayerModel.HaveNewSkin());

        // A lent skin counts as owned and is worn while the trial lasts.
        PlayerModel.SetTrySkin(6);
        Assert.True(PlayerModel.isTrySkin());
        Assert.True(PlayerModel.HaveSkin(6));
        Assert.Equal(6, PlayerModel.GetSkin().GetInt("ID"));
        PlayerModel.ClearTrySkin();
        Assert.False(PlayerModel.isTrySkin());
        Assert.False(PlayerModel.HaveSkin(6));
        Assert.True(PlayerModel.HaveSkin(2));
        // Ending the trial puts skin 1 on, not the bought skin 2.
        Assert.Equal(1, PlayerModel.GetSkin().GetInt("ID"));

        Assert.True(PlayerModel.NotHaveSkin());
        for (int id = 3; id <= 6; id++)
        {
            PlayerModel.SetSkin(id);
        }
        // Once skins 3 to 6 are owned as well, none is left to lend, so GetRandomTrySkinID returns
        // 0.
        Assert.False(PlayerModel.NotHaveSkin());
        Assert.Equal(0, PlayerModel.GetRandomTrySkinID());
    }

    [Fact]
    public void BestScoreOnlyRises()
    {
        int best = GameModel.GetMaxScore();
        int raised = 0;
        EventHandle count = args => raised++;
        GlobalEvent.AddEvent(Enums.Game.MaxScore, count);
        // Raising the best to best + 50 dispatches MaxScore once. The lower best + 10 neither
        // changes the best nor dispatches.
        GameModel.SetMaxScore(best + 50);
        GameModel.SetMaxScore(best + 10);
        GlobalEvent.RemoveEvent(Enums.Game.MaxScore, count);
        Assert.Equal(best + 50, GameModel.GetMaxScore());
        Assert.Equal(1, raised);
    }

    [Fact]
    public void RoundInterstitialOncePerBigLevelAndThirtySecondsApart()
    {
        UparpuInterAdHelper.initAllInterAd();
        // -1 marks no big level as having had its round interstitial.
        PlayerPrefs.SetInt("showadbiglevel", -1);
        // 31 s since the last interstitial meets the 30-second gap; 29 s does not.
        SetLastInterstitial(31);
        GameModel.SetBigStageId(1);
        Assert.True(RoundInterstitialShows());
        SetLastInterstitial(29);
        GameModel.SetBigStageId(2);
        Assert.False(RoundInterstitialShows());
        SetLastInterstitial(31);
        GameModel.SetBigStageId(1);
        // The gap is met, but level 1 already had its interstitial. Level 2 then shows, because
        // its earlier attempt failed only on time.
        Assert.False(RoundInterstitialShows());
        GameModel.SetBigStageId(2);
        Assert.True(RoundInterstitialShows());
    }

    private static void SetLastInterstitial(int secondsAgo)
    {
        // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds since 1970 on the
        // local clock; the given seconds are then taken off.
        long ms = (DateTime.Now.Ticks - new DateTime(1970, 1, 1).Ticks) / 10000 - secondsAgo * 1000L;
        PlayerPrefs.SetString("showRoundInterAd", ms.ToString());
    }

    private static bool RoundInterstitialShows()
    {
        // Up to three 0.1 s frames give the interstitial time to become ready before it is shown.
        for (int i = 0; i < 3 && !UparpuInterAdHelper.isRoundInterReady(); i++)
        {
            EngineLoop.Frame(0.1f);
        }
        Assert.True(UparpuInterAdHelper.isRoundInterReady());
        string log = Logged(() => UparpuInterAdHelper.baseShowInterByID(UparpuInterAdHelper.roundInterID));
        // Whether it showed is read from the log line written by the show call.
        return log.Contains("UpArpu: interstitial " + UparpuInterAdHelper.roundInterID + " shows");
    }

    [Fact]
    public void AdEventsCarryTheirIdAndTheBridgeReachesAndroid()
    {
        List<object> got = new List<object>();
        EventHandle video = args => got.Add(args[0]);
        GlobalEvent.AddEvent(Enums.AD.V_DB_Gold, video);
        AD.PlayVideo(AD.V_DB_Gold, Enums.AD.V_DB_Gold);
        GlobalEvent.RemoveEvent(Enums.AD.V_DB_Gold, video);
        GlobalEvent.AddEvent(Enums.AD.Relife, video);
        // The interstitial's event waits for InterstitialComplete, so only the video's argument is
        // in the list at this point.
        AD.PlayInterstitial(AD.V_Relife, Enums.AD.Relife);
        Assert.Single(got);
        AD.InterstitialComplete();
        GlobalEvent.RemoveEvent(Enums.AD.Relife, video);
        // The arguments arrive in order: 400 from the video, then 200 from the interstitial.
        Assert.Equal(new object[] { 400, 200 }, got);

        UparpuAndroidBridge bridge = UparpuAndroidBridge.getInstance;
        string log = Logged(() =>
        {
            bridge.showRewardedVideo();
            Assert.True(bridge.isRewardedVideoAvailable());
            bridge.showInterstitial();
            bridge.exitGame();
            bridge.showToastMsg();
        });
        // Each bridge call, including the requests that follow a show, is logged under the Android
        // helper class name.
        foreach (string call in new[] { "showVideoAd", "isVideoAdReady", "requestVideoAd", "requestInterAd", "exitGame", "showToastMsg" })
        {
            Assert.Contains("AndroidJavaClass com.es.common.vivosdkdemo.ad.AdHelper." + call, log);
        }
    }

    private static string Logged(Action action)
    {
        TextWriter stderr = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally, so an action that throws does not leave later tests writing
            // into this writer.
            Console.SetError(stderr);
        }
        return log.ToString();
    }

    [Fact]
    public void StageBuiltFromTheTablesAndItsProgress()
    {
        Fresh.Run(StageBuiltFromTheTablesAndItsProgressBody);
    }

    private static void StageBuiltFromTheTablesAndItsProgressBody()
    {
        Host.Start();
        Host.Wait(2f);
        Host.Execute("type daguan 2");
        Host.Execute("type xiaoguan 3");
        Host.Execute("click load_config");
        // daguan 2 has three small stages.
        Assert.Equal(3, CCGame.GetInstence().GetMiniStageCount());
        // level_config rows 11 (inner ring) and 12 (outer ring): LENGTH POSITION.
        Assert.Equal(new[] { "nei-20 0", "nei-20 120", "nei-20 240" }, PlayTests.Obstacles("OldIsland/all_obstacle/nei"));
        Assert.Equal(new[] { "wai-40 90" }, PlayTests.Obstacles("OldIsland/all_obstacle/wai"));
        PlayTests.Fire();
        PlayTests.Shoot(5);
        // Two cleared stages of 36 plus 5 coins, out of 108: (72 + 5) * 100 / 108 = 71 with
        // integer division.
        Assert.Equal((72 + 5) * 100 / 108, GameModel.GetGameProgress());
    }

    [Fact]
    public void EveryWindowOpensWithTheElementsItsCodeAsksFor()
    {
        Fresh.Run(EveryWindowOpensWithTheElementsItsCodeAsksForBody);
    }

    private static void EveryWindowOpensWithTheElementsItsCodeAsksForBody()
    {
        Host.Start();
        Host.Wait(2f);
        var log = new StringWriter();
        Console.SetError(log);
        Opens<LostWindow>();
        Opens<RelifeWindow>();
        Opens<WinWindow>();
        Opens<FreeTrailWindow>();
        Opens<ChooseSkinWindow>();
        Opens<LoginWindow>();
        // GradeWindow does not stay open, so GetUI finds nothing.
        UIManager.OpenUIWindow<GradeWindow>();
        Assert.Null(UIManager.GetUI<GradeWindow>());
        // What they show later (buttons after 2 s, the end of the countdown) finds its elements too.
        Host.Wait(6f);
        // An exception from any window looking up an element, now or later, would show in this
        // log.
        Assert.DoesNotContain("Exception", log.ToString());
    }

    private static void Opens<T>() where T : UIWindowBase
    {
        UIManager.OpenUIWindow<T>();
        Assert.NotNull(UIManager.GetUI<T>());
    }

    [Fact]
    public void LoginStatusReplacesTheGameAndTheTouchAreaDrawsNothing()
    {
        Fresh.Run(LoginStatusReplacesTheGameAndTheTouchAreaDrawsNothingBody);
    }

    private static void LoginStatusReplacesTheGameAndTheTouchAreaDrawsNothingBody()
    {
        Host.Start();
        Host.Wait(2f);
        // The touch area builds no vertices, while an ordinary image builds a quad of 4.
        Assert.Equal(0, UIManager.GetUI<SceneWindow>().GetGameObject("touch").GetComponent<Empty4Raycast>().vertexCount);
        Assert.Equal(4, UIManager.GetUI<GameWindow>().GetImage("bg_img").vertexCount);

        UIManager.OpenUIWindow<WinWindow>();
        GameObject pooledWin = UIManager.GetUI<WinWindow>().gameObject;
        UIManager.CloseUIWindow<WinWindow>();
        ApplicationStatusManager.EnterStatus<LoginStatus>();
        Assert.NotNull(UIManager.GetUI<LoginWindow>());
        // A destroyed engine object compares as false, so entering LoginStatus destroyed the
        // closed WinWindow's object.
        Assert.False(pooledWin);
        // With the login status active, win and relife events open none of the game windows.
        GlobalEvent.DispatchEvent(Enums.Game.Win);
        GlobalEvent.DispatchEvent(Enums.Game.Relife);
        Assert.Null(UIManager.GetUI<WinWindow>());
        Assert.Null(UIManager.GetUI<LostWindow>());
        Assert.Null(UIManager.GetUI<RelifeWindow>());
    }
}
