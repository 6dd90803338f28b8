/// <summary>
/// Card suits, in the order the editor and the extra-cards booster walk them.
/// </summary>
public enum Naipe
{
    Club,
    Diamond,
    Heart,
    Spade
}
