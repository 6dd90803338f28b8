using UnityEngine;

public class formDeletePlayer : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    public void DeletePlayerOk(tk2dUIItem clickedUIItem)
    {
        int index = MainMenu_Players.instance.listPlayers.SelectedIndex;
        // If the active player is deleted, the index drops by one, which is -1 when the first
        // player is removed.
        if (Main.main.SaveData.ActivePlayerIndex == index)
            Main.main.SaveData.ActivePlayerIndex--;
        // Removing a profile shifts later profiles down one slot, and the list is then rebuilt.
        Main.main.SaveData.playerList.RemoveAt(index);
        MainMenu_Players.instance.UpdatePlayerList();
        Utils.CloseDialog(gameObject);
    }
}
