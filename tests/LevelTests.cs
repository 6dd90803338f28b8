/*
 * Plays the level scene on boards built in the test and checks dealing, card matching, combos,
 * scoring, star results and saved progress. Most tests start through LevelRun.Start, which writes
 * level file 900 from the given table and deck cards and waits for the deal; the first test loads
 * level 1 instead. Assertions read the board, level and main singletons after scripted clicks and
 * waits, along with logged sounds, on-screen labels and result texts.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static LevelRun;

public class LevelTests
{
    /// <summary>
    /// Four face-down sixes make the deck; the deal turns one up, so the pile starts on a 6 with
    /// three cards left in the deck.
    /// </summary>
    static readonly CardSave[] Sixes = Deck(6, 6, 6, 6);

    [Fact]
    public void LevelOpensDealsAndTurnsTheFirstCard()
    {
        var run = new GameRun("level", GameRun.SaveWith(d => { d.ShowHelp = false; d.playerList[0].SaveData.ActiveLevelFileName = 1; })).Do("wait 0.5");
        Assert.True(run.Shows("lbLevel: Chapter 1 - Level 1"));
        Assert.True(run.Shows("bk1(Clone): bk1"));
        // Before the deal the pile is empty; after four seconds it holds one card, a 5.
        Assert.Empty(Board.DeckVirado);
        run.Do("wait 4");
        Assert.Equal(9, Board.Mesa.Count);
        Assert.Single(Board.DeckVirado);
        Assert.Equal(5, Board.CartaDeckVirado().CardNumber);
        Assert.True(run.Shows("Base: club_4 1"));
        Assert.Equal(new Vector3(-225, 150, -2), Card("club_4 1").transform.position);
    }

    [Fact]
    public void AFittingFreeCardIsPlayedAndPaysCoins()
    {
        var run = Start(new[] { C(7, Naipe.Diamond, 0, 100, -2), C(8, Naipe.Heart, 0, 200, -1, false), C(2, Naipe.Club, -400, 100) }, Sixes);
        // Neither the face-down 8 nor the 2 fits the 6 on the pile, so both clicks fail with the
        // wrong-card sound and all three cards stay.
        run.Do("click heart_8 1", "click club_2 1", "wait 0.5");
        Assert.Equal(3, Board.Mesa.Count);
        Assert.Contains("sound: sfx_wrongcard", run.Log);
        // The 7 fits the 6; once it is played, the 8 is turned up.
        run.Do("click diamond_7 1", "wait 1");
        Assert.Equal(7, Board.CartaDeckVirado().CardNumber);
        Assert.True(Card("heart_8 1").Info.Flipped);
        Assert.Equal(1.1f, Board.Stats.CoinBonusMultiplier, 3);
        run.Do("click heart_8 1", "wait 2");
        Assert.Equal(21, Level.instance.CoinBonus);
        Assert.True(run.Shows("levelCoin: 21"));
        // Playing the 8 on the 7 makes two plays in a row, giving a combo of 2 and 21 bonus coins.
        Assert.Equal(2, Board.Stats.CardsCombo);
    }

    [Fact]
    public void AceAndKingMeetAndAJokerOnThePileTakesAnything()
    {
        var run = Start(new[] { C(1, Naipe.Club, -300, 100), C(12, Naipe.Heart, 0, 100), C(0, Naipe.Club, 300, 100, type: CardType.Joker) }, Deck(13, 13));
        run.Do("click club_A 1", "wait 0.5", "click heart_Q 1", "wait 0.5");
        Assert.Equal(2, Board.Mesa.Count);
        // The Q does not fit the ace, so two cards stay; once the joker is on the pile, the Q goes
        // onto it and the table is empty.
        run.Do("click joker", "wait 1.5", "click joker", "wait 0.5", "click heart_Q 1", "wait 0.5");
        Assert.Empty(Board.Mesa);
    }

    [Fact]
    public void DrawingResetsTheRunAndShakesAMissedCard()
    {
        // Clicking the deck at 680 150 draws a card while the 7 could still be played.
        var run = Start(new[] { C(7, Naipe.Diamond, 0, 100) }, Sixes).Do("mouse 680 150", "down 0", "wait 0.1", "up 0", "wait 0.5");
        Assert.Contains("sound: sfx_miss", run.Log);
        Assert.True(Board.MissedCard);
        // The drawn card joins the dealt one, so the pile holds two cards, and the run multiplier
        // and combo reset.
        Assert.Equal(2, Board.DeckVirado.Count);
        Assert.Equal(1f, Board.Stats.CoinBonusMultiplier);
        Assert.Equal(0, Board.Stats.CardsCombo);
    }

    [Fact]
    public void SixInARowMakeACombo()
    {
        var mesa = new[] { C(7, Naipe.Club, -500, 100), C(8, Naipe.Club, -300, 100), C(9, Naipe.Club, -100, 100), C(10, Naipe.Club, 100, 100), C(11, Naipe.Club, 300, 100), C(12, Naipe.Club, 500, 100) };
        var run = Start(mesa, Sixes);
        // Clubs 7 through J follow each other up from the 6; after five of them there is still no
        // end-combo button.
        foreach (var n in new[] { "7", "8", "9", "10", "J" }) run.Do("click club_" + n + " 1", "wait 0.4");
        Assert.False(Level.instance.btEndCombo.activeSelf);
        run.Do("click club_Q 1", "wait 0.5");
        Assert.True(Level.instance.LabelCombo.activeSelf);
        Assert.Contains("sound: sfx_combo1", run.Log);
        Assert.True(run.Shows("btEndCombo: button [click]"));
        Level.instance.ComboMultiplier = 2.95f;
        run.Do("click btEndCombo", "wait 1.5");
        // Ending the combo with the multiplier at 2.95 leaves it at 3 and the additive part at 0.
        Assert.Equal(3f, Level.instance.ComboMultiplier);
        Assert.Equal(0f, Level.instance.ComboMultiplierAdditive);
        Assert.Equal(6, Board.CartaDeckVirado().CardNumber);
        // After the combo the pile top is a 6 again and no Q remains on the pile.
        Assert.False(Board.DeckVirado.Exists(c => c.CardNumber == 12));
    }

    [Fact]
    public void UndoPutsTheLastDrawBack()
    {
        var run = Start(new[] { C(2, Naipe.Club, 0, 100) }, Sixes).Do("mouse 680 150", "down 0", "wait 0.1", "up 0", "wait 0.5");
        Assert.True(run.Shows("btUndo: button [click]"));
        run.Do("click btUndo", "wait 1");
        Assert.Single(Board.DeckVirado);
        // Deck count: 3 after the deal, 2 after the draw, 3 again after the undo.
        Assert.Equal(3, Board.Deck.Count);
        Assert.Equal("0", Level.instance.labelUndoAvailable.text);
        Assert.False(Level.instance.btUndo.activeSelf);
    }

    [Fact]
    public void EndTurnShowsTheResultsAndKeepsTheBest()
    {
        var mesa = new[] { C(2, Naipe.Club, -300, 100), C(2, Naipe.Heart, 0, 100), C(2, Naipe.Diamond, 300, 100), C(2, Naipe.Spade, 500, 100), C(7, Naipe.Club, -500, 100) };
        var run = Start(mesa, Deck(6), d =>
        {
            // The results are discarded; the calls put chapter 1 levels 1 to 3 in the save before
            // the test changes level 1.
            for (int i = 1; i <= 3; i++) d.playerList[0].SaveData.Chapter(1).Level(i);
            d.playerList[0].SaveData.Chapter(1).Level(1).Stars = 3;
        });
        Assert.True(run.Shows("btEndTurn: button [click]"));
        run.Do("click club_7 1", "wait 0.5", "click btEndTurn", "wait 9");
        Assert.Equal("Great!", GameRun.Text("TitleText"));
        // Playing the 7 leaves the four 2s, which cannot follow a 6, so four cards remain.
        Assert.Equal("4", GameRun.Text("CardsLeftValue"));
        Assert.Equal("10", GameRun.Text("LevelGoldValue"));
        Assert.Equal("100", GameRun.Text("TimeBonusValue"));
        Assert.Equal("0", GameRun.Text("PerfectBonusValue"));
        // Total gold is the level gold plus the time bonus: 10 + 100 = 110.
        Assert.Equal("110", GameRun.Text("TotalGoldLevel"));
        var p = Main.main.player.SaveData;
        Assert.Equal(110, p.Coin);
        // The earlier 3 stars are kept, although four cards left gives 2.
        Assert.Equal(3, p.Chapter(1).Level(1).Stars);
        Assert.True(p.Chapter(1).Level(2).NeedShowUnlockedAnimation);
        // The second log line's first twelve characters end with the player name, two numbers and
        // level file 900.
        Assert.EndsWith("Ann;1;2;900;", File.ReadAllLines(Path.Combine(run.Data, "log.csv"))[1].Substring(0, 12));
        run.Do("click btContinue", "wait 4");
        Assert.Equal("map", Application.loadedLevelName);
    }

    [Fact]
    public void AClearedTableEndsWithThreeStarsAndBonuses()
    {
        var run = Start(new[] { C(7, Naipe.Club, 0, 100) }, Sixes).Do("click club_7 1", "wait 10");
        Assert.Equal("Perfect!", GameRun.Text("TitleText"));
        Assert.Equal("500", GameRun.Text("PerfectBonusValue"));
        // Clearing the table adds a 500 perfect bonus: 10 + 100 + 500 = 610.
        Assert.Equal("610", GameRun.Text("TotalGoldLevel"));
        Assert.Equal(3, Main.main.player.SaveData.Chapter(1).Level(1).Stars);
    }

    [Fact]
    public void TimeBonusFallsWithTimeAndNeedsAStar()
    {
        var run = Start(new[] { C(2, Naipe.Club, 0, 100) }, Deck(6));
        Board.PlayingTickCount = 100;
        run.Do("click btEndTurn", "wait 2");
        // With the tick count forced to 100, the time bonus is 50 instead of 100.
        Assert.Equal("50", GameRun.Text("TimeBonusValue"));
        var eight = new CardSave[8];
        for (int i = 0; i < 8; i++) eight[i] = C(2, Naipe.Club, -700 + i * 200, 100);
        run = Start(eight, Deck(6)).Do("click btEndTurn", "wait 2");
        // Eight cards left gives no stars, and the time bonus falls to 0 with them.
        Assert.Equal("0", GameRun.Text("TimeBonusValue"));
        Assert.Equal("No stars this time", GameRun.Text("TitleText"));
    }

    [Fact]
    public void StarsFollowTheCardsLeft()
    {
        new GameRun("mainmenu").Do("wait 0.1");
        // At the counts checked, 0 cards left gives 3 stars, 1 to 4 give 2, 5 to 7 give 1, and 8
        // gives none.
        Assert.Equal(new[] { 3, 2, 2, 1, 1, 0 }, System.Linq.Enumerable.Select(new[] { 0, 1, 4, 5, 7, 8 }, Main.main.CartasToStars));
    }

    [Fact]
    public void MenuLeadsToMapOptionsAndBack()
    {
        var run = Start(new[] { C(2, Naipe.Club, 0, 100) }, Sixes).Do("click Menu", "wait 0.5", "click formMenu/Options", "wait 0.5");
        Assert.True(Main.main.formOptions.activeSelf);
        run.Do("click btOk", "wait 0.5", "click CloseMenu", "wait 0.5");
        Assert.False(Level.instance.formMenu.activeSelf);
        run.Do("click Menu", "wait 0.5", "click formMenu/Map", "wait 4");
        Assert.Equal("map", Application.loadedLevelName);
    }

    [Fact]
    public void DebugKeysChangeSpeedAndEmptyTheTable()
    {
        var run = Start(new[] { C(2, Naipe.Club, 0, 100) }, Sixes).Do("key T");
        // T doubles the time scale; a second press brings it back to 1.
        Assert.Equal(2f, Time.timeScale);
        // N empties the table, so the level-completed dialog opens.
        run.Do("key T", "key N", "wait 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Level.instance.dialogLevelCompleted.gameObject.activeSelf);
    }

    [Fact]
    public void ASavedBoardLoadsBackWithTheSameCards()
    {
        Start(new[] { C(2, Naipe.Club, 0, 100, fixedCard: true), C(9, Naipe.Heart, 200, 100, -3, obstacle: "ice") }, Sixes);
        // Saves the loaded board as level 901 so Load reads back the file just written.
        Board.Level = 901;
        Board.Save();
        System.Func<string> cards = () => string.Join(";", Board.Mesa.ConvertAll(c => c.name + c.Info.FixedCard + c.Obstacle + c.transform.localPosition));
        var before = cards();
        Assert.True(Board.Load(901));
        Assert.Equal(before, cards());
        // After the reload the deck still has three cards and the pile one.
        Assert.Equal(3, Board.Deck.Count);
        Assert.Single(Board.DeckVirado);
    }

    [Fact]
    public void NextLevelMovesToTheNextChapter()
    {
        Start(new[] { C(2, Naipe.Club, 0, 100) }, Sixes, d =>
        {
            var p = d.playerList[0].SaveData;
            for (int i = 1; i <= 3; i++) p.Chapter(1).Level(i);
            // With level 3 of chapter 1 active, NextLevel moves on to chapter 2, level 1.
            p.ActiveLevel = 3;
        });
        Main.main.player.NextLevel();
        var s = Main.main.player.SaveData;
        Assert.Equal(2, s.ActiveChapter);
        Assert.Equal(1, s.ActiveLevel);
        Assert.True(s.Chapter(2).Level(1).NeedShowUnlockedAnimation);
        Assert.Equal(2, s.Chapter(1).Level(3).Stars);
        Assert.True(s.Chapter(1).Level(3).Completed);
    }

    [Fact]
    public void CardDeckOptionSwitchesTheArtOfCardsOnTheTable()
    {
        var run = Start(new[] { C(2, Naipe.Club, 0, 100) }, Sixes).Do("click Menu", "wait 0.5", "click formMenu/Options", "wait 0.5", "click Deck2", "wait 0.1");
        Assert.True(run.Shows("Base: club_2"));
        run.Do("click Deck1", "wait 0.1");
        // The cards on the table are named "club_2" with the second deck art and "club_2 1" with
        // the first.
        Assert.True(run.Shows("Base: club_2 1"));
    }
}
