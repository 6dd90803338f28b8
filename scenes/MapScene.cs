// Scene map: 30 chapter buttons on the scrolling background, the play dialog with its level
// layouts, the store, the story dialogs; and the prefab Prefabs/Map/StarUnlock.
using System.Collections.Generic;
using UnityEngine;

public static class MapScene
{
    // Levels per chapter, in turn. Files 67 and 95, whose cutscenes MapStory plays, come third in
    // chapters 15 and 21, before either chapter can reach the 7 stars that open the next one.
    static readonly int[] ChapterSizes = { 3, 4, 5, 6, 5 };
    /// <summary>
    /// Boosters and Prices pair up by index (Shovel 300, Magnet 400 and so on), and Store reads
    /// five entries from each, so both arrays must keep at least five entries in matching order.
    /// </summary>
    static readonly BoosterType[] Boosters = { BoosterType.Shovel, BoosterType.Magnet, BoosterType.MagicBean, BoosterType.Lens, BoosterType.ExtraCards };
    static readonly int[] Prices = { 300, 400, 500, 350, 250 };

    [Scene("map")]
    public static void Build_()
    {
        Build.MainObject();
        var g = Build.Obj("Map", null, 0, 0, -1000);
        // The MainCamera tag makes this the camera Camera.main returns, and the scrollbar and drag
        // items rely on it to turn the mouse into world space.
        g.tag = "MainCamera";
        g.AddComponent<Camera>();
        var map = g.AddComponent<Map>();
        map.NeedZoomToChapter = true;
        // Routes mouse presses to the items built below. A second manager removes itself in Awake,
        // so this one takes over only when no other exists.
        Build.Obj("tk2dUIManager").AddComponent<tk2dUIManager>();

        map.Background = Build.Obj("Background", null, 0, 0, 100);
        Build.Sprite(map.Background, "map");
        map.Water = Build.Sprite("Water", null, "water", 0, -450, 110).gameObject;
        var chapters = Build.Obj("Chapters", map.Background, 0, 0, -10);
        // File numbers run on across chapters. Chapters 1 to 5 get 3, 4, 5, 6 and 5 levels, which
        // gives files 1 to 3, 4 to 7, 8 to 12, 13 to 18 and 19 to 23. The cycle then repeats, so
        // 30 chapters give 138 files.
        int file = 1;
        for (int c = 1; c <= 30; c++)
        {
            var levels = new List<int>();
            for (int i = 0; i < ChapterSizes[(c - 1) % ChapterSizes.Length]; i++) levels.Add(file++);
            Chapter(chapters, c, levels);
        }

        map.labelYourGold = Build.Text("labelYourGold", null, "", -750, 480, -10);
        map.labelChapter = Build.Text("labelChapter", null, "", 0, 480, -10);
        Build.Button("MainMenu", null, g, "MainMenu", -800, -480, 200);
        Build.Button("Play", null, g, "Play", 0, -480, 200);
        Build.Button("Store", null, g, "Store", 800, -480, 200);
        // The two edge strips get speeds of the same size but opposite sign.
        Scroll("MapScrollLeft", -935, 200);
        Scroll("MapScrollRight", 935, -200);

        PlayDialog(map, g);
        Store(map, g);

        // This dialog's close message goes to the Map object, while the story dialog below sends
        // HideOrNext to the MapStory object that owns it.
        map.formNeedMoreStars = Build.Speak("formNeedMoreStars", null, g, "CloseMoreStars").gameObject;
        var story = Build.Obj("MapStory").AddComponent<MapStory>();
        story.formDialog = Build.Speak("formDialog", null, story.gameObject, "HideOrNext");
    }

    static void Chapter(GameObject parent, int chapter, List<int> levels)
    {
        // The chapters zigzag from left to right: chapter 1 sits at x -840 and y -120, chapter 2
        // at -782 and 120, and chapter 30 at 842 and 120.
        float x = -840 + (chapter - 1) * 58, y = chapter % 2 == 0 ? 120 : -120;
        var g = Build.Obj("Chapter" + chapter, parent, x, y);
        // Every chapter starts with the locked look. The completed, unlocked and open-lock sprites
        // are only stored on the button for later swaps.
        g.AddComponent<SpriteRenderer>().sprite = new Sprite("group_locked");
        var b = g.AddComponent<ChapterButton>();
        b.Chapter = chapter;
        b.Levels = levels;
        b.labelChapter = Build.Text("labelChapter", g, "", 0, 0, -1);
        b.Locked = Build.Obj("Locked", g, 0, 40, -2);
        b.Locked.AddComponent<SpriteRenderer>().sprite = new Sprite("lock");
        b.labelStarToUnlock = Build.Text("labelStarToUnlock", b.Locked, "", 0, -20, -1);
        b.StarCount = Build.Sprite("StarCount", g, "star_small", 0, -40, -1).gameObject;
        b.labelStar = Build.Text("labelStar", b.StarCount, "", 20, 0, -1);
        b.GroupCompleted = new Sprite("group_completed");
        b.GroupUnlocked = new Sprite("group_unlocked");
        b.LockedOff = new Sprite("lock_open");
        // The ClickChapter message goes to the chapter object itself, where ChapterButton sits.
        Build.Item(g, g, "ClickChapter", 50, 80);
    }

    static void Scroll(string name, float x, float speed)
    {
        var g = Build.Obj(name, null, x, 0, -20);
        Build.Box(g, 50, 800);
        g.AddComponent<MapScroll>().Speed = speed;
    }

