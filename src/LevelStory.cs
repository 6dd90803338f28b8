/*
 * Shows one-off tutorial dialogs during a level and steps through a queue of follow-up dialogs.
 * FixedUpdate times how long a dialog has been up in PlayingTime and how long none has been up in
 * TutorialTickCount; once help is on, no modal is open and the idle time passes 3 s, it shows the
 * first tutorial whose save flag is unset and whose level or board condition holds. HideOrNext,
 * and ShowNextDialog through Invoke, ignore taps until a dialog has been up 2 s, and take entries
 * off NextDialogs one by one.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// One queued entry: a localization term and the speaker to show with it.
/// </summary>
public class NextDialog
{
    public string Text;
    public SpeakDialogPerson Person;

    public NextDialog(string _Text, SpeakDialogPerson _person)
    {
        Text = _Text;
        Person = _person;
    }
}

public class LevelStory : MonoBehaviour
{
    public SpeakDialog formDialog;
    public static LevelStory instance;
    public List<NextDialog> NextDialogs = new List<NextDialog>();
    public bool Playing;
    public float PlayingTime;
    private float TutorialTickCount;

    public void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Called once here so the first tick's timers and checks run at once.
        FixedUpdate();
    }

    private void FixedUpdate()
    {
        if (Playing)
        {
            // Reset while idle, so HideOrNext can tell a dialog shown under two seconds ago.
            PlayingTime += Time.fixedDeltaTime;
        }
        else
        {
            PlayingTime = 0;
        }

        if (Playing) return;

        // Time.deltaTime gives the fixed step inside FixedUpdate; this idle time keeps growing
        // while help is off.
        TutorialTickCount += Time.deltaTime;
        if (!Main.main.SaveData.ShowHelp) return;

        if (Utils.ModalDialogs.Count != 0)
        {
            return;
        }

        // Checks run in order and the first match returns, so one tick shows at most one tutorial.
        // Each save flag is set before its dialog, so a tutorial shows once per save.
        if (Main.main.player.SaveData.ActiveLevelFileName == 1 &&
            !Main.main.player.SaveData.StoryDialogs.tutorial1 &&
            TutorialTickCount > 3f)
        {
            Main.main.player.SaveData.StoryDialogs.tutorial1 = true;
            formDialog.SetText(LocalizationManager.GetTermTranslation("tutorial1"), 1,
                SpeakDialogPerson.Freyr, true);
            Playing = true;
            return;
        }

        if (Main.main.player.SaveData.ActiveLevelFileName == 1 &&
            !Main.main.player.SaveData.StoryDialogs.tutorial2 &&
            TutorialTickCount > 3f &&
            CardBoard.instance.Stats.CardsCombo >= 6)
        {
            Main.main.player.SaveData.StoryDialogs.tutorial2 = true;
            formDialog.SetText(LocalizationManager.GetTermTranslation("tutorial2"), 1,
                SpeakDialogPerson.Freyr, true);
            Playing = true;
            return;
        }

        if (Main.main.player.SaveData.ActiveLevelFileName == 3 &&
            !Main.main.player.SaveData.StoryDialogs.tutorial4 && TutorialTickCount > 3f)
        {
            Main.main.player.SaveData.StoryDialogs.tutorial4 = true;
            formDialog.SetText(LocalizationManager.GetTermTranslation("tutorial4"), 1,
                SpeakDialogPerson.Freyr, true);
            Playing = true;
            return;
        }

        if (Main.main.player.SaveData.ActiveLevelFileName == 5 &&
            !Main.main.player.SaveData.StoryDialogs.tutorial3 && TutorialTickCount > 3f)
        {
            Main.main.player.SaveData.StoryDialogs.tutorial3 = true;
            formDialog.SetText(LocalizationManager.GetTermTranslation("tutorial3"), 1,
                SpeakDialogPerson.Freyr, true);
            Playing = true;
            return;
        }

        if (!Main.main.player.SaveData.StoryDialogs.tutorial6 &&
            Main.main.player.ActiveLevelProgress().WildCardPicked && TutorialTickCount > 3f)
        {
            Main.main.player.SaveData.StoryDialogs.tutorial6 = true;
            formDialog.SetText(LocalizationManager.GetTermTranslation("tutorial6"), 1,
                SpeakDialogPerson.Freyr, true);
            Playing = true;
            return;
        }

        // Only when an undo is available after a missed card.
        if (!Main.main.player.SaveData.StoryDialogs.tutorial5 && CardBoard.instance
                .MissedCard && TutorialTickCount > 3f
            && CardBoard.instance.UndoAvailable >= 1)
        {
            Main.main.player.SaveData.StoryDialogs.tutorial5 = true;
            formDialog.SetText(LocalizationManager.GetTermTranslation("tutorial5"), 1,
                SpeakDialogPerson.Freyr, true);
            Playing = true;
            return;
        }
    }

    public void HideOrNext()
    {
        // A tap in a dialog's first two seconds is ignored.
        if (PlayingTime < 2) return;
        formDialog.Hide();
        Playing = false;

        if (NextDialogs.Count > 0)
        {
            // Playing stays true, so PlayingTime keeps growing and is already at least 2 when the
            // delayed call checks it.
            Invoke("ShowNextDialog", 0.75f);
            Playing = true;
        }

        // Restarts the 3 s wait, so the next tutorial comes at least 3 s after this one closes.
        TutorialTickCount = 0;
    }

    public void ShowNextDialog()
    {
        if (PlayingTime < 2) return;
        // Assumes the queue is not empty, as HideOrNext checked before the Invoke.
        var next = NextDialogs[0];
        NextDialogs.Remove(next);
        formDialog.SetText(LocalizationManager.GetTermTranslation(next.Text), 0, next.Person);
        // The queued dialog gets its own two seconds before a tap can dismiss it.
        PlayingTime = 0;
    }

    public void ShowHelp(tk2dUIToggleButton button)
    {
        // Stored in Main.main.SaveData rather than the player's save; FixedUpdate reads it every
        // tick.
        Main.main.SaveData.ShowHelp = button.IsOn;
    }
}
