/*
 * Starts the map scene on saves shaped by each test and checks story dialogs, unlocking of levels
 * and chapters, star counts and map scrolling. OnMap marks the intro and first story as seen,
 * touches chapter 1 levels 1 to 3 in the save, then applies the test's change before the scene
 * loads; Won marks a level completed and unlocked with a star count. Tests then wait long enough
 * for the unlock and story sequences to run.
 */
using System;
using UnityEngine;
using Xunit;

public class MapTests
{
    /// <summary>A player who has seen the first stories, changed as each test needs.</summary>
    static GameRun OnMap(Action<PlayerSaveData> change = null, float wait = 1)
    {
        return new GameRun("map", GameRun.SaveWith(d =>
        {
            var p = d.playerList[0].SaveData;
            p.StoryDialogs.intro = p.StoryDialogs.story1 = true;
            // The results are discarded; the calls put these level entries in the save before the
            // change is applied.
            for (int i = 1; i <= 3; i++) p.Chapter(1).Level(i);
            change?.Invoke(p);
        })).Do("wait " + wait);
    }

    static void Won(PlayerSaveData p, int level, int stars)
    {
        var lp = p.Chapter(1).Level(level);
        lp.Completed = true; lp.Locked = false; lp.Stars = stars;
    }

    [Fact]
    public void NewProfileSeesStory1AndPlaysLevel1()
    {
        var run = new GameRun("map", GameRun.SaveWith()).Do("wait 2.5");
        Assert.True(run.Shows("Label: Story line 1."));
        run.Do("click formDialog", "wait 1.5");
        Assert.False(MapStory.instance.formDialog.gameObject.activeSelf);
        // For a new profile, the map unlocks chapter 1 but not chapter 2, which needs 7 stars.
        Assert.True(Main.main.player.SaveData.Chapter(1).Unlocked);
        Assert.False(Main.main.player.SaveData.Chapter(2).Unlocked);
        Assert.True(run.Shows("labelStarToUnlock: 7"));
        run.Do("click Chapter1", "wait 0.5");
        Assert.True(run.Shows("Level1: level_yellow [click]"));
        Assert.True(run.Shows("Level3: level [click]"));
        // Chapter 1 has three level buttons.
        Assert.Equal(3, Map.instance.Levels3.transform.childCount);
        run.Do("click Levels3/Level1", "wait 5");
        Assert.Equal("level", Application.loadedLevelName);
        Assert.Equal(1, Main.main.player.SaveData.ActiveLevelFileName);
    }

    [Fact]
    public void AfterAWinTheNextLevelUnlocksAndTheOneAfterRefuses()
    {
        var run = OnMap(p =>
        {
            Won(p, 1, 2);
            p.ActiveLevel = 2;
            p.Chapter(1).Level(2).NeedShowUnlockedAnimation = true;
        }, 3);
        Assert.True(Map.instance.formPlay.activeSelf);
        // A level waiting for its unlock animation is unlocked by the time the wait ends.
        Assert.False(Main.main.player.SaveData.Chapter(1).Level(2).Locked);
        Assert.True(run.Shows("Star2: stars_2"));
        // The two stars won on level 1 count toward the chapter's seven.
        Assert.True(run.Shows("ChapterStars: 2/7 stars"));
        Assert.True(run.Shows("labelStar: x 2"));
        run.Do("click Levels3/Level3", "wait 0.5");
        // Level 3 is still locked, so clicking it plays the wrong sound and the map stays.
        Assert.Contains("sound: sfx_wrong", run.Log);
        Assert.Equal("map", Application.loadedLevelName);
        run.Do("click btPlay", "wait 5");
        Assert.Equal("level", Application.loadedLevelName);
        Assert.Equal(2, Main.main.player.SaveData.ActiveLevelFileName);
    }

    [Fact]
    public void TwoLevelsWaitingToUnlockBothEndUnlocked()
    {
        OnMap(p =>
        {
            Won(p, 1, 3);
            p.ActiveLevel = 2;
            p.Chapter(1).Level(2).NeedShowUnlockedAnimation = p.Chapter(1).Level(3).NeedShowUnlockedAnimation = true;
        }, 4.5f);
        Assert.False(Main.main.player.SaveData.Chapter(1).Level(2).Locked);
        Assert.False(Main.main.player.SaveData.Chapter(1).Level(3).Locked);
        // Both pending levels end up unlocked, and the active level moves on to 3.
        Assert.Equal(3, Main.main.player.SaveData.ActiveLevel);
    }

