/*
 * Plays the map's story. CheckStory runs in Awake and on every physics step, and either loads a
 * cutscene scene or opens the next unseen line in formDialog, chosen from save data such as the
 * active level file number and coins. Each line is guarded by its own flag in StoryDialogs, and
 * some lines queue follow-up lines in NextDialogs. HideOrNext closes the dialog on a tap and
 * schedules ShowNextDialog while the queue has entries. Playing stops CheckStory from starting
 * anything while a sequence is still running, and Map.Saindo stops it while the scene is being
 * left.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapStory : MonoBehaviour {
    public SpeakDialog formDialog;
    public static MapStory instance;
    /// <summary>
    /// Lines waiting to follow the one on screen, each a term and a speaker. ShowNextDialog takes
    /// them from the front, so they play in the order they were added.
    /// </summary>
    public List<NextDialog> NextDialogs = new List<NextDialog>();
	/// <summary>
	/// True from the moment a line or cutscene starts until HideOrNext closes the last queued line.
	/// CheckStory does nothing while it is set.
	/// </summary>
	public bool Playing;

    /// <summary>
    /// Seconds the dialog has been open, counted in fixed steps and reset to 0 whenever the dialog
    /// is hidden. HideOrNext ignores taps until it reaches 2.
    /// </summary>
    public float PlayingTime;
    float TutorialTickCount;

    public void Awake() {
        instance = this;
        // Checking in Awake lets the first line or cutscene start before the first physics step.
        // CheckStory reads Map.instance, so Map must have set it by then.
        this.CheckStory();
    }

    void Start() {
        
    }

    void FixedUpdate() {
        // Runs every physics step. The flags and Playing keep it from repeating a line or
        // overlapping a sequence.
        this.CheckStory();
    }

    public void CheckStory() {
        // This count comes before the early returns, so the two-second tap delay keeps running
        // while Playing is true.
        if (formDialog.gameObject.activeSelf)
            PlayingTime += Time.fixedDeltaTime;
        else
            PlayingTime = 0;

        // Both checks come before the cutscenes, so a second scene load cannot start while one is
        // already under way.
        if (Map.instance.Saindo || Playing)
            return;

        #region InGameStory
        // This is an exact match: the conflict cutscene plays only while the active level file is
        // 67. It runs even if a dialog is open, because the open-dialog check comes after it.
        // Setting Playing and Saindo stops every later pass in this scene.
        if (Main.main.player.SaveData.ActiveLevelFileName == 67 && !Main.main.player.SaveData.StoryDialogs.Cutscene_Conflict) {
            Main.main.player.SaveData.StoryDialogs.Cutscene_Conflict = true;
            Playing = true;
            Map.instance.Saindo = true;
            Loading.instance.LoadLevel("cutscene_conflict", LoadingStyle.ScreenLoading);
            return;
        }
        // Same pattern as the conflict cutscene, at exactly level file 95.
        if (Main.main.player.SaveData.ActiveLevelFileName == 95 && !Main.main.player.SaveData.StoryDialogs.Cutscene_Middle) {
            Main.main.player.SaveData.StoryDialogs.Cutscene_Middle = true;
            Map.instance.Saindo = true;
            Playing = true;
            Loading.instance.LoadLevel("cutscene_middle", LoadingStyle.ScreenLoading);
            return;
        }

        #endregion

        // No new line starts while formDialog is still active, so lines never overlap.
        if (formDialog.gameObject.activeSelf)
            return;


        #region Chapter1
        // Every block that follows sets its flag before showing its text, so each line is shown
        // only once. Only the first block that qualifies shows its text in a pass; the others
        // wait until that dialog and its queued lines are closed.
        if (Main.main.player.SaveData.StoryDialogs.story1 == false) {
            // This first line shows on the first map visit, whatever the player's progress.
            Main.main.player.SaveData.StoryDialogs.story1 = true;
            formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story1"), 0.5f, SpeakDialogPerson.Elof);
            Playing = true;
            return;
        }
        // This tip is gated by coins rather than level and is checked second. With 500 or more
        // coins it therefore comes before any line from story3 onward.
        if (Main.main.player.SaveData.Coin >= 500) {
            if (Main.main.player.SaveData.StoryDialogs.tutorialbooster == false) {
                Main.main.player.SaveData.StoryDialogs.tutorialbooster = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("tutorialbooster"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        // From here the blocks are ordered by rising level-file threshold. For example, after a
        // jump from 2 to 10 with all flags clear, story3, story5, story7 and story9 appear one per
        // pass in that order. Each waits for the previous line and its queue to close.
        if (Main.main.player.SaveData.ActiveLevelFileName >= 3) {
            if (Main.main.player.SaveData.StoryDialogs.story3 == false) {
                Main.main.player.SaveData.StoryDialogs.story3 = true;
                this.formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story3"), 0.5f, SpeakDialogPerson.Freyr);
                // The follow-up is queued now and shown by ShowNextDialog after the player taps
                // away the first line.
                NextDialogs.Add(new NextDialog("story3_2", SpeakDialogPerson.Elof));
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 5) {
            if (Main.main.player.SaveData.StoryDialogs.story5 == false) {
                Main.main.player.SaveData.StoryDialogs.story5 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story5"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 7) {
            if (Main.main.player.SaveData.StoryDialogs.story7 == false) {
                Main.main.player.SaveData.StoryDialogs.story7 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story7"), 0.5f, SpeakDialogPerson.Idyl);
                NextDialogs.Add(new NextDialog("story7_2", SpeakDialogPerson.Elof));
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 9) {
            if (Main.main.player.SaveData.StoryDialogs.story9 == false) {
                Main.main.player.SaveData.StoryDialogs.story9 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story9"), 0.5f, SpeakDialogPerson.Freyr);
                NextDialogs.Add(new NextDialog("story9_2", SpeakDialogPerson.Elof));
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 11) {
            if (Main.main.player.SaveData.StoryDialogs.story11 == false) {
                Main.main.player.SaveData.StoryDialogs.story11 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story11"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 13) {
            if (Main.main.player.SaveData.StoryDialogs.story13 == false) {
                Main.main.player.SaveData.StoryDialogs.story13 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story13"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 16) {
            if (Main.main.player.SaveData.StoryDialogs.story16 == false) {
                Main.main.player.SaveData.StoryDialogs.story16 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story16"), 0.5f, SpeakDialogPerson.Freyr);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 20) {
            if (Main.main.player.SaveData.StoryDialogs.story20 == false) {
                Main.main.player.SaveData.StoryDialogs.story20 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story20"), 0.5f, SpeakDialogPerson.Freyr);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 23) {
            if (Main.main.player.SaveData.StoryDialogs.story23 == false) {
                Main.main.player.SaveData.StoryDialogs.story23 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story23"), 0.5f, SpeakDialogPerson.Idyl);
                NextDialogs.Add(new NextDialog("story23_2", SpeakDialogPerson.Elof));
                Playing = true;
                return;
            }
        }
        // From this block on, the flag and term numbers differ from the threshold. The threshold
        // alone decides when the block may run; for example, story25 waits for level file 26.
        if (Main.main.player.SaveData.ActiveLevelFileName >= 26) {
            if (Main.main.player.SaveData.StoryDialogs.story25 == false) {
                Main.main.player.SaveData.StoryDialogs.story25 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story25"), 0.5f, SpeakDialogPerson.Freyr);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 28) {
            if (Main.main.player.SaveData.StoryDialogs.story28 == false) {
                Main.main.player.SaveData.StoryDialogs.story28 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story28"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 32) {
            if (Main.main.player.SaveData.StoryDialogs.story32 == false) {
                Main.main.player.SaveData.StoryDialogs.story32 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story32"), 0.5f, SpeakDialogPerson.Idyl);
                NextDialogs.Add(new NextDialog("story32_2", SpeakDialogPerson.Elof));
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 34) {
            if (Main.main.player.SaveData.StoryDialogs.story34 == false) {
                Main.main.player.SaveData.StoryDialogs.story34 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story34"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 37) {
            if (Main.main.player.SaveData.StoryDialogs.story37 == false) {
                Main.main.player.SaveData.StoryDialogs.story37 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story37"), 0.5f, SpeakDialogPerson.Freyr);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 40) {
            if (Main.main.player.SaveData.StoryDialogs.story40 == false) {
                Main.main.player.SaveData.StoryDialogs.story40 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story40"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 44) {
            if (Main.main.player.SaveData.StoryDialogs.story44 == false) {
                Main.main.player.SaveData.StoryDialogs.story44 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story44"), 0.5f, SpeakDialogPerson.Idyl);
                NextDialogs.Add(new NextDialog("story44_2", SpeakDialogPerson.Elof));
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 48) {
            if (Main.main.player.SaveData.StoryDialogs.story48 == false) {
                Main.main.player.SaveData.StoryDialogs.story48 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story48"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 53) {
            if (Main.main.player.SaveData.StoryDialogs.story53 == false) {
                Main.main.player.SaveData.StoryDialogs.story53 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story53"), 0.5f, SpeakDialogPerson.Freyr);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 56) {
            if (Main.main.player.SaveData.StoryDialogs.story56 == false) {
                Main.main.player.SaveData.StoryDialogs.story56 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story56"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 59) {
            if (Main.main.player.SaveData.StoryDialogs.story59 == false) {
                Main.main.player.SaveData.StoryDialogs.story59 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story59"), 0.5f, SpeakDialogPerson.Idyl);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 63) {
            if (Main.main.player.SaveData.StoryDialogs.story63 == false) {
                Main.main.player.SaveData.StoryDialogs.story63 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story63"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 68) {
            if (Main.main.player.SaveData.StoryDialogs.story68 == false) {
                Main.main.player.SaveData.StoryDialogs.story68 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story68"), 0.5f, SpeakDialogPerson.Freyr);
                Playing = true;
                // Adding to the queue after Playing is set makes no difference, because nothing
                // reads the queue until HideOrNext.
                NextDialogs.Add(new NextDialog("story68_2", SpeakDialogPerson.Elof));
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 72) {
            if (Main.main.player.SaveData.StoryDialogs.story72 == false) {
                Main.main.player.SaveData.StoryDialogs.story72 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story72"), 0.5f, SpeakDialogPerson.Idyl);
                Playing = true;
                // The four follow-ups alternate speakers and play in this order, each after the
                // previous one is tapped away.
                NextDialogs.Add(new NextDialog("story72_2", SpeakDialogPerson.Freyr));
                NextDialogs.Add(new NextDialog("story72_3", SpeakDialogPerson.Idyl));
                NextDialogs.Add(new NextDialog("story72_4", SpeakDialogPerson.Freyr));
                NextDialogs.Add(new NextDialog("story72_5", SpeakDialogPerson.Idyl));
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 74) {
            if (Main.main.player.SaveData.StoryDialogs.story74 == false) {
                Main.main.player.SaveData.StoryDialogs.story74 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story74"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        // story76 waits for level file 85, so a player at level files 75 to 84 sees no new line.
        if (Main.main.player.SaveData.ActiveLevelFileName >= 85) {
            if (Main.main.player.SaveData.StoryDialogs.story76 == false) {
                Main.main.player.SaveData.StoryDialogs.story76 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story76"), 0.5f, SpeakDialogPerson.Idyl);
                NextDialogs.Add(new NextDialog("story76_2", SpeakDialogPerson.Freyr));
                NextDialogs.Add(new NextDialog("story76_3", SpeakDialogPerson.Idyl));
                NextDialogs.Add(new NextDialog("story76_4", SpeakDialogPerson.Freyr));
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 90) {
            if (Main.main.player.SaveData.StoryDialogs.story79 == false) {
                Main.main.player.SaveData.StoryDialogs.story79 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story79"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        // At exactly 95 the middle cutscene above runs first and leaves the scene. This line then
        // shows on a later pass once Cutscene_Middle is set.
        if (Main.main.player.SaveData.ActiveLevelFileName >= 95) {
            if (Main.main.player.SaveData.StoryDialogs.story83 == false) {
                Main.main.player.SaveData.StoryDialogs.story83 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story83"), 0.5f, SpeakDialogPerson.Freyr);
                NextDialogs.Add(new NextDialog("story83_2", SpeakDialogPerson.Elof));
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 100) {
            if (Main.main.player.SaveData.StoryDialogs.story86 == false) {
                Main.main.player.SaveData.StoryDialogs.story86 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story86"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 105) {
            if (Main.main.player.SaveData.StoryDialogs.story90 == false) {
                Main.main.player.SaveData.StoryDialogs.story90 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story90"), 0.5f, SpeakDialogPerson.Freyr);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 110) {
            if (Main.main.player.SaveData.StoryDialogs.story94 == false) {
                Main.main.player.SaveData.StoryDialogs.story94 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story94"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 115) {
            if (Main.main.player.SaveData.StoryDialogs.story99 == false) {
                Main.main.player.SaveData.StoryDialogs.story99 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story99"), 0.5f, SpeakDialogPerson.Freyr);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 120) {
            if (Main.main.player.SaveData.StoryDialogs.story103 == false) {
                Main.main.player.SaveData.StoryDialogs.story103 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story103"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 125) {
            if (Main.main.player.SaveData.StoryDialogs.story109 == false) {
                Main.main.player.SaveData.StoryDialogs.story109 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story109"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        if (Main.main.player.SaveData.ActiveLevelFileName >= 130) {
            if (Main.main.player.SaveData.StoryDialogs.story114 == false) {
                Main.main.player.SaveData.StoryDialogs.story114 = true;
                formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("story114"), 0.5f, SpeakDialogPerson.Elof);
                Playing = true;
                return;
            }
        }
        // Shown when the map is entered after the ending cutscene, which Map starts and flags.
        // Because it is checked last, it waits behind every unseen level line.
        if (Main.main.player.SaveData.StoryDialogs.Cutscene_Ending && Main.main.player.SaveData.StoryDialogs.GameCompleted == false) {
            Main.main.player.SaveData.StoryDialogs.GameCompleted = true;
            formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation("gamecompleted"), 0.5f, SpeakDialogPerson.Elof);
            Playing = true;
        }

        #endregion
    }

    public void ShowNextDialog() {
        // HideOrNext schedules this method only when the queue has entries; with an empty list
        // NextDialogs[0] would throw. Invoke finds this method by its name, so renaming it also
        // means changing the string in HideOrNext.
        NextDialog Next = NextDialogs[0];
        NextDialogs.Remove(Next);
        formDialog.SetText(I2.Loc.LocalizationManager.GetTermTranslation(Next.Text), 0, Next.Person);

    }

    public void HideOrNext() {
		// Taps are ignored during a line's first two seconds, so each line stays up at least that
		// long.
		if (PlayingTime < 2)
			return; 
        formDialog.Hide();
        // Playing is cleared first and then set again when lines remain. This keeps CheckStory
        // from starting a new block in the 0.75 s gap while the dialog is hidden.
        Playing = false;

        if (NextDialogs.Count > 0) {
            Invoke("ShowNextDialog", 0.75f);
            Playing = true;
        } 
        TutorialTickCount = 0;
        Main.main.SetBlockedUITickCount(1f); 
    }
}
