// Starts the level scene on a level written for the test, as the editor's test play does.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public static class LevelRun
{
    public static CardSave C(int number, Naipe suit, float x, float y, float z = -1, bool up = true, CardType type = CardType.Card, string obstacle = "", bool fixedCard = false)
    {
        return new CardSave { CardType = type, CardNumber = number, CardNaipe = suit, Flipped = up, Obstacle = obstacle, FixedCard = fixedCard, Position = new Vector3(x, y, z) };
    }

    public static CardSave[] Deck(params int[] numbers)
    {
        return numbers.Select((n, i) => C(n, Naipe.Spade, 0, 0, -(i + 1), false)).ToArray();
    }

    /// <summary>Level file 900 with these cards; help off unless the change turns it on. Waits for the deal.</summary>
    public static GameRun Start(CardSave[] mesa, CardSave[] deck, Action<SaveData> change = null, float wait = 4)
    {
        var save = GameRun.SaveWith(d =>
        {
            d.ShowHelp = false;
            d.playerList[0].SaveData.ActiveLevelFileName = 900;
            change?.Invoke(d);
        });
        var run = new GameRun("level", save);
        CardBoard.TestingFromEditor = true;
        var board = new CardBoardSave();
        board.Mesa.AddRange(mesa);
        board.Deck.AddRange(deck);
        Directory.CreateDirectory(Path.Combine(run.Data, "levels"));
        File.WriteAllText(Path.Combine(run.Data, "levels", "900.txt"), JsonConvert.SerializeObject(board));
        return run.Do("wait " + wait);
    }

    public static Card Card(string name) { return GameRun.Find<Card>(name); }
    public static CardBoard Board { get { return CardBoard.instance; } }
}
