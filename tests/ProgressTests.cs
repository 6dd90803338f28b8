/*
 * Checks that Chapter and Level on the player save find an entry by number or add it when missing.
 * Chapter 1 comes back unlocked and later chapters locked. Asking for chapter 2 adds it, so
 * Progress then holds two chapters, and a repeated lookup returns the same object.
 */
using Xunit;

public class ProgressTests
{
    [Fact]
    public void ChapterAndLevelAreFoundOrAdded()
    {
        var save = new PlayerSaveData();
        var first = save.Chapter(1);
        Assert.True(first.Unlocked);
        Assert.False(save.Chapter(2).Unlocked);
        Assert.Same(first, save.Chapter(1));
        Assert.Equal(2, save.Progress.Count);

        var level = first.Level(3);
        Assert.True(level.Locked);
        Assert.Same(level, first.Level(3));
        first.Level(1).Stars = 3;
        first.Level(2).Stars = 1;
        // Three levels exist at this point, so 3 + 1 stars out of 3 × 3 gives "4/9".
        Assert.Equal("4/9", first.TotalStars());
        Assert.Equal(4, first.TotalStarsAchievedNumber());
        Assert.Equal(9, first.TotalStarsNumber());
    }
}
