// Scene level: the card board, the HUD with the combo multiplier and the boosters, the level menu,
// the results dialog, the tutorial dialog and the pool "level"; and the prefabs the level loads.
using PathologicalGames;
using TMPro;
using UnityEngine;

public static class LevelScene
{
    /// <summary>
    /// The order sets the HUD order from left to right; the loop that places them counts to five on
    /// its own, so this array needs at least five entries.
    /// </summary>
    static readonly BoosterType[] Boosters = { BoosterType.Shovel, BoosterType.Magnet, BoosterType.MagicBean, BoosterType.Lens, BoosterType.ExtraCards };

    [Scene("level")]
    public static void Build_()
    {
        Build.MainObject();
        Build.CameraAndUI();

        // A play-mode board, not kept in a local, unlike the editor scene's board.
        Build.Board(false);

        var g = Build.Obj("Level");
        var level = g.AddComponent<Level>();
        // The top HUD sits at y 480 and the bottom HUD at y -480, both at z -20, in front of the
        // board.
        level.hud_up = Build.Obj("hud_up", null, 0, 480, -20);
        level.lbLevel = Build.Text("lbLevel", level.hud_up, "", 0, 0);
        level.CoinGameObject = Build.Sprite("CoinGameObject", level.hud_up, "coin", -800, 0).gameObject;
        level.levelCoin = Build.Text("levelCoin", level.CoinGameObject, "", 60, 0);
        Build.Button("Menu", level.hud_up, g, "Menu", 850, 0, 120);
        level.HudCombo = Build.Obj("HudCombo", level.hud_up, -450, -20);
        Multiplier(level.HudCombo);

        level.hud_lower = Build.Obj("hud_lower", null, 0, -480, -20);
        level.btEndTurn = Build.Button("btEndTurn", level.hud_lower, g, "EndTurn", -550, 90, 160).gameObject;
        level.btEndCombo = Build.Button("btEndCombo", level.hud_lower, g, "EndCombo", 350, 90, 160).gameObject;
        level.btUndo = Build.Button("btUndo", level.hud_lower, g, "Undo", -420, 90, 100).gameObject;
        level.labelUndoAvailable = Build.Text("labelUndoAvailable", level.btUndo, "", 0, 0, -1);
        level.btEditor = Build.Button("btEditor", level.hud_lower, g, "Editor", -850, 0, 120).gameObject;
        // Booster i sits at x 520 + 95 × i: Shovel at 520, Magnet 615, MagicBean 710, Lens 805 and
        // ExtraCards 900.
        for (int i = 0; i < 5; i++) Booster(level.hud_lower, Boosters[i], 520 + i * 95);
        // The combo label has no parent and sits at z -60, in front of the HUD; it starts hidden.
        level.LabelCombo = Build.Sprite("LabelCombo", null, "combo", 0, 150, -60).gameObject;
        level.LabelCombo.SetActive(false);

        level.BoosterInfo = Build.Sprite("BoosterInfo", level.hud_up, "info_banner", 0, -40, -5).gameObject;
        level.BoosterInfoLabel = Build.Text("BoosterInfoLabel", level.BoosterInfo, "", 0, 0, -1);
        level.LensUsing = Build.Sprite("LensUsing", null, "lens", -250, -250, -60).gameObject;
        level.MagnetUsing = Build.Sprite("MagnetUsing", null, "magnet", 0, 0, -120).gameObject;
        level.Bean1Using = Build.Sprite("Bean1Using", null, "bean", 0, 0, -120).gameObject;
        level.Bean2Using = Build.Sprite("Bean2Using", null, "bean", 0, 0, -120).gameObject;
        level.Bean3Using = Build.Sprite("Bean3Using", null, "bean", 0, 0, -120).gameObject;
        // The lens, magnet and three bean sprites start hidden; the beans share one sprite name
        // and differ only by object name.
        foreach (var o in new[] { level.LensUsing, level.MagnetUsing, level.Bean1Using, level.Bean2Using, level.Bean3Using }) o.SetActive(false);

        // The menu's three buttons all send to the Level object: Map, Options and CloseMenu.
        level.formMenu = Build.Dialog("formMenu");
        Build.Button("Map", level.formMenu, g, "Map", 0, 100);
        Build.Button("Options", level.formMenu, g, "Options", 0, 0);
        Build.Button("CloseMenu", level.formMenu, g, "CloseMenu", 0, -100);

        Results(level, g);

        var story = Build.Obj("LevelStory").AddComponent<LevelStory>();
        // Clicks anywhere on the story dialog send HideOrNext to LevelStory.
        story.formDialog = Build.Speak("formDialog", null, story.gameObject, "HideOrNext");
        var help = Build.Toggle("btShowHelp", story.formDialog.gameObject, story.gameObject, "ShowHelp", 700, -450);
        story.formDialog.btShowHelp = help.gameObject;
        // Toggle placed the help button at z -1, level with the speech bubble and behind the
        // portraits at -2; moving it to -10 puts it in front of both.
        help.transform.localPosition = new Vector3(700, -450, -10);

        Pool();
    }

