/// <summary>
/// Where a card is: the deck, the table (Mesa), the discard pile (DeckVirado) or the power-up row.
/// </summary>
public enum CardPosition
{
    Deck,
    Mesa,
    DeckVirado,
    DeckPowerUps
}
