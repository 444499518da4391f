/*
 * Checks what follows a shot that hits an obstacle: the revive window when a revive video is
 * ready, otherwise the lost window, then either a revive at the same small stage or a restart at
 * stage one, and the free-trial skin offer that can follow a restart. Each fact hands a static
 * body to Fresh.Run, so the body runs in its own process with a new save folder and the game's
 * static state starts clean. Bodies drive the game only through Host waits and clicks, and read
 * the open windows through UIManager.GetUI. Whether a revive video is ready is steered through
 * back2lifeRVid: an id that was never loaded is not ready.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LoseTests
{
    [Fact]
    public void VideoRevivesAtTheSameSmallStage()
    {
        Fresh.Run(VideoRevivesAtTheSameSmallStageBody);
    }

    private static void VideoRevivesAtTheSameSmallStageBody()
    {
        StringWriter log = PlayTests.CaptureLog();
        PlayTests.Launch();
        PlayTests.Fire();
        PlayTests.ClearStage();
        Hit();
        // Right after the hit the explosion effect is active but no window is open yet; the revive
        // window is expected within 1.1 s.
        Assert.True(GameObject.Find("scene/efx_baoza_01").activeSelf);
        Assert.Null(UIManager.GetUI<RelifeWindow>());
        Host.Wait(1.1f);
        RelifeWindow relife = UIManager.GetUI<RelifeWindow>();
        Assert.NotNull(relife);
        Assert.Null(UIManager.GetUI<LostWindow>());
        // The countdown reads 5 when the window opens and 4 one and a half seconds later, while
        // the clock image is expected to be between 0.6 and 0.75 full.
        Assert.Equal("5", relife.GetText("txt_clock_num").text);
        Host.Wait(1.5f);
        Assert.Equal("4", relife.GetText("txt_clock_num").text);
        Assert.InRange(relife.GetImage("img_clock").fillAmount, 0.6f, 0.75f);
        // Every test expects an empty reply from a click that should land; showAd plays the video
        // at once, so its log line is already written when the click returns.
        Assert.Equal("", Host.Execute("click btn_use"));
        Assert.Contains("UpArpu: rewarded video YOUR_BACK2LIFE_RV_PLACEMENT_ID plays", log.ToString());
        Host.Wait(0.5f);
        Assert.Null(UIManager.GetUI<RelifeWindow>());
        // Reviving keeps small stage 2, the one reached by the single ClearStage, and makes all 36
        // coins of that stage active again before play goes on.
        Assert.Equal(2, GameModel.GetSmallStageId());
        Assert.Equal(36, PlayTests.ActiveChildren("OldIsland/all_coin"));
        PlayTests.Shoot(3);
    }

    [Fact]
    public void DecliningTheReviveRestartsWithTheEndBalanceInterstitial()
    {
        Fresh.Run(DecliningTheReviveRestartsWithTheEndBalanceInterstitialBody);
    }

    private static void DecliningTheReviveRestartsWithTheEndBalanceInterstitialBody()
    {
        StringWriter log = PlayTests.CaptureLog();
        PlayTests.Launch();
        PlayTests.Fire();
        PlayTests.Shoot(10);
        Hit();
        Host.Wait(1.1f);
        RelifeWindow relife = UIManager.GetUI<RelifeWindow>();
        // A non-empty reply marks a refused click: declining is not possible while the countdown
        // runs, and both buttons stay shown.
        Assert.NotEqual("", Host.Execute("click btn_no"));
        Host.Wait(2f);
        Assert.True(relife.GetGameObject("btn_no").activeSelf);
        Assert.True(relife.GetGameObject("btn_use").activeSelf);
        // After 3.2 s more the countdown is over: the video button and the clock are hidden, a
        // click on btn_use is refused, and btn_no now lands.
        Host.Wait(3.2f);
        Assert.False(relife.GetGameObject("btn_use").activeSelf);
        Assert.False(relife.GetGameObject("lay_clock").activeSelf);
        Assert.NotEqual("", Host.Execute("click btn_use"));
        Assert.Equal("", Host.Execute("click btn_no"));
        Assert.Null(UIManager.GetUI<RelifeWindow>());
        Assert.DoesNotContain("rewarded video YOUR_BACK2LIFE_RV_PLACEMENT_ID plays", log.ToString());
        Assert.Contains("UpArpu: interstitial YOUR_END_BALANCE_INTER_PLACEMENT_ID shows", log.ToString());
        AssertRestartedAtStageOne();
        Assert.Equal("SCORE 0", UIManager.GetUI<GameWindow>().GetText("txt_best").text);
    }

    [Fact]
    public void NoAtSmallStageThreeRestartsAtOneWithoutASecondInterstitial()
    {
        Fresh.Run(NoAtSmallStageThreeRestartsAtOneWithoutASecondInterstitialBody);
    }

    private static void NoAtSmallStageThreeRestartsAtOneWithoutASecondInterstitialBody()
    {
        StringWriter log = PlayTests.CaptureLog();
        PlayTests.Launch();
        PlayTests.Fire();
        PlayTests.ClearStage();
        PlayTests.ClearStage();
        Assert.Contains("UpArpu: interstitial YOUR_ROUND_INTER_PLACEMENT_ID shows", log.ToString());
        Hit();
        Host.Wait(3.1f);
        Assert.Equal("", Host.Execute("click btn_no"));
        Assert.Contains("show 结算AD", log.ToString());
        // every interstitial goes through the round one's cap: once per big level, 30 s apart
        Assert.DoesNotContain("interstitial YOUR_END_BALANCE_INTER_PLACEMENT_ID shows", log.ToString());
        AssertRestartedAtStageOne();
    }

    [Fact]
    public void WithoutARevivingVideoLostWindowRestarts()
    {
        Fresh.Run(WithoutARevivingVideoLostWindowRestartsBody);
    }

    private static void WithoutARevivingVideoLostWindowRestartsBody()
    {
        PlayTests.Launch();
        UparpuRVideoAdHelper.back2lifeRVid = "unfilled";
        PlayTests.Fire();
        PlayTests.Shoot(18);
        Hit();
        Host.Wait(1.1f);
        Assert.Null(UIManager.GetUI<RelifeWindow>());
        LostWindow lost = UIManager.GetUI<LostWindow>();
        Assert.Equal("LEVEL 1", lost.GetText("txt_level").text);
        int shot = PlayerModel.GetGold();
        Assert.Equal(shot.ToString(), lost.GetText("txt_score_num").text);
        Assert.Equal(shot.ToString(), lost.GetText("txt_best_num").text);
        // The passed share is the gold over 108, the 3 x 36 coins of the big level, as an integer
        // percent: a gold of 18 gives 1800 / 108 = 16, so the text reads "PASSED 16%".
        Assert.Equal("PASSED " + shot * 100 / 108 + "%", lost.GetText("txt_pass").text);
        Assert.False(lost.GetGameObject("btn_unlock_skin").activeSelf);
        // Both buttons are hidden when the window opens; restart is expected to take a click two
        // seconds later.
        Assert.False(lost.GetGameObject("btn_restart").activeSelf);
        Host.Wait(2f);
        Assert.Equal("", Host.Execute("click btn_restart"));
        Assert.Null(UIManager.GetUI<LostWindow>());
        AssertRestartedAtStageOne();
    }

    [Fact]
    public void UnlockSkinShowsWhenASkinIsAffordable()
    {
        Fresh.Run(UnlockSkinShowsWhenASkinIsAffordableBody);
    }

    private static void UnlockSkinShowsWhenASkinIsAffordableBody()
    {
        PlayTests.Launch();
        UparpuRVideoAdHelper.back2lifeRVid = "unfilled";
        PlayTests.Fire();
        PlayTests.ClearStage();
        PlayTests.ClearStage();
        PlayTests.Shoot(28);
        Hit();
        Host.Wait(1.1f);
        LostWindow lost = UIManager.GetUI<LostWindow>();
        int shot = PlayerModel.GetGold();
        Assert.Equal(shot.ToString(), lost.GetText("txt_coin").text);
        // (2 stages x 36 + this one's coins) of 3 x 36 coins
        Assert.Equal("PASSED " + shot * 100 / 108 + "%", lost.GetText("txt_pass").text);
        Assert.Equal("", Host.Execute("click btn_unlock_skin"));
        Assert.NotNull(UIManager.GetUI<ChooseSkinWindow>());
    }

    [Fact]
    public void FreeTrialLendsASkinUntilItsTimeRunsOut()
    {
        Fresh.Run(FreeTrialLendsASkinUntilItsTimeRunsOutBody);
    }

    private static void FreeTrialLendsASkinUntilItsTimeRunsOutBody()
    {
        StringWriter log = PlayTests.CaptureLog();
        PlayTests.Launch();
        LoseAndRestart("unfilled");
        Assert.Equal("", Host.Execute("click btn_use"));
        Assert.Contains("UpArpu: rewarded video YOUR_TRY_SKIN_RV_PLACEMENT_ID plays", log.ToString());
        Host.Wait(0.2f);
        Assert.Null(UIManager.GetUI<FreeTrailWindow>());
        int lent = PlayerModel.GetTrySkinID();
        // The lent skin's id is expected in 2..6 and becomes both the current skin and the
        // player's model; child lent - 1 of the list is taken as its item, so the list is expected
        // in id order starting at 1.
        Assert.InRange(lent, 2, 6);
        Assert.Equal(lent, PlayerModel.GetSkin().GetInt("ID"));
        Assert.Equal(PlayerModel.GetSkinCfgItem(lent).GetString("model"), PlayerModel.GetInstence().GetPlayerSkin());
        Assert.Equal("", Host.Execute("click btn_skin"));
        Transform list = UIManager.GetUI<ChooseSkinWindow>().GetGameObject("head_content").transform;
        ChooseSkinItem item = list.GetChild(lent - 1).GetComponent<ChooseSkinItem>();
        Assert.True(item.GetGameObject("txt_time").activeSelf);
        Assert.Equal("23:59:59", item.GetText("txt_time").text);
        // The trial clock counts down in seconds of game time: 2.1 s after it reads 23:59:59 it
        // reads 23:59:57.
        Host.Wait(2.1f);
        Assert.Equal("23:59:57", item.GetText("txt_time").text);
        // With TryTime set to 3, the loan is expected to last past 2.5 s but to end by 3.5 s,
        // taking the skin back, returning the "cat" model and hiding the timer.
        PlayerModel.TryTime = 3;
        Host.Wait(2.5f);
        Assert.Equal(lent, PlayerModel.GetTrySkinID());
        Host.Wait(1f);
        Assert.Equal(-1, PlayerModel.GetTrySkinID());
        Assert.False(PlayerModel.HaveSkin(lent));
        Assert.Equal("cat", PlayerModel.GetInstence().GetPlayerSkin());
        Assert.False(item.GetGameObject("txt_time").activeSelf);
    }

    [Fact]
    public void FreeTrialIsNotOfferedWhileTryingNorAfterThreeOffersADay()
    {
        Fresh.Run(FreeTrialIsNotOfferedWhileTryingNorAfterThreeOffersADayBody);
    }

    private static void FreeTrialIsNotOfferedWhileTryingNorAfterThreeOffersADayBody()
    {
        PlayTests.Launch();
        // Each loss uses a new placement id, so no load asked for during an earlier loss can have
        // filled the revive video by this one.
        LoseAndRestart("unfilled-1");
        Assert.Equal("", Host.Execute("click btn_use"));
        Host.Wait(0.2f);
        Assert.True(PlayerModel.isTrySkin());
        LoseAndRestart("unfilled-2");
        // While a trial runs, the offer does not open; setting TryTime to 1 ends this trial early
        // so that later losses can be offered again.
        Assert.Null(UIManager.GetUI<FreeTrailWindow>());
        Assert.Equal("", Host.Execute("click btn_skin"));
        PlayerModel.TryTime = 1;
        Host.Wait(1.5f);
        Assert.False(PlayerModel.isTrySkin());
        Assert.Equal("", Host.Execute("click btn_back"));
        // Losses three and four bring the second and third offers of the day, each closed after a
        // 2.1 s wait; the fifth loss finds all three used.
        for (int offer = 2; offer <= 3; offer++)
        {
            LoseAndRestart("unfilled-" + (offer + 1));
            Host.Wait(2.1f);
            Assert.Equal("", Host.Execute("click btn_close"));
            Assert.Null(UIManager.GetUI<FreeTrailWindow>());
        }
        LoseAndRestart("unfilled-5");
        Assert.Null(UIManager.GetUI<FreeTrailWindow>());
    }

    private static void AssertRestartedAtStageOne()
    {
        Assert.Equal(1, GameModel.GetSmallStageId());
        Assert.Equal(new[] { "img_1 img_2", "img_2", "img_2" }, PlayTests.StageDots());
        Assert.Equal(36, PlayTests.ActiveChildren("OldIsland/all_coin"));
        Assert.True(CCGame.GetInstence().IsGameing);
    }

    /// <summary>
    /// A hit with no revive video ready (a placement never loaded), then LostWindow's restart: the free-trial
    /// offer opens when its rules allow.
    /// </summary>
    private static void LoseAndRestart(string unfilled)
    {
        UparpuRVideoAdHelper.back2lifeRVid = unfilled;
        if (GameModel.isShowLogo)
        {
            PlayTests.Fire();
        }
        Hit();
        // The 3.1 s cover the 1.1 s before LostWindow opens and the 2 s before its restart button
        // takes a click.
        Host.Wait(3.1f);
        Assert.Equal("", Host.Execute("click btn_restart"));
    }

    /// <summary>
    /// Waits until the host shows a turning obstacle blocking the shot line, then holds "touch" until a shot hits.
    /// </summary>
    private static void Hit()
    {
        // Waits at most 1200 frames of 1/60 s, 20 s in all, until the host's text reports the shot
        // line blocked, so the held touch fires into an obstacle.
        for (int frames = 0; !Host.Show().Contains("shot line: blocked by ") && frames < 1200; frames++)
        {
            Host.Wait(1f / 60);
        }
        Host.Execute("press touch");
        // Holds the press until play stops, for at most 600 frames; both bounds let a stuck run
        // end at the assert below rather than hang the child process.
        for (int frames = 0; CCGame.GetInstence().IsGameing && frames < 600; frames++)
        {
            Host.Wait(1f / 60);
        }
        Host.Execute("release touch");
        Assert.Equal("failure", GameObject.Find("player").GetComponent<Animator>().stateName);
    }
}
