/*
 * Runs the chapter map scene. Each frame it copies save data into the scene: the scroll offset
 * into the background and water, coins into the gold label, and the active chapter into the
 * chapter label. It also starts the ending cutscene once the active chapter passes 30. Play and
 * ShowChapter open the play dialog for ActiveChapterButton, pick one of four level layouts by the
 * chapter's level count, and bind each shown LevelButton to its chapter, progress and level file.
 * MapPlay and MapStory read Map.instance, and MapStory also reads and sets Saindo.
 */
using UnityEngine;
using DG.Tweening;

public class Map : MonoBehaviour {
    public static Map instance;
    public GameObject formPlay;
    public GameObject formStore;
    public LevelButton Level1;
    public LevelButton Level2;
    public LevelButton Level3;
    public LevelButton Level4;
    public LevelButton Level5;
    public LevelButton Level6;
    public GameObject Levels3;
    public GameObject Levels4;
    public GameObject Levels5;
    public GameObject Levels6;
    public TMPro.TextMeshPro labelYourGold;
    public TMPro.TextMeshPro labelPlayChapter;
    public TMPro.TextMeshPro labelChapter;
    public GameObject Background;
    public GameObject Water;
    public ChapterButton ActiveChapterButton;
    public GameObject formNeedMoreStars;
    public bool NeedZoomToChapter;
    /// <summary>
    /// Set true when the map leaves for a cutscene, either here or from MapStory. CheckStory
    /// returns early while it is set, so no dialog starts during the load. Start clears it each
    /// time the map is entered.
    /// </summary>
    public bool Saindo;

    private void Awake() {
        // MapStory.Awake and MapPlay reach the map only through this static reference, so it must
        // be assigned before they use it.
        Map.instance = this;
    }
    void Start () {
        Saindo = false;
        // Chapter 1 level 1 is unlocked on every entry to the map, so a fresh save always has a
        // level to play.
        Main.main.player.SaveData.Chapter(1).Level(1).Locked = false;
    }


    public void OnEnable() {
    }

    void FixedUpdate() {
        labelChapter.gameObject.SetActive(!Main.main.player.SaveData.StoryDialogs.Cutscene_Ending);
        // The translated "chapter" term is used as a TextMeshPro format string, with the chapter
        // number as its argument.
        labelChapter.SetText(I2.Loc.LocalizationManager.GetTermTranslation("chapter"), Main.main.player.SaveData.ActiveChapter);
        // Passing chapter 30 means the game is finished. The ending flag is set and saved before
        // the load, so the next step does not trigger it again; Saindo keeps MapStory's
        // "gamecompleted" line for the map after the cutscene.
        if (Main.main.player.SaveData.ActiveChapter > 30 && !Main.main.player.SaveData.StoryDialogs.Cutscene_Ending) {
            Main.main.player.SaveData.ActiveChapter = 30;
            Main.main.player.SaveData.Chapter(30).Completed = true;
            Main.main.player.SaveData.StoryDialogs.Cutscene_Ending = true;
            Main.main.Save();
            Saindo = true;
            Loading.instance.LoadLevel("cutscene_end", LoadingStyle.ScreenLoading);
        }
    }

    void Update () {
        // MapScroll changes MapOffSet, and the background's x follows it directly.
        Background.transform.position = new Vector3(Main.main.player.SaveData.MapOffSet, 0, Background.transform.position.z); 
        // The water moves at one sixteenth of the background's x. For example, an offset of 160
        // places the water at 10.
        Water.transform.position = new Vector3(Background.transform.position.x/16,Water.transform.position.y, Water.transform.position.z); 
        labelYourGold.text = Main.main.player.SaveData.Coin.ToString();
    }

    public void MainMenu() {
        Loading.instance.LoadLevel("mainmenu", LoadingStyle.ScreenLoading);
    }

    public void Play() {
        // This clamps the saved chapter, but the dialog opens for ActiveChapterButton.Chapter, not
        // for ActiveChapter.
        if (Main.main.player.SaveData.ActiveChapter > 30)
            Main.main.player.SaveData.ActiveChapter = 30;
        this.ShowChapter(ActiveChapterButton.Chapter);
    }

