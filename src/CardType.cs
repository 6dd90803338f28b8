/// <summary>
/// Card is the plain playing card; normal is the same value under the name CardBoardSave uses.
/// </summary>
public enum CardType
{
    Card,
    Joker,
    Wild2,
    Wild3,
    Wild4,
    Wild5,
    Wild6,
    Wild7,
    Wild8,
    Wild9,
    Wild10,
    Chest,
    Necklace,
    Scepter,
    Shield,
    Basket,
    CauldronTop,
    normal = Card
}
