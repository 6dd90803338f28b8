/*
 * Checks the options form opened from the main menu. Open starts the menu from a save edited by
 * the caller, waits for it to settle and clicks Options. Drag moves a slider thumb to a world
 * point. The tests check that the form reflects the saved values, that each control updates the
 * save and the live settings at once, that Cancel restores them, and that OK writes save.sav.
 */
using System.IO;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    static GameRun Open(System.Action<SaveData> change = null)
    {
        // The 4-second wait lets the menu finish loading before Options is clicked.
        return new GameRun("mainmenu", GameRun.SaveWith(change)).Do("wait 4", "click Options", "wait 0.5");
    }

    static interfaceOptions Options { get { return Main.main.formOptions.GetComponent<interfaceOptions>(); } }

    static void Drag(GameRun run, string thumb, float worldX, float worldY)
    {
        // World coordinates are shifted by 960 and 540 to get screen coordinates, so (160, 180)
        // becomes mouse (1120, 720).
        run.Do("hover " + thumb, "down 0", "wait 0.1", "mouse " + (worldX + 960) + " " + (worldY + 540), "wait 0.1", "up 0", "wait 0.1");
    }

    [Fact]
    public void OpeningShowsTheSavedValues()
    {
        Open(d =>
        {
            d.CustomCursor = false; d.FullScreen = false; d.ShuffleBoard = true; d.ShowHelp = false;
            d.CardDeck = 2; d.MusicVolume = 0.3f; d.SfxVolume = 0.4f; d.GameLanguage = "Portuguese (Brazil)";
        });
        Assert.False(Options.cbCustomCursor.IsOn);
        Assert.False(Options.cbFullScreen.IsOn);
        Assert.True(Options.cbShuffleBoard.IsOn);
        Assert.False(Options.cbShowHelp.IsOn);
        // A saved CardDeck of 2 selects index 1, so the deck group is zero-based while the saved
        // value is not. Portuguese is index 1 of the language group.
        Assert.Equal(1, Options.CardDeckGroup.SelectedIndex);
        Assert.Equal(1, Options.LanguageGroup.SelectedIndex);
        Assert.Equal(0.3f, Options.MusicVolume.Value, 3);
        Assert.Equal(0.4f, Options.SFXVolume.Value, 3);
    }

    [Fact]
    public void SlidersSetTheVolumes()
    {
        var run = Open();
        Drag(run, "SFXVolume/thumb", 160, 180);
        Drag(run, "MusicVolume/thumb", 280, 250);
        // The same drags are checked twice: in the save and in MasterAudio, so moving a slider
        // applies the volume at once.
        Assert.Equal(0.2f, Main.main.SaveData.SfxVolume, 2);
        Assert.Equal(0.6f, Main.main.SaveData.MusicVolume, 2);
        Assert.Equal(0.2f, MasterAudio.MasterVolumeLevel, 2);
        Assert.Equal(0.6f, MasterAudio.PlaylistMasterVolume, 2);
        Assert.Contains("sound: sfx-click", run.Log);
    }

    [Fact]
    public void CustomCursorAndFullScreenToggle()
    {
        // The first click turns the custom cursor off, since the default save has it on. The
        // system cursor shows and the game cursor object is hidden.
        var run = Open().Do("click cbCustomCursor", "wait 0.1");
        Assert.True(Cursor.visible);
        Assert.False(Main.main.GameCursor.gameObject.activeSelf);
        // Turned back on, the game cursor follows the mouse: screen (1060, 640) maps to world
        // (100, 100) at z -100.
        run.Do("click cbCustomCursor", "mouse 1060 640", "wait 0.1");
        Assert.False(Cursor.visible);
        Assert.Equal(new Vector3(100, 100, -100), Main.main.GameCursor.transform.position);
        // Leaving full screen gives a 1536-wide window; turning it back on restores 1920.
        run.Do("click cbFullScreen", "wait 0.1");
        Assert.Equal(1536, Screen.width);
        Assert.False(Screen.fullScreen);
        run.Do("click cbFullScreen", "wait 0.1");
        Assert.Equal(1920, Screen.width);
        Assert.True(Screen.fullScreen);
    }

    [Fact]
    public void KeepAspectKeepsAWindowWithinItsRatios()
    {
        new GameRun("mainmenu", GameRun.SaveWith(d => d.FullScreen = false)).Do("wait 0.5");
        Assert.Equal(1536, Screen.width);
        // Resolutions set from outside are adjusted on the next frame: 2000x1000 ends 1860 wide
        // and 1000x1000 ends 1340 wide.
        Screen.SetResolution(2000, 1000, false);
        Engine.Frame();
        Assert.Equal(1860, Screen.width);
        Screen.SetResolution(1000, 1000, false);
        Engine.Frame();
        Assert.Equal(1340, Screen.width);
    }

    [Fact]
    public void LanguageButtonsSwitchTheTexts()
    {
        var run = Open().Do("click Portuguese", "wait 0.1");
        Assert.True(run.Shows("edWelcome: Bem-vindo, Ann!"));
        Assert.Equal("Portuguese (Brazil)", Main.main.SaveData.GameLanguage);
        run.Do("click English", "wait 0.1");
        Assert.True(run.Shows("edWelcome: Welcome, Ann!"));
    }

    [Fact]
    public void CancelPutsEveryValueBack()
    {
        var run = Open();
        Drag(run, "SFXVolume/thumb", 160, 180);
        // Every control is changed before btCancel. The checks below show each one restored to its
        // opening value, including the live cursor, screen mode and language, and the form closed.
        run.Do("click cbCustomCursor", "click cbFullScreen", "click cbShuffleBoard", "click Deck2", "click Portuguese", "wait 0.1", "click btCancel", "wait 0.5");
        var d = Main.main.SaveData;
        Assert.True(d.CustomCursor && d.FullScreen && !d.ShuffleBoard);
        Assert.Equal(1, d.CardDeck);
        Assert.Equal(0.7f, d.SfxVolume, 3);
        Assert.Equal("English (United States)", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.False(Cursor.visible);
        Assert.True(Screen.fullScreen);
        Assert.False(Main.main.formOptions.activeSelf);
    }

    [Fact]
    public void OkSavesTheChanges()
    {
        var run = Open().Do("click cbShowHelp", "click btOk", "wait 0.5");
        Assert.False(Main.main.formOptions.activeSelf);
        // OK writes the change to save.sav in the run's data folder as JSON text.
        Assert.Contains("\"ShowHelp\":false", File.ReadAllText(Path.Combine(run.Data, "save.sav")));
    }

    [Fact]
    public void CreditsAndAchievementsButtons()
    {
        var run = Open().Do("click Achievements", "click btCredits", "wait 4");
        Assert.Contains("social: show achievements", run.Log);
        Assert.Equal("credits", Application.loadedLevelName);
    }
}
