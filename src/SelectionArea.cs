/*
 * Keeps the set of cards inside a trigger volume and applies level-editor operations to them: grid
 * moves, mirroring, depth and rotation changes, obstacle cycling, random scatter and card swaps.
 * The list is filled only by trigger enter and exit events. Selections of two or more cards can be
 * saved as numbered JSON files in the presets folder under persistentDataPath. The preset buttons
 * are rebuilt from the files found there, which also resets TotalPresets so that the next save
 * gets the following number. The static instance is set in Awake for callers elsewhere.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using Newtonsoft.Json;
using TMPro;
using System.Text;
using System.Linq;

public class SelectionArea : MonoBehaviour
{
    public static SelectionArea instance;

    public int TotalPresets;
    public GameObject PresetButtons;
    public List<Card> CardsInSelection = new List<Card>();

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        UpdatePresetButtons();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Any collider with a Card component joins the selection while it is inside the trigger
    /// volume.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Card>() != null)
        {
            CardsInSelection.Add(other.GetComponent<Card>());
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<Card>() != null)
        {
            CardsInSelection.Remove(other.GetComponent<Card>());
        }
    }

    /// <summary>
    /// Each move shifts every selected card by one grid step of LevelEditor's GridSize, in world
    /// space.
    /// </summary>
    public void MoveRight()
    {
        foreach (Card c in instance.CardsInSelection)
        {
            c.transform.Translate(LevelEditor.instance.GridSize.x, 0, 0, Space.World);
        }
    }

    public void MoveLeft()
    {
        foreach (Card c in instance.CardsInSelection)
        {
            c.transform.Translate(-LevelEditor.instance.GridSize.x, 0, 0, Space.World);
        }
    }

    public void MoveUp()
    {
        foreach (Card c in instance.CardsInSelection)
        {
            c.transform.Translate(0, LevelEditor.instance.GridSize.y, 0, Space.World);
        }
    }

    public void MoveDown()
    {
        foreach (Card c in instance.CardsInSelection)
        {
            c.transform.Translate(0, -LevelEditor.instance.GridSize.y, 0, Space.World);
        }
    }

    /// <summary>
    /// Needs at least two cards. Each x is mirrored about the rightmost card, so x becomes 2*maxx -
    /// x: cards at 0 and 10 end at 20 and 10. The z rotation is mirrored to 360 minus its value.
    /// </summary>
    public void FlipX()
    {
        if (CardsInSelection.Count < 2) { return; }
        float minx = CardsInSelection[0].transform.localPosition.x;
        float maxx = CardsInSelection[0].transform.localPosition.x;
        for (int i = 1; i < CardsInSelection.Count; i++)
        {
            Card c = CardsInSelection[i];
            if (c.transform.localPosition.x < minx) { minx = c.transform.localPosition.x; }
            if (c.transform.localPosition.x > maxx) { maxx = c.transform.localPosition.x; }
        }
        foreach (Card c in CardsInSelection)
        {
            c.transform.localPosition = new Vector3(maxx + (maxx-c.transform.localPosition.x), c.transform.localPosition.y, c.transform.localPosition.z);
            c.transform.localEulerAngles = new Vector3(c.transform.localEulerAngles.x, c.transform.localEulerAngles.y, 360 - c.transform.localEulerAngles.z);
        }
        LevelEditor.instance.ShowMessage("X Flipped");
    }

    /// <summary>
    /// Applies the same mirroring on y, about the topmost card, and leaves rotation unchanged:
    /// cards at y 5 and 15 end at 25 and 15.
    /// </summary>
    public void FlipY()
    {
        if (CardsInSelection.Count < 2) { return; }
        float miny = CardsInSelection[0].transform.localPosition.y;
        float maxy = CardsInSelection[0].transform.localPosition.y;
        for (int i = 1; i < CardsInSelection.Count; i++)
        {
            Card c = CardsInSelection[i];
            if (c.transform.localPosition.y < miny) { miny = c.transform.localPosition.y; }
            if (c.transform.localPosition.y > maxy) { maxy = c.transform.localPosition.y; }
        }
        foreach (Card c in CardsInSelection)
        {
            c.transform.localPosition = new Vector3(c.transform.localPosition.x, maxy + (maxy-c.transform.localPosition.y), c.transform.localPosition.z);
        }
        LevelEditor.instance.ShowMessage("Y Flipped");
    }

    /// <summary>
    /// For each selected card, the last card of the deck moves to the table with the same position,
    /// rotation and flip state. When the deck is empty, no copy is made for that card.
    /// </summary>
    public void Duplicate()
    {
        foreach (Card cs in CardsInSelection)
        {
            if (CardBoard.instance.Deck.Count > 0)
            {
                Card newCard = CardBoard.instance.Deck[CardBoard.instance.Deck.Count - 1];
                CardBoard.instance.Deck.Remove(newCard);
                CardBoard.instance.Mesa.Add(newCard);
                newCard.transform.position = cs.transform.position;
                newCard.Info.Flipped = cs.Info.Flipped;
                newCard.AdjustCardSprite();
                newCard.CardPosition = CardPosition.Mesa;
                newCard.transform.localEulerAngles = cs.transform.localEulerAngles;
            }
            Utils.Translate(cs.transform.localPosition, 100, 0, 0);
        }
        LevelEditor.instance.ShowMessage("<color=#FFFFFF>" + CardsInSelection.Count.ToString() + "</color> cards duplicated");
    }

    /// <summary>
    /// Translate without a Space argument moves along the card's own z axis. A given card is moved
    /// alone; otherwise the whole selection moves.
    /// </summary>
    public void ChangeZDown(Card _card = null)
    {
        if (_card != null)
        {
            _card.transform.Translate(0, 0, -1);
        }
        else
        {
            foreach (Card c in CardsInSelection)
            {
                c.transform.Translate(0, 0, -1);
            }
        }
    }

    public void ChangeZUp(Card _card = null)
    {
        if (_card != null)
        {
            _card.transform.Translate(0, 0, 1);
        }
        else
        {
            foreach (Card c in CardsInSelection)
            {
                c.transform.Translate(0, 0, 1);
            }
        }
    }

    /// <summary>
    /// Turns by 5 degrees about z, either one given card or the whole selection.
    /// </summary>
    public void RotateLeft(Card _card = null)
    {
        if (_card != null)
        {
            _card.transform.Rotate(new Vector3(0, 0, 5));
        }
        else
        {
            foreach (Card c in CardsInSelection)
            {
                c.transform.Rotate(new Vector3(0, 0, 5));
            }
        }
    }

    public void RotateRight(Card _card = null)
    {
        if (_card != null)
        {
            _card.transform.Rotate(new Vector3(0, 0, -5));
        }
        else
        {
            foreach (Card c in CardsInSelection)
            {
                c.transform.Rotate(new Vector3(0, 0, -5));
            }
        }
    }

    /// <summary>
    /// Indexes from the end instead of using foreach, so the loop neither throws nor skips a card
    /// if CardsInSelection shrinks while MoveBackToDeck runs.
    /// </summary>
    public void ModeBackToDeck()
    {
        for (int i = CardsInSelection.Count - 1; i >= 0; i--)
        {
            Card _card = CardsInSelection[i];
            _card.MoveBackToDeck();
        }        
    }

    /// <summary>
    /// Needs at least two selected cards. The new number is one past the file count from
    /// UpdatePresetButtons and is padded to two digits: preset 7 is saved as 07.txt, and preset 12
    /// as 12.txt.
    /// </summary>
    public void SaveNewPreset()
    {
        if (CardsInSelection.Count > 1)
        {
            TotalPresets++;
            CardBoardSave board = new CardBoardSave();
            board.GetPresetData();
            string preset_file_path = Application.persistentDataPath + "/presets/" + (TotalPresets < 10 ? "0" + TotalPresets.ToString() : TotalPresets.ToString()) + ".txt";
            string data_string = JsonConvert.SerializeObject(board);
            byte[] data_buffer = Encoding.UTF8.GetBytes(data_string);
            File.WriteAllBytes(preset_file_path, data_buffer);
            UpdatePresetButtons();
        }
    }

    /// <summary>
    /// Rebuilds one button for each .txt file in the presets folder, creating the folder if it is
    /// missing.
    /// </summary>
    void UpdatePresetButtons()
    {
        // GetComponentsInChildren includes PresetButtons itself, so the object named Buttons is
        // spared while each child button is destroyed. Destroy takes effect at the end of the
        // frame.
        foreach(Transform t in PresetButtons.GetComponentsInChildren<Transform>())
        {
            if(t.name != "Buttons")
            {
                Destroy(t.gameObject);
            }
        }
        string presets_path = Application.persistentDataPath + "/presets/";
        if (!Directory.Exists(presets_path))
        {
            Directory.CreateDirectory(presets_path);
        }
        DirectoryInfo dir = new DirectoryInfo(presets_path);
        FileInfo[] info = dir.GetFiles("*.txt");
        int x = 0;
        int y = 0;
        TotalPresets = 0;
        foreach (FileInfo f in info)
        {
            GameObject NewButton = (GameObject)Instantiate(Resources.Load("Prefabs/Editor/PresetButton"));
            NewButton.transform.parent = PresetButtons.transform;
            NewButton.transform.localPosition = new Vector3(x, y, 0);
            string preset_name = Path.GetFileNameWithoutExtension(f.Name);
            NewButton.name = preset_name;
            NewButton.GetComponentInChildren<TextMeshPro>().text = preset_name;
            // Names of 21 and below show a sprite with the same name and hide the label; higher
            // numbers show the label instead.
            NewButton.GetComponentInChildren<TextMeshPro>().gameObject.SetActive(int.Parse(preset_name) > 21);
            if (int.Parse(preset_name) <= 21)
            {
                NewButton.GetComponentInChildren<tk2dSprite>().SetSprite(preset_name);
            }
            TotalPresets++;
            // Buttons sit 50 units apart. x runs 0, 50, 100 and wraps at 150, so each row holds
            // three buttons and the next row starts 49 units lower.
            x += 50;
            if (x > 130) { x = 0; y -= 49; }
        }
    }

    /// <summary>
    /// Toggles ice on and off, and replaces any other obstacle with ice.
    /// </summary>
    public void ChangeIce(Card _card = null)
    {
        if (_card != null)
        {
            if (_card.Obstacle == "ice")
            {
                _card.Obstacle = string.Empty;
            }
            else
            {
                _card.Obstacle = "ice";
            }
        }
        else
        {
            foreach (Card c in CardsInSelection)
            {
                if (c.Obstacle == "ice")
                {
                    c.Obstacle = string.Empty;
                }
                else
                {
                    c.Obstacle = "ice";
                }
            }
        }
    }

    /// <summary>
    /// Cycles through rock_2, then rock_1, then no obstacle. Any other value, including none or
    /// ice, starts the cycle again at rock_2.
    /// </summary>
    public void ChangeRock(Card _card = null)
    {
        if (_card != null)
        {
            if (_card.Obstacle == "rock_2")
            {
                _card.Obstacle = "rock_1";
            }
            else if (_card.Obstacle == "rock_1")
            {
                _card.Obstacle = string.Empty;
            }
            else
            {
                _card.Obstacle = "rock_2";
            }
        }
        else
        {
            foreach (Card c in CardsInSelection)
            {
                if (c.Obstacle == "rock_2")
                {
                    c.Obstacle = "rock_1";
                }
                else if (c.Obstacle == "rock_1")
                {
                    c.Obstacle = string.Empty;
                }
                else
                {
                    c.Obstacle = "rock_2";
                }
            }
        }
    }

    /// <summary>
    /// CardsProcessed holds the selection by falling z; the swap loop pairs its ends, moving inward,
    /// so the stacking order is reversed.
    /// </summary>
    public void InvertZ()
    {
        List<Card> CardsProcessed = new List<Card>();
        foreach (Card c in CardsInSelection)
        {
            // Kept in falling z order: each card goes in before the first card with a lower z.
            int index = CardsProcessed.FindIndex(p => c.transform.position.z > p.transform.position.z);
            if (index < 0)
            {
                CardsProcessed.Add(c);
            }
            else
            {
                CardsProcessed.Insert(index, c);
            }
        }
        // With an odd count, the middle card keeps its z: depths 3, 2, 1 become 1, 2, 3.
        for (int i = 0; i < CardsProcessed.Count / 2; i++)
        {
            Card c1 = CardsProcessed[i];
            Card c2 = CardsProcessed[CardsProcessed.Count - 1 - i];
            float z = c1.transform.position.z;
            c1.transform.position = new Vector3(c1.transform.position.x, c1.transform.position.y, c2.transform.position.z);
            c2.transform.position = new Vector3(c2.transform.position.x, c2.transform.position.y, z);
        }
    }

    /// <summary>
    /// Toggles the hammer obstacle the same way ChangeIce toggles ice.
    /// </summary>
    public void ChangeHammer(Card _card = null)
    {
        if (_card != null)
        {
            if (_card.Obstacle == "hammer")
            {
                _card.Obstacle = string.Empty;
            }
            else
            {
                _card.Obstacle = "hammer";
            }
        }
        else
        {
            foreach (Card c in CardsInSelection)
            {
                if (c.Obstacle == "hammer")
                {
                    c.Obstacle = string.Empty;
                }
                else
                {
                    c.Obstacle = "hammer";
                }
            }
        }
    }    

    /// <summary>
    /// The snapped point moves the first card in x and y. diff is taken before that move, so every
    /// other card keeps its offset: a first card at (10, 0) and a target of (40, 20) give a diff of
    /// (30, 20), and a card at (15, 5) goes to (45, 25). Depths never change.
    /// </summary>
    public void MoveTo(Vector3 pos)
    {
        pos = tk2dUIDragItemGrid.SnapCalculate(pos);
        if (CardsInSelection.Count > 0)
        {
            Vector3 diff = pos - CardsInSelection[0].transform.position;
            CardsInSelection[0].transform.position = new Vector3(pos.x, pos.y, CardsInSelection[0].transform.position.z);
            for (int i = 1; i < CardsInSelection.Count; i++)
            {
                Card c = CardsInSelection[i];
                c.transform.position = new Vector3(c.transform.position.x + diff.x, c.transform.position.y + diff.y, c.transform.position.z);
            }
        }
    }

    /// <summary>
    /// The integer form of Random.Range excludes its maximum, so each card shifts by -30 to 29
    /// units on x and y.
    /// </summary>
    public void RandomPos()
    {
        for(int i = 0; i <= CardsInSelection.Count-1; i++)
        {
            Card c = CardsInSelection[i];
            c.transform.position = new Vector3(c.transform.position.x + UnityEngine.Random.Range(-30, 30), c.transform.position.y + UnityEngine.Random.Range(-30, 30), c.transform.position.z);
        }
    }

    /// <summary>
    /// Steps from -6 to 5, multiplied by 5, add -30 to 25 degrees in multiples of 5.
    /// </summary>
    public void RandomRotation()
    {
        for (int i = 0; i <= CardsInSelection.Count - 1; i++)
        {
            Card c = CardsInSelection[i];
            int rotation = UnityEngine.Random.Range(-6, 6);
            rotation *= 5;
            c.transform.localEulerAngles = new Vector3(c.transform.localEulerAngles.x, c.transform.localEulerAngles.y, c.transform.localEulerAngles.z + rotation);
        }
    }   

    /// <summary>
    /// Flips FixedCard for each card separately, so a mixed selection stays mixed.
    /// </summary>
    public void SetFixedCard()
    {
        for (int i = 0; i <= CardsInSelection.Count - 1; i++)
        {
            Card c = CardsInSelection[i];
            c.Info.FixedCard = !c.Info.FixedCard;            
        }
    }

    /// <summary>
    /// Swaps CardNaipe and CardNumber between each selected card and a random deck card; the deck
    /// card itself is not moved.
    /// </summary>
    public void ChangeCard()
    {
        for (int i = 0; i <= CardsInSelection.Count - 1; i++)
        {
            Card c = CardsInSelection[i];
            Card newCard = CardBoard.instance.Deck[UnityEngine.Random.Range(0,CardBoard.instance.Deck.Count)];

            Naipe oldnaipe = newCard.CardNaipe;
            int oldnumber = newCard.CardNumber;

            newCard.CardNaipe = c.CardNaipe;
            newCard.CardNumber = c.CardNumber;

            c.CardNaipe = oldnaipe;
            c.CardNumber = oldnumber;
        }
    }
}
