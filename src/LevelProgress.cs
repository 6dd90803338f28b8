/*
 * Holds one level's save record. A new record starts with level, Time and Cards at -1 and is
 * locked.
 */
using System;

[System.Serializable]
public class LevelProgress {
    public bool Played;
    public int Stars;
    public int level = -1;
    public float Time = -1F;
    public int Cards = -1;
    public bool Locked = true;
    public bool Completed;
    public bool NeedShowUnlockedAnimation;
    public bool SpecialCardPicked;
    public bool WildCardPicked;

    public LevelProgress()
    {

    }
}
