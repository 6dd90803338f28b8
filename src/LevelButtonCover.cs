using UnityEngine;

/// <summary>
/// Lock cover on a level button; the level being unlocked is kept in a static field.
/// </summary>
public class LevelButtonCover : MonoBehaviour
{
    public static LevelButton UnlockingNow;

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Ends the unlock animation of the level recorded in UnlockingNow: unlocks the level, clears
    /// its unlock flag, then hides the cover.
    /// </summary>
    private void HideCover()
    {
        UnlockingNow.LevelProgress.Locked = false;
        UnlockingNow.LevelProgress.NeedShowUnlockedAnimation = false;
        gameObject.SetActive(false);
    }
}
