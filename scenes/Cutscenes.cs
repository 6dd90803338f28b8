// Scenes intro, cutscene_conflict, cutscene_middle, cutscene_end and credits.
using TMPro;
using UnityEngine;

public static class Cutscenes
{
    /// <summary>
    /// Captions sit low on screen (y -400), in front of the pictures (z -10), and start inactive.
    /// </summary>
    static TextMeshPro Label(string name, GameObject parent, string text)
    {
        var label = Build.Text(name, parent, text, 0, -400, -10);
        label.gameObject.SetActive(false);
        return label;
    }

    static GameObject Skip(GameObject parent)
    {
        // The skip button sits bottom-right and sends GoToMap to the cutscene's own root object.
        return Build.Button("btSkip", parent, parent, "GoToMap", 850, -480, 150, 60).gameObject;
    }

    [Scene("intro")]
    public static void IntroScene()
    {
        Build.MainObject();
        Build.CameraAndUI();
        var g = Build.Obj("Intro");
        var intro = g.AddComponent<Intro>();
        intro.Intro1_1 = Build.Sprite("Intro1_1", g, "intro1_1").gameObject;
        intro.Intro1_2 = Build.Obj("Intro1_2", g, 0, 0, -1);
        // Four Unity sprites under Intro1_2, named sp1 to sp4; Picture gives each the sprite
        // "intro1_2_" plus that name, e.g. "intro1_2_sp3".
        intro.sp1Intro1_2 = Picture("sp1", intro.Intro1_2);
        intro.sp2Intro1_2 = Picture("sp2", intro.Intro1_2);
        intro.sp3Intro1_2 = Picture("sp3", intro.Intro1_2);
        intro.sp4Intro1_2 = Picture("sp4", intro.Intro1_2);
        intro.labelIntro1_1 = Label("labelIntro1_1", g, "Long ago, the kingdom of the north lived in peace among its snowy hills.");
        intro.labelIntro1_2 = Label("labelIntro1_2", g, "Then the cards were scattered, and only a patient player can gather them again.");
        intro.Black = Build.Black(g);
        intro.btSkip = Skip(g);
    }

    /// <summary>
    /// Uses a plain SpriteRenderer, not a tk2d sprite, so the Intro component gets Unity sprites
    /// for these four fields.
    /// </summary>
    static SpriteRenderer Picture(string name, GameObject parent)
    {
        var s = Build.Obj(name, parent).AddComponent<SpriteRenderer>();
        s.sprite = new Sprite("intro1_2_" + name);
        return s;
    }

    /// <summary>
    /// Shared by the conflict, middle and end scenes and the credits: each one is a
    /// Cutscene_Conflict with one picture, one caption, a skip button and the name of the scene
    /// that follows.
    /// </summary>
    static void Cutscene(string picture, string text, string next)
    {
        Build.MainObject();
        Build.CameraAndUI();
        var g = Build.Obj("Cutscene");
        var cutscene = g.AddComponent<Cutscene_Conflict>();
        cutscene.Intro1_1 = Build.Sprite("Intro1_1", g, picture).gameObject;
        cutscene.labelIntro1_1 = Label("labelIntro1_1", g, text);
        cutscene.Black = Build.Black(g);
        cutscene.btSkip = Skip(g);
        cutscene.NextScene = next;
    }

    [Scene("cutscene_conflict")]
    public static void Conflict() { Cutscene("cutscene_conflict", "The rival court has come to claim the cards.", "level"); }

    [Scene("cutscene_middle")]
    public static void Middle() { Cutscene("cutscene_middle", "Half of the kingdom is free again; the hardest part lies ahead.", "level"); }

    /// <summary>
    /// Unlike the other two cutscenes, the ending leads to "map" rather than back to "level".
    /// </summary>
    [Scene("cutscene_end")]
    public static void End() { Cutscene("cutscene_end", "Every card is home, and the kingdom celebrates.", "map"); }

    /// <summary>The credits go back to the scene the player came from.</summary>
    [Scene("credits")]
    public static void Credits() { Cutscene("credits", "Thanks for playing! Game design, art, music and code by the team.", Loading.LasttLevelLoaded); }
}
