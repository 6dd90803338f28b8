/*
 * Serializable snapshot of the board's table, deck and discard piles as CardSave lists, plus the
 * background number, which CardBoard turns into and out of JSON. GetSaveData and GetPresetData
 * fill it from live cards, storing each card's Info after writing the card's current local
 * transform into it. FinishLoading rebuilds the live board from the lists and may shuffle it.
 * FinishLoadingPreset moves deck cards onto the table at the preset's positions, and
 * RecreatePlayerPowerUps adds the player's stored power-ups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CardBoardSave
{
    public int Background = 1;
    public List<CardSave> Mesa = new List<CardSave>();
    public List<CardSave> Deck = new List<CardSave>();
    public List<CardSave> DeckVirado = new List<CardSave>();

    public CardBoardSave() {
    }

    /// <summary>
    /// Adds each pile's cards in list order, so a reload rebuilds every pile with the same card
    /// last, which is the top card.
    /// </summary>
    public void GetSaveData() {
        Background = CardBoard.instance.Background;
        for (int i = 0; i < CardBoard.instance.Deck.Count; i++)
        {
           Card _card = CardBoard.instance.Deck[i];
            _card.Info.Position = _card.transform.localPosition;
            _card.Info.Rotation = _card.transform.localEulerAngles;
           Deck.Add(_card.Info);
        }
        for (int i = 0; i < CardBoard.instance.Mesa.Count; i++)
        {
           Card _card = CardBoard.instance.Mesa[i];
            _card.Info.Position = _card.transform.localPosition;
            _card.Info.Rotation = _card.transform.localEulerAngles;
            Mesa.Add(_card.Info);
        }
        for (int i = 0; i < CardBoard.instance.DeckVirado.Count; i++)
        {
           Card _card = CardBoard.instance.DeckVirado[i];
            _card.Info.Position = _card.transform.localPosition;
            _card.Info.Rotation = _card.transform.localEulerAngles;
           DeckVirado.Add(_card.Info);
        }
    }
    /// <summary>
    /// A preset stores only the selected cards, all of them under Mesa.
    /// </summary>
    public void GetPresetData() {
        for (int i = 0; i < SelectionArea.instance.CardsInSelection.Count; i++){
            Card _card = SelectionArea.instance.CardsInSelection[i];
            _card.Info.Position = _card.transform.localPosition;
            _card.Info.Rotation = _card.transform.localEulerAngles;
            Mesa.Add(_card.Info);
        }
    }
    /// <summary>
    /// Clears the board before adding, so loading twice does not double the cards. Deck entries
    /// that are not normal cards are skipped, and deck cards always come back face down, without an
    /// obstacle and not fixed.
    /// </summary>
    public void FinishLoading() {
        CardBoard.instance.Background = Background;
        CardBoard.instance.RemoveAllCards();
        foreach(CardSave cardSave in Deck) {
            if (cardSave.CardType == CardType.normal) {
                Card _card = CardBoard.instance.AddCard(CardPosition.Deck, cardSave.CardType, cardSave.CardNumber, cardSave.CardNaipe, false, string.Empty, false);
                _card.transform.localPosition = cardSave.Position;
                _card.transform.localEulerAngles = cardSave.Rotation;
            }
        }
        foreach(CardSave cardSave in Mesa) {
            // A table card is left out only when its type lies between CauldronTop and normal
            // inclusive and both the special card and the wild card of the active level have been
            // picked.
            if (cardSave.CardType < CardType.CauldronTop || !Main.main.player.ActiveLevelProgress().SpecialCardPicked || cardSave.CardType > CardType.normal || !Main.main.player.ActiveLevelProgress().WildCardPicked) {
                Card _card = CardBoard.instance.AddCard(CardPosition.Mesa, cardSave.CardType, cardSave.CardNumber, cardSave.CardNaipe, cardSave.Flipped, cardSave.Obstacle, cardSave.FixedCard);
                _card.transform.localPosition = cardSave.Position;
                _card.transform.localEulerAngles = cardSave.Rotation;
        }
    }
        // Discard cards keep their flip state and obstacle but are never fixed.
        foreach(CardSave cardSave in DeckVirado) {
            Card _card = CardBoard.instance.AddCard(CardPosition.DeckVirado, cardSave.CardType, cardSave.CardNumber, cardSave.CardNaipe, cardSave.Flipped, cardSave.Obstacle);
            _card.transform.localPosition = cardSave.Position;
            _card.transform.localEulerAngles = cardSave.Rotation;
        }
        
        if (Main.main.SaveData.ShuffleBoard){
            FazShuffle();
    }

    }

    /// <summary>
    /// Swaps number and suit between free normal cards. The pool holds the table cards that are
    /// unfixed, numbered and normal, plus every unfixed deck card. Each eligible card swaps with a
    /// random partner from the deck or the table pool, and a card can be swapped again later in the
    /// loop.
    /// </summary>
    private void FazShuffle(){
        List<Card> listaCartas = new List<Card>();
        List<Card> listaCartasMesa = new List<Card>();
        foreach(Card _card in CardBoard.instance.Mesa) {
            if (!_card.Info.FixedCard && _card.CardNumber != -1){
                if (_card.Info.CardType == CardType.normal){
                    listaCartas.Add(_card);
                    listaCartasMesa.Add(_card);
                }
            }
        }
        foreach(Card _card in CardBoard.instance.Deck) {
            if (!_card.Info.FixedCard){                
                listaCartas.Add(_card);
            }
        }
        foreach(Card _card in listaCartas) {
            if (_card.Info.CardType == CardType.normal && !_card.Info.FixedCard && _card.Info.Obstacle == string.Empty && _card.CardNumber != -1){
                Card _cardReplace = null;
                // A partner must be a free normal card other than this one; a card whose chosen
                // pool holds none keeps its values.
                Predicate<Card> partner = c => c.CardNumber != -1 && c.Info.CardType == CardType.normal && !c.Info.FixedCard && c.Info.Obstacle == string.Empty && c != _card;
                // Range(0,100) yields 0 to 99, so 51 of 100 draws pick the deck; a table pool of
                // one card or none always uses the deck.
                if (UnityEngine.Random.Range(0,100) <= 50 || listaCartasMesa.Count <= 1){
                    if (!CardBoard.instance.Deck.Exists(partner)) continue;
                    // Retries random picks until an eligible partner other than the card itself
                    // turns up.
                    while(_cardReplace == null || !partner(_cardReplace)){
                        _cardReplace = CardBoard.instance.Deck[UnityEngine.Random.Range(0,CardBoard.instance.Deck.Count)];
                    }
                }
                else{
                    if (!listaCartasMesa.Exists(partner)) continue;
                    while(_cardReplace == null || !partner(_cardReplace)){
                        _cardReplace = listaCartasMesa[UnityEngine.Random.Range(0,listaCartasMesa.Count)];
                    }
                }
                if (_card.CardNumber == -1 || _cardReplace.CardNumber == -1){
                    _card.CardNumber = 1;
                }
                // Only number and suit move; position, flip state and obstacle stay with each
                // card.
                Naipe naipeTemp = _card.CardNaipe;
                int   numberTemp = _card.CardNumber;
                _card.CardNaipe = _cardReplace.Info.CardNaipe;
                _card.CardNumber = _cardReplace.Info.CardNumber;
                _cardReplace.Info.CardNaipe = naipeTemp;
                _cardReplace.Info.CardNumber = numberTemp;
            }
        }
    }

    /// <summary>
    /// Returns the current selection to the deck, last card first. Then, for each preset entry, it
    /// moves the deck's top card to the table, places it and selects it, so the preset's layout is
    /// filled with whatever cards are on top of the deck.
    /// </summary>
    public void FinishLoadingPreset() {
        for(int i = SelectionArea.instance.CardsInSelection.Count - 1; i >= 0; i--){
            Card _card = SelectionArea.instance.CardsInSelection[i];
            _card.MoveBackToDeck();
        }
        SelectionArea.instance.CardsInSelection.Clear();
        foreach(CardSave cardSave in Mesa) {
            // Takes the last deck card each time; once the deck is empty the remaining entries are
            // left out.
            if (CardBoard.instance.Deck.Count == 0) break;
            Card _card = CardBoard.instance.Deck[CardBoard.instance.Deck.Count-1];
            CardBoard.instance.Mesa.Add(_card);
            CardBoard.instance.Deck.Remove(_card);
            _card.CardPosition = CardPosition.Mesa;
            _card.transform.localPosition = cardSave.Position;
            _card.transform.localEulerAngles = cardSave.Rotation;
            SelectionArea.instance.CardsInSelection.Add(_card);
        }
    }
    /// <summary>
    /// AddCard appends the card before its position is computed, so the first power-up lands 30
    /// units right of the row's anchor and one unit lower in z.
    /// </summary>
    public void RecreatePlayerPowerUps() {
        foreach(CardSave cardSave in Main.main.player.SaveData.PowerUps) {
            Card _card = CardBoard.instance.AddCard(CardPosition.DeckPowerUps, cardSave.CardType, cardSave.CardNumber, cardSave.CardNaipe, cardSave.Flipped, cardSave.Obstacle);
            _card.transform.position = CardBoard.instance.DeckPowerUpsFreePosition();
        }
    }
}
