/*
 * Checks how obstacles and special cards behave in a level: ice, rocks with hammers, face-down
 * rocked cards, wild cards, power-ups kept between levels, chests, and board shuffling. Each test
 * builds a level from a table layout and a draw pile through the LevelRun helpers. It then drives
 * the level with scripted clicks, mouse presses and timed waits, and reads the result back from
 * Board, Level and the player's save. The waits matter: several obstacle steps run as animations,
 * and the checks only hold once the given seconds have passed.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static LevelRun;

public class ObstacleTests
{
    /// <summary>
    /// A draw pile of six 6s, for tests that need draws but do not care about their values.
    /// </summary>
    static readonly CardSave[] Sixes = Deck(6, 6, 6, 6, 6, 6);

    [Fact]
    public void IceFormsThenTakesTwoMatchesBeforeTheCardIsPlayed()
    {
        // The sound and the sprite are asserted straight after Start, so ice announces itself
        // while the level is being built, before any click.
        var run = Start(new[] { C(7, Naipe.Club, 0, 100, obstacle: "ice") }, Sixes);
        Assert.Contains("sound: sfx-ice", run.Log);
        Assert.True(run.Shows("ObstacleSprite: ice"));
        // Clicking an iced card does not play it. The first click turns ice into ice_break, the
        // second clears it, and only the third removes the club 7 from the Mesa. DeckVirado grows
        // by one on each of the first two clicks.
        run.Do("click club_7 1", "wait 0.5");
        Assert.Equal("ice_break", Card("club_7 1").Obstacle);
        Assert.Equal(2, Board.DeckVirado.Count);
        run.Do("click club_7 1", "wait 0.5");
        Assert.Equal("", Card("club_7 1").Obstacle);
        Assert.Single(Board.Mesa);
        Assert.Equal(3, Board.DeckVirado.Count);
        run.Do("click club_7 1", "wait 0.5");
        Assert.Empty(Board.Mesa);
    }

    [Fact]
    public void ARockBlocksUntilTheHammerBreaksItInThreeHits()
    {
        var rock = C(7, Naipe.Club, 0, 100, obstacle: "rock_2");
        var hammer = C(2, Naipe.Heart, 300, 100, obstacle: "hammer");
        var under = C(9, Naipe.Spade, 0, 200, -0.5f, false);
        // Two rocked 7s (rock_2 and rock_1) and two hammer cards. The club 7 checked below is the
        // one that starts at rock_2.
        var run = Start(new[] { rock, hammer, C(7, Naipe.Diamond, -300, 100, obstacle: "rock_1"), C(3, Naipe.Heart, 600, 100, obstacle: "hammer") }, Sixes);
        // A rocked card ignores the click: all four cards stay on the Mesa.
        run.Do("click club_7 1", "wait 0.5");
        Assert.Equal(4, Board.Mesa.Count);
        // One hammer play lands its hits on the club 7 over the timed waits (rock_1, rock_0, then
        // cleared). The diamond 7 keeps its rock_1, so this hammer struck only one rock.
        run.Do("click heart_2 1", "wait 0.9");
        Assert.Equal("rock_1", Card("club_7 1").Obstacle);
        run.Do("wait 0.8");
        Assert.Equal("rock_0", Card("club_7 1").Obstacle);
        run.Do("wait 0.6");
        Assert.Equal("", Card("club_7 1").Obstacle);
        Assert.Equal("rock_1", Card("diamond_7 1").Obstacle);
        run.Do("wait 1.5");
        // After the strikes, the HammerUse object in the "level" pool is inactive again.
        Assert.False(PathologicalGames.PoolManager.Pools["level"].transform.Find("HammerUse").gameObject.activeSelf);
        run.Do("click heart_3 1", "wait 1");
        Assert.Equal("", Card("club_7 1").Obstacle);
        // With its rock gone, the club 7 plays normally and the Mesa drops to 3.
        run.Do("click club_7 1", "wait 0.5");
        Assert.Equal(3, Board.Mesa.Count);
    }

    [Fact]
    public void ARockedCardDoesNotTurnOver()
    {
        // Both cards start face down. The rocked club 7 stays unflipped, while the iced heart 8 is
        // turned over.
        Start(new[] { C(7, Naipe.Club, 0, 100, up: false, obstacle: "rock_2"), C(8, Naipe.Heart, 300, 100, up: false, obstacle: "ice") }, Sixes);
        Assert.False(Card("club_7 1").Info.Flipped);
        Assert.True(Card("heart_8 1").Info.Flipped);
    }

    [Fact]
    public void WildCardsWaitInThePowerUpRowAndPlayAsTheirNumber()
    {
        var mesa = new[] { C(0, Naipe.Club, -300, 100, type: CardType.Wild7), C(0, Naipe.Club, 0, 100, type: CardType.Joker), C(8, Naipe.Heart, 300, 100), C(2, Naipe.Spade, 500, 100) };
        var run = Start(mesa, Sixes);
        // Clicking a wild card on the table does not play it. It moves both cards into
        // DeckPowerUps and marks WildCardPicked on the active level progress.
        run.Do("click wild_7", "wait 1.5", "click joker", "wait 1.5");
        Assert.Equal(2, Board.DeckPowerUps.Count);
        Assert.True(Main.main.player.ActiveLevelProgress().WildCardPicked);
        run.Do("hover joker", "wait 0.5");
        // Hovering a card in the power-up row lifts it to local y 30.
        Assert.Equal(30, Card("joker").transform.localPosition.y);
        // This press puts a 7 on top of the turned pile, so the Wild7 plays as its number.
        run.Do("mouse 1100 150", "down 0", "wait 0.1", "up 0", "wait 0.5");
        Assert.Equal(7, Board.CartaDeckVirado().CardNumber);
        run.Do("click heart_8 1", "wait 0.5", "click joker", "wait 0.5", "click spade_2 1", "wait 0.5");
        Assert.Empty(Board.Mesa);
        // Both wild cards played add to the WildCards achievement count.
        Assert.Equal(2, Main.main.player.SaveData.Achievements.WildCards.Qtde);
    }

    [Fact]
    public void PowerUpsLeftAreKeptAndComeBackNextLevel()
    {
        var run = Start(new[] { C(0, Naipe.Club, -300, 100, type: CardType.Wild5), C(2, Naipe.Spade, 300, 100) }, Deck(6));
        // The Wild5 is picked and the turn ended with the spade 2 still on the table. The unused
        // power-up is written to the save as its only entry.
        run.Do("click wild_5", "wait 1.5", "click btEndTurn", "wait 2");
        Assert.Equal(CardType.Wild5, Main.main.player.SaveData.PowerUps.Single().CardType);
        // A fresh level whose save already holds one flipped Wild5 starts with it in DeckPowerUps.
        run = Start(new[] { C(2, Naipe.Spade, 300, 100) }, Sixes, d => d.playerList[0].SaveData.PowerUps.Add(new CardSave { CardType = CardType.Wild5, Flipped = true }));
        Assert.Equal(CardType.Wild5, Board.DeckPowerUps.Single().Info.CardType);
    }

    [Fact]
    public void ASpecialItemPaysFlyingCoinsThenLeaves()
    {
        var run = Start(new[] { C(0, Naipe.Club, 0, 100, type: CardType.Chest), C(2, Naipe.Spade, 300, 100) }, Sixes);
        run.Do("click chest", "wait 0.5");
        Assert.True(Card("chest").Glow.activeSelf);
        Assert.Contains("sound: sfx-bonus", run.Log);
        // A positive TickToWaitToCompleteLevel holds the level open while the chest animation
        // runs.
        Assert.True(Level.instance.TickToWaitToCompleteLevel > 0);
        run.Do("wait 3");
        // After 3 seconds the chest has left the Mesa. 2.5 seconds later the 350-coin bonus is
        // counted and SpecialCardPicked is set.
        Assert.Single(Board.Mesa);
        run.Do("wait 2.5");
        Assert.Equal(350, Level.instance.CoinBonus);
        Assert.True(Main.main.player.ActiveLevelProgress().SpecialCardPicked);
    }

    [Fact]
    public void ShuffleSwapsOnlyFreeNormalCards()
    {
        // Seeding Unity's random generator makes the shuffle the same on every run, so the Take(2)
        // check below is repeatable.
        Random.InitState(3);
        var mesa = new[] { C(2, Naipe.Club, -500, 100), C(3, Naipe.Club, -300, 100), C(4, Naipe.Heart, 0, 100, fixedCard: true), C(5, Naipe.Heart, 300, 100, obstacle: "ice"), C(0, Naipe.Club, 500, 100, type: CardType.Joker) };
        Start(mesa, Deck(13, 13, 13, 13), d => d.ShuffleBoard = true, 1);
        // Fixed, iced and Joker cards keep their numbers; the Joker reads -1.
        Assert.Equal(4, Board.Mesa.Single(c => c.Info.FixedCard).CardNumber);
        Assert.Equal(5, Board.Mesa.Single(c => c.Obstacle == "ice").CardNumber);
        Assert.Equal(-1, Board.Mesa.Single(c => c.Info.CardType == CardType.Joker).CardNumber);
        // The free normal cards (2 and 3) plus the draw pile (four 13s) still add up to the same
        // multiset, so the shuffle only swaps values inside that pool.
        var values = Board.Mesa.Where(c => c.Info.CardType == CardType.Card && !c.Info.FixedCard && c.Obstacle == "").Select(c => c.CardNumber).Concat(Board.Deck.Select(c => c.CardNumber)).OrderBy(n => n);
        Assert.Equal(new[] { 2, 3, 13, 13, 13, 13 }, values);
        Assert.NotEqual(new[] { 2, 3 }, Board.Mesa.Take(2).Select(c => c.CardNumber));

        // With an empty draw pile and one card there is nothing to swap with; the level must start
        // without an exception and the 2 stays put.
        var run = Start(new[] { C(2, Naipe.Club, 0, 100) }, Deck(), d => d.ShuffleBoard = true, 1);
        Assert.DoesNotContain("Exception", run.Log);
        Assert.Equal(2, Board.Mesa.Single().CardNumber);
    }
}