    static void PlayDialog(Map map, GameObject target)
    {
        // MapPlay sits on the dialog, but its buttons send their messages to the Map object passed
        // in as target.
        var d = map.formPlay = Build.Dialog("formPlay");
        var play = d.AddComponent<MapPlay>();
        map.labelPlayChapter = Build.Text("labelPlayChapter", d, "", 0, 250, -1);
        var stars = Build.Obj("Stars", d, 0, -120, -1);
        play.ChapterStars = Build.Text("ChapterStars", Build.Sprite("StarPanel", stars, "star_panel").gameObject, "", 0, 0, -1);
        play.ChapterCompleted = Build.Sprite("ChapterCompleted", d, "chapter_completed", 0, -120, -1).gameObject;
        play.btPlay = Build.Button("btPlay", d, target, "PlayActiveLevel", 0, -220).gameObject;
        Build.Button("ClosePlay", d, target, "ClosePlay", 350, 250, 60);
        // There is one layout for each chapter size in ChapterSizes, and each starts inactive. A
        // chapter size outside 3 to 6 would have no layout built here.
        map.Levels3 = Layout(d, 3);
        map.Levels4 = Layout(d, 4);
        map.Levels5 = Layout(d, 5);
        map.Levels6 = Layout(d, 6);
    }

    static GameObject Layout(GameObject parent, int count)
    {
        var g = Build.Obj("Levels" + count, parent, 0, 50, -1);
        for (int i = 1; i <= count; i++)
        {
            // The buttons are centred on the layout. With count 4, (count + 1) / 2 is 2.5, so x
            // runs -165, -55, 55, 165. With count 3 it runs -110, 0, 110.
            var b = Build.Obj("Level" + i, g, (i - (count + 1) / 2f) * 110, 0, -1);
            var button = b.AddComponent<LevelButton>();
            // Level is the 1-based place within the chapter, not the file number the chapter
            // lists.
            button.Level = i;
            button.Sprite = b.AddComponent<SpriteRenderer>();
            button.SpriteLevel = new Sprite("level");
            button.SpriteLevelYellow = new Sprite("level_yellow");
            button.labelLevel = Build.Text("labelLevel", b, "", 0, 0, -1);
            button.Locked = Build.Obj("Locked", b, 0, 0, -2);
            button.Locked.AddComponent<SpriteRenderer>().sprite = new Sprite("level_lock");
            button.Locked.AddComponent<LevelButtonCover>();
            var animator = button.Locked.AddComponent<Animator>();
            // The animator starts disabled. Its one event, set at the clip's end time, names
            // HideCover, to be called on the Locked object, where LevelButtonCover is added.
            animator.enabled = false;
            animator.events.Add(new AnimationEvent { time = animator.clipLength, functionName = "HideCover" });
            // All four star sprites share one position under the button.
            button.Star0 = Build.Sprite("Star0", b, "stars_0", 0, -50, -1).gameObject;
            button.Star1 = Build.Sprite("Star1", b, "stars_1", 0, -50, -1).gameObject;
            button.Star2 = Build.Sprite("Star2", b, "stars_2", 0, -50, -1).gameObject;
            button.Star3 = Build.Sprite("Star3", b, "stars_3", 0, -50, -1).gameObject;
            Build.Item(b, b, "PlayNow", 100, 100);
        }
        g.SetActive(false);
        return g;
    }

    static void Store(Map map, GameObject target)
    {
        var d = map.formStore = Build.Dialog("formStore");
        Build.Button("CloseStore", d, target, "CloseStore", 400, 300, 60);
        for (int i = 0; i < 5; i++)
        {
            // Rows step down 110 from 220, so the five boosters sit at 220, 110, 0, -110 and -220.
            var e = Build.Obj(Boosters[i].ToString(), d, -400, 220 - i * 110, -1);
            var buy = e.AddComponent<BuyBooster>();
            buy.BoosterType = Boosters[i];
            buy.Price = Prices[i];
            // Sprite names are left empty here.
            buy.BoosterSprite = Build.Sprite(e, "");
            Build.Item(e, e, "ShowBooster", 100, 100);
            buy.LabelPrice = Build.Text("LabelPrice", e, "", 100, 0, -1);
            buy.LabelQtde = Build.Text("LabelQtde", Build.Sprite("Badge", e, "badge", 40, 40, -1).gameObject, "", 0, 0, -1);
            // Every booster gets its own detail panel, all at the same spot in the dialog and all
            // inactive at first.
            var detail = buy.BoosterDetail = Build.Obj("BoosterDetail", d, 200, 0, -1);
            buy.BoosterSprite2 = Build.Sprite("BoosterSprite2", detail, "", 0, 150);
            buy.BoosterTitle = Build.Text("BoosterTitle", detail, "", 0, 50);
            buy.BoosterDescription = Build.Text("BoosterDescription", detail, "", 0, -20);
            // Buy goes to the booster's own row, where BuyBooster sits. While the added
            // hover-disabled item has Enabled false, the button's item takes no clicks.
            buy.btBuy = Build.Button("btBuy", detail, e, "Buy", 0, -150).gameObject.AddComponent<tk2dUIHoverDisabledItem>();
            detail.SetActive(false);
        }
    }

    [Prefab("Prefabs/Map/StarUnlock")]
    public static GameObject StarUnlock()
    {
        var g = Build.Obj("StarUnlock");
        Build.Sprite(g, "star");
        Build.Obj("Particle", g).AddComponent<ParticleSystem>();
        return g;
    }
}
