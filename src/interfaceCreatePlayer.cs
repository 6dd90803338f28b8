/*
 * Runs the new-player form and keeps keyboard focus on the name field every frame. Typed names are
 * stripped down to letters and digits. On Ok or Return, blank or already existing names are
 * rejected with an error dialog. Otherwise the form adds the player, makes it active, closes both
 * itself and the player list, and saves.
 */
using UnityEngine;
using I2.Loc;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class interfaceCreatePlayer : MonoBehaviour
{
    public tk2dUIItem btOk;
    public tk2dUIHoverDisabledItem btCancel;
    
	public InputField edName;
    
    // Use this for initialization
    void Start()
    {
       
    }

    void btOk_OnReleaseUIItem(tk2dUIItem obj)
    {
		if(edName.text == string.Empty)
			MainMenu.instance.formError.Show(LocalizationManager.GetTermTranslation ("playernameblank"));
		else if(Main.main.SaveData.TemPlayer(edName.text))
			MainMenu.instance.formError.Show(string.Format (LocalizationManager.GetTermTranslation ("alreadyexists"),edName.text));
		else
		{
			Main.main.SaveData.playerList.Add (new Player(edName.text));
			// The new player is last in the list, so its index is Count - 1.
			Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;
            Utils.ModalDialogs.Remove (MainMenu.instance.formPlayers);
            MainMenu.instance.formPlayers.gameObject.SetActive (false);
			Utils.CloseDialog (this.gameObject);
            Main.main.Save();
        }
    }

    void OnEnable()
    {
        // Cancel is only available when at least one player already exists, so creating the first
        // player cannot be skipped.
        btCancel.Enabled = Main.main.SaveData.playerList.Count > 0;
		edName.text = string.Empty;
		edName.ActivateInputField();
		edName.Select ();
		EventSystem.current.SetSelectedGameObject (edName.gameObject);
    }

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Return))
		{
			btOk_OnReleaseUIItem(null);
		}
		edName.ActivateInputField();
		edName.Select ();
		EventSystem.current.SetSelectedGameObject (edName.gameObject);
	}
    public void OnTextChanged()
    {
        var newName = string.Empty;
        foreach (var c in edName.text)
        {
            if (char.IsLetterOrDigit(c))
                newName += c;
        }
        edName.text = newName;
    }
}
