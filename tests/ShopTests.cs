/*
 * Walks the skin shop through one launch. It checks the six items against the expected icons and
 * prices, earns coins with the daily videos until the button is masked, and fails to buy a skin it
 * cannot afford. It then buys and wears one, switches back to an owned skin for free, and leaves
 * the shop. Models and Prices are indexed by each item's position in the list.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    private static readonly string[] Models = { "cat", "rabbit", "squirrel", "lion", "panda", "penguin" };
    private static readonly string[] Prices = { "0", "100", "200", "300", "500", "800" };

    [Fact]
    public void SkinShopListsBuysEquipsAndGivesCoins()
    {
        Fresh.Run(SkinShopListsBuysEquipsAndGivesCoinsBody);
    }

    private static void SkinShopListsBuysEquipsAndGivesCoinsBody()
    {
        Host.Start();
        Host.Wait(2f);
        Assert.Equal("", Host.Execute("click btn_skin"));
        ChooseSkinWindow shop = UIManager.GetUI<ChooseSkinWindow>();
        Transform list = shop.GetGameObject("head_content").transform;
        Assert.Equal(6, list.childCount);
        for (int i = 0; i < 6; i++)
        {
            ChooseSkinItem item = list.GetChild(i).GetComponent<ChooseSkinItem>();
            // The first skin is owned from the start, so its icon ends in _1 and its price layer
            // is hidden; the other icons end in _0.
            Assert.Equal("skin_" + Models[i] + (i == 0 ? "_1" : "_0"), item.GetImage("img_icon").sprite.name);
            Assert.Equal(i > 0, item.GetGameObject("lay_coin").activeSelf);
            Assert.Equal(Prices[i], item.GetText("txt_coin_num").text);
        }

        // Three coin videos a day (dv_coin_times), dv_coin each; then the button is masked.
        GameObject mask = shop.GetGameObject("btn_ad_add_mask");
        for (int i = 1; i <= 3; i++)
        {
            Assert.False(mask.activeSelf);
            Assert.Equal("", Host.Execute("click btn_ad_add"));
            Host.Wait(0.5f);
            // The gold starts at 0 here, so after i videos it reads 100 * i.
            Assert.Equal((100 * i).ToString(), shop.GetText("txt_coin").text);
        }
        Assert.True(mask.activeSelf);
        // After the third video, a further click answers non-empty and the gold stays at 300.
        Assert.NotEqual("", Host.Execute("click btn_ad_add"));
        Host.Wait(0.5f);
        Assert.Equal(300, PlayerModel.GetGold());

        // The penguin (800) is not affordable: btn_use is masked.
        Host.Execute("click Choose_head_item 6");
        // 300 is less than 800, so the use button is masked and its click fails.
        Assert.True(shop.GetGameObject("btn_use_mask").activeSelf);
        Assert.NotEqual("", Host.Execute("click btn_use"));
        Assert.False(PlayerModel.HaveSkin(6));

        // The rabbit (100) is bought and worn.
        Host.Execute("click Choose_head_item 2");
        ChooseSkinItem rabbit = list.GetChild(1).GetComponent<ChooseSkinItem>();
        Assert.True(rabbit.GetGameObject("img_select").activeSelf);
        Assert.False(shop.GetGameObject("btn_use_mask").activeSelf);
        Assert.Equal("", Host.Execute("click btn_use"));
        // 300 less 100 leaves 200, and the bought rabbit's icon switches to its _1 version.
        Assert.Equal("200", shop.GetText("txt_coin").text);
        Assert.True(PlayerModel.HaveSkin(2));
        Assert.Equal(2, PlayerModel.GetSkin().GetInt("ID"));
        Assert.Equal("skin_rabbit_1", rabbit.GetImage("img_icon").sprite.name);
        Assert.False(rabbit.GetGameObject("lay_coin").activeSelf);
        Assert.Equal("rabbit", shop.GetGameObject("lay_model").transform.GetChild(0).name);
        // The player's x follows the worn skin: 16 with the rabbit and -8 with the cat.
        Assert.Equal(16f, GameObject.Find("player").transform.localPosition.x);

        // Selecting an owned skin wears it, for free.
        Host.Execute("click Choose_head_item 1");
        Assert.Equal(1, PlayerModel.GetSkin().GetInt("ID"));
        Assert.Equal(200, PlayerModel.GetGold());
        Assert.Equal(-8f, GameObject.Find("player").transform.localPosition.x);

        // Back: the shop closes, the level starts again and the rating window closes itself.
        var log = new System.IO.StringWriter();
        System.Console.SetError(log);
        Assert.Equal("", Host.Execute("click btn_back"));
        Assert.Null(UIManager.GetUI<ChooseSkinWindow>());
        Assert.Null(UIManager.GetUI<GradeWindow>());
        Assert.Contains("===开始游戏", log.ToString());
        // The start log line and the 36 coins on the island show that the level started again.
        Assert.Equal(36, GameObject.Find("OldIsland/all_coin").transform.childCount);
    }
}
