/// <summary>
/// The five boosters, in the order the map store lists them.
/// </summary>
public enum BoosterType
{
    Shovel,
    Magnet,
    MagicBean,
    Lens,
    ExtraCards
}
