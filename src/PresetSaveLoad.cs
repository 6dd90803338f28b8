/*
 * Forwards preset button presses: loading uses the button's numeric name, and saving stores the
 * current selection.
 */
using UnityEngine;

public class PresetSaveLoad : MonoBehaviour
{
    public void LoadPreset(tk2dUIItem sender)
    {
        CardBoard.instance.LoadPreset(int.Parse(sender.name));
    }

    public void SavePreset(tk2dUIItem _button)
    {
        SelectionArea.instance.SaveNewPreset();
    }
}