    /// <summary>
    /// Three ring sprites share z -1 at the ring's centre; the current multiplier label sits in
    /// front at -2 and the combo label behind at 3. The glow particle starts inactive.
    /// </summary>
    static void Multiplier(GameObject hud)
    {
        var m = hud.AddComponent<Multiplier>();
        m.labelCombo = Build.Text("labelCombo", hud, "", 88, 10, 3);
        m.labelCurrentMultiplier = Build.Text("labelCurrentMultiplier", hud, "", 0, 0, -2);
        m.fillBarGlow = Build.Obj("fillBarGlow", hud, 0, 0, -1).AddComponent<tk2dClippedSprite>();
        m.fillBarGlow.SetSprite("ring_glow");
        m.fillCircleBar = Build.Obj("fillCircleBar", hud, 0, 0, -1).AddComponent<tk2dRadialSprite>();
        m.fillCircleBar.SetSprite("ring");
        m.fillCircleBarAdditive = Build.Obj("fillCircleBarAdditive", hud, 0, 0, -1).AddComponent<tk2dRadialSprite>();
        m.fillCircleBarAdditive.SetSprite("ring_additive");
        m.GlowParticle = Build.Obj("GlowParticle", hud).AddComponent<ParticleSystem>();
        m.GlowParticle.gameObject.SetActive(false);
    }

    static void Booster(GameObject hud, BoosterType type, float x)
    {
        // The object takes the enum's name, e.g. "Shovel". Its own sprite starts with an empty
        // name.
        var g = Build.Obj(type.ToString(), hud, x, 0, -1);
        var b = g.AddComponent<LevelBooster>();
        b.BoosterType = type;
        b.BoosterSprite = Build.Sprite(g, "");
        b.Glow = Build.Sprite("Glow", g, "booster_glow", 0, 0, 1);
        // The count label rides on a badge placed at (30, 30), up and right of the icon's centre.
        b.BoosterQtdeLabel = Build.Text("BoosterQtdeLabel", Build.Sprite("Badge", g, "badge", 30, 30, -1).gameObject, "", 0, 0, -1);
        // Clicks send UseBooster to the booster's own object.
        Build.Item(g, g, "UseBooster", 80, 80);
    }

