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
        // The active index follows the active player: it drops by one when a player before it is
        // deleted, and when the active player is deleted the one before it becomes active, or the
        // new first one when the first player is removed.
        if (index < Main.main.SaveData.ActivePlayerIndex || (index == Main.main.SaveData.ActivePlayerIndex && index > 0))
            Main.main.SaveData.ActivePlayerIndex--;
        // Removing a profile shifts later profiles down one slot, and the list is then rebuilt.
        Main.main.SaveData.playerList.RemoveAt(index);
        MainMenu_Players.instance.UpdatePlayerList();
        Utils.CloseDialog(gameObject);
    }
}
