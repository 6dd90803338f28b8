/*
 * Holds the settings and the player list that Main serializes to and from save.sav, with defaults
 * used when no save exists. Backup copies the settings into the underscore fields, and Restore
 * writes them back and reapplies them through Main.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

[Serializable]
public class SaveData
{
    public bool CustomCursor = true;
    public bool FullScreen = true;
    public bool ShowHelp = true;
    public float MusicVolume = 0.7f;
    public float SfxVolume = 0.7f;
    public int CardDeck = 1;    
    public bool ShuffleBoard;
    public int ActivePlayerIndex = -1;
    public string GameLanguage = string.Empty;
    public List<Player> playerList = new List<Player>();

    // temporary variables
    bool _CustomCursor;
    bool _FullScreen;    
    float _MusicVolume;
    float _SfxVolume;
    bool _ShowHelp;
    /// <summary>
    /// Because it is public, Newtonsoft writes this field and _ShuffleBoard into the save JSON,
    /// unlike the private backup fields.
    /// </summary>
    public string _Language;
    int _CardDeck;
    public bool _ShuffleBoard;

    /// <summary>
    /// ShowHelp and the player list are not part of the snapshot.
    /// </summary>
    public void Backup()
    {
        _FullScreen = FullScreen;
        _MusicVolume = MusicVolume;
        _SfxVolume = SfxVolume;
        _CustomCursor = CustomCursor;
        _CardDeck = CardDeck;
        _ShuffleBoard = ShuffleBoard;
        _Language = GameLanguage;
    }

    public void Restore()
    {
        FullScreen = _FullScreen;
        MusicVolume = _MusicVolume;
        SfxVolume = _SfxVolume;
        CustomCursor = _CustomCursor;
        CardDeck = _CardDeck;
        ShuffleBoard = _ShuffleBoard;
        // Card graphics are refreshed first, then the screen, volumes and cursor are reapplied.
        // The language comes last and only changes LocalizationManager when it differs.
        Card.UpdateGraphics();
        Main.main.SetFullScreen(FullScreen);
        Main.main.SetMusicVolume(MusicVolume);
        Main.main.SetSFXVolume(SfxVolume);
        Main.main.SetCustomCursor(CustomCursor);
        GameLanguage = _Language;
        if (LocalizationManager.CurrentLanguage != GameLanguage )
        {
            LocalizationManager.CurrentLanguage = GameLanguage;
        }
    }

    /// <summary>
    /// True when any player's name matches text exactly, using a case-sensitive comparison.
    /// </summary>
    public bool TemPlayer(string text)
    {
        bool player_exists = false;
        foreach (Player player in playerList)
        {
           if (player.SaveData.Name == text)
           {
               player_exists = true;
               break;
           }
        }

        return player_exists;
    }
}
