/*
 * Handles level-picker button presses: the pressed button's name is read as a level number, used
 * to load that level or set the save target, and the topmost modal dialog closes.
 */
using UnityEngine;

public class ButtonSaveLoad : MonoBehaviour 
{
	public void LoadLevel(tk2dUIItem sender)
	{
		CardBoard.instance.Load(int.Parse(sender.name));

		if (Utils.ModalDialogs.Count > 0){
			Utils.CloseDialog(Utils.ModalDialogs[Utils.ModalDialogs.Count-1], 0f);
		}
	}

	public void SaveOk(tk2dUIItem _button)
	{

		if (Utils.ModalDialogs.Count > 0){
			Utils.CloseDialog(Utils.ModalDialogs[Utils.ModalDialogs.Count-1], 0f);
		}

		// When no button is passed, the current level number is kept before saving.
		if (_button){
			CardBoard.instance.Level = int.Parse(_button.name);
		}
		LevelEditor.instance.SaveOk();
	}
}
