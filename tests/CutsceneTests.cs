/*
 * Checks the story scenes: the intro, the cutscenes the map starts for given level files, the
 * game's end, the credits and the loading screen. Each test runs a scene from a save, steps time
 * with typed commands and asserts on the loaded scene name, the save's story flags and the labels
 * shown; SaveAt builds the save that the map tests start from.
 */
using UnityEngine;
using Xunit;

public class CutsceneTests
{
    /// <summary>The levels before the active one won with 3 stars, every story line and tutorial seen.</summary>
    static string SaveAt(int chapter, int level, int file)
    {
        // For SaveAt(15, 3, 66): chapters 1 to 15 unlocked, levels 1 and 2 of chapter 15 won,
        // level 3 flagged for its unlock animation.
        return GameRun.SaveWith(d =>
        {
            var p = d.playerList[0].SaveData;
            p.ActiveChapter = chapter; p.ActiveLevel = level; p.ActiveLevelFileName = file;
            for (int c = 1; c <= chapter; c++) p.Chapter(c).Unlocked = true;
            for (int i = 1; i < level; i++)
            {
                var lp = p.Chapter(chapter).Level(i);
                lp.Completed = true; lp.Locked = false; lp.Stars = 3;
            }
            p.Chapter(chapter).Level(level).NeedShowUnlockedAnimation = true;
            // Public StoryDialogs fields other than the Cutscene ones and GameCompleted are set
            // true, so the cutscenes under test still play; SetValue throws if such a field is not
            // a bool.
            foreach (var f in typeof(StoryDialogs).GetFields())
                if (!f.Name.StartsWith("Cutscene") && f.Name != "GameCompleted") f.SetValue(p.StoryDialogs, true);
        });
    }

    [Fact]
    public void IntroTypesItsTextsThenGoesToTheMap()
    {
        // Six seconds in, the first label is partly typed; at sixteen the second screen shows; at
        // thirty-six the map is loaded.
        var run = new GameRun("intro", GameRun.SaveWith()).Do("wait 6");
        var first = GameRun.Find<TMPro.TextMeshPro>("labelIntro1_1");
        Assert.InRange(first.maxVisibleCharacters, 1, first.text.Length - 1);
        run.Do("wait 10");
        Assert.True(run.Shows("sp1: intro1_2_sp1"));
        Assert.True(GameRun.Find<TMPro.TextMeshPro>("labelIntro1_2").maxVisibleCharacters > 0);
        run.Do("wait 20");
        Assert.Equal("map", Application.loadedLevelName);
    }

    [Fact]
    public void SkipGoesToTheMapAtOnce()
    {
        new GameRun("intro", GameRun.SaveWith()).Do("wait 4", "click btSkip", "wait 4");
        Assert.Equal("map", Application.loadedLevelName);
    }

    [Fact]
    public void LevelFile67PlaysTheConflictThenThatLevelInItsOwnChapter()
    {
        // Chapter 15 holds files 65 to 69; its first two won give 6 of the 7 stars chapter 16 asks.
        var run = new GameRun("map", SaveAt(15, 3, 66)).Do("wait 4");
        // The save names file 66, yet after the conflict cutscene file 67 is expected active,
        // shown as level 3 of chapter 15.
        Assert.Equal("cutscene_conflict", Application.loadedLevelName);
        Assert.Equal("level", Object.FindObjectOfType<Cutscene_Conflict>().NextScene);
        run.Do("wait 18");
        Assert.Equal("level", Application.loadedLevelName);
        Assert.Equal(67, Main.main.player.SaveData.ActiveLevelFileName);
        Assert.Equal("Chapter 15 - Level 3", GameRun.Text("lbLevel"));
    }

    [Fact]
    public void LevelFile95PlaysTheMiddleCutscene()
    {
        // File 94 as active leads to cutscene_middle, which sets its own story flag.
        new GameRun("map", SaveAt(21, 3, 94)).Do("wait 4");
        Assert.Equal("cutscene_middle", Application.loadedLevelName);
        Assert.True(Main.main.player.SaveData.StoryDialogs.Cutscene_Middle);
    }

