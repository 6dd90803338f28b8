/*
 * Checks the booster store opened from the map. Store seeds the first player's coins and boosters
 * and marks the intro, story1 and tutorialbooster dialogs as seen before clicking Store. The tests
 * check the shown details, pricing, the coin check on buying, the per-type counts, and that a
 * purchase is saved and reaches the level's booster bar.
 */
using System;
using UnityEngine;
using Xunit;

public class StoreTests
{
    static GameRun Store(int coins, Action<PlayerBoosters> boosters = null)
    {
        return new GameRun("map", GameRun.SaveWith(d =>
        {
            var p = d.playerList[0].SaveData;
            p.Coin = coins;
            p.StoryDialogs.intro = p.StoryDialogs.story1 = p.StoryDialogs.tutorialbooster = true;
            boosters?.Invoke(p.Boosters);
        })).Do("wait 1", "click Store", "wait 0.5");
    }

    static PlayerBoosters Boosters { get { return Main.main.player.SaveData.Boosters; } }

    [Fact]
    public void StoreShowsEachBoosterAndItsDetail()
    {
        // Shovel is the booster selected on opening, priced 300. Selecting Magnet replaces the
        // shown detail.
        var run = Store(0);
        Assert.True(run.Shows("BoosterTitle: Shovel"));
        Assert.True(run.Shows("BoosterDescription: Removes one card from the table."));
        Assert.True(run.Shows("BoosterSprite2: store_shovel"));
        Assert.True(run.Shows("Magnet: store_magnet [click]"));
        Assert.True(run.Shows("LabelPrice: 300"));
        run.Do("click formStore/Magnet", "wait 0.1");
        Assert.True(run.Shows("BoosterTitle: Magnet"));
        Assert.False(run.Shows("BoosterTitle: Shovel"));
    }

    [Fact]
    public void BuyingTakesThePriceAndAddsOne()
    {
        var run = Store(700);
        Assert.True(run.Shows("btBuy: button [click]"));
        // 700 - 300 = 400 after the first buy.
        run.Do("click btBuy", "wait 0.1");
        Assert.Equal(1, Boosters.Shovel);
        Assert.Equal(400, Main.main.player.SaveData.Coin);
        Assert.True(run.Shows("labelYourGold: 400"));
        Assert.True(run.Shows("LabelQtde: 1"));
        Assert.Contains("sound: sfx-coins", run.Log);
        // The second buy leaves 100, which is under the 300 price, so btBuy loses its click state
        // and the third click changes nothing.
        run.Do("click btBuy", "wait 0.1");
        Assert.True(run.Shows("btBuy: button"));
        run.Do("click btBuy", "wait 0.1");
        Assert.Equal(2, Boosters.Shovel);
        Assert.Equal(100, Main.main.player.SaveData.Coin);
    }

    [Fact]
    public void TooFewCoinsTakeNoClick()
    {
        // 299 coins is one short of the Shovel price, so the click is ignored.
        var run = Store(299).Do("click btBuy", "wait 0.1");
        Assert.Equal(0, Boosters.Shovel);
        Assert.Equal(299, Main.main.player.SaveData.Coin);
    }

    [Fact]
    public void EachTypeAddsToItsOwnCountFromANegativeCount()
    {
        // Lens starts at -3 and one purchase leaves it at 1, not -2.
        var run = Store(5000, b => b.Lens = -3);
        foreach (var type in new[] { "Magnet", "MagicBean", "Lens", "ExtraCards" })
            run.Do("click formStore/" + type, "wait 0.1", "click btBuy", "wait 0.1");
        Assert.Equal(new[] { 0, 1, 1, 1, 1 }, new[] { Boosters.Shovel, Boosters.Magnet, Boosters.MagicBean, Boosters.Lens, Boosters.ExtraCards });
        // Prices in click order: Magnet 400, MagicBean 500, Lens 350, ExtraCards 250.
        Assert.Equal(5000 - 400 - 500 - 350 - 250, Main.main.player.SaveData.Coin);
    }

    [Fact]
    public void BoughtBoostersAreSavedAndReachTheLevelBar()
    {
        // After one 300-coin Shovel is bought, the level is entered from the map through Chapter1
        // and btPlay.
        var run = Store(1000).Do("click btBuy", "wait 0.1", "click CloseStore", "wait 0.5", "click Chapter1", "wait 0.5", "click btPlay", "wait 5");
        Assert.Equal("level", Application.loadedLevelName);
        Assert.Contains("\"Shovel\":1", System.IO.File.ReadAllText(System.IO.Path.Combine(run.Data, "save.sav")));
        Assert.Equal("1", GameRun.Text("Shovel/Badge/BoosterQtdeLabel"));
        Assert.True(run.Shows("Shovel: shovel [click]"));
    }
}
