// Prefabs that Main makes: Prefabs/Cursor, Prefabs/prefab_loading and Prefabs/formOptions.
using UnityEngine;

public static class MainPrefabs
{
    [Prefab("Prefabs/Cursor")]
    public static GameObject Cursor()
    {
        var g = Build.Obj("Cursor");
        Build.Sprite(g, "cursor");
        g.AddComponent<GameCursor>();
        return g;
    }

    [Prefab("Prefabs/prefab_loading")]
    public static GameObject LoadingScreen()
    {
        var g = Build.Obj("prefab_loading", null, 0, 0, -900);
        var loading = g.AddComponent<Loading>();
        loading.Black = Build.Obj("Black", g, 0, 0, 5);
        loading.BackGround = loading.Black.AddComponent<SpriteRenderer>();
        loading.BackGround.sprite = new Sprite("black");
        loading.SpriteFadeInOutBlack = loading.Black.AddComponent<SpriteFadeInOut>();
        loading.Logo = Build.Sprite("Logo", g, "logo", 0, 200);
        loading.label = Build.Text("label", g, "", 0, -100);
        // Base and fill start at the same point. As sliced sprites, their dimensions can change
        // while their edges keep their size.
        loading.FillBarrBase = Build.Obj("FillBarrBase", g, -250, -200, 1).AddComponent<tk2dSlicedSprite>();
        loading.FillBarrBase.SetSprite("bar_base");
        loading.FillBarr = Build.Obj("FillBarr", g, -250, -200).AddComponent<tk2dSlicedSprite>();
        loading.FillBarr.SetSprite("bar_fill");
        return g;
    }

    [Prefab("Prefabs/formOptions")]
    public static GameObject Options()
    {
        var g = Build.Dialog("formOptions", null, -500);
        g.SetActive(true);
        var options = g.AddComponent<interfaceOptions>();
        // Each toggle gets g twice, as its parent and as the target of its toggle message, so the
        // handler names given here go to the object that carries interfaceOptions.
        options.cbShowHelp = Build.Toggle("cbShowHelp", g, g, "cbShowHelp_OnToggle", -300, 250);
        options.cbCustomCursor = Build.Toggle("cbCustomCursor", g, g, "cbCustomCursor_OnToggle", -300, 180);
        options.cbFullScreen = Build.Toggle("cbFullScreen", g, g, "cbFullScreen_OnToggle", -300, 110);
        options.cbShuffleBoard = Build.Toggle("cbShuffleBoard", g, g, "cbShuffleBoard_OnToggle", -300, 40);

        // Both sliders sit at x 100, one row apart. A volume of 0.5 puts the thumb at local x 150,
        // half of the bar length that Slider sets.
        options.MusicVolume = Slider("MusicVolume", g, 100, 250);
        options.SFXVolume = Slider("SFXVolume", g, 100, 180);
        // The SFX thumb's item is also kept on the options, so the item whose press starts the
        // drag can be reached from there too.
        options.SfxSliderButton = options.SFXVolume.thumbBtn;

        // The two language buttons and the two deck buttons each send their own name as the toggle
        // message to g. SendMessage reaches every component on g, and a missing handler raises no
        // error.
        options.LanguageGroup = Group("LanguageGroup", g, g, 80, "English", "Portuguese");
        options.CardDeckGroup = Group("CardDeckGroup", g, g, 0, "Deck1", "Deck2");

        Build.Button("btOk", g, g, "btOk", -250, -250);
        Build.Button("btCancel", g, g, "btCancel", 0, -250);
        Build.Button("btCredits", g, g, "btCredits_OnReleaseUIItem", 250, -250);
        Build.Button("Achievements", g, g, "Achievements", 250, -150);
        return g;
    }

    /// <summary>A scrollbar 300 long whose thumb is dragged.</summary>
    static tk2dUIScrollbar Slider(string name, GameObject parent, float x, float y)
    {
        // The drag sets Value to the mouse's local x divided by 300. The mouse at local x 75 gives
        // 0.25, and anything past either end is clamped to 0 or 1.
        var g = Build.Obj(name, parent, x, y, -1);
        Build.Sprite(g, "slider");
        var bar = g.AddComponent<tk2dUIScrollbar>();
        bar.scrollBarLength = 300;
        var thumb = Build.Sprite("thumb", g, "slider_thumb", 0, 0, -1).gameObject;
        bar.thumbTransform = thumb.transform;
        // Without a message target, the thumb's item acts only through its OnDown and OnRelease
        // events, which the scrollbar hooks when it is enabled to start and stop the drag.
        bar.thumbBtn = Build.Item(thumb, null, null, 40, 40);
        return bar;
    }

    static tk2dUIToggleButtonGroup Group(string name, GameObject parent, GameObject target, float y, string first, string second)
    {
        // The group starts at x 100, and its buttons sit 200 apart inside it, so the two land at
        // 100 and 300 on the dialog.
        var g = Build.Obj(name, parent, 100, y, -1);
        var group = g.AddComponent<tk2dUIToggleButtonGroup>();
        var buttons = new tk2dUIToggleButton[2];
        var names = new[] { first, second };
        for (int i = 0; i < 2; i++)
        {
            var b = Build.Obj(names[i], g, i * 200, 0, 0);
            // The button's name does three jobs: it names the object, picks its sprite and becomes
            // the toggle message.
            Build.Sprite(b, names[i]);
            buttons[i] = b.AddComponent<tk2dUIToggleButton>();
            buttons[i].uiItem = Build.Item(b, null, null, 150, 60);
            buttons[i].sendMessageTarget = target;
            buttons[i].SendMessageOnToggleMethodName = names[i];
            // The Selected sprite is the on-state object, so SetState shows it only while its
            // button is on, and the group keeps one button on at a time.
            buttons[i].onStateGO = Build.Sprite("Selected", b, "selected", 0, -40, -1).gameObject;
        }
        group.ToggleBtns = buttons;
        return group;
    }
}
