/*
 * Drives the player selection dialog. On enable it fills child labels named Player1 to Player4
 * from the saved player list, selects the current player's entry, and hides the unused slots. Ok
 * stores the selection as the active player index. Each fixed update enables New only below four
 * players and Delete only when there is more than one.
 */
using UnityEngine;
using TMPro;
using I2.Loc;


public class MainMenu_Players : MonoBehaviour
{
	public tk2dUIHoverDisabledItem btDelete;
	public tk2dUIHoverDisabledItem btNew;
	public TextMeshPro deleteplayertext;
	public tk2dUIToggleButtonGroup listPlayers;
	public GameObject dialogDeletePlayer;
    public static MainMenu_Players instance;
	void Start()
	{
        instance = this;

	}

	void Delete(tk2dUIItem obj)
	{
		deleteplayertext.text = string.Format (LocalizationManager.GetTermTranslation ("areyousuredeleteplayer"), listPlayers.SelectedToggleButton.GetComponent<TextMeshPro> ().text);
		Utils.ShowDialog (dialogDeletePlayer);
	}

	void OnEnable()
	{
		UpdatePlayerList ();
	}

	public void UpdatePlayerList()
	{
		int value = 1;
		int savedindex = 0;
		foreach (Player item in Main.main.SaveData.playerList) 
		{
			Transform go = transform.gameObject.transform.FindChild ("Player" + value);

            if (go)
            {
                go.GetComponent<TextMeshPro>().text = item.SaveData.Name;
                if (Main.main.player != null && item.SaveData.Name == Main.main.player.SaveData.Name)
                {
                    // Stored zero-based, since slot numbers start at 1; it stays 0 when no player
                    // is active or no name matches.
                    savedindex = value - 1;
                }
                go.gameObject.GetComponent<Renderer>().enabled = true;
                go.gameObject.GetComponent<Collider>().enabled = true;
                value++;
            }
		}

		// Hides the slots past the last filled one; with 2 players, slots 3 and 4 lose their
		// renderer and collider.
		for (; value <= 4; value++) 
		{
            transform.gameObject.transform.FindChild("Player" + value).transform.gameObject.GetComponent<Renderer>().enabled = false;
            transform.gameObject.transform.FindChild("Player" + value).transform.gameObject.GetComponent<Collider>().enabled = false;
        }


        listPlayers.SelectedIndex = savedindex;
	}

	void New()
	{
		Utils.ShowDialog(MainMenu.instance.formCreatePlayer);
	}

	void Ok()
	{
		Main.main.SaveData.ActivePlayerIndex = listPlayers.SelectedIndex;
		Utils.CloseDialog (gameObject);
	}

	void FixedUpdate()
	{
		btNew.Enabled = Main.main.SaveData.playerList.Count < 4;
		btDelete.Enabled = Main.main.SaveData.playerList.Count > 1;
	}
}
