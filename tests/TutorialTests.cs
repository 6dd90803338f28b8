/*
 * Checks when the help dialogs open. Shipped loads a numbered level file with the help setting
 * chosen, and Start builds a level from a table layout and a draw pile. Each tutorial is checked
 * by its dialog text and its StoryDialogs flag, and the tests also cover turning help off and
 * skipping a tutorial already marked as seen. AchievementTests starts from counts one short of a
 * goal, makes the one play that reaches it, then checks the notice and its reset or completion.
 */
using System;
using UnityEngine;
using Xunit;
using static LevelRun;

public class TutorialTests
{
    static GameRun Shipped(int file, bool help = true)
    {
        return new GameRun("level", GameRun.SaveWith(d => { d.ShowHelp = help; d.playerList[0].SaveData.ActiveLevelFileName = file; }));
    }

    static string Said { get { return LevelStory.instance.formDialog.Label.text; } }
    static StoryDialogs Flags { get { return Main.main.player.SaveData.StoryDialogs; } }

    [Fact]
    public void Tutorial1OpensAfterThreeSecondsAndClosesOnAClickAfterTwo()
    {
        // No dialog at 2.5 s; by 4 s tutorial 1 is shown and its flag is set.
        var run = Shipped(1).Do("wait 2.5");
        Assert.False(LevelStory.instance.Playing);
        run.Do("wait 1.5");
        Assert.Equal("Play a card one above or below the top of the pile.", Said);
        Assert.True(Flags.tutorial1);
        // After 3 more seconds a click on the dialog closes it.
        run.Do("wait 3", "click formDialog", "wait 1");
        Assert.False(LevelStory.instance.formDialog.gameObject.activeSelf);
        // Setting the combo count directly is enough to open the combo tutorial within 3.5 s.
        Board.Stats.CardsCombo = 6;
        run.Do("wait 3.5");
        Assert.Equal("Six cards in a row make a combo!", Said);
    }

    [Fact]
    public void Level1FromTheMapPlaysSixInARowAndTheComboTutorialOpens()
    {
        var run = new GameRun("map", GameRun.SaveWith(d => d.playerList[0].SaveData.StoryDialogs.intro = d.playerList[0].SaveData.StoryDialogs.story1 = true))
            .Do("wait 2", "click Chapter1", "wait 0.5", "click Levels3/Level1", "wait 9", "click formDialog", "wait 1");
        Assert.Equal(5, Board.CartaDeckVirado().CardNumber);
        // The 4, 5, 6 and 7 below, then the 6 and 7 above them that those free.
        foreach (var (x, y) in new[] { (-225, 150), (225, 150), (75, 150), (-75, 150), (-300, 250), (-150, 250) })
        {
            // Each card is found by its world position and pressed at its screen point.
            var p = Engine.ScreenPointOf(Board.Mesa.Find(c => c.transform.position.x == x && c.transform.position.y == y).gameObject);
            run.Do("mouse " + p.x + " " + p.y, "down 0", "wait 0.1", "up 0", "wait 1");
        }
        Assert.Equal(6, Board.Stats.CardsCombo);
        run.Do("wait 1");
        Assert.True(Flags.tutorial2);
        Assert.Equal("Six cards in a row make a combo!", Said);
    }

    [Fact]
    public void TheHelpToggleTurnsHelpOffAndNoTutorialOpensThen()
    {
        // Clicking btShowHelp in a level turns help off in the save. A second run started with
        // help off shows no tutorial and leaves tutorial1 unset.
        var run = Shipped(1).Do("wait 6", "click btShowHelp", "wait 0.1");
        Assert.False(Main.main.SaveData.ShowHelp);
        run = Shipped(1, false).Do("wait 6");
        Assert.False(LevelStory.instance.Playing);
        Assert.False(Flags.tutorial1);
    }

    [Fact]
    public void Levels3And5HaveTheirTutorials()
    {
        Shipped(3).Do("wait 4");
        Assert.Equal("Ice breaks after two plays.", Said);
        Shipped(5).Do("wait 4");
        Assert.Equal("Rocks need the hammer. Click the hammer card.", Said);
    }

