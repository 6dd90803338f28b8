/*
 * Holds the board's four card piles as lists of Card components (the table, the draw deck, the
 * face-up discard pile named DeckVirado and the power-up row) and exposes itself through the
 * static instance that CardBoardSave, CardExplode and the statistics code reach into. Loading
 * reads JSON into a CardBoardSave, whose FinishLoading clears the piles and rebuilds them through
 * AddCard, and then AlignCardsDeck lays out the deck. FlyCardsFromDeck starts a deal by setting
 * PlayingTickCount negative, and Update counts it up while Playing. Once it reaches zero,
 * FixedUpdate finishes the fly animation, and after one second of play it keeps a card turned onto
 * the discard pile.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CardBoard : MonoBehaviour {
    public GameObject MesaGameObject, DeckGameObject, DeckViradoGameObject, DeckPowerUpsGameObject;
    public bool NeedFinishFlyAnimation = false;
    public bool EditorMode = false;    
    public List<Card> Mesa = new List<Card>();
    public List<Card> Deck = new List<Card>();
    public List<Card> DeckVirado = new List<Card>();
    public List<Card> DeckPowerUps = new List<Card>();
    public int Level = -1;
    public static CardBoard instance;
    private Card _draggingCard;
    public Card FocusedCard;
    public bool Playing = false;
    public float PlayingTickCount = 0;
    public GameObject BackgroundGameObject;
    public bool UsingBoosterLens;
    public bool UsingMagicBean;
    public bool UsingShovel;
    public bool MissedCard;

    public int Background = 1;
    public CoardBoardStatistics Stats = new CoardBoardStatistics();

    public static bool TestingFromEditor = false;

    public int UndoAvailable = 1;

    /// <summary>
    /// Threshold read by CoardBoardStatistics: with the magic bean active, a combo pays from its
    /// fifth card instead of its sixth.
    /// </summary>
    public int ComboStartsWith() {
        return UsingMagicBean ? 5 : 6;
    }
    public Card DraggingCard {
        get{
            return _draggingCard;
        }
        // Setting a non-null card also makes it the only card in the selection area; setting null
        // leaves the selection as it is. Unity's bool conversion treats a destroyed card as null
        // too.
        set{
            _draggingCard = value;
            if (value){
                SelectionArea.instance.CardsInSelection.Clear();
                SelectionArea.instance.CardsInSelection.Add(value);
            }
        }
    }
    void Awake() {
        instance = this;
    }
    void Start() {
    }

    void Update() {
        if (Playing){
            PlayingTickCount += Time.deltaTime;
        }
    }
    /// <summary>
    /// Walks the deck from the top down and places each card by its one-based index, so card 0 gets
    /// slot 1.
    /// </summary>
    public void AlignCardsDeck() {
        for(int i = Deck.Count - 1; i >= 0; i--){
            Card _card = Deck[i];
            _card.transform.localPosition = DeckCardPosition(i + 1);
        }
    }
    /// <summary>
    /// Destroy does not take cards out of these lists, and the objects only go at the end of the
    /// frame, so the lists are cleared explicitly afterwards.
    /// </summary>
    public void RemoveAllCards() {
        for(int i = Mesa.Count - 1; i >= 0; i --){
            Card _card = Mesa[i];
            Destroy(_card.gameObject);
        }
        for(int i = Deck.Count - 1; i >= 0; i --){
            Card _card = Deck[i];
            Destroy(_card.gameObject);
        }
        for(int i = DeckVirado.Count - 1; i >= 0; i --){
            Card _card = DeckVirado[i];
            Destroy(_card.gameObject);
        }
        for(int i = DeckPowerUps.Count - 1; i >= 0; i --){
            Card _card = DeckPowerUps[i];
            Destroy(_card.gameObject);
        }
        Mesa.Clear();
        Deck.Clear();
        DeckVirado.Clear();
        DeckPowerUps.Clear();
    }
    public void Save() {
        CardBoardSave cardBoardSave = new CardBoardSave();
        cardBoardSave.GetSaveData();

        // Pads the level to three digits, the same form LevelName builds: level 7 becomes 007.txt
        // and level 42 becomes 042.txt.
        string path = Application.persistentDataPath + "/levels/" + (Level < 10 ? "00" + Level : Level < 100 ? "0" + Level : Level.ToString()) + ".txt";
        string save = JsonConvert.SerializeObject(cardBoardSave);
        byte[] bytes = Encoding.UTF8.GetBytes(save);
        File.WriteAllBytes(path, bytes);
    }
    public string LevelName(int _level) {
        return (_level < 10 ? "00" + _level.ToString() : _level < 100 ? "0" + _level.ToString() : _level.ToString());
    }
    /// <summary>
    /// Resets the statistics, then reads the level from the persistent-data file when testing from
    /// the editor, or otherwise from a TextAsset under Resources, whose path drops the .txt
    /// extension. Returns false if neither source yields bytes. The player's power-ups are added
    /// back except in the scene named editor.
    /// </summary>
    public bool Load(int _level) {
        Level = _level;
        Stats = new CoardBoardStatistics();
        string path = string.Empty;
        if (TestingFromEditor){
            path = Application.persistentDataPath + "/levels/" + LevelName(_level) + ".txt";
        }
        else{
            path = "Levels/" + LevelName(_level);
        }
        byte[] bytes;
        if (TestingFromEditor){
            if (!File.Exists(path)){
                return false;
            }
            bytes = File.ReadAllBytes(path);
        }
        else{
            TextAsset txt = Resources.Load (path, typeof(TextAsset)) as TextAsset;
            bytes = txt != null ? txt.bytes : null;
        }
        if (bytes != null)
        {
            string save = string.Empty;
            save = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            CardBoardSave cardBoardSave = JsonConvert.DeserializeObject<CardBoardSave>(save);
            cardBoardSave.FinishLoading();
            if (Application.loadedLevelName != "editor"){
                cardBoardSave.RecreatePlayerPowerUps();
            }

            AlignCardsDeck();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Preset files use two-digit names, so preset 3 reads presets/03.txt. The preset supplies only
    /// positions; FinishLoadingPreset takes the actual cards from the deck.
    /// </summary>
    public bool LoadPreset(int _Preset) {
        string path = string.Empty;
        path = Application.persistentDataPath + "/presets/" + (_Preset < 10 ? "0" + _Preset : _Preset.ToString()) + ".txt";
        byte[] bytes = File.ReadAllBytes(path);
        
        if (bytes != null)
        {
            string save = string.Empty;
            save = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            CardBoardSave cardBoardSave = JsonConvert.DeserializeObject<CardBoardSave>(save);
            cardBoardSave.FinishLoadingPreset();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Instantiates the card prefab, appends it to the pile named by the position and tags it with
    /// that position. An ice obstacle always starts the card flipped, whatever _Fliped says.
    /// </summary>
    public Card AddCard(CardPosition _positon, CardType _cardtype, int cardNumber, Naipe naipe, bool _Fliped, string _Obstacle, bool Fixed = false) {
        Card _card = ((GameObject)Instantiate(Resources.Load("prefabs/CardBoard/Card"))).GetComponent<Card>();
        switch(_positon){
            case CardPosition.Deck:
                Deck.Add(_card);
                _card.CardPosition = CardPosition.Deck;
                break;
            case CardPosition.Mesa:
                Mesa.Add(_card);
                _card.CardPosition = CardPosition.Mesa;
                break;
            case CardPosition.DeckVirado:
                DeckVirado.Add(_card);
                _card.CardPosition = CardPosition.DeckVirado;
                break;
            case CardPosition.DeckPowerUps:
                DeckPowerUps.Add(_card);
                _card.CardPosition = CardPosition.DeckPowerUps;
                break;
        }
        if (_Obstacle == "ice")
            _Fliped = true;
        
        _card.Init(_cardtype, cardNumber, naipe, _Fliped, _Obstacle, Fixed);
        return _card;
    }
    /// <summary>
    /// True once the board is playing, the tick count has reached one second and the pending fly
    /// animation has been finished.
    /// </summary>
    public bool PlayingAMaisDeUmSegundo() {
        return Playing && PlayingTickCount >= 1.0f && !NeedFinishFlyAnimation;
    }
    /// <summary>
    /// Fly animations end once PlayingTickCount climbs back to zero from the negative value
    /// FlyCardsFromDeck set. After one second of play, an empty discard pile gets the deck's top
    /// card automatically. With the booster lens, the top two deck cards are turned, and revealing
    /// the second shifts the top card 25 units right; each flip acts only while its card reads as
    /// unflipped.
    /// </summary>
    public void FixedUpdate() {
        if (PlayingTickCount >= 0 && NeedFinishFlyAnimation){
            NeedFinishFlyAnimation = false;
            foreach(Card card in Mesa) {
                card.FinishFlyAnimation();
            }
        }
        if (PlayingAMaisDeUmSegundo()) {
            if (DeckVirado.Count == 0){
              ViraCartaSeTiverNoDeck();
            }
            if (UsingBoosterLens && Deck.Count > 0){
                if (Deck.Count > 1 && !Deck[Deck.Count - 2].Info.Flipped){
                    Deck[Deck.Count - 2].FlipAnimating();
                    Deck[Deck.Count - 1].transform.DOLocalMoveX(25.0f,0.3f).SetRelative();    
                }
                if (!Deck[Deck.Count - 1].Info.Flipped){
                    Deck[Deck.Count - 1].FlipAnimating();
                }
            }
        }
    }
    /// <summary>
    /// Turning a new card ends the current combo: the counter drops to 0 and the coin bonus returns
    /// to 1.
    /// </summary>
    public void ViraCartaSeTiverNoDeck() {
        if (Deck.Count > 0){
            Stats.CardsCombo = 0;
            Stats.CoinBonusMultiplier = 1.0f;
            Deck[Deck.Count - 1].FlipToDeckVirado();
            MasterAudio.PlaySound("flip+place");   
        }
    }
    /// <summary>
    /// Table cards launch in pairs, each pair 0.1 s after the previous one. With five cards the
    /// delays are 0, 0, 0.1, 0.1 and 0.2, so delays ends at 0.2 and the tick count at -2.2.
    /// </summary>
    public void FlyCardsFromDeck() {
        NeedFinishFlyAnimation = true;
        float delays = 0.0f;
        int count = 0;
        foreach(Card _card in Mesa) {
            _card.FlyFromDeck(delays);
            count ++;
            if (count >= 2){
                count = 0;
                delays += 0.1f;
            }
        }
        PlayingTickCount = -(delays + 2.0f);
        // The target x is read before the card is snapped to x = -60, so the tween slides it back
        // to its laid-out place 1 s plus the last delay later.
        foreach(Card _card in Deck) {
            _card.transform.DOLocalMoveX(_card.transform.localPosition.x,0.3f).SetEase(Ease.OutSine).SetDelay(1.0f + delays);
            _card.transform.localPosition = new Vector3(-60,_card.transform.localPosition.y,_card.transform.localPosition.z);
        }
        MasterAudio.PlaySound("dealer");   
    }
    /// <summary>
    /// The top of the discard pile is its last element, so the pile must not be empty.
    /// </summary>
    public Card CartaDeckVirado() {
        return DeckVirado[DeckVirado.Count - 1];
    }
    /// <summary>
    /// Sends the top discard card back and uses up one undo; the discard pile must not be empty.
    /// </summary>
    public void UndoCardFromDeckVirado() {
        DeckVirado[DeckVirado.Count - 1].FlipBackFromDeckVirado();
        UndoAvailable --;
    }

    /// <summary>
    /// World position for the next power-up: 30 units right and one unit lower in z per card
    /// already in the row, so with two cards it is x + 60 and z - 2.
    /// </summary>
    public Vector3 DeckPowerUpsFreePosition() {
        return new Vector3(DeckPowerUpsGameObject.transform.position.x + (DeckPowerUps.Count*30), this.DeckPowerUpsGameObject.transform.position.y, this.DeckPowerUpsGameObject.transform.position.z - DeckPowerUps.Count);
    }

    /// <summary>
    /// Replaces the player's saved power-up list with the current row, recording each card's local
    /// transform in its Info first.
    /// </summary>
    public void SavePowerUps() {
        Main.main.player.SaveData.PowerUps.Clear();
        foreach(Card _card in DeckPowerUps) {
            _card.Info.Position = _card.transform.localPosition;
            _card.Info.Rotation = _card.transform.localEulerAngles;
            Main.main.player.SaveData.PowerUps.Add(_card.Info);
        }
    }

    /// <summary>
    /// Deck cards step 2 units right per slot from x = -60 and stop at 0: slot 1 gives -58, and
    /// slot 30 and beyond give 0. z is minus the slot, so higher slots get smaller z.
    /// </summary>
    public Vector3 DeckCardPosition(int _position) {
        int increment = 2;
        int position = -60 + (_position * increment);
        if (position > 0){
            position = 0;
        }
        return new Vector3(position, 0, -_position);
    }

}
