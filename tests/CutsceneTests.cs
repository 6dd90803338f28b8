using UnityEngine;
using Xunit;

public class CutsceneTests
{
    static string SaveAt(int chapter, int level, int file)
    {
        return GameRun.SaveWith(d =>
        {
            var p = d.playerList[0].SaveData;
            p.ActiveChapter = chapter; p.ActiveLevel = level; p.ActiveLevelFileName = file;
            for (int c = 1; c <= chapter && c <= 30; c++) p.Chapter(c).Unlocked = true;
            p.StoryDialogs.intro = true;
        });
    }

    [Fact]
    public void IntroTypesItsTextsThenGoesToTheMap()
    {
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
    public void LevelFile67PlaysTheConflictThenThatLevel()
    {
        var run = new GameRun("map", SaveAt(15, 4, 67)).Do("wait 4");
        Assert.Equal("cutscene_conflict", Application.loadedLevelName);
        Assert.Equal("level", Object.FindObjectOfType<Cutscene_Conflict>().NextScene);
        run.Do("wait 18");
        Assert.Equal("level", Application.loadedLevelName);
        Assert.Equal("Chapter 15 - Level 4", GameRun.Text("lbLevel"));
    }

    [Fact]
    public void LevelFile95PlaysTheMiddleCutscene()
    {
        new GameRun("map", SaveAt(22, 2, 95)).Do("wait 4");
        Assert.Equal("cutscene_middle", Application.loadedLevelName);
        Assert.True(Main.main.player.SaveData.StoryDialogs.Cutscene_Middle);
    }

    [Fact]
    public void PastChapter30TheEndPlaysThenTheGameIsCompleted()
    {
        var run = new GameRun("map", SaveAt(31, 1, 135)).Do("wait 4");
        Assert.Equal("cutscene_end", Application.loadedLevelName);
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

        var save = GameRun.SaveWith(d => { d.ShowHelp = false; d.playerList[0].SaveData.StoryDialogs.story1 = true; });
        run = new GameRun("map", save).Do("wait 2", "click Chapter1", "wait 1", "click btPlay", "wait 6", "click Menu", "wait 0.5", "click formMenu/Options", "wait 0.5", "click btCredits", "wait 4");
        Assert.Equal("credits", Application.loadedLevelName);
        run.Do("wait 4", "click btSkip", "wait 4");
        Assert.Equal("level", Application.loadedLevelName);
    }

    [Fact]
    public void TheLoadingScreenFadesCyclesFillsBlocksAndTheSnowFollows()
    {
        var run = new GameRun("publishersplash", GameRun.SaveWith()).Do("wait 20");
        var snow = Object.FindObjectOfType<SnowCamera>().Snow;
        Assert.True(snow.activeSelf);
        run.Do("click Play", "wait 0.5");
        var loading = Loading.instance;
        Assert.InRange(loading.BackGround.color.a, 0.1f, 0.9f);
        Assert.True(Main.main.BlockedUITickCount > 0);
        var dots = new System.Collections.Generic.HashSet<int>();
        for (int i = 0; i < 30; i++) { Engine.Frame(); dots.Add(loading.label.maxVisibleCharacters); }
        Assert.Equal(4, dots.Count);
        float width = loading.FillBarr.dimensions.x;
        run.Do("wait 0.5");
        Assert.True(loading.FillBarr.dimensions.x > width);
        Assert.True(snow.activeSelf);
        run.Do("wait 4");
        Assert.Equal("intro", Application.loadedLevelName);
        Assert.False(loading.gameObject.activeSelf);
        Assert.False(snow.activeSelf);
        Assert.True(Main.main.BlockedUITickCount <= 0);
    }
}
