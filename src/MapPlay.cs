/*
 * Updates the play dialog on each physics step. The Play button shows only while a level button is
 * active. The star area shows either a completed mark or this chapter's stars against what the
 * next chapter needs to unlock.
 */
using UnityEngine;
using DG.Tweening;

public class MapPlay : MonoBehaviour {
    public TMPro.TextMeshPro ChapterStars;
    public GameObject ChapterCompleted;
    public GameObject btPlay;

	void Start () {
	}

    void FixedUpdate() {
        // A visible button is hidden as soon as no level is active. A hidden one pops in with a
        // 0.5 s OutBack scale from zero when a level becomes active.
        if (btPlay.gameObject.activeSelf)
            btPlay.gameObject.SetActive(LevelButton.ActiveLevelButton != null);
        else
            if (LevelButton.ActiveLevelButton != null) {
                btPlay.gameObject.SetActive(true);
                btPlay.gameObject.transform.localScale = Vector3.zero;
                btPlay.gameObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            }

        // The chapter counts as completed when the ending has been played or, below chapter 30,
        // when this chapter's stars reach the next chapter's StarsToUnlock.
        if (Main.main.player.SaveData.StoryDialogs.Cutscene_Ending || (Map.instance.ActiveChapterButton.Chapter < 30 && Main.main.player.SaveData.Chapter(Map.instance.ActiveChapterButton.Chapter + 1).ChapterButton.StarsToUnlock <= Main.main.player.SaveData.Chapter(Map.instance.ActiveChapterButton.Chapter).TotalStarsAchievedNumber())) {
            ChapterStars.transform.parent.gameObject.SetActive(false);
            ChapterCompleted.transform.gameObject.SetActive(true);
        } else
        if (Map.instance.ActiveChapterButton.Chapter < 30) {
            ChapterStars.transform.parent.gameObject.SetActive(true);
            ChapterCompleted.transform.gameObject.SetActive(false);
            // The translated "chapterstars" term is a format string filled with this chapter's
            // stars and the next chapter's requirement.
            ChapterStars.SetText(I2.Loc.LocalizationManager.GetTermTranslation("chapterstars"), Main.main.player.SaveData.Chapter(Map.instance.ActiveChapterButton.Chapter).TotalStarsAchievedNumber(), Main.main.player.SaveData.Chapter(Map.instance.ActiveChapterButton.Chapter + 1).ChapterButton.StarsToUnlock);
        } else {
            // Chapter 30 before the ending hides the counter, its parent and the completed mark.
            ChapterStars.transform.parent.gameObject.SetActive(false);
            ChapterStars.transform.parent.transform.parent.gameObject.SetActive(false);
            ChapterCompleted.transform.gameObject.SetActive(false);
        }
    }
}
