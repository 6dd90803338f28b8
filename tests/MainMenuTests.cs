/*
 * Drives the main menu through profile creation, switching and deletion and through its other
 * buttons, checking dialogs, labels, the active player and what is written to save.sav. Menu
 * starts the scene with an optional save and waits six seconds; Players builds a save holding the
 * first profile plus profiles P2 up to the given count and opens the change-player list.
 */
using System.IO;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    static GameRun Menu(string save = null) { return new GameRun("mainmenu", save).Do("wait 6"); }

    static GameRun Players(int count)
    {
        return Menu(GameRun.SaveWith(d => { for (int i = 2; i <= count; i++) d.playerList.Add(new Player("P" + i)); }))
            .Do("click ChangePlayer", "wait 0.5");
    }

    [Fact]
    public void FirstProfileIsCheckedCreatedAndSaved()
    {
        // With no save, the create-player form opens, and confirming an empty name brings up the
        // error dialog.
        var run = Menu().Do("click btOk", "wait 0.5");
        Assert.Equal("Please type a name.", GameRun.Text("formError/message"));
        run.Do("click formError/CloseDialog", "wait 0.5", "type Ann B!");
        // The typed name loses its space and "!".
        Assert.True(run.Shows("edName: AnnB"));
        Assert.True(run.Shows("btCancel: button"));
        run.Do("key Return", "wait 0.5");
        Assert.Equal("AnnB", Main.main.player.SaveData.Name);
        Assert.True(run.Shows("edWelcome: Welcome, AnnB!"));
        Assert.False(MainMenu.instance.formCreatePlayer.activeSelf);
        // The new profile is written to save.sav straight away.
        Assert.Contains("\"Name\":\"AnnB\"", File.ReadAllText(Path.Combine(run.Data, "save.sav")));
    }

    [Fact]
    public void TakenNameIsRefusedAndCancelCloses()
    {
        var run = Players(1).Do("click New", "wait 0.5", "type Ann", "click btOk", "wait 0.5");
        // A name already taken is refused.
        Assert.Equal("The player Ann already exists.", GameRun.Text("formError/message"));
        run.Do("click formError/CloseDialog", "wait 0.5", "click btCancel", "wait 0.5");
        Assert.False(MainMenu.instance.formCreatePlayer.activeSelf);
        // Cancel closes the form, and the list still holds one profile.
        Assert.Single(Main.main.SaveData.playerList);
    }

    [Fact]
    public void ChangePlayerListsSelectsAndDeletes()
    {
        var run = Players(3);
        Assert.True(run.Shows("Player1: Ann [click]"));
        Assert.True(run.Shows("Player3: P3 [click]"));
        // The list shows entries only for existing profiles: with three, there is no Player4.
        Assert.False(run.Shows("Player4"));
        run.Do("click Player2", "click Ok", "wait 0.5");
        Assert.Equal("P2", Main.main.player.SaveData.Name);
        Assert.True(run.Shows("edWelcome: Welcome, P2!"));
        run.Do("click ChangePlayer", "wait 0.5", "click Player3", "click Delete", "wait 0.5");
        Assert.Equal("Delete the player P3?", GameRun.Text("deleteplayertext"));
        run.Do("click DeletePlayerOk", "wait 0.5");
        // Deleting after confirmation leaves the other two profiles in their order.
        Assert.Equal(new[] { "Ann", "P2" }, Main.main.SaveData.playerList.ConvertAll(p => p.SaveData.Name));
        Assert.False(run.Shows("Player3: P3 [click]"));
    }

    [Fact]
    public void NewIsDisabledAtFourAndDeleteAtOne()
    {
        var run = Players(4);
        // "button" without "[click]" marks a disabled button: New at four profiles, Delete at one.
        Assert.True(run.Shows("New: button"));
        Assert.True(run.Shows("Delete: button [click]"));
        run = Players(1);
        Assert.True(run.Shows("New: button [click]"));
        Assert.True(run.Shows("Delete: button"));
    }

    [Fact]
    public void DeletingAProfileKeepsTheActiveOneActive()
    {
        // The active first profile: the new first one becomes active, and Play starts its game.
        var run = Players(2).Do("click Player1", "click Delete", "wait 0.5", "click DeletePlayerOk", "wait 0.5",
            "click formPlayers/CloseDialog", "wait 0.5", "click Play", "wait 6");
        Assert.Equal("intro", Application.loadedLevelName);
        Assert.Equal("P2", Main.main.player.SaveData.Name);
        // The remaining profile becomes index 0 and is saved as active.
        Assert.Contains("\"ActivePlayerIndex\":0", File.ReadAllText(Path.Combine(run.Data, "save.sav")));

        // A profile before the active one: the index follows the active profile down.
        run = Players(3).Do("click Player3", "click Ok", "wait 0.5", "click ChangePlayer", "wait 0.5",
            "click Player1", "click Delete", "wait 0.5", "click DeletePlayerOk", "wait 0.5");
        // Deleting index 0 while index 2 is active moves the active index down to 1, so it still
        // points at P3.
        Assert.Equal(1, Main.main.SaveData.ActivePlayerIndex);
        Assert.Equal("P3", Main.main.player.SaveData.Name);
    }

    [Fact]
    public void QuitAsksThenEnds()
    {
        var run = Menu(GameRun.SaveWith()).Do("click Quit", "wait 0.5");
        Assert.True(run.Shows("QuitOk: button [click]"));
        run.Do("click QuitOk");
        // Confirming Quit ends the runner.
        Assert.True(run.Runner.Ended);
    }

    [Fact]
    public void ExtrasAndAchievementsOpenAndClose()
    {
        var run = Menu(GameRun.SaveWith()).Do("click btExtras", "wait 0.5", "click MoreGames", "click QueensGarden2");
        // Each link button logs the address it opens as a "url:" line.
        Assert.Contains("url: https://www.example.com/more-games", run.Log);
        Assert.Contains("url: http://www.bigfishgames.com/games/8863/queens-garden/", run.Log);
        run.Do("click formExtras/CloseDialog", "wait 0.5", "click btAchievements", "wait 0.5");
        Assert.True(MainMenu.instance.formAchievements.activeSelf);
        run.Do("click formAchievements/CloseDialog", "wait 0.5");
        Assert.False(MainMenu.instance.formAchievements.activeSelf);
    }

    [Fact]
    public void PlayShowsLoadingThenIntroOnceThenMap()
    {
        var run = Menu(GameRun.SaveWith()).Do("click Play", "wait 1.5");
        Assert.True(Loading.instance.gameObject.activeSelf);
        // Shortly after Play, the loading screen is shown with a label starting "Loading".
        Assert.StartsWith("Loading", Loading.instance.label.text);
        run.Do("wait 3");
        Assert.Equal("intro", Application.loadedLevelName);
        // The intro scene sets the profile's intro flag.
        Assert.True(Main.main.player.SaveData.StoryDialogs.intro);
        run.Do("wait 3", "click btSkip", "wait 7", "click formDialog", "wait 2", "click MainMenu", "wait 4");
        Assert.Equal("mainmenu", Application.loadedLevelName);
        run.Do("wait 3", "click Play", "wait 4");
        // With the intro flag set, Play goes to the map instead.
        Assert.Equal("map", Application.loadedLevelName);
    }

    [Fact]
    public void CreditsLoad()
    {
        Menu(GameRun.SaveWith()).Do("click Credits", "wait 4");
        Assert.Equal("credits", Application.loadedLevelName);
    }

    [Fact]
    public void ProfilesSurviveARestart()
    {
        var run = Menu().Do("type Ann", "click btOk", "wait 0.5");
        // Reuses the first run's data folder, so the new run reads the save written by the first.
        run = new GameRun("mainmenu", null, run.Data).Do("wait 4");
        Assert.Equal("Ann", Main.main.player.SaveData.Name);
        Assert.True(run.Shows("edWelcome: Welcome, Ann!"));
    }
}
