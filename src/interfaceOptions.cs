/*
 * Runs the options dialog. On enable it loads each control from the save data and calls Backup on
 * it. Each control then writes its change straight into the save data, or applies it through Main,
 * as it happens. Ok closes the dialog and saves, while cancel calls Restore on the save data
 * before closing. Other buttons switch language or card deck, open achievements or load the
 * credits scene.
 */
using UnityEngine;
using I2.Loc;

public class interfaceOptions : MonoBehaviour
{
	public tk2dUIScrollbar MusicVolume;
	public tk2dUIScrollbar SFXVolume;
	public tk2dUIItem SfxSliderButton;

	public tk2dUIToggleControl cbCustomCursor;
	public tk2dUIToggleControl cbFullScreen;
	public tk2dUIToggleControl cbShuffleBoard;
	public tk2dUIToggleControl cbShowHelp;

	public tk2dUIToggleButtonGroup LanguageGroup;
	public tk2dUIToggleButtonGroup CardDeckGroup;
	// Use this for initialization
	void Start()
	{
		SFXVolume.OnScroll += SFXVolume_OnScroll;
		MusicVolume.OnScroll += MusicVolume_OnScroll;

		SfxSliderButton.OnReleaseUIItem += interfaceOptions_OnReleaseUIItem;
	}

	void btCredits_OnReleaseUIItem(tk2dUIItem obj)
    {
        Utils.CloseDialog(gameObject); 
        Loading.instance.LoadLevel("credits", LoadingStyle.ScreenLoading);
    }

	void btCancel()
	{
		Main.main.SaveData.Restore ();
        Utils.CloseDialog(gameObject); 
    }
    void OnEnable()
    {
        if (cbCustomCursor)
            cbCustomCursor.IsOn = Main.main.SaveData.CustomCursor;

        if (cbFullScreen)
            cbFullScreen.IsOn = Main.main.SaveData.FullScreen;
                
        if(cbShuffleBoard)
            cbShuffleBoard.IsOn = Main.main.SaveData.ShuffleBoard;


		// Decks are numbered from 1 in the save data but the button group is zero-based, so deck 2
		// selects index 1.
		CardDeckGroup.SelectedIndex = Main.main.SaveData.CardDeck - 1;

		cbShowHelp.IsOn = Main.main.SaveData.ShowHelp;

		SFXVolume.Value = Main.main.SaveData.SfxVolume;
		MusicVolume.Value = Main.main.SaveData.MusicVolume;

		// Any saved language whose name contains English selects the first button, and every other
		// value selects the second.
		if(Main.main.SaveData.GameLanguage.Contains("English"))
			LanguageGroup.SelectedIndex = 0;
		else
			LanguageGroup.SelectedIndex = 1;

		Main.main.SaveData.Backup ();
    }


	void cbShowHelp_OnToggle(tk2dUIToggleButton obj)
	{
		Main.main.SaveData.ShowHelp = obj.IsOn;
	}
    void cbCustomCursor_OnToggle(tk2dUIToggleButton obj)
    {
        Main.main.SetCustomCursor(obj.IsOn);
    }
    void btOk()
    {
        Utils.CloseDialog (gameObject); 
		Main.main.Save ();
    }
    void cbFullScreen_OnToggle(tk2dUIToggleButton obj)
    {
        Main.main.SetFullScreen(obj.IsOn);
    }
    void cbShuffleBoard_OnToggle(tk2dUIToggleButton obj)
    {
        // Flips the saved value rather than reading obj.IsOn, so it depends on the toggle starting
        // in sync, which OnEnable sets up.
        Main.main.SaveData.ShuffleBoard = !Main.main.SaveData.ShuffleBoard;
    }

	public void interfaceOptions_OnReleaseUIItem(tk2dUIItem obj)
	{
		DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-click");
	}

	void SFXVolume_OnScroll(tk2dUIScrollbar obj)
	{
		Main.main.SetSFXVolume(obj.Value);
	}

	void MusicVolume_OnScroll(tk2dUIScrollbar obj)
	{
		Main.main.SetMusicVolume(obj.Value);
	}


	// Update is called once per frame
	void Update()
	{

	}

	public void Achievements()
	{
		Social.ShowAchievementsUI ();
	}

	public void Portuguese()
	{
		// The saved language is set even when the current one already matches, so the choice is
		// stored either way.
		if(LocalizationManager.CurrentLanguage != "Portuguese (Brazil)")
			LocalizationManager.CurrentLanguage = "Portuguese (Brazil)";
		Main.main.SaveData.GameLanguage = "Portuguese (Brazil)";
	}

	public void English()
	{
		if (LocalizationManager.CurrentLanguage != "English (United States)")
			LocalizationManager.CurrentLanguage = "English (United States)";
		Main.main.SaveData.GameLanguage = "English (United States)";
	}

	public void Deck1()
	{
		Main.main.SaveData.CardDeck = 1;
		Card.UpdateGraphics ();
	}

	public void Deck2()
	{
		Main.main.SaveData.CardDeck = 2;
		Card.UpdateGraphics ();
	}
}
