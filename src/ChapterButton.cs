/*
 * Controls one chapter node on the map. Awake caches the chapter's progress record, and Start
 * registers the button in that record and highlights it when it matches the saved active chapter.
 * If that chapter is still locked, Start steps the active chapter back by one. FixedUpdate does
 * most of the work each physics step: it toggles the lock and star count, pulses the active
 * button, and, once the previous chapter holds enough stars, plays a staged flying-star sequence
 * that finally sets Unlocked. Update scrolls the saved map offset until the active button is near
 * the center. ClickChapter opens an unlocked chapter or shows a dialog. The static ChapterButtons
 * list, kept by OnEnable and OnDisable, lets a button find its predecessor.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class ChapterButton : MonoBehaviour
{
    public int Chapter = 1;
    /// <summary>
    /// Stars the previous chapter must hold before this one unlocks.
    /// </summary>
    public int StarsToUnlock = 7;
    /// <summary>
    /// Counts flying stars that have landed during the unlock sequence, so the remaining-stars
    /// label ticks down to zero.
    /// </summary>
    public int StarsAlreadyUnlocked = 0;
    public TextMeshPro labelChapter;

    public GameObject Locked;

    public GameObject StarCount;

    public ChapterProgress ChapterProgress;

    public List<int> Levels = new List<int>();
    public TextMeshPro labelStar;
    public TextMeshPro labelStarToUnlock;
    /// <summary>
    /// Set once the unlock sequence has been scheduled, so FixedUpdate never schedules it twice.
    /// </summary>
    private bool DesbloqueandoAgora;
    private bool ShowdNeedMoreStars;
    /// <summary>
    /// The first qualifying FixedUpdate only shows the chapter-completed dialog; the star sequence
    /// starts on a later step, after that dialog is closed.
    /// </summary>
    private bool ShowdedChapterCompleted;


    public Sprite GroupCompleted;
    public Sprite GroupUnlocked;
    public Sprite LockedOff;
    private Tweener ActiveTweener;

    public Vector3 ScreenPos;
    /// <summary>
    /// Holds only enabled buttons, in enable order rather than chapter order.
    /// </summary>
    public static List<ChapterButton> ChapterButtons = new List<ChapterButton>();

    void OnEnable()
    {
        ChapterButtons.Add(this);
    }

    void OnDisable()
    {
        ChapterButtons.Remove(this);
    }

    public void Awake()
    {
        ChapterProgress = Main.main.player.SaveData.Chapter(Chapter);
    }

    void Start()
    {
        labelChapter.text = Chapter.ToString();
        name = "Chapter" + Chapter;
        // Chapter 30 is also treated as active when the saved active chapter is 31.
        if (Chapter == Main.main.player.SaveData.ActiveChapter ||
            (Chapter == 30 && Main.main.player.SaveData.ActiveChapter == 31))
            Map.instance.ActiveChapterButton = this;

        // Calls Level(1) through Level(Levels.Count) on this chapter's record and discards the
        // results; with an empty Levels list nothing is called.
        for (var i = 1; i <= Levels.Count; i++)
            Main.main.player.SaveData.Chapter(Chapter).Level(i);

        // Lets other code reach this button through the save record, as the locked branch below
        // does for the previous chapter.
        Main.main.player.SaveData.Chapter(Chapter).ChapterButton = this;

        if (Main.main.player.SaveData.ActiveChapter == Chapter)
        {
            if (ChapterProgress.Unlocked)
            {
                // ActiveLevel is 1-based: ActiveLevel 3 maps to Levels[2]. Values of 0 or below,
                // such as the -1 written by ClickChapter, leave the file name unchanged.
                if (Main.main.player.SaveData.ActiveLevel - 1 >= 0)
                    Main.main.player.SaveData.ActiveLevelFileName =
                        Levels[Main.main.player.SaveData.ActiveLevel - 1];
            }
            else
            {
                // A saved active chapter that is still locked falls back to the previous chapter.
                // The dialog names that chapter, and the highlight moves to its registered button.
                Main.main.player.SaveData.ActiveChapter--;
                Map.instance.formNeedMoreStars.GetComponent<SpeakDialog>().SetText(
                    string.Format(LocalizationManager.GetTermTranslation("needmorestars"), Chapter - 1),
                    1, SpeakDialogPerson.Freyr);
                Map.instance.ActiveChapterButton =
                    Main.main.player.SaveData.Chapter(Main.main.player.SaveData.ActiveChapter).ChapterButton;
            }
        }
    }

    void FixedUpdate()
    {
        Locked.gameObject.SetActive(!ChapterProgress.Unlocked);
        StarCount.gameObject.SetActive(ChapterProgress.Unlocked);

        // Any unlocked chapter marks the one before it as completed, on every step.
        if (Chapter > 1 && ChapterProgress.Unlocked)
            Main.main.player.SaveData.Chapter(Chapter - 1).Completed = true;

        if (Map.instance.ActiveChapterButton == this)
        {
            // The pulse tween loops forever, so it is kept in ActiveTweener and killed when the
            // highlight moves elsewhere; without the null check a new tween would stack every
            // step.
            if (ActiveTweener == null)
                ActiveTweener = transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), 1).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            if (ActiveTweener != null)
            {
                ActiveTweener.Kill();
                ActiveTweener = null;
            }
        }

        if (ChapterProgress.Unlocked)
            labelStar.text = "x " + ChapterProgress.TotalStarsAchievedNumber();
        // With StarsToUnlock at 7 this shows 7, then 6 once the first star lands, and so on down
        // to 0.
        labelStarToUnlock.text = (StarsToUnlock - StarsAlreadyUnlocked).ToString();

        // Enough stars in the previous chapter advances the saved active chapter to this one
        // before any animation; the block below also requires this.
        if (!ChapterProgress.Unlocked &&
            Main.main.player.SaveData.Chapter(Chapter - 1).TotalStarsAchievedNumber() >= StarsToUnlock)
            Main.main.player.SaveData.ActiveChapter = Chapter;

        // The sequence also waits for any map story to stop playing.
        if (!DesbloqueandoAgora && !ChapterProgress.Unlocked && Main.main.player.SaveData.ActiveChapter >= Chapter &&
            !MapStory.instance.Playing && Main.main.player.SaveData.Chapter(Chapter - 1).TotalStarsAchievedNumber() >=
            StarsToUnlock && Main.main.player.SaveData.ActiveChapter >= Chapter)
        {
            if (!ShowdedChapterCompleted)
            {
                ShowdedChapterCompleted = true;
                Map.instance.formNeedMoreStars.GetComponent<SpeakDialog>().SetText(string.Format(
                    LocalizationManager.GetTermTranslation("chaptercompleted"), Chapter - 1), 1, SpeakDialogPerson.Freyr);
                MasterAudio.PlaySound("achievement");
            }
            else if (!Map.instance.formNeedMoreStars.activeSelf)
            {
                DesbloqueandoAgora = true;
                var starCount = StarsToUnlock;
                var delay = 0f;
                ChapterButton previousButton = null;
                // If no button for the previous chapter is found, previousButton is left as the
                // last button in the list.
                for (var i = 0; i < ChapterButtons.Count; i++)
                {
                    previousButton = ChapterButtons[i];
                    if (previousButton.Chapter == Chapter - 1) break;
                }

                // Example with 7 stars: stars leave at delays 0, 0.4, up to 2.4 s. Each grows for
                // 0.5 s, shrinks for the next 0.5 s and flies for 1 s toward this button, and the
                // lock shakes as each one arrives. The delay ends at 2.8.
                for (var i = 1; i <= starCount; i++)
                {
                    var stars =
                        (GameObject) Instantiate(Resources.Load("Prefabs/Map/StarUnlock"), previousButton.transform.position,
                            Quaternion.identity);
                    // Reparenting to this button's parent puts the star in the same space as
                    // transform.localPosition, which is the target of the fly tween.
                    stars.transform.parent = transform.parent.transform;
                    stars.transform.localScale = Vector3.zero;
                    stars.GetComponentInChildren<ParticleSystem>().Play();
                    stars.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.5f).SetDelay(delay);
                    stars.transform.DOScale(Vector3.zero, 0.5f).SetDelay(delay + 0.5f);
                    stars.transform.DOLocalMove(transform.localPosition, 1).SetDelay(delay).OnComplete(() =>
                    {
                        StarsAlreadyUnlocked++;
                    });

                    Locked.transform.DOShakeScale(0.2f, 0.2f).SetDelay(1 + delay);
                    Locked.transform.DOShakeRotation(5, 0.2f).SetDelay(1 + delay);

                    MasterAudio.PlaySound("sfx-flystar", 1, null, delay);
                    delay += 0.4f;
                }

                // For 7 stars the delay becomes 3.8, and Unlock swaps the lock sprite then. The
                // delay then becomes 4.3, so the lock pops at 4.8 s and starts shrinking at 5.0 s.
                // Unlocked is set when the shrink ends at 5.2 s, the same moment the input block
                // expires.
                delay += 1;
                Locked.transform.DOShakeScale(0.2f, 0.2f).SetDelay(delay);
                Locked.transform.DOShakeRotation(5, 0.2f).SetDelay(delay);

                MasterAudio.PlaySound("sfx-unlock", 1, null, delay);
                Invoke("Unlock", delay);

                delay += 0.5f;
                Locked.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f).SetEase(Ease.OutBounce)
                    .SetDelay(0.5f + delay);
                Locked.transform.DOScale(Vector3.zero, 0.2f).SetDelay(0.2f + 0.5f + delay)
                    .OnComplete(() =>
                    {
                        // The chapter becomes unlocked only when the lock's shrink-out tween
                        // finishes, 0.9 s after the final delay value.
                        ChapterProgress.Unlocked = true;
                    });

                // Input stays blocked until that final tween ends.
                Main.main.SetBlockedUITickCount(delay + 0.9f);
            }
        }

        // Once this chapter is unlocked and nothing is blocking input, a level that is flagged for
        // an unlock animation and still locked pulls focus here, but only while the play form is
        // closed. The story then gets a chance to run, and the chapter opens only if no story
        // starts.
        if (Main.main.player.SaveData.Chapter(Chapter).Unlocked && !MapStory.instance.Playing &&
            Main.main.BlockedUITickCount <= 0)
            foreach (var lp in Main.main.player.SaveData.Chapter(Chapter).LevelProgress)
            {
                if (lp.NeedShowUnlockedAnimation && Main.main.BlockedUITickCount <= 0 && lp.Locked && !Map.instance.formPlay.activeSelf)
                {
                    Map.instance.ActiveChapterButton = this;
                    MapStory.instance.CheckStory();
                    if (!MapStory.instance.Playing)
                        Map.instance.ShowChapter(Chapter);
                }
            }
        
        // Completed takes precedence over Unlocked; a locked chapter keeps whatever sprite it
        // already has.
        if (ChapterProgress.Completed)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = GroupCompleted;
        }
        else if(ChapterProgress.Unlocked)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = GroupUnlocked;
        }
    }

    public void Update()
    {
        ScreenPos = Map.instance.GetComponent<Camera>().ScreenToViewportPoint(transform.position);
        if (Map.instance.ActiveChapterButton == this && Map.instance.NeedZoomToChapter)
        {
            ScreenPos = Map.instance.GetComponent<Camera>().ScreenToViewportPoint(transform.position);
            // While a zoom is requested for the active button, the saved map offset moves 100
            // units per second, clamped to ±275. It stops once the button's viewport x lies within
            // [-0.3, 0.3], which clears the request; at 60 fps each frame moves about 1.67 units.
            if (ScreenPos.x < -0.3)
            {
                Main.main.player.SaveData.MapOffSet =
                    Mathf.Clamp(Main.main.player.SaveData.MapOffSet + 100 * Time.deltaTime, -275, 275);
            }
            else if (ScreenPos.x > 0.3)
            {
                Main.main.player.SaveData.MapOffSet =
                    Mathf.Clamp(Main.main.player.SaveData.MapOffSet - 100 * Time.deltaTime, -275, 275);
            }
            else
                Map.instance.NeedZoomToChapter = false;
        }
    }

    public void Unlock()
    {
        Locked.GetComponent<SpriteRenderer>().sprite = LockedOff;
    }

    public void ClickChapter()
    {
        // Clicks are ignored while an animation is blocking input.
        if (Main.main.BlockedUITickCount > 0)
            return;

        if (Main.main.player.SaveData.Chapter(Chapter).Unlocked)
        {
            Map.instance.ActiveChapterButton = this;
            LevelButton.ActiveLevelButton = null;

            // Switching chapters resets ActiveLevel to -1, so no level button in the new chapter
            // matches it.
            if (Main.main.player.SaveData.ActiveChapter != Chapter)
                Main.main.player.SaveData.ActiveLevel = -1;

            Map.instance.ShowChapter(Chapter);
        }
        else
        {
            // Clicking a locked chapter sets the tutorialbooster story flag and shows a dialog
            // naming the previous chapter. Setting Playing also holds back FixedUpdate's unlock
            // sequence and level checks until the story ends.
            Main.main.player.SaveData.StoryDialogs.tutorialbooster = true;
            MapStory.instance.formDialog.SetText(string.Format(
                LocalizationManager.GetTermTranslation("needcompletechapter"), Chapter - 1), 0, SpeakDialogPerson.Elof);
            MapStory.instance.Playing = true;
        }
    }
}
