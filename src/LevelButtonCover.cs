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
    /// Clears the unlock flag of the level recorded in UnlockingNow, then hides the cover.
    /// </summary>
    private void HideCover()
    {
        UnlockingNow.LevelProgress.NeedShowUnlockedAnimation = false;
        gameObject.SetActive(false);
    }
}
