/*
 * Drives the level editor scene through scripted mouse and key commands and checks the board and
 * selection singletons after each step. Each test starts a fresh editor run, places cards by
 * dragging the deck's top card onto the grid, and usually selects them with a shift-drag before
 * pressing editing keys. Board and Area read the static instances at each call, so assertions see
 * the state of the latest GameRun; test parallelization is disabled for the assembly, so these
 * globals are not shared between tests running at once.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests
{
    static CardBoard Board { get { return CardBoard.instance; } }
    static SelectionArea Area { get { return SelectionArea.instance; } }

    /// <summary>
    /// Every editor test starts here; the half-second wait gives the scene run time before the
    /// first command.
    /// </summary>
    static GameRun Editor() { return new GameRun("editor").Do("wait 0.5"); }

    /// <summary>Presses the deck's top card and drops it at a screen point.</summary>
    static void TakeFromDeck(GameRun run, float x, float y)
    {
        // The short waits between press, move and release give the game time to handle each input
        // before the next one arrives.
        run.Do("mouse 710 150", "down 0", "wait 0.1", "mouse " + x + " " + y, "wait 0.1", "up 0", "wait 0.1");
    }

    static void Select(GameRun run, string from, string to)
    {
        // Holding LeftShift through the left-button drag makes it a rectangle selection between
        // the two screen points; shift is released before the final wait.
        run.Do("hold LeftShift", "mouse " + from, "down 0", "wait 0.1", "mouse " + to, "wait 0.1", "up 0", "release LeftShift", "wait 0.1");
    }

    [Fact]
    public void ANewLevelHas52CardsInTheDeck()
    {
        var run = Editor();
        Assert.Equal(52, Board.Deck.Count);
        // Number times ten plus the suit value gives a different key for each card as long as suit
        // values stay below ten, so 52 distinct keys means no card appears twice; a 7 whose suit
        // value is 2 becomes 72.
        Assert.Equal(52, Board.Deck.Select(c => c.CardNumber * 10 + (int)c.CardNaipe).Distinct().Count());
        Assert.True(run.Shows("labeLevel: Unsaved"));
        // Next stays hidden while the level has not been saved.
        Assert.False(LevelEditor.instance.btNext.activeSelf);
        Assert.True(run.Shows("TotalCardsDeck: 52"));
    }

    [Fact]
    public void DeckCardsAreTakenAndDraggedOnTheGrid()
    {
        var run = Editor();
        TakeFromDeck(run, 1003, 611);
        var card = Board.Mesa.Single();
        // The drop point is not on the grid; the expected local position (40, 80, -1) shows the
        // card snapped onto it at depth -1, which matches the "LabelZ: 1" line.
        Assert.Equal(new Vector3(40, 80, -1), card.transform.localPosition);
        Assert.True(run.Shows("TotalCardsMesa: 1"));
        Assert.True(run.Shows("LabelZ: 1"));
        // Clicking the joker button adds a joker to the table and selects it, so the table grows
        // to two cards.
        run.Do("click joker", "wait 0.1");
        Assert.Equal(CardType.Joker, Area.CardsInSelection.Single().Info.CardType);
        Assert.Equal(2, Board.Mesa.Count);
    }

    [Fact]
    public void ShiftDragSelectsRightButtonMovesBackgroundClears()
    {
        var run = Editor();
        TakeFromDeck(run, 960, 640);
        TakeFromDeck(run, 1160, 640);
        // Emptied so that only the shift-drag decides what ends up selected.
        Area.CardsInSelection.Clear();
        Select(run, "800 800", "1300 500");
        Assert.Equal(2, Area.CardsInSelection.Count);
        Assert.True(run.Shows("SelectionLabel: 2"));
        run.Do("mouse 760 740", "down 1", "wait 0.1", "up 1", "wait 0.1");
        // Only x and y are compared; the two-argument Vector3 constructor sets z to 0 on both
        // sides.
        Assert.Equal(new Vector3(-200, 200, 0), new Vector3(Area.CardsInSelection[0].transform.position.x, Area.CardsInSelection[0].transform.position.y));
        // A left click on empty background clears the selection.
        run.Do("mouse 1500 200", "down 0", "wait 0.1", "up 0", "wait 0.1");
        Assert.Empty(Area.CardsInSelection);
    }

    [Fact]
    public void KeysEditTheSelection()
    {
        var run = Editor();
        TakeFromDeck(run, 960, 640);
        TakeFromDeck(run, 1060, 640);
        Select(run, "800 800", "1300 500");
        var a = Board.Mesa[0]; var b = Board.Mesa[1];
        run.Do("key RightArrow");
        // Dropped at 960, a sits at local x 0, so one RightArrow press moves it 20 units right.
        Assert.Equal(20, a.transform.localPosition.x);
        run.Do("key X");
        // From x 20 and 120, X leaves a at 220 and b at 120.
        Assert.Equal(new[] { 220f, 120f }, new[] { a.transform.localPosition.x, b.transform.localPosition.x });
        run.Do("key W", "key A", "key F", "key I");
        // From depth -1, W leaves a at -2.
        Assert.Equal(-2, a.transform.localPosition.z);
        Assert.Equal(5, a.transform.localEulerAngles.z, 2);
        // F marks both selected cards as fixed, not just the first.
        Assert.True(a.Info.FixedCard && b.Info.FixedCard);
        Assert.Equal("ice", a.Obstacle);
        run.Do("key R");
        // Each R press steps b's obstacle: first rock_2, then rock_1, then none.
        Assert.Equal("rock_2", b.Obstacle);
        run.Do("key R");
        Assert.Equal("rock_1", b.Obstacle);
        run.Do("key R");
        Assert.Equal("", b.Obstacle);
        run.Do("key H");
        Assert.Equal("hammer", a.Obstacle);
        run.Do("key D");
        // D duplicates the two selected cards from the deck, giving four on the table.
        Assert.Equal(4, Board.Mesa.Count);
        run.Do("key Delete");
        Assert.Equal(2, Board.Mesa.Count);
        // Deck count: 52, minus 2 placed, minus 2 duplicated is 48; deleting two cards brings it
        // back to 50, so deleted cards return to the deck.
        Assert.Equal(50, Board.Deck.Count);
    }

    [Fact]
    public void MirrorAndZReverse()
    {
        var run = Editor();
        TakeFromDeck(run, 960, 640);
        TakeFromDeck(run, 1160, 700);
        Select(run, "800 800", "1300 500");
        var a = Area.CardsInSelection[0]; var b = Area.CardsInSelection[1];
        // Moving b to depth -4 gives the Z key two different depths to swap.
        b.transform.localPosition = new Vector3(b.transform.localPosition.x, b.transform.localPosition.y, -4);
        run.Do("key Y");
        // Sorted because Y may change which card holds which height; the pair of heights is still
        // {160, 220}.
        Assert.Equal(new[] { 160f, 220f }, new[] { a.transform.localPosition.y, b.transform.localPosition.y }.OrderBy(y => y));
        run.Do("key Z");
        // a had depth -1 and b -4; after Z they are swapped.
        Assert.Equal(new[] { -4f, -1f }, new[] { a.transform.localPosition.z, b.transform.localPosition.z });

        TakeFromDeck(run, 760, 700);
        Select(run, "600 800", "1300 500");
        var zs = new[] { -1f, -4f, -2f };
        for (int i = 0; i < 3; i++) { var t = Area.CardsInSelection[i].transform; t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, zs[i]); }
        run.Do("key Z");
        // With depths -1, -4, -2 in selection order, Z gives -4, -1, -2.
        Assert.Equal(new[] { -4f, -1f, -2f }, Area.CardsInSelection.Select(c => c.transform.localPosition.z));
        run.Do("key Y", "key Y");
        // After two Y presses the message label's scale is back to one.
        Assert.Equal(Vector3.one, LevelEditor.instance.labelMessage.transform.localScale);
    }

    [Fact]
    public void DuplicateStopsAtAnEmptyDeck()
    {
        var run = Editor();
        TakeFromDeck(run, 960, 640);
        // Moves all but one deck card straight to the table without input: 51 cards end up on the
        // table and one stays in the deck.
        while (Board.Deck.Count > 1) { var c = Board.Deck[0]; Board.Deck.Remove(c); Board.Mesa.Add(c); c.CardPosition = CardPosition.Mesa; }
        Area.CardsInSelection.AddRange(Board.Mesa.Take(2));
        run.Do("key D");
        Assert.Empty(Board.Deck);
        // D asks for two copies while the deck holds one, so only one is made: the deck empties
        // and the table holds all 52.
        Assert.Equal(52, Board.Mesa.Count);
    }

    [Fact]
    public void KeysActOnTheHoveredCardWithoutASelection()
    {
        var run = Editor();
        TakeFromDeck(run, 960, 640);
        var card = Board.Mesa.Single();
        Area.CardsInSelection.Clear();
        // Nothing is selected, so the keys act on the card under the pointer at 960 640.
        run.Do("mouse 960 640", "wait 0.1", "key S", "key Q", "key Space", "key Alpha5");
        // The card ends at angle 355, which is -5 degrees wrapped into 0 to 360.
        Assert.Equal(355, card.transform.localEulerAngles.z, 2);
        Assert.Equal(-5, card.transform.localPosition.z);
        Assert.True(card.Info.Flipped);
    }

    [Fact]
    public void OverlappingCardsOnTheSameZShowTheRedMark()
    {
        var run = Editor();
        TakeFromDeck(run, 960, 640);
        TakeFromDeck(run, 1000, 640);
        run.Do("wait 0.2");
        // Dropped 40 units apart at the same depth, the two cards overlap, so the first gets the
        // red mark.
        Assert.True(Board.Mesa[0].RedSelection.activeSelf);
        // Moving the second card to depth -2 puts the pair on different depths, and after the wait
        // the mark is gone.
        Board.Mesa[1].transform.localPosition = new Vector3(40, 100, -2);
        run.Do("wait 0.2");
        Assert.False(Board.Mesa[0].RedSelection.activeSelf);
    }

    [Fact]
    public void SaveSlotsLoadAndNextPrior()
    {
        var run = Editor();
        TakeFromDeck(run, 960, 640);
        run.Do("click btSave", "wait 0.5");
        // The save form holds 150 slot buttons.
        Assert.Equal(150, LevelEditor.instance.formSave.GetComponent<EditorSaveLevel>().Buttons.transform.childCount);
        run.Do("click 7", "wait 0.5");
        // Slot 7 is written as a three-digit, zero-padded file name.
        Assert.True(File.Exists(Path.Combine(run.Data, "levels", "007.txt")));
        Assert.Equal("Level <color=#FFFFFF>7</color> Saved!", LevelEditor.instance.labelMessage.text);
        Assert.True(run.Shows("labeLevel: Level 7"));
        run.Do("click btSaveAs", "wait 0.5");
        // In the save-as form the current level's slot (7) uses the yellow base sprite and the
        // others the plain one.
        Assert.Equal("base_yellow", GameRun.Find<tk2dSlicedSprite>("7").CurrentSprite.name);
        Assert.Equal("base", GameRun.Find<tk2dSlicedSprite>("8").CurrentSprite.name);
        run.Do("click 8", "wait 0.5", "click btPrior", "wait 0.2");
        // After saving to 8, Prior loads level 7 with its single card.
        Assert.Equal(7, Board.Level);
        Assert.Single(Board.Mesa);
        run.Do("click btNext", "wait 0.2", "click btNext", "wait 0.2");
        Assert.Equal(8, Board.Level);
        // At 8, the highest saved slot, Next is hidden.
        Assert.False(LevelEditor.instance.btNext.activeSelf);
        run.Do("click btLoad", "wait 0.5");
        // The load list shows saved level 007 as a clickable entry.
        Assert.True(run.Shows("007: base_blue [click]"));
        run.Do("click 007", "wait 0.5");
        Assert.Equal(7, Board.Level);
    }

    [Fact]
    public void PresetsSaveTheSelectionAndLayDeckCards()
    {
        var run = Editor();
        TakeFromDeck(run, 960, 640);
        TakeFromDeck(run, 1160, 640);
        Select(run, "800 800", "1300 500");
        run.Do("click SavePreset", "wait 0.2");
        Assert.True(File.Exists(Path.Combine(run.Data, "presets", "01.txt")));
        Assert.True(run.Shows("01: 01 [click]"));
        run.Do("key Delete", "wait 0.1");
        Assert.Empty(Board.Mesa);
        run.Do("click 01", "wait 0.1");
        Assert.Equal(2, Board.Mesa.Count);
        Assert.Equal(2, Area.CardsInSelection.Count);
        // The preset lays new deck cards at the saved layout, local x 0 and 200.
        Assert.Equal(new[] { 0f, 200f }, Board.Mesa.Select(c => c.transform.localPosition.x).OrderBy(x => x));

        Area.CardsInSelection.Clear();
        // Leaves one card in the deck so the two-card preset can only be partly laid.
        Board.Deck.RemoveRange(1, Board.Deck.Count - 1);
        run.Do("click 01", "wait 0.1");
        Assert.DoesNotContain("Exception", run.Log);
        // With one deck card, applying the preset adds just that card, 2 + 1 = 3, and nothing in
        // the log reports an exception.
        Assert.Equal(3, Board.Mesa.Count);
    }

    [Fact]
    public void BackgroundsCycleAndShow()
    {
        var run = Editor().Do("click PriorBackground", "wait 0.1");
        // From the starting background, Prior gives 8.
        Assert.Equal(8, Board.Background);
        run.Do("click NextBackground", "click NextBackground", "click ShowBackground", "wait 0.1");
        // Two Next presses take 8 to 2, so the count wraps after 8.
        Assert.Equal(2, Board.Background);
        var shown = Board.BackgroundGameObject.transform.GetChild(0);
        Assert.True(run.Shows("bk2: bk2"));
        run.Do("wait 0.1");
        // The same child object is still shown after another wait.
        Assert.Same(shown, Board.BackgroundGameObject.transform.GetChild(0));
    }

    [Fact]
    public void PlayLevelOpensTheLevelAndTheEditorButtonLeadsBack()
    {
        var run = Editor();
        TakeFromDeck(run, 960, 640);
        // The level is saved to slot 3 before PlayLevel, so the level scene opens that board.
        run.Do("click btSave", "wait 0.5", "click 3", "wait 0.5", "click PlayLevel", "wait 1");
        Assert.Equal("level", Application.loadedLevelName);
        Assert.True(run.Shows("btEditor: button [click]"));
        Assert.Single(Board.Mesa);
        run.Do("click btEditor", "wait 0.5");
        Assert.Equal("editor", Application.loadedLevelName);
        // Returning from play brings the editor back on level 3.
        Assert.Equal(3, Board.Level);
    }
}