    [Fact]
    public void LockedChapterAsksToCompleteThePreviousOne()
    {
        var run = OnMap().Do("click Chapter3", "wait 2");
        Assert.True(run.Shows("Label: Complete chapter 2 first."));
    }

    [Fact]
    public void SevenStarsUnlockTheNextChapterAndItsFirstLevel()
    {
        var run = OnMap(p =>
        {
            // Three, two and two stars add up to the seven that complete chapter 1.
            Won(p, 1, 3); Won(p, 2, 2); Won(p, 3, 2);
            p.ActiveChapter = 2; p.ActiveLevel = 1; p.ActiveLevelFileName = 3;
            p.StoryDialogs.story3 = true;
            p.Chapter(2).Level(1).NeedShowUnlockedAnimation = true;
        }, 3.5f);
        Assert.True(run.Shows("Label: Chapter 1 completed! Its stars open the next chapter."));
        run.Do("click formNeedMoreStars", "wait 8");
        Assert.True(Main.main.player.SaveData.Chapter(2).Unlocked);
        Assert.True(Main.main.player.SaveData.Chapter(1).Completed);
        run.Do("wait 2");
        Assert.False(Main.main.player.SaveData.Chapter(2).Level(1).Locked);
        Assert.True(run.Shows("labelPlayChapter: Chapter 2"));

        OnMap(p =>
        {
            Won(p, 1, 3); Won(p, 2, 2); Won(p, 3, 2);
            p.Chapter(2).Unlocked = true;
            p.ActiveChapter = 2; p.ActiveLevel = 1; p.ActiveLevelFileName = 3;
            p.StoryDialogs.story3 = true;
        });
        // With chapter 2 already unlocked, loading the map moves the level file from 3 to 4.
        Assert.Equal(4, Main.main.player.SaveData.ActiveLevelFileName);
    }

    [Fact]
    public void ActiveChapterStillLockedStepsBack()
    {
        var run = OnMap(p => { p.ActiveChapter = 3; p.ActiveLevel = 1; }, 3.5f);
        // Chapter 3 is still locked, so the active chapter steps back to 2.
        Assert.Equal(2, Main.main.player.SaveData.ActiveChapter);
        Assert.True(run.Shows("Label: You need more stars in chapter 2 to go on."));
    }

    [Fact]
    public void StoriesFollowTheLevelReachedEachOnceWithTheirQueue()
    {
        var run = OnMap(p => p.ActiveLevelFileName = 3, 2.5f);
        // Level file 3 shows story 3 in two parts, each with its speaker.
        Assert.True(run.Shows("Label: Story line 3."));
        Assert.True(run.Shows("Freyr: freyr"));
        run.Do("click formDialog", "wait 3");
        Assert.True(run.Shows("Label: Story line 3 part 2."));
        Assert.True(run.Shows("Elof: elof"));
        run.Do("click formDialog", "wait 1");
        Assert.False(MapStory.instance.formDialog.gameObject.activeSelf);
        // The story 3 flag is set only after its last part is closed.
        Assert.True(Main.main.player.SaveData.StoryDialogs.story3);

        run = OnMap(p => { p.Coin = 500; p.ActiveLevel = p.ActiveLevelFileName = 3; }, 2.5f);
        Assert.True(run.Shows("Label: You have coins! Buy boosters in the store."));
        Assert.True(run.Shows("labelYourGold: 500"));
        // With 500 coins, the store hint comes before story 3, which is still unseen at that
        // point.
        Assert.False(Main.main.player.SaveData.StoryDialogs.story3);
        run.Do("click formDialog", "wait 3");
        Assert.True(run.Shows("Label: Story line 3."));
    }

    [Fact]
    public void EdgesScrollTheMapAndMainMenuLeaves()
    {
        var run = OnMap().Do("hover MapScrollRight", "wait 2");
        float offset = Main.main.player.SaveData.MapOffSet;
        // Hovering the right edge moves the offset into the range -275 to 0.
        Assert.InRange(offset, -275, 0);
        // The water's x follows the background's x divided by 16.
        Assert.Equal(Map.instance.Background.transform.position.x / 16, Map.instance.Water.transform.position.x, 3);
        run.Do("hover MapScrollLeft", "wait 4");
        // After four seconds on the left edge the offset rests at 275.
        Assert.Equal(275, Main.main.player.SaveData.MapOffSet);
        run.Do("mouse 960 540", "click MainMenu", "wait 4");
        Assert.Equal("mainmenu", Application.loadedLevelName);
    }
}