    [Fact]
    public void Chapter30PlaysToTheEndThenTheGameIsCompleted()
    {
        // Chapter 30's last level is file 138, not shipped: its empty table is won at once.
        var run = new GameRun("map", SaveAt(30, 5, 137)).Do("wait 4");
        // The map opens formPlay straight away and shows no ChapterStars text.
        Assert.True(Map.instance.formPlay.activeSelf);
        Assert.DoesNotContain("ChapterStars", run.Screen());
        // Play, win, Continue: the end cutscene, also a Cutscene_Conflict, loads with
        // GameCompleted still false and returns to the map, where the completed message shows.
        run.Do("click btPlay", "wait 17", "click btContinue", "wait 9");
        Assert.Equal("cutscene_end", Application.loadedLevelName);
        Assert.False(Main.main.player.SaveData.StoryDialogs.GameCompleted);
        Assert.Equal("map", Object.FindObjectOfType<Cutscene_Conflict>().NextScene);
        run.Do("click btSkip", "wait 6");
        Assert.Equal("map", Application.loadedLevelName);
        Assert.True(run.Shows("Label: You have completed the game!"));
    }

    [Fact]
    public void CreditsGoBackToTheSceneTheyCameFrom()
    {
        var run = new GameRun("mainmenu", GameRun.SaveWith()).Do("wait 4", "click Credits", "wait 4");
        Assert.Equal("mainmenu", Object.FindObjectOfType<Cutscene_Conflict>().NextScene);
        run.Do("wait 20");
        Assert.Equal("mainmenu", Application.loadedLevelName);

        // The second route, map to level to options to credits, is expected to return to the level
        // after Skip.
        var save = GameRun.SaveWith(d => { d.ShowHelp = false; d.playerList[0].SaveData.StoryDialogs.story1 = true; });
        run = new GameRun("map", save).Do("wait 2", "click Chapter1", "wait 1", "click btPlay", "wait 6", "click Menu", "wait 0.5", "click formMenu/Options", "wait 0.5", "click btCredits", "wait 4");
        Assert.Equal("credits", Application.loadedLevelName);
        run.Do("wait 4", "click btSkip", "wait 4");
        Assert.Equal("level", Application.loadedLevelName);
    }

    [Fact]
    public void TheLoadingScreenFadesCyclesFillsBlocksAndTheSnowFollows()
    {
        // Half a second after Play the loading backdrop is mid-fade and the UI blocked.
        var run = new GameRun("publishersplash", GameRun.SaveWith()).Do("wait 20");
        var snow = Object.FindObjectOfType<SnowCamera>().Snow;
        Assert.True(snow.activeSelf);
        run.Do("click Play", "wait 0.5");
        var loading = Loading.instance;
        Assert.InRange(loading.BackGround.color.a, 0.1f, 0.9f);
        Assert.True(Main.main.BlockedUITickCount > 0);
        var dots = new System.Collections.Generic.HashSet<int>();
        // Thirty single frames must see exactly four label lengths, the dots cycling.
        for (int i = 0; i < 30; i++) { Engine.Frame(); dots.Add(loading.label.maxVisibleCharacters); }
        Assert.Equal(4, dots.Count);
        float width = loading.FillBarr.dimensions.x;
        run.Do("wait 0.5");
        Assert.True(loading.FillBarr.dimensions.x > width);
        Assert.True(snow.activeSelf);
        // Once intro loads, the loading screen and snow are off and the UI block count is back to
        // zero or below.
        run.Do("wait 4");
        Assert.Equal("intro", Application.loadedLevelName);
        Assert.False(loading.gameObject.activeSelf);
        Assert.False(snow.activeSelf);
        Assert.True(Main.main.BlockedUITickCount <= 0);
    }
}
