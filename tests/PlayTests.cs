/*
 * Drives the game end to end through Host by pressing and releasing "touch", clicking named
 * elements and advancing time, then checks the scene, the windows, PlayerModel and GameModel. Each
 * test runs its body through Fresh.Run. InterstitialsShowAtTheirTurns hands one save directory to
 * two bodies, so the second launch sees what the first saved. Launch starts every body, and Fire
 * comes before any shooting because the first tap only hides the logo. The static helpers at the
 * end are shared with the other test classes: Shoot, NearLine, ClearStage, and Active with the
 * readers built on it. Shoot steers between obstacles by reading their angles every frame.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// The exact log line counted by the interstitial test. Splitting the log on it gives one more
    /// part than it has occurrences.
    /// </summary>
    private const string RoundAd = "UpArpu: interstitial YOUR_ROUND_INTER_PLACEMENT_ID shows";

    [Fact]
    public void HoldShootsCoins()
    {
        Fresh.Run(HoldShootsCoinsBody);
    }

    private static void HoldShootsCoinsBody()
    {
        Launch();
        GameWindow game = UIManager.GetUI<GameWindow>();
        Assert.True(game.GetGameObject("img_logo").activeSelf);
        Assert.Equal("BEST 0", game.GetText("txt_best").text);
        // Before this tap, txt_best shows the best score and no coin has been shot. Afterwards the
        // same field shows the running score.
        Fire();
        Assert.False(game.GetGameObject("img_logo").activeSelf);
        Assert.Equal("SCORE 0", game.GetText("txt_best").text);
        Assert.Equal(0, PlayerModel.GetGold());
        Host.Execute("press touch");
        // One coin is out within 0.05 s of the press, and no second one by 0.13 s, so a hold does
        // not shoot every frame.
        Host.Wait(0.05f);
        Assert.Equal(1, PlayerModel.GetGold());
        Host.Wait(0.08f);
        Assert.Equal(1, PlayerModel.GetGold());
        Host.Wait(1.5f);
        Host.Execute("release touch");
        int shot = PlayerModel.GetGold();
        // After about 1.63 s of holding (0.05 + 0.08 + 1.5), the gold lands between 10 and 12. The
        // range leaves room for frame timing.
        Assert.InRange(shot, 10, 12);
        Host.Wait(0.5f);
        // Nothing more is added half a second after release, and the coin counter, the score line
        // and the island all agree.
        Assert.Equal(shot, PlayerModel.GetGold());
        Assert.Equal(shot.ToString(), game.GetText("txt_coin").text);
        Assert.Equal("SCORE " + shot, game.GetText("txt_best").text);
        // The stage holds 36 coins and each one shot is deactivated; for example, 11 shot leaves
        // 25 active.
        Assert.Equal(36 - shot, ActiveChildren("OldIsland/all_coin"));
    }

    [Fact]
    public void CoinsInOneHoldShowTheirEffect()
    {
        Fresh.Run(CoinsInOneHoldShowTheirEffectBody);
    }

    private static void CoinsInOneHoldShowTheirEffectBody()
    {
        Launch();
        Fire();
        // A reopened scene window counts each coin once.
        UIManager.OpenUIWindow("SceneWindow");
        // Thresholds for one hold: 4 coins show no effect, 5 show moreget_cool and 11 show
        // moreget_won.
        Assert.Equal("", EffectsShown(4));
        Assert.Equal("moreget_cool", EffectsShown(5));
        Assert.Equal("moreget_won", EffectsShown(11));
        // 4 + 5 + 11 = 20 of the stage's 36 coins are gone, leaving 16. That is too few for a
        // 21-coin hold, so the stage is cleared to get 36 fresh coins.
        ClearStage();
        Assert.Equal("moreget_ama", EffectsShown(21));
    }

    [Fact]
    public void ClearingASmallStageBringsTheNext()
    {
        Fresh.Run(ClearingASmallStageBringsTheNextBody);
    }

    private static void ClearingASmallStageBringsTheNextBody()
    {
        Launch();
        Fire();
        Transform island = GameObject.Find("OldIsland").transform;
        float y = island.localPosition.y;
        // efx_perfect shows only once the whole stage is shot, and it hides again within 1.2 s.
        GameObject perfect = GameObject.Find("SceneWindow/root/efx_perfect");
        Assert.False(perfect.activeSelf);
        Shoot(36);
        Assert.True(perfect.activeSelf);
        Host.Wait(1.2f);
        Assert.False(perfect.activeSelf);
        // After clearing, the island sinks more than 100 units below where it started. 3 s later
        // it is back within 1 unit, carrying the next stage.
        Assert.True(island.localPosition.y < y - 100f);
        Host.Wait(3f);
        Assert.Equal(2, GameModel.GetSmallStageId());
        Assert.Equal(y, island.localPosition.y, 1f);
        Assert.Equal(36, ActiveChildren("OldIsland/all_coin"));
        // level_config 1-2: inner ring one obstacle at 0 of length 30, outer one at 180 of length 30
        Assert.Equal(new[] { "nei-30 0" }, Obstacles("OldIsland/all_obstacle/nei"));
        Assert.Equal(new[] { "wai-30 180" }, Obstacles("OldIsland/all_obstacle/wai"));
        // One entry per stage dot, in order: the cleared stage has img_0, the current one has
        // img_1, and every dot keeps img_2.
        Assert.Equal(new[] { "img_0 img_2", "img_1 img_2", "img_2" }, StageDots());
        // Shooting one coin checks that the new stage's obstacles can be passed.
        Shoot(1);
    }

    [Fact]
    public void ClearingABigLevelOpensWinAndTheNextLevel()
    {
        Fresh.Run(ClearingABigLevelOpensWinAndTheNextLevelBody);
    }

    private static void ClearingABigLevelOpensWinAndTheNextLevelBody()
    {
        Launch();
        Fire();
        ClearStage();
        ClearStage();
        // The third stage's 36 coins finish the big level. The win window is still absent 3 s
        // later and present by 4 s.
        Shoot(36);
        Host.Wait(3f);
        Assert.Null(UIManager.GetUI<WinWindow>());
        Host.Wait(1f);
        WinWindow win = UIManager.GetUI<WinWindow>();
        Assert.Equal("LEVEL 1", win.GetText("txt_level").text);
        // 108 is three stages of 36 coins, shown as score, best and coins.
        Assert.Equal("108", win.GetText("txt_score_num").text);
        Assert.Equal("108", win.GetText("txt_best_num").text);
        Assert.Equal("108", win.GetText("txt_coin").text);
        // Host.Execute answers an empty string when a click went through; every asserted click
        // here relies on that.
        Assert.Equal("", Host.Execute("click btn_next"));
        Assert.Null(UIManager.GetUI<WinWindow>());
        Assert.Equal(1, GameModel.GetSmallStageId());
        AssertLevelShown(2, "bg-Japan", "coin_2");
        Assert.Equal(36, ActiveChildren("OldIsland/all_coin"));
        // Back at the first stage of the new level, so only the first dot is current and none is
        // cleared.
        Assert.Equal(new[] { "img_1 img_2", "img_2", "img_2" }, StageDots());
    }

    [Fact]
    public void AfterTheLastBigLevelTheFirstComesBack()
    {
        Fresh.Run(AfterTheLastBigLevelTheFirstComesBackBody);
    }

    private static void AfterTheLastBigLevelTheFirstComesBackBody()
    {
        Launch();
        // LoadStage jumps straight to daguan 3, xiaoguan 3, so one ClearStage ends that level.
        LoadStage("3", "3");
        Fire();
        ClearStage();
        Assert.Equal("LEVEL 3", UIManager.GetUI<WinWindow>().GetText("txt_level").text);
        Assert.Equal("", Host.Execute("click btn_next"));
        // After level 3, the next level is level 1 again, with its own background and coin
        // texture.
        AssertLevelShown(1, "bg-USA", "coin_1");
    }

    [Fact]
    public void StageLoaderStartsTheGivenStage()
    {
        Fresh.Run(StageLoaderStartsTheGivenStageBody);
    }

    private static void StageLoaderStartsTheGivenStageBody()
    {
        Launch();
        StringWriter log = CaptureLog();
        // An empty daguan value fails to parse. The exception reaches the error log and the small
        // stage stays at 1.
        LoadStage("", "2");
        Assert.Contains("System.FormatException", log.ToString());
        Assert.Equal(1, GameModel.GetSmallStageId());
        LoadStage("3", "2");
        Assert.Equal(2, GameModel.GetSmallStageId());
        // Loading 3-2 shows level 3, with the first dot marked cleared and the second marked
        // current.
        AssertLevelShown(3, "bg-France", "coin_3");
        Assert.Equal(new[] { "img_0 img_2", "img_1 img_2", "img_2" }, StageDots());
        // level_config 3-2: three inner obstacles
        Assert.Equal(3, ActiveChildren("OldIsland/all_obstacle/nei"));
        Fire();
        Shoot(1);
    }

    [Fact]
    public void InterstitialsShowAtTheirTurns()
    {
        // Both bodies use this directory, so the second launch starts from what the first saved.
        string dir = Fresh.NewSaveDir();
        Fresh.Run(RoundInterstitialOncePerBigLevelBody, dir);
        Fresh.Run(SecondLaunchAsksForTheSplashBody, dir);
    }

    private static void RoundInterstitialOncePerBigLevelBody()
    {
        StringWriter log = CaptureLog();
        Launch();
        Fire();
        Shoot(36);
        Host.Wait(2f);
        // The ad is not logged 2 s after the stage is cleared, while the next stage is still
        // coming, but it is logged by 4 s.
        Assert.DoesNotContain(RoundAd, log.ToString());
        Host.Wait(2f);
        Assert.Equal(2, GameModel.GetSmallStageId());
        // Two parts mean exactly one showing.
        Assert.Equal(2, log.ToString().Split(RoundAd).Length);
        ClearStage();
        Assert.Equal(3, GameModel.GetSmallStageId());
        // Clearing the second small stage of the same big level shows no further interstitial.
        Assert.Equal(2, log.ToString().Split(RoundAd).Length);
        // The first launch does not log the line that the second launch expects.
        Assert.DoesNotContain("show 开屏AD", log.ToString());
    }

    private static void SecondLaunchAsksForTheSplashBody()
    {
        StringWriter log = CaptureLog();
        Launch();
        // On the second launch with the same save, this line is logged, the splash interstitial is
        // not, and the game window still opens.
        Assert.Contains("show 开屏AD", log.ToString());
        Assert.DoesNotContain("interstitial YOUR_SPLASH", log.ToString());
        Assert.NotNull(UIManager.GetUI<GameWindow>());
    }

    // Shoots n coins in one hold; returns the combo effects shown then (faded in), then lets them fade out.
    private static string EffectsShown(int n)
    {
        // oneHold keeps the finger down from the first clear moment, so all n coins come from one
        // hold.
        Shoot(n, true);
        Host.Wait(0.3f);
        SceneWindow scene = UIManager.GetUI<SceneWindow>();
        // An effect counts only if it is active and more than half faded in, so an effect still
        // fading out from an earlier hold is left out.
        string shown = string.Join(" ", new[] { "moreget_cool", "moreget_won", "moreget_ama" }.Where(name =>
            scene.GetGameObject(name).activeSelf && scene.GetGameObject(name).GetComponent<UnityEngine.UI.Graphic>().alpha > 0.5f));
        // The 1.5 s wait lets this hold's effects fade before the next call reads them.
        Host.Wait(1.5f);
        return shown;
    }

    private static void LoadStage(string big, string small)
    {
        // Each typed field and the load click must answer an empty string, meaning they went
        // through.
        Assert.Equal("", Host.Execute("type daguan " + big));
        Assert.Equal("", Host.Execute("type xiaoguan " + small));
        Assert.Equal("", Host.Execute("click load_config"));
    }

    // The big level started: its number, background and coin texture (level_config).
    private static void AssertLevelShown(int big, string background, string coin)
    {
        GameWindow game = UIManager.GetUI<GameWindow>();
        Assert.Equal(big, GameModel.GetBigStageId());
        Assert.Equal("LEVEL " + big, game.GetText("txt_level").text);
        Assert.Equal(background, game.GetImage("bg_img").sprite.name);
        // The first coin under all_coin carries the level's coin texture. EndsWith accepts any
        // prefix on the texture name.
        Transform gold = GameObject.Find("OldIsland/all_coin").transform.GetChild(0);
        Assert.EndsWith(coin, gold.GetComponent<Renderer>().material.mainTexture.name);
    }

    internal static string[] Obstacles(string ring)
    {
        // Each active obstacle becomes its name plus its local y angle rounded to whole degrees,
        // for example "nei-30 0".
        return Active(ring).Select(o => o.name + " " + System.Math.Round(o.localEulerAngles.y)).ToArray();
    }

    private static Transform[] Active(string path)
    {
        Transform parent = GameObject.Find(path).transform;
        // Returns the children in sibling order. Children whose activeSelf is false are skipped,
        // even though childCount includes them.
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(t => t.gameObject.activeSelf).ToArray();
    }

    internal static int ActiveChildren(string path)
    {
        return Active(path).Length;
    }

    /// <summary>
    /// GameWindow's stage dots, each as its active marks.
    /// </summary>
    internal static string[] StageDots()
    {
        // For each active dot, joins with spaces the names among img_0, img_1 and img_2 whose
        // objects are active.
        return Active("GameWindow/lay_tg").Select(d => string.Join(" ",
            new[] { "img_0", "img_1", "img_2" }.Where(m => d.Find(m).gameObject.activeSelf))).ToArray();
    }

    internal static StringWriter CaptureLog()
    {
        StringWriter log = new StringWriter();
        // Console.Error is not restored, so everything the body logs afterwards lands in this
        // writer.
        System.Console.SetError(log);
        return log;
    }

    internal static void Launch()
    {
        Host.Start();
        // Two seconds let the start-up windows open before the body reads them.
        Host.Wait(2f);
    }

    /// <summary>
    /// The first tap: hides the logo, shoots nothing.
    /// </summary>
    internal static void Fire()
    {
        Host.Execute("press touch");
        Host.Execute("release touch");
    }

    /// <summary>
    /// Shoots n more coins as a careful player: holds "touch" while no obstacle is near the shot line and lifts
    /// the finger while one is (or, for one hold, waits for the line to be clear and then holds throughout).
    /// </summary>
    internal static void Shoot(int n, bool oneHold = false)
    {
        // The target counts from the current gold, so coins shot earlier in the run do not count
        // towards n.
        int target = PlayerModel.GetGold() + n;
        bool pressed = false;
        // 1200 frames of 1/60 s cap the loop at 20 s of game time. The assert at the end fails if
        // the target was not reached by then.
        for (int frames = 0; PlayerModel.GetGold() < target && frames < 1200; frames++)
        {
            bool clear = !NearLine(10f);
            // The finger only changes state when clearness changes. With oneHold, a press is never
            // lifted until the loop ends.
            if (clear != pressed && !(oneHold && pressed))
            {
                Host.Execute(clear ? "press touch" : "release touch");
                pressed = clear;
            }
            Host.Wait(1f / 60);
        }
        // The finger is lifted in every case, so the next call or tap starts with it up.
        Host.Execute("release touch");
        Assert.Equal(target, PlayerModel.GetGold());
    }

    /// <summary>
    /// Whether an obstacle is within margin degrees of the shot line: one at position 0 of an unturned ring
    /// sits on the line (island view) and covers its length in degrees.
    /// </summary>
    internal static bool NearLine(float margin)
    {
        return GameObject.Find("OldIsland") != null && new[] { "nei", "wai" }.Any(ring => Active("OldIsland/all_obstacle/" + ring).Any(o =>
        {
            // Adds the ring's turn to the obstacle's own angle and wraps the sum below 360. For
            // example, a ring at 350 and an obstacle at 0 give 350, which is 10 degrees from the
            // line.
            float angle = System.Math.Abs((o.parent.localEulerAngles.y + o.localEulerAngles.y) % 360f);
            // The characters from index 4 on give the length; "nei-30" gives 30. Half of it is 15,
            // plus a margin of 10 makes 25, so the 10-degree case above counts as near.
            return System.Math.Min(angle, 360f - angle) < int.Parse(o.name.Substring(4)) / 2f + margin;
        }));
    }

    /// <summary>
    /// Shoots the rest of the small stage's 36 coins and waits for the next stage (or the win window).
    /// </summary>
    internal static void ClearStage()
    {
        // NowCoin counts the coins shot in the current stage, so 36 minus it is what remains.
        Shoot(36 - CCGame.GetInstence().NowCoin);
        // Four seconds cover the gap before the next stage or the win window, which these tests
        // see arrive between 3 and 4 s.
        Host.Wait(4f);
    }
}
