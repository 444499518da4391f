/*
 * Starts the host and checks that the loading window, after a wait, gives way to the scene and a
 * level 1 game window with 36 coins on the island. It then checks that a later loading call
 * finishes at once and that the wait and click commands are unknown.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadingGivesWayToTheGame()
    {
        Fresh.Run(LoadingGivesWayToTheGameBody);
    }

    private static void LoadingGivesWayToTheGameBody()
    {
        Host.Start();
        LoadingWindow loading = UIManager.GetUI<LoadingWindow>();
        Assert.NotNull(loading);
        Host.Wait(2f);
        Assert.Null(UIManager.GetUI<LoadingWindow>());
        // Uses the reference kept from before the wait, since the closed window can no longer be
        // looked up.
        Assert.StartsWith("Version:", loading.GetText("txt_version").text);
        Assert.Equal("LEVEL 1", UIManager.GetUI<GameWindow>().GetText("txt_level").text);
        Assert.NotNull(UIManager.GetUI<SceneWindow>());
        Assert.Equal(36, GameObject.Find("OldIsland/all_coin").transform.childCount);

        bool loaded = false;
        // The callback must have run by the time ShowLoading returns, leaving no loading window
        // open.
        LoadManager.GetInstance().ShowLoading(null, () => loaded = true);
        Assert.True(loaded);
        Assert.Null(UIManager.GetUI<LoadingWindow>());
        Assert.StartsWith("unknown command: wait", Host.Execute("wait"));
        Assert.StartsWith("unknown command: click", Host.Execute("click btn_skin x"));
    }
}
