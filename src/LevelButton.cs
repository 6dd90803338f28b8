/*
 * Shows one level on the chapter map and polls its LevelProgress every frame. It drives the
 * highlight sprite and pulse for the saved active level, the lock overlay, one of four star
 * markers, and a one-time unlock animation. The static ActiveLevelButton goes to the button
 * matching the active chapter and level. PlayNow records the level as active, saves and loads the
 * level scene.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    /// <summary>
    /// Cleared by ChapterButton.ClickChapter and reassigned in Update by the button whose chapter
    /// and level match.
    /// </summary>
    public static LevelButton ActiveLevelButton = null;

    public int Chapter;
    public int Level;
    public int LevelFileName;
    public GameObject Locked;
    public TMPro.TextMeshPro labelLevel;

    public LevelProgress LevelProgress;

    public GameObject Star0;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;

    public SpriteRenderer Sprite;
    public Sprite SpriteLevel;
    public Sprite SpriteLevelYellow;
    private Tweener ActiveTweener;

    private void Start()
    {
    }

    private void Update()
    {
        if (ActiveLevelButton == this)
            Sprite.sprite = SpriteLevelYellow;
        else
            Sprite.sprite = SpriteLevel;

        if (Map.instance.ActiveChapterButton != null && Map.instance.ActiveChapterButton.Chapter == Chapter &&
            Main.main.player.SaveData.ActiveLevel == Level)
        {
            ActiveLevelButton = this;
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

        labelLevel.text = LevelProgress.level.ToString();

        Locked.gameObject.SetActive(LevelProgress.Locked);

        // A newly unlocked level with no stars pops Star0 in from zero scale instead of showing it
        // at once. The check must run before the next line, which would otherwise activate Star0
        // first.
        if (!this.Star0.gameObject.activeSelf && !this.LevelProgress.Locked && this.LevelProgress.Stars == 0)
        {
            Star0.gameObject.SetActive(true);
            Star0.gameObject.transform.localScale = Vector3.zero;
            Star0.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        }

        Star0.gameObject.SetActive(!LevelProgress.Locked && LevelProgress.Stars == 0);
        Star1.gameObject.SetActive(!LevelProgress.Locked && LevelProgress.Stars == 1);
        Star2.gameObject.SetActive(!LevelProgress.Locked && LevelProgress.Stars == 2);
        Star3.gameObject.SetActive(!LevelProgress.Locked && LevelProgress.Stars == 3);

        // The lock animation starts only when no other UI block is running;
        // LevelButtonCover.HideCover later clears Locked through UnlockingNow.
        if (LevelProgress.NeedShowUnlockedAnimation && Main.main.BlockedUITickCount <= 0 && LevelProgress.Locked)
        {
            LevelButtonCover.UnlockingNow = this;
            Locked.GetComponent<Animator>().enabled = true;
            Locked.GetComponent<Animator>().SetBool("Play", true);
            LevelProgress.NeedShowUnlockedAnimation = false;
            MasterAudio.PlaySound("sfx-unlocklevel");
            // Other unlocks wait until this cover's one-second animation has called HideCover.
            Main.main.SetBlockedUITickCount(1f);

            // The level being unlocked becomes the active one, so it takes the highlight on the
            // next frame.
            Main.main.player.SaveData.ActiveLevel = Level;
        }
    }

    public void PlayNow()
    {
        Map.instance.Saindo = true;
        if (!LevelProgress.Locked)
        {
            LevelProgress.Played = true;
            Main.main.player.SaveData.ActiveLevelFileName = LevelFileName;
            Main.main.player.SaveData.ActiveChapter = Chapter;
            // ActiveLevel takes the progress record's level number, the same value shown on
            // labelLevel.
            Main.main.player.SaveData.ActiveLevel = LevelProgress.level;

            Main.main.Save();

            Loading.instance.LoadLevel("level", LoadingStyle.ScreenLoading);
        }
        else
        {
            // A locked level only plays an error sound, though Saindo has already been set above.
            MasterAudio.PlaySound("sfx_wrong");
        }
    }
}