    [Fact]
    public void PickingAWildCardAndMissingACardHaveTheirTutorials()
    {
        var run = Start(new[] { C(0, Naipe.Club, -300, 100, type: CardType.Wild3), C(7, Naipe.Spade, 300, 100) }, Deck(6, 6, 6), d => d.ShowHelp = true);
        run.Do("click wild_3", "wait 3.5");
        Assert.Equal("Wild cards wait in the row below. Click one to play it.", Said);
        // A press at screen (680, 150) opens the missed-card tutorial, and both flags end up set.
        run.Do("wait 2", "click formDialog", "wait 1", "mouse 680 150", "down 0", "wait 0.1", "up 0", "wait 3.5");
        Assert.Equal("You missed a card! Undo takes the last draw back.", Said);
        Assert.True(Flags.tutorial5 && Flags.tutorial6);
    }

    [Fact]
    public void AResultUnderThreeStarsHasItsTutorialOnce()
    {
        // Ending the turn with a card left gives a result under three stars and opens tutorial 7.
        // The second run marks it as seen beforehand, so no dialog plays.
        var run = Start(new[] { C(2, Naipe.Spade, 300, 100) }, Deck(6), d => d.ShowHelp = true).Do("click btEndTurn", "wait 3");
        Assert.Equal("Clear the whole table for three stars.", Said);
        Start(new[] { C(2, Naipe.Spade, 300, 100) }, Deck(6), d => { d.ShowHelp = true; d.playerList[0].SaveData.StoryDialogs.tutorial7 = true; }).Do("click btEndTurn", "wait 3");
        Assert.False(LevelStory.instance.Playing);
    }
}

public class AchievementTests
{
    static string Notice { get { return Main.main.Achievements.label.text; } }

    [Fact]
    public void ReachingACountShowsTheNoticeOnce()
    {
        // Starting the undo count at 24 means this single undo reaches 25.
        var run = Start(new[] { C(2, Naipe.Club, 0, 100) }, Deck(6, 6), d => d.playerList[0].SaveData.Achievements.Undo.Qtde = 24);
        run.Do("mouse 680 150", "down 0", "wait 0.1", "up 0", "wait 0.5", "click btUndo", "wait 0.5");
        Assert.Equal("Second Thoughts: 25 undos", Notice);
        Assert.True(Main.main.Achievements.gameObject.activeSelf);
        Assert.True(Main.main.player.SaveData.Achievements.Undo.Completed);
        // The label is cleared and the count raised by hand. The notice stays empty because the
        // achievement is already Completed, and the popup hides after 4 s.
        Main.main.Achievements.label.text = "";
        Main.main.player.SaveData.Achievements.Undo.Qtde++;
        Assert.Equal("", Notice);
        run.Do("wait 4");
        Assert.False(Main.main.Achievements.gameObject.activeSelf);
    }

    [Fact]
    public void PlayedCardsAndWildCardsCount()
    {
        // Counts start at 499 and 19, so one played card and one played wild reach 500 and 20.
        var run = Start(new[] { C(7, Naipe.Club, 0, 100), C(0, Naipe.Club, 300, 100, type: CardType.Wild8), C(2, Naipe.Spade, -500, 100) }, Deck(6),
            d => { d.playerList[0].SaveData.Achievements.Cards.Qtde = 499; d.playerList[0].SaveData.Achievements.WildCards.Qtde = 19; });
        run.Do("click club_7 1", "wait 0.5");
        Assert.Equal("Card Master: 500 cards played", Notice);
        // The first click moves the Wild8 to the power-up row and the second plays it.
        run.Do("click wild_8", "wait 1.5", "click wild_8", "wait 0.5");
        Assert.Equal("Wild Player: 20 wild cards played", Notice);
    }

    [Fact]
    public void ThreeStarResultsInARowCount()
    {
        Start(new[] { C(7, Naipe.Club, 0, 100) }, Deck(6), d => d.playerList[0].SaveData.Achievements.Stars.Qtde = 29).Do("click club_7 1", "wait 3");
        Assert.Equal("Star Streak: 30 three-star levels in a row", Notice);
        // Ending the turn with a card left breaks the three-star streak, resetting Stars to 0.
        Start(new[] { C(2, Naipe.Club, 0, 100) }, Deck(6), d => d.playerList[0].SaveData.Achievements.Stars.Qtde = 29).Do("click btEndTurn", "wait 2");
        Assert.Equal(0, Main.main.player.SaveData.Achievements.Stars.Qtde);
    }
}
