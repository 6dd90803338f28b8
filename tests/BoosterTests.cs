/*
 * Checks each booster in a running level: each test builds a table from cards, sets the player's
 * booster counts in the save before the level starts, then drives the game with typed clicks,
 * mouse presses and waits and asserts on the board, the counts and the labels shown. Boosters
 * reads the live save afterwards, so the asserts see what each use spent.
 */
using System;
using UnityEngine;
using Xunit;
using static LevelRun;

public class BoosterTests
{
    static PlayerBoosters Boosters { get { return Main.main.player.SaveData.Boosters; } }

    /// <summary>
    /// The setter gets the first player's boosters in the save handed to Start, together with a
    /// fixed deck.
    /// </summary>
    static GameRun With(Action<PlayerBoosters> boosters, params CardSave[] mesa)
    {
        return Start(mesa, Deck(6, 6, 6, 6), d => boosters(d.playerList[0].SaveData.Boosters));
    }

    [Fact]
    public void TheBarShowsCountsAndFadesEmptyBoosters()
    {
        // Only Lens gets a count; Shovel is expected faded to alpha 0.5, with the object holding
        // its count label hidden.
        var run = With(b => b.Lens = 2, C(2, Naipe.Club, 0, 100));
        Assert.True(run.Shows("BoosterQtdeLabel: 2"));
        Assert.True(run.Shows("Lens: lens [click]"));
        Assert.True(run.Shows("Shovel: shovel"));
        Assert.Equal(0.5f, GameRun.Find<LevelBooster>("Shovel").BoosterSprite.color.a);
        Assert.False(GameRun.Find<LevelBooster>("Shovel").BoosterQtdeLabel.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void ShovelBlowsAwayAFreePlainCardOnly()
    {
        // Here diamond_9 carries ice, and heart_3 is expected to turn face up once club_9 is gone.
        var run = With(b => b.Shovel = 2, C(9, Naipe.Club, 0, 100, -2), C(3, Naipe.Heart, 0, 200, -1, false), C(9, Naipe.Diamond, 400, 100, obstacle: "ice"));
        run.Do("click Shovel", "wait 0.6");
        Assert.True(CardBoard.instance.UsingShovel);
        Assert.True(GameRun.Find<LevelBooster>("Shovel").Glow.gameObject.activeSelf);
        Assert.Equal("Click a card to remove it.", Level.instance.BoosterInfoLabel.text);
        // Clicking the iced card spends nothing, so both shovels remain.
        run.Do("click diamond_9 1", "wait 0.5");
        Assert.Equal(2, Boosters.Shovel);
        // Removing club_9 takes the table from 3 cards to 2, spends one shovel and counts one
        // Lightning achievement.
        run.Do("click club_9 1", "wait 2");
        Assert.Equal(2, Board.Mesa.Count);
        Assert.Equal(1, Boosters.Shovel);
        Assert.Equal(1, Main.main.player.SaveData.Achievements.Lightning.Qtde);
        Assert.Contains("sound: sfx_lightnig", run.Log);
        Assert.True(Card("heart_3 1").Info.Flipped);
        Assert.False(GameRun.Find<LevelBooster>("Shovel").Glow.gameObject.activeSelf);
    }

    [Fact]
    public void MagnetLiftsTheHammerCardClear()
    {
        var run = With(b => b.Magnet = 2, C(7, Naipe.Club, -400, 100, obstacle: "rock_2"), C(2, Naipe.Heart, 0, 100, -1, obstacle: "hammer"), C(9, Naipe.Spade, 0, 180, -2));
        // Magnet takes two clicks; four seconds on, one of two is spent and heart_2, which held
        // the hammer, sits at z -100 with nothing on top.
        run.Do("click Magnet", "wait 0.5", "click Magnet", "wait 4");
        Assert.Equal(1, Boosters.Magnet);
        Assert.Equal(-100, Card("heart_2 1").transform.localPosition.z);
        Assert.False(Card("heart_2 1").ComCartaEmCima);
        run.Do("click Magnet", "wait 1");
        Assert.Equal(1, Level.instance.MagnetUsing.GetComponent<tk2dSprite>().color.a);
        run.Do("wait 3");
        Assert.Equal(0, Boosters.Magnet);
        // A press and release at screen point 960,640 is then expected to take the hammer off
        // heart_2.
        run.Do("mouse 960 640", "down 0", "wait 0.1", "up 0", "wait 0.5");
        Assert.Equal("", Card("heart_2 1").Obstacle);
    }

    [Fact]
    public void MagnetWithoutAHammerSpendsNothing()
    {
        // With no hammer card the count stays 1 and the info label shows; four seconds later it is
        // hidden.
        var run = With(b => b.Magnet = 1, C(2, Naipe.Heart, 0, 100)).Do("click Magnet", "wait 1");
        Assert.Equal(1, Boosters.Magnet);
        Assert.Equal("There is no hammer on the table.", Level.instance.BoosterInfoLabel.text);
        Assert.True(Level.instance.BoosterInfoVisible);
        run.Do("wait 4");
        Assert.False(Level.instance.BoosterInfoVisible);
    }

    [Fact]
    public void MagicBeanStartsCombosAtFiveAndPaysFifty()
    {
        var mesa = new[] { C(7, Naipe.Club, -500, 100), C(8, Naipe.Club, -300, 100), C(9, Naipe.Club, -100, 100), C(10, Naipe.Club, 100, 100), C(11, Naipe.Club, 300, 100) };
        // The bean is spent, combos start at 5 and the MagicBean booster object shrinks to zero
        // scale.
        var run = With(b => b.MagicBean = 1, mesa).Do("click MagicBean", "wait 1.5");
        Assert.Equal(0, Boosters.MagicBean);
        Assert.Equal(5, Board.ComboStartsWith());
        Assert.Equal("Magic beans! Combos start at 5 cards.", Level.instance.BoosterInfoLabel.text);
        Assert.Equal(Vector3.zero, GameRun.Find<LevelBooster>("MagicBean").transform.localScale);
        // The five clubs 7 to J are clicked in order; 250 coins is fifty for each of the five
        // cards, and btEndCombo is offered.
        foreach (var n in new[] { "7", "8", "9", "10", "J" }) run.Do("click club_" + n + " 1", "wait 0.4");
        Assert.Equal(250, Level.instance.CoinBonus);
        Assert.True(Level.instance.btEndCombo.activeSelf);
    }

    [Fact]
    public void LensShowsTheTopTwoCardsAndUndoKeepsOneFaceUp()
    {
        var run = With(b => b.Lens = 1, C(2, Naipe.Heart, 0, 100)).Do("click Lens", "wait 1");
        Assert.Equal(0, Boosters.Lens);
        // The last two entries of Board.Deck are the top two cards, so both must be face up.
        Assert.True(Board.Deck[Board.Deck.Count - 1].Info.Flipped && Board.Deck[Board.Deck.Count - 2].Info.Flipped);
        Assert.Equal("The lens shows the next cards.", Level.instance.BoosterInfoLabel.text);
        run.Do("mouse 680 150", "down 0", "wait 0.1", "up 0", "wait 1", "click btUndo", "wait 1");
        Assert.True(Board.Deck[Board.Deck.Count - 1].Info.Flipped);
    }

    [Fact]
    public void ExtraCardsAddFiveAndWaitASecond()
    {
        var run = With(b => b.ExtraCards = 2, C(2, Naipe.Heart, 0, 100));
        // The deck goes from 3 to 8 on the first click, since each use adds five cards.
        Assert.Equal(3, Board.Deck.Count);
        run.Do("click ExtraCards");
        Assert.Equal(8, Board.Deck.Count);
        // Calling UseBooster straight after the first use is expected to do nothing even two
        // seconds on: the deck stays 8 and one booster is left.
        GameRun.Find<LevelBooster>("ExtraCards").UseBooster();
        run.Do("wait 2");
        Assert.Equal(8, Board.Deck.Count);
        Assert.Equal(1, Boosters.ExtraCards);
        // A click after that wait works again, giving 13 cards and none left.
        run.Do("click ExtraCards", "wait 0.5");
        Assert.Equal(13, Board.Deck.Count);
        Assert.Equal(0, Boosters.ExtraCards);
        Assert.True(run.Shows("ExtraCards: morecards"));
    }
}
