/*
 * Checks that settings and progress come back after a restart. Each test passes one directory from
 * Fresh.NewSaveDir to two bodies run one after the other. The first body changes things through
 * the UI; the second launches again and reads them back. The sound pair also checks what a few
 * shots log. The progress pair hands the trial time to the second run through a file in the
 * persistent data path. AssertShown and AssertHidden check activeSelf for each named element and
 * include the name in the failure message.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SavedTests
{
    [Fact]
    public void SettingsPanelTogglesSoundAndVibrationKeptAcrossRuns()
    {
        string dir = Fresh.NewSaveDir();
        Fresh.Run(TurnSoundAndVibrationOffBody, dir);
        Fresh.Run(SoundAndVibrationStayOffBody, dir);
    }

    private static void TurnSoundAndVibrationOffBody()
    {
        Host.Start();
        Host.Wait(2f);
        GameWindow game = UIManager.GetUI<GameWindow>();
        // The settings panel starts hidden.
        Assert.False(game.GetGameObject("lay_sound").activeSelf);
        Assert.Equal("", Host.Execute("click btn_setting"));
        AssertShown(game, "lay_sound", "lay_shake", "btn_setting_mask", "btn_sound_open", "btn_shake_open");
        AssertHidden(game, "btn_sound_close", "btn_shake_close");

        Assert.Equal("", Host.Execute("click btn_sound_open"));
        // Turning sound off sets both the sound volume and the music volume to 0.
        Assert.Equal(0f, AudioManager.s_SoundVolume);
        Assert.Equal(0f, AudioManager.s_MusicVolume);
        AssertShown(game, "btn_sound_close");
        AssertHidden(game, "btn_sound_open");
        Assert.Equal("", Host.Execute("click btn_shake_open"));
        Assert.False(VibrateTool.isonvibrate);
        AssertShown(game, "btn_shake_close");
        AssertHidden(game, "btn_shake_open");

        // Clicking the mask behind the panel closes it; the half-second wait lets it finish
        // hiding.
        Assert.Equal("", Host.Execute("click btn_setting_mask"));
        Host.Wait(0.5f);
        AssertHidden(game, "lay_sound", "lay_shake", "btn_setting_mask");
        // The sound buttons follow the setting when the panel shows again.
        Host.Execute("click btn_setting");
        AssertShown(game, "btn_sound_close", "btn_shake_close");
        AssertHidden(game, "btn_sound_open", "btn_shake_open");

        var log = new StringWriter();
        System.Console.SetError(log);
        PlayTests.Fire();
        PlayTests.Shoot(3);
        // The newline after the 0 makes the match exact, so a volume of 0.9 would not pass.
        Assert.Contains("Audio: sound coin at volume 0" + System.Environment.NewLine, log.ToString());
        // With vibration off, shooting coins never reaches the vibrate call.
        Assert.DoesNotContain("Handheld.Vibrate", log.ToString());
    }

    private static void SoundAndVibrationStayOffBody()
    {
        Host.Start();
        Host.Wait(2f);
        GameWindow game = UIManager.GetUI<GameWindow>();
        // The off settings are back at start, before any click.
        Assert.Equal(0f, AudioManager.s_SoundVolume);
        Assert.False(VibrateTool.isonvibrate);
        Host.Execute("click btn_setting");
        AssertShown(game, "btn_sound_close", "btn_shake_close");
        AssertHidden(game, "btn_sound_open", "btn_shake_open");

        Assert.Equal("", Host.Execute("click btn_sound_close"));
        Assert.Equal("", Host.Execute("click btn_shake_close"));
        // Turning sound back on restores a volume of 0.9.
        Assert.Equal(0.9f, AudioManager.s_SoundVolume);
        Assert.True(VibrateTool.isonvibrate);
        var log = new StringWriter();
        System.Console.SetError(log);
        PlayTests.Fire();
        PlayTests.Shoot(3);
        Assert.Contains("Audio: sound coin at volume 0.9", log.ToString());
        Assert.Contains("Handheld.Vibrate", log.ToString());
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        string dir = Fresh.NewSaveDir();
        Fresh.Run(MakeProgressBody, dir);
        Fresh.Run(ProgressIsBackBody, dir);
    }

    private static void MakeProgressBody()
    {
        Host.Start();
        Host.Wait(2f);
        // Shop: two coin videos (200), the rabbit bought (100).
        Host.Execute("click btn_skin");
        Host.Execute("click btn_ad_add");
        Host.Wait(0.5f);
        Host.Execute("click btn_ad_add");
        Host.Wait(0.5f);
        Host.Execute("click Choose_head_item 2");
        // Two videos at 100 each give 200. The rabbit costs 100, leaving 100.
        Assert.Equal("", Host.Execute("click btn_use"));
        Host.Execute("click btn_back");
        // A skin lent by the free-trial video, its time counted down in the shop.
        UIManager.OpenUIWindow<FreeTrailWindow>();
        // btn_use in the trial window starts the lend, which takes half a second to register.
        Assert.Equal("", Host.Execute("click btn_use"));
        Host.Wait(0.5f);
        Assert.True(PlayerModel.isTrySkin());
        Host.Execute("click btn_skin");
        // Three seconds in the shop let the trial time run down.
        Host.Wait(3f);
        Host.Execute("click btn_back");
        // Big level 2, its first small stage cleared (36 coins, best 36).
        Host.Execute("type daguan 2");
        Host.Execute("type xiaoguan 1");
        Host.Execute("click load_config");
        PlayTests.Fire();
        PlayTests.ClearStage();
        Assert.Equal(2, GameModel.GetSmallStageId());
        // The 100 left after the shop plus the stage's 36 coins make 136.
        Assert.Equal(136, PlayerModel.GetGold());
        Assert.Equal(36, GameModel.GetMaxScore());
        Assert.InRange(PlayerModel.TryTime, 1, 86399);
        // The second run must see exactly this time, so it is written where that run can read it
        // back.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "expected.txt"), PlayerModel.TryTime.ToString());
    }

    private static void ProgressIsBackBody()
    {
        // Read before Start: this is the value saved by the first run.
        int tryTime = int.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "expected.txt")));
        Host.Start();
        Host.Wait(2f);
        GameWindow game = UIManager.GetUI<GameWindow>();
        Assert.Equal("136", game.GetText("txt_coin").text);
        Assert.Equal("BEST 36", game.GetText("txt_best").text);
        Assert.Equal("LEVEL 2", game.GetText("txt_level").text);
        // A start begins the big level at its first small stage (CCGame.Init).
        Assert.Equal(1, GameModel.GetSmallStageId());
        Assert.True(PlayerModel.HaveSkin(2));
        int trial = PlayerModel.GetTrySkinID();
        Assert.InRange(trial, 3, 6);
        Assert.Equal(trial, PlayerModel.GetSkin().GetInt("ID"));
        // The trial time did not change across the restart.
        Assert.Equal(tryTime, PlayerModel.TryTime);
        // Two coin videos and one trial are already counted for today.
        Assert.Equal(2, PlayerModel.Get_DAY_Limit(AD.V_SkinAddGold.ToString()));
        Assert.Equal(1, PlayerModel.Get_DAY_Limit("TryPage"));
        Host.Execute("click btn_skin");
        ChooseSkinWindow shop = UIManager.GetUI<ChooseSkinWindow>();
        Assert.Equal("136", shop.GetText("txt_coin").text);
        // The trial skin's item, at index ID - 1, shows its title mark.
        Assert.True(shop.GetGameObject("head_content").transform.GetChild(trial - 1).GetComponent<ChooseSkinItem>().GetGameObject("img_title").activeSelf);
        // One coin video of the day is left.
        Host.Execute("click btn_ad_add");
        Host.Wait(0.5f);
        Assert.Equal(236, PlayerModel.GetGold());
        // The third video of the day brings the gold to 236 and masks the button.
        Assert.True(shop.GetGameObject("btn_ad_add_mask").activeSelf);
    }

    private static void AssertShown(UIBase window, params string[] names)
    {
        foreach (string name in names)
        {
            Assert.True(window.GetGameObject(name).activeSelf, name + " shown");
        }
    }

    private static void AssertHidden(UIBase window, params string[] names)
    {
        foreach (string name in names)
        {
            Assert.False(window.GetGameObject(name).activeSelf, name + " hidden");
        }
    }
}
