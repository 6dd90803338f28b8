// Scene editor: the level editor with its board, buttons, special-card palette, preset panel and
// load and save dialogs; and the editor's button prefabs.
using UnityEngine;

public static class EditorScene
{
    /// <summary>
    /// Fifteen card kinds; each becomes a 40 by 40 clickable sprite named after its entry, listed
    /// 45 units apart downward from the palette's origin, so the last entry (index 14) sits 630
    /// units below the first.
    /// </summary>
    static readonly string[] Palette = { "joker", "wild_2", "wild_3", "wild_4", "wild_5", "wild_6", "wild_7", "wild_8", "wild_9", "wild_10", "necklace", "scepter", "basket", "chest", "shield" };

    [Scene("editor")]
    public static void Build_()
    {
        Build.MainObject();
        Build.CameraAndUI();

        // The board is built in editor mode, unlike the one in the level scene.
        var board = Build.Board(true);

        var g = Build.Obj("LevelEditor");
        var editor = g.AddComponent<LevelEditor>();
        editor.CardBoard = board;
        // A full-screen item lies behind everything else (z 100) and sends UnSelect to the editor.
        Build.Item(Build.Obj("BackgroundClick", null, 0, 0, 100), g, "UnSelect", 1920, 1080);

        var selection = Build.Obj("Selection", null, 0, 0, -500);
        editor.Selection = selection.AddComponent<tk2dSlicedSprite>();
        editor.Selection.SetSprite("selection_box");
        // The selection box starts with a zero-size collider.
        Build.Box(selection, 0, 0, 0);
        var area = selection.AddComponent<SelectionArea>();
        var presets = Build.Obj("Presets", null, 700, 300, -20);
        area.PresetButtons = Build.Obj("Buttons", presets);
        // Built with no target, then retargeted to its own object, so the PresetSaveLoad added on
        // the next line receives SavePreset.
        var save = Build.Button("SavePreset", presets, null, "SavePreset", 80, 80, 160);
        save.sendMessageTarget = save.gameObject;
        save.gameObject.AddComponent<PresetSaveLoad>();

        var top = Build.Obj("Toolbar", null, 0, 480, -20);
        editor.btNew = Build.Button("btNew", top, g, "New", -800, 0, 110).gameObject;
        editor.btSave = Build.Button("btSave", top, g, "SaveOk", -680, 0, 110).gameObject;
        editor.btSaveAs = Build.Button("btSaveAs", top, g, "SaveAs", -560, 0, 110).gameObject;
        editor.btLoad = Build.Button("btLoad", top, g, "Load", -440, 0, 110).gameObject;
        editor.btPrior = Build.Button("btPrior", top, g, "PriorLevel", -320, 0, 110).gameObject;
        editor.btNext = Build.Button("btNext", top, g, "NextLevel", -200, 0, 110).gameObject;
        editor.labeLevel = Build.Text("labeLevel", top, "", 0, 0);
        Build.Button("PlayLevel", top, g, "PlayLevel", 200, 0, 110);
        Build.Button("PriorBackground", top, g, "PriorBackground", 400, 0, 60);
        editor.labelBackground = Build.Text("labelBackground", top, "", 460, 0);
        Build.Button("NextBackground", top, g, "NextBackground", 520, 0, 60);
        var show = Build.Obj("ShowBackground", top, 620, 0, -1);
        Build.Sprite(show, "ShowBackground");
        // Built by hand rather than with Build.Toggle, so the button has only an "on" overlay and
        // no message target.
        editor.ShowBackground = show.AddComponent<tk2dUIToggleButton>();
        editor.ShowBackground.uiItem = Build.Item(show, null, null, 60, 60);
        editor.ShowBackground.onStateGO = Build.Sprite("On", show, "check_on", 0, 0, -1).gameObject;

        var counts = Build.Obj("Counts", null, -800, 350, -20);
        editor.TotalCardsDeck = Build.Text("TotalCardsDeck", counts, "", 0, 0);
        editor.TotalCardsMesa = Build.Text("TotalCardsMesa", counts, "", 0, -40);
        editor.SelectionLabel = Build.Text("SelectionLabel", counts, "", 0, -80);
        editor.labelMessage = Build.Text("labelMessage", null, "", 0, 420, -20);

        var palette = Build.Obj("Palette", null, -900, 250, -20);
        for (int i = 0; i < Palette.Length; i++)
        {
            var item = Build.Obj(Palette[i], palette, 0, -i * 45, 0);
            Build.Sprite(item, Palette[i]);
            // Every palette entry sends AddCard to the same editor object.
            Build.Item(item, g, "AddCard", 40, 40);
        }

        editor.formLoad = Form("formLoad", g);
        // transform.Find depends on Form creating a child named "Buttons"; renaming that child
        // makes Find return null and this line throw.
        editor.formLoad.AddComponent<EditorLoadLevel>().Buttons = editor.formLoad.transform.Find("Buttons").gameObject;
        editor.formSave = Form("formSave", g);
        editor.formSave.AddComponent<EditorSaveLevel>().Buttons = editor.formSave.transform.Find("Buttons").gameObject;
    }

    /// <summary>
    /// An inactive dialog holding an empty "Buttons" container and a Close button, top-right, that
    /// sends Close to the editor object.
    /// </summary>
    static GameObject Form(string name, GameObject editor)
    {
        var d = Build.Dialog(name);
        Build.Obj("Buttons", d, 0, 0, -1);
        Build.Button("Close", d, editor, "Close", 380, 300, 60);
        return d;
    }

    /// <summary>
    /// Shared shape for the load and save buttons: a sliced base, an empty label and a 34 by 30
    /// item that sends its message to its own object, where ButtonSaveLoad receives it.
    /// </summary>
    static GameObject LevelButton(string name, string message)
    {
        var g = Build.Obj(name);
        g.AddComponent<tk2dSlicedSprite>().SetSprite("base");
        Build.Text("label", g, "", 0, 0, -1);
        var item = Build.Item(g, g, message, 34, 30);
        item.sendMessageTarget = g;
        g.AddComponent<ButtonSaveLoad>();
        return g;
    }

    /// <summary>
    /// Load buttons send LoadLevel; the save buttons below send SaveOk instead.
    /// </summary>
    [Prefab("Prefabs/Editor/prefab_LoadLevelButton")]
    public static GameObject LoadLevelButton() { return LevelButton("prefab_LoadLevelButton", "LoadLevel"); }

    [Prefab("Prefabs/Editor/prefab_SaveLevelButton")]
    public static GameObject SaveLevelButton() { return LevelButton("prefab_SaveLevelButton", "SaveOk"); }

    /// <summary>
    /// Sends LoadPreset to itself, handled by its own PresetSaveLoad, the same component the
    /// editor's SavePreset button carries.
    /// </summary>
    [Prefab("Prefabs/Editor/PresetButton")]
    public static GameObject PresetButton()
    {
        var g = Build.Obj("PresetButton");
        Build.Sprite(g, "preset");
        Build.Text("label", g, "", 0, 0, -1);
        Build.Item(g, g, "LoadPreset", 45, 45);
        g.AddComponent<PresetSaveLoad>();
        return g;
    }
}