    static void Results(Level level, GameObject g)
    {
        var d = Build.Dialog("dialogLevelCompleted");
        var r = level.dialogLevelCompleted = d.AddComponent<formLevelCompleted>();
        r.TitleText = Build.Text("TitleText", Build.Sprite("Title", d, "title_banner", 0, 330, -1).gameObject, "", 0, 0, -1);
        r.Star1 = Build.Sprite("Star1", d, "star", -120, 220, -1).gameObject;
        r.Star2 = Build.Sprite("Star2", d, "star", 0, 240, -1).gameObject;
        r.Star3 = Build.Sprite("Star3", d, "star", 120, 220, -1).gameObject;
        r.CardsLeftValue = Build.Text("CardsLeftValue", d, "", 150, 120, -1);
        r.LevelGoldValue = Build.Text("LevelGoldValue", d, "", 150, 60, -1);
        r.ComboMultiplierValue = Build.Text("ComboMultiplierValue", d, "", 150, 0, -1);
        r.TotalLine = Build.Sprite("TotalLine", d, "line", 0, -40, -1).gameObject;
        // The total line and the continue button start at zero scale, so they are invisible until
        // something scales them up.
        r.TotalLine.transform.localScale = Vector3.zero;
        r.TotalGoldValue = Build.Text("TotalGoldValue", d, "", 150, -80, -1);
        r.TimeBonusValue = Build.Text("TimeBonusValue", d, "", 150, -140, -1);
        r.PerfectBonusValue = Build.Text("PerfectBonusValue", d, "", 150, -200, -1);
        r.TotalGoldLevel = Build.Text("TotalGoldLevel", d, "", 150, -270, -1);
        // The dialog reuses the HUD's coin label rather than its own.
        r.HudGold = level.levelCoin;
        r.btContinue = Build.Button("btContinue", d, g, "Map", 0, -360).gameObject;
        r.btContinue.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Registers seven prefabs in a SpawnPool named "level": a coin-bonus text, a coin, the hammer
    /// and four particle effects. Each entry is a factory passed to Engine.Asset.
    /// </summary>
    static void Pool()
    {
        var pool = Build.Obj("PoolLevel").AddComponent<SpawnPool>();
        pool.poolName = "level";
        pool.prefabs.Add(Engine.Asset(() =>
        {
            var t = Build.Obj("CoinBonusText", null, 0, 0, -200);
            t.AddComponent<CoinBonusText>().text = t.AddComponent<TextMeshPro>();
            return t;
        }));
        pool.prefabs.Add(Engine.Asset(() =>
        {
            var c = Build.Sprite("CoinBonus", null, "coin", 0, 0, -200).gameObject;
            c.AddComponent<CoinBonus>();
            return c;
        }));
        pool.prefabs.Add(Engine.Asset(() =>
        {
            var h = Build.Obj("HammerUse", null, 0, 0, -150);
            var hammer = h.AddComponent<Hammer>();
            hammer.spriteLaco = Build.Sprite("spriteLaco", h, "laco");
            hammer.spriteHammer = Build.Sprite("spriteHammer", h, "hammer", 0, 0, -1);
            return h;
        }));
        foreach (var effect in new[] { "ice_break", "ice_dust", "rock_dust", "rock_break" })
            pool.prefabs.Add(Engine.Asset(() =>
            {
                var e = Build.Obj(effect, null, 0, 0, -100);
                e.AddComponent<ParticleSystem>();
                return e;
            }));
    }

    /// <summary>
    /// A card is tagged "Card", and its item sends Click, CardDown and CardRelease to the card's
    /// own object; the drag-grid component shares that same item.
    /// </summary>
    [Prefab("prefabs/CardBoard/Card")]
    public static GameObject Card()
    {
        var g = Build.Obj("Card");
        g.tag = "Card";
        var card = g.AddComponent<Card>();
        var item = Build.Item(g, g, "Click", 100, 140);
        // Build.Item made the collider 10 deep; this deepens it to 100 while keeping the 100 by
        // 140 face.
        g.GetComponent<BoxCollider>().size = new Vector3(100, 140, 100);
        item.SendMessageOnDownMethodName = "CardDown";
        item.SendMessageOnReleaseMethodName = "CardRelease";
        g.AddComponent<tk2dUIDragItemGrid>().uiItem = item;

        card.Base = Build.Obj("Base", g);
        card.frontSprite = Build.Sprite(card.Base, "");
        // The Base collider is created disabled.
        Build.Box(card.Base, 90, 90, 100).enabled = false;
        // The back is turned 180 degrees about Y, so it faces away from the front sprite and shows
        // when Base is flipped.
        Build.Sprite("Back", card.Base, "card_back").transform.localEulerAngles = new Vector3(0, 180, 0);
        card.Selection = Build.Sprite("Selection", g, "selection", 0, 0, -1).gameObject;
        card.RedSelection = Build.Sprite("RedSelection", g, "red_selection", 0, 0, -1).gameObject;
        card.ObstacleSprite = Build.Sprite("ObstacleSprite", g, "", 0, 0, -2);
        var anim = Build.Obj("ObstacleSpriteAnimation", g, 0, 0, -2);
        Build.Sprite(anim, "");
        card.ObstacleSpriteAnimation = anim.AddComponent<tk2dSpriteAnimator>();
        // The obstacle animator knows only two clip names, iceform and rockform, with no frames.
        card.ObstacleSpriteAnimation.clips = new[] { new tk2dSpriteAnimationClip { name = "iceform" }, new tk2dSpriteAnimationClip { name = "rockform" } };
        card.Glow = Build.Sprite("Glow", g, "glow", 0, 0, 1).gameObject;
        card.LabelZ = Build.Text("LabelZ", g, "", -30, 50, -3);
        card.LabelFixedCard = Build.Text("LabelFixedCard", g, "F", 30, 50, -3);
        // All overlays start hidden: selections, obstacle sprites, glow and both labels ("F" marks
        // a fixed card).
        foreach (var o in new[] { card.Selection, card.RedSelection, card.ObstacleSprite.gameObject, anim, card.Glow, card.LabelZ.gameObject, card.LabelFixedCard.gameObject })
            o.SetActive(false);
        return g;
    }

    [Prefab("Prefabs/CardExplode")]
    public static GameObject CardExplode()
    {
        // The explosion sits at z -60, level with the combo label.
        var g = Build.Obj("CardExplode", null, 0, 0, -60);
        var e = g.AddComponent<CardExplode>();
        e.Sprite = Build.Obj("Sprite", g).AddComponent<tk2dClippedSprite>();
        e.Particle = Build.Obj("Particle", g).AddComponent<ParticleSystem>();
        e.Lightning = Build.Sprite("Lightning", g, "lightning", 0, 0, -1).gameObject;
        return g;
    }

    /// <summary>
    /// Eight background prefabs, bk1 to bk8, all made by Background below.
    /// </summary>
    [Prefab("Prefabs/Backgrounds/bk1")] public static GameObject Bk1() { return Background(1); }
    [Prefab("Prefabs/Backgrounds/bk2")] public static GameObject Bk2() { return Background(2); }
    [Prefab("Prefabs/Backgrounds/bk3")] public static GameObject Bk3() { return Background(3); }
    [Prefab("Prefabs/Backgrounds/bk4")] public static GameObject Bk4() { return Background(4); }
    [Prefab("Prefabs/Backgrounds/bk5")] public static GameObject Bk5() { return Background(5); }
    [Prefab("Prefabs/Backgrounds/bk6")] public static GameObject Bk6() { return Background(6); }
    [Prefab("Prefabs/Backgrounds/bk7")] public static GameObject Bk7() { return Background(7); }
    [Prefab("Prefabs/Backgrounds/bk8")] public static GameObject Bk8() { return Background(8); }

    /// <summary>
    /// For n = 3 it builds an unparented object "bk3" at the origin, showing sprite "bk3".
    /// </summary>
    static GameObject Background(int n)
    {
        return Build.Sprite("bk" + n, null, "bk" + n).gameObject;
    }
}