    public void ShowChapter(int Chapter) {
        // Only the number shown and handed to the buttons is capped. ActiveChapterButton still
        // supplies the level files and the progress.
        if (Chapter > 30)
            Chapter = 30;

        Levels3.gameObject.SetActive(false);
        Levels4.gameObject.SetActive(false);
        Levels5.gameObject.SetActive(false);
        Levels6.gameObject.SetActive(false);

        GameObject obj;
        // Six, five and four level files have their own layouts. Any other count, including fewer
        // than three, falls back to Levels3.
        if (ActiveChapterButton.Levels.Count == 6) obj = Levels6;
        else if (ActiveChapterButton.Levels.Count == 5) obj = Levels5;
        else if (ActiveChapterButton.Levels.Count == 4) obj = Levels4;
        else obj = Levels3;

        obj.gameObject.SetActive(true);

        // A layout that lacks a child leaves that field as it was. For example, after Levels3 the
        // Level4 to Level6 fields still hold buttons from an earlier layout.
        if (obj.transform.FindChild("Level1"))
            Level1 = obj.transform.FindChild("Level1").GetComponent<LevelButton>();
        if (obj.transform.FindChild("Level2"))
            Level2 = obj.transform.FindChild("Level2").GetComponent<LevelButton>();
        if (obj.transform.FindChild("Level3"))
            Level3 = obj.transform.FindChild("Level3").GetComponent<LevelButton>();
        if (obj.transform.FindChild("Level4"))
            Level4 = obj.transform.FindChild("Level4").GetComponent<LevelButton>();
        if (obj.transform.FindChild("Level5"))
            Level5 = obj.transform.FindChild("Level5").GetComponent<LevelButton>();
        if (obj.transform.FindChild("Level6"))
            Level6 = obj.transform.FindChild("Level6").GetComponent<LevelButton>();
        
        // All six referenced buttons are hidden, including any left from an earlier layout, so
        // only the ones filled in below are visible.
        if (Level1)
            Level1.gameObject.SetActive(false);
        if (Level2)
            Level2.gameObject.SetActive(false);
        if (Level3)
            Level3.gameObject.SetActive(false);
        if (Level4)
            Level4.gameObject.SetActive(false);
        if (Level5)
            Level5.gameObject.SetActive(false);
        if (Level6)
            Level6.gameObject.SetActive(false);

        labelPlayChapter.SetText(I2.Loc.LocalizationManager.GetTermTranslation("chapter"), Chapter);

        // Button n is shown only when the chapter has at least n level files. It takes file index
        // n-1 and Level(n), which counts from 1. With four files, Level1 to Level4 are filled and
        // Level5 and Level6 stay hidden.
        if (ActiveChapterButton.Levels.Count >= 1) {
            Level1.gameObject.SetActive(true);
            Level1.Chapter = Chapter;
            Level1.LevelProgress = ActiveChapterButton.ChapterProgress.Level(1);
            Level1.LevelFileName = ActiveChapterButton.Levels[0];
        }
        if (ActiveChapterButton.Levels.Count >= 2) {
            Level2.gameObject.SetActive(true);
            Level2.Chapter = Chapter;
            Level2.LevelProgress = ActiveChapterButton.ChapterProgress.Level(2);
            Level2.LevelFileName = ActiveChapterButton.Levels[1];
        }
        if (ActiveChapterButton.Levels.Count >= 3) {
            Level3.gameObject.SetActive(true);
            Level3.Chapter = Chapter;
            Level3.LevelProgress = ActiveChapterButton.ChapterProgress.Level(3);
            Level3.LevelFileName = ActiveChapterButton.Levels[2];
        }
        if (ActiveChapterButton.Levels.Count >= 4) {
            Level4.gameObject.SetActive(true);
            Level4.Chapter = Chapter;
            Level4.LevelProgress = ActiveChapterButton.ChapterProgress.Level(4);
            Level4.LevelFileName = ActiveChapterButton.Levels[3];
        }
        if (ActiveChapterButton.Levels.Count >= 5) {
            Level5.gameObject.SetActive(true);
            Level5.Chapter = Chapter;
            Level5.LevelProgress = ActiveChapterButton.ChapterProgress.Level(5);
            Level5.LevelFileName = ActiveChapterButton.Levels[4];
        }
        if (ActiveChapterButton.Levels.Count >= 6) {
            Level6.gameObject.SetActive(true);
            Level6.Chapter = Chapter;
            Level6.LevelProgress = ActiveChapterButton.ChapterProgress.Level(6);
            Level6.LevelFileName = ActiveChapterButton.Levels[5];
        }

        Utils.ShowDialog(formPlay,0,1, true);
    }

    public void Store() {
        Utils.ShowDialog(formStore, 0, 1, true);
    }

    public void ClosePlay() {
        Utils.CloseDialog(formPlay, 0);
    }

    public void CloseStore() {
        Utils.CloseDialog(formStore, 0);
    }

    public void CloseMoreStars() {
        Utils.CloseDialog(formNeedMoreStars, 0);
    }

    public void PlayActiveLevel() {
        // Plays the level whose button is active. MapPlay keeps the Play button hidden while
        // LevelButton.ActiveLevelButton is null.
        LevelButton.ActiveLevelButton.PlayNow();
    }



}
