// Helpers for the scene builders: plain C# that stands in for Unity's scene and prefab files. Art is
// blank: a sprite carries only its name.
using TMPro;
using UnityEngine;

public static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    public static tk2dSprite Sprite(GameObject g, string sprite)
    {
        var s = g.AddComponent<tk2dSprite>();
        s.SetSprite(sprite);
        return s;
    }

    public static tk2dSprite Sprite(string name, GameObject parent, string sprite, float x = 0, float y = 0, float z = 0)
    {
        return Sprite(Obj(name, parent, x, y, z), sprite);
    }

    public static TextMeshPro Text(string name, GameObject parent, string text, float x = 0, float y = 0, float z = 0)
    {
        var t = Obj(name, parent, x, y, z).AddComponent<TextMeshPro>();
        t.text = text;
        return t;
    }

    public static BoxCollider Box(GameObject g, float w, float h, float d = 10)
    {
        var b = g.AddComponent<BoxCollider>();
        b.size = new Vector3(w, h, d);
        return b;
    }

    /// <summary>A collider and a tk2dUIItem whose click sends the message to the target.</summary>
    public static tk2dUIItem Item(GameObject g, GameObject target, string message, float w = 200, float h = 60)
    {
        Box(g, w, h);
        var item = g.AddComponent<tk2dUIItem>();
        item.sendMessageTarget = target;
        item.SendMessageOnClickMethodName = message ?? "";
        return item;
    }

    public static tk2dUIItem Button(string name, GameObject parent, GameObject target, string message, float x, float y, float w = 200, float h = 60, string sprite = "button")
    {
        var g = Obj(name, parent, x, y, -1);
        Sprite(g, sprite);
        return Item(g, target, message, w, h);
    }

    /// <summary>Camera.main and the scene's tk2dUIManager.</summary>
    public static void CameraAndUI()
    {
        var cam = Obj("Main Camera", null, 0, 0, -1000);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Obj("tk2dUIManager").AddComponent<tk2dUIManager>();
    }

    /// <summary>An inactive dialog: a panel, and a backdrop that keeps clicks from what lies behind.</summary>
    public static GameObject Dialog(string name, GameObject parent = null, float z = -300, string panel = "panel")
    {
        var d = Obj(name, parent, 0, 0, z);
        Box(Obj("Backdrop", d, 0, 0, 5), 1920, 1080, 1);
        Sprite("Panel", d, panel, 0, 0, 2);
        d.SetActive(false);
        return d;
    }

    /// <summary>Main, with its achievement notice; the first of every scene that uses Main.main.</summary>
    public static Main MainObject()
    {
        var g = Obj("Main");
        var main = g.AddComponent<Main>();
        var notice = Obj("Achievements", g, 0, 450, -400);
        Sprite(notice, "achievement_banner");
        main.Achievements = notice.AddComponent<formAchievements>();
        main.Achievements.label = Text("label", notice, "", 0, 0, -1);
        notice.SetActive(false);
        return main;
    }

    public static tk2dUIToggleControl Toggle(string name, GameObject parent, GameObject target, string message, float x, float y)
    {
        var g = Obj(name, parent, x, y, -1);
        Sprite(g, name);
        var toggle = g.AddComponent<tk2dUIToggleControl>();
        toggle.uiItem = Item(g, null, null, 60, 60);
        toggle.sendMessageTarget = target;
        toggle.SendMessageOnToggleMethodName = message ?? "";
        toggle.onStateGO = Sprite("On", g, "check_on", 0, 0, -1).gameObject;
        toggle.offStateGO = Sprite("Off", g, "check_off", 0, 0, -1).gameObject;
        return toggle;
    }

    /// <summary>An inactive story dialog: a click anywhere sends the message to the target.</summary>
    public static SpeakDialog Speak(string name, GameObject parent, GameObject target, string message, float z = -400)
    {
        var g = Obj(name, parent, 0, 0, z);
        var d = g.AddComponent<SpeakDialog>();
        Item(g, target, message, 1920, 1080);
        d.Black = Sprite("Black", g, "black", 0, 0, 5);
        d.Black.scale = new Vector3(1920, 1080, 1);
        d.Dialog = Sprite("Dialog", g, "speech_bubble", 150, -250, -1).gameObject;
        d.Label = Text("Label", d.Dialog, "", 0, 0, -1);
        d.Elof = Sprite("Elof", g, "elof", -650, -250, -2).gameObject;
        d.Idyl = Sprite("Idyl", g, "idyl", -650, -250, -2).gameObject;
        d.Freyr = Sprite("Freyr", g, "freyr", -650, -250, -2).gameObject;
        g.SetActive(false);
        return d;
    }

    /// <summary>A full-screen black sprite that fades in and out.</summary>
    public static SpriteFadeInOut Black(GameObject parent)
    {
        var black = Sprite("Black", parent, "black", 0, 0, -50);
        black.scale = new Vector3(1920, 1080, 1);
        return black.gameObject.AddComponent<SpriteFadeInOut>();
    }

    /// <summary>The card board with its table, deck, discard pile, power-up row and background.</summary>
    public static CardBoard Board(bool editorMode)
    {
        var board = Obj("CardBoard").AddComponent<CardBoard>();
        board.EditorMode = editorMode;
        board.BackgroundGameObject = Obj("Background");
        board.MesaGameObject = Obj("Mesa");
        board.DeckGameObject = Obj("Deck", null, -250, -390);
        board.DeckViradoGameObject = Obj("DeckVirado", null, -50, -390);
        board.DeckPowerUpsGameObject = Obj("DeckPowerUps", null, 150, -390);
        return board;
    }
}
