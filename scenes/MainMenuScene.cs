// Scene mainmenu: the main menu with its dialogs (create, change and delete player, error, quit,
// extras, achievements).
using tk2dUI.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class MainMenuScene
{
    [Scene("mainmenu")]
    public static void Build_()
    {
        Build.MainObject();
        Build.CameraAndUI();
        // The EventSystem gives the runner's "type" command a current selection, so it can find
        // the selected InputField.
        Build.Obj("EventSystem").AddComponent<EventSystem>();
        Build.Obj("KeepAspect").AddComponent<KeepAspect>();

        var g = Build.Obj("MainMenu");
        var menu = g.AddComponent<MainMenu>();
        menu.Black = Build.Black(g);
        menu.GameLogo = Build.Sprite("GameLogo", g, "logo", 0, 300).gameObject;
        menu.edWelcome = Build.Text("edWelcome", g, "", 0, 150);

        // The five main buttons are 80 units apart, from y 50 to -270 relative to interfaceBase,
        // which sits at y -150.
        menu.interfaceBase = Build.Obj("interfaceBase", g, 0, -150);
        Build.Button("Play", menu.interfaceBase, g, "Play", 0, 50);
        Build.Button("ChangePlayer", menu.interfaceBase, g, "ChangePlayer", 0, -30);
        Build.Button("Options", menu.interfaceBase, g, "Options", 0, -110);
        Build.Button("Credits", menu.interfaceBase, g, "Credits", 0, -190);
        Build.Button("Quit", menu.interfaceBase, g, "Quit", 0, -270);
        menu.btExtras = Build.Button("btExtras", g, g, "Extras", 800, -450, 150, 100).gameObject;
        // The extras and achievements buttons sit in the bottom corners and are larger, 150 by
        // 100.
        menu.btAchievements = Build.Button("btAchievements", g, g, "Achievements", -800, -450, 150, 100).gameObject;

        // Create player
        menu.formCreatePlayer = Build.Dialog("formCreatePlayer", g);
        var create = menu.formCreatePlayer.AddComponent<interfaceCreatePlayer>();
        Build.Text("Title", menu.formCreatePlayer, "New player", 0, 150, -1);
        var edName = Build.Obj("edName", menu.formCreatePlayer, 0, 50, -1);
        Build.Sprite(edName, "edit_box");
        create.edName = edName.AddComponent<InputField>();
        // Every text change calls OnTextChanged, including the explicit invoke the runner's "type"
        // command makes when the text is unchanged.
        create.edName.onValueChanged.AddListener(s => create.OnTextChanged());
        // OK sends btOk_OnReleaseUIItem to the dialog itself, where interfaceCreatePlayer lives;
        // Cancel sends CloseDialog to the menu.
        create.btOk = Build.Button("btOk", menu.formCreatePlayer, menu.formCreatePlayer, "btOk_OnReleaseUIItem", -120, -120);
        create.btCancel = Build.Button("btCancel", menu.formCreatePlayer, g, "CloseDialog", 120, -120).gameObject.AddComponent<tk2dUIHoverDisabledItem>();

        // Error
        var error = Build.Dialog("formError", g, -400);
        menu.formError = error.AddComponent<formError>();
        menu.formError.message = Build.Text("message", error, "", 0, 50, -1);
        Build.Button("CloseDialog", error, g, "CloseDialog", 0, -120);

        // Players
        menu.formPlayers = Build.Dialog("formPlayers", g);
        var players = menu.formPlayers.AddComponent<MainMenu_Players>();
        var list = Build.Obj("listPlayers", menu.formPlayers, 0, 0, -1);
        players.listPlayers = list.AddComponent<tk2dUIToggleButtonGroup>();
        var slots = new tk2dUIToggleButton[4];
        for (int i = 0; i < 4; i++)
        {
            // The slots are the dialog's own children, where UpdatePlayerList looks for them.
            var slot = Build.Obj("Player" + (i + 1), menu.formPlayers, 0, 200 - i * 70, -1);
            slot.AddComponent<TMPro.TextMeshPro>();
            slots[i] = slot.AddComponent<tk2dUIToggleButton>();
            slots[i].uiItem = Build.Item(slot, null, null, 300, 60);
            slots[i].onStateGO = Build.Sprite("Selected", slot, "selected", -180, 0, -1).gameObject;
        }
        // The group gets the four slots in order, so index 0 is Player1.
        players.listPlayers.ToggleBtns = slots;
        // The four buttons sit 160 apart, from x -240 to 240; Ok, New and Delete go to the
        // dialog's MainMenu_Players and CloseDialog to the menu.
        Build.Button("Ok", menu.formPlayers, menu.formPlayers, "Ok", -240, -200, 140);
        players.btNew = Build.Button("New", menu.formPlayers, menu.formPlayers, "New", -80, -200, 140).gameObject.AddComponent<tk2dUIHoverDisabledItem>();
        players.btDelete = Build.Button("Delete", menu.formPlayers, menu.formPlayers, "Delete", 80, -200, 140).gameObject.AddComponent<tk2dUIHoverDisabledItem>();
        Build.Button("CloseDialog", menu.formPlayers, g, "CloseDialog", 240, -200, 140);

        // The delete dialog is a child of the menu, not of formPlayers, so it stays separate from
        // the player list dialog's active state.
        players.dialogDeletePlayer = Build.Dialog("dialogDeletePlayer", g);
        players.dialogDeletePlayer.AddComponent<formDeletePlayer>();
        players.deleteplayertext = Build.Text("deleteplayertext", players.dialogDeletePlayer, "", 0, 50, -1);
        Build.Button("DeletePlayerOk", players.dialogDeletePlayer, players.dialogDeletePlayer, "DeletePlayerOk", -120, -120);
        Build.Button("CloseDialog", players.dialogDeletePlayer, g, "CloseDialog", 120, -120);

        // Quit
        menu.formQuitGame = Build.Dialog("formQuitGame", g);
        Build.Text("Title", menu.formQuitGame, "Quit the game?", 0, 50, -1);
        Build.Button("QuitOk", menu.formQuitGame, g, "QuitOk", -120, -120);
        Build.Button("CloseDialog", menu.formQuitGame, g, "CloseDialog", 120, -120);

        // Extras
        menu.formExtras = Build.Dialog("formExtras", g);
        // Built with no target, then retargeted to its own object, so its MoreGames component
        // receives Click.
        var more = Build.Button("MoreGames", menu.formExtras, null, "Click", 0, 150, 300);
        more.sendMessageTarget = more.gameObject;
        more.gameObject.AddComponent<MoreGames>().DefaultLink = "https://www.example.com/more-games";
        // The two buttons below send their own names to the menu.
        Build.Button("QueensGarden1", menu.formExtras, g, "QueensGarden1", -160, 30, 300);
        Build.Button("QueensGarden2", menu.formExtras, g, "QueensGarden2", 160, 30, 300);
        Build.Button("CloseDialog", menu.formExtras, g, "CloseDialog", 0, -150);

        // Achievements
        menu.formAchievements = Build.Dialog("formAchievements", g);
        Build.Text("Title", menu.formAchievements, "Achievements", 0, 200, -1);
        Build.Button("CloseDialog", menu.formAchievements, g, "CloseDialog", 0, -200);
    }
}
