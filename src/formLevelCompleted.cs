/*
 * Shows the level-completed dialog and awards the level's gold. Show first computes a time bonus,
 * a perfect bonus and the combo-scaled coin bonus into TotalGoldLevelCompleted and adds that sum
 * to the player's saved coins. It then schedules a staggered chain of tweens and sounds, using a
 * running Delay in seconds. When the chain ends, Invoke calls FinishTotal, which starts
 * CounterTotal to count the total up on screen and then reveal the continue button. In debug
 * builds, Log appends a row to a CSV file.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formLevelCompleted : MonoBehaviour
{
    public TextMeshPro TitleText;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
    public TextMeshPro LevelGoldValue;
    public TextMeshPro CardsLeftValue;
    public TextMeshPro ComboMultiplierValue;
    public TextMeshPro TotalGoldValue;
    public TextMeshPro TotalGoldLevel;
    public GameObject TotalLine;
    public TextMeshPro TimeBonusValue;
    public TextMeshPro PerfectBonusValue;
    public TextMeshPro HudGold;
    public GameObject btContinue;
    /// <summary>
    /// Gold earned this level. Show resets and fills it, then CounterTotal reads it later for the
    /// count-up.
    /// </summary>
    private int TotalGoldLevelCompleted;

    public Color labelColor;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// CartasNaMesa is the number of cards left on the table; it decides the star count and the
    /// perfect bonus.
    /// </summary>
    public void Show(int CartasNaMesa)
    {
        CardBoard.instance.SavePowerUps();

        Main.main.player.NextLevel();
        Level.instance.HideHud(1);
        Utils.ShowDialog(gameObject, 0.5f, 1.0f, true);
        MasterAudio.PlaySound("Level Completed Jingle");
        TotalGoldLevelCompleted = 0;
        ComboMultiplierValue.text = "1.0";

        int Estrelas = Main.main.CartasToStars(CartasNaMesa);
        // The tutorial dialog appears only with fewer than three stars and help enabled. The save
        // flag is set first, so it is shown at most once per player.
        if (Estrelas < 3 && Main.main.SaveData.ShowHelp && !Main.main.player.SaveData.StoryDialogs.tutorial7)
        {
            Main.main.player.SaveData.StoryDialogs.tutorial7 = true;
            LevelStory.instance.formDialog.SetText(LocalizationManager.GetTermTranslation("tutorial7"), 3, SpeakDialogPerson.Freyr, true);
            LevelStory.instance.Playing = true;
        }

        // Time bonus tiers apply only with at least one star. For example, a PlayingTickCount of
        // 95 fails the first test (under 60) and passes the second (under 120), giving 50 gold.
        // From 180 upward, or with zero stars, the bonus is 0.
        if (CardBoard.instance.PlayingTickCount < 60 && Estrelas > 0) { TimeBonusValue.text = "100"; TotalGoldLevelCompleted = 100; }
        else if (CardBoard.instance.PlayingTickCount < (60 * 2) && Estrelas > 0) { TimeBonusValue.text = "50"; TotalGoldLevelCompleted = 50; }
        else if (CardBoard.instance.PlayingTickCount < (60 * 3) && Estrelas > 0) { TimeBonusValue.text = "25"; TotalGoldLevelCompleted = 25; }
        else TimeBonusValue.text = "0";

        // The perfect bonus of 500 is added on top of any time bonus; it is not a replacement.
        if (CartasNaMesa == 0) { PerfectBonusValue.text = "500"; TotalGoldLevelCompleted += 500; }
        else                     PerfectBonusValue.text = "0";

        TotalGoldLevel.text = "0";
        // Coin bonus times combo multiplier, rounded up: 37 × 1.5 = 55.5 gives 56. The same value
        // is added to the total on the next line.
        TotalGoldValue.text = ((int)Mathf.Ceil(Level.instance.CoinBonus * Level.instance.ComboMultiplier)).ToString();
        TotalGoldLevelCompleted += (int)Mathf.Ceil(Level.instance.CoinBonus * Level.instance.ComboMultiplier);

        // A three-star result increments this counter; any other result resets it to zero, so it
        // counts three-star finishes in a row.
        if (Estrelas == 3) Main.main.player.SaveData.Achievements.Stars.Qtde++;
        else               Main.main.player.SaveData.Achievements.Stars.Qtde = 0;

        // Stars start at zero scale and the title at nearly zero, so the later DOScale tweens make
        // them grow into view.
        Star1.transform.localScale = Vector3.zero;
        Star2.transform.localScale = Vector3.zero;
        Star3.transform.localScale = Vector3.zero;
        TitleText.transform.parent.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        // Each element is scheduled at the current Delay, and Delay then moves forward, so
        // elements appear one after another.
        float Delay = 1;

        TitleText.transform.parent.gameObject.transform.DOScale(Vector3.one, 0.5f).SetDelay(Delay).SetEase(Ease.OutBounce);
        Delay += 0.6f;
        // Stars are scheduled 0.5 s apart. Delay moves forward by 0 for zero or one star, 0.5 for
        // two and 1 for three, so later elements wait for the last star.
        switch (Estrelas)
        {
            case 0:
                TitleText.text = LocalizationManager.GetTermTranslation("0star");
                break;
            case 1:
                TitleText.text = LocalizationManager.GetTermTranslation("1star");
                Star1.transform.DOScale(Vector3.one, 0.5f).SetDelay(Delay).SetEase(Ease.OutBounce);
                MasterAudio.PlaySound("Nordic Storm - MFX 6 Star 1", 1, null, Delay);
                break;
            case 2:
                TitleText.text = LocalizationManager.GetTermTranslation("2star");
                Star1.transform.DOScale(Vector3.one, 0.5f).SetDelay(Delay).SetEase(Ease.OutBounce);
                MasterAudio.PlaySound("Nordic Storm - MFX 6 Star 1", 1, null, Delay);
                Star2.transform.DOScale(Vector3.one, 0.5f).SetDelay(Delay + 0.5f).SetEase(Ease.OutBounce);
                MasterAudio.PlaySound("Nordic Storm - MFX 6 Star 2", 1, null, Delay + 0.5f);
                Delay += 0.5f;
                break;
            case 3:
                TitleText.text = LocalizationManager.GetTermTranslation("3star");
                Star1.transform.DOScale(Vector3.one, 0.5f).SetDelay(Delay).SetEase(Ease.OutBounce);
                MasterAudio.PlaySound("Nordic Storm - MFX 6 Star 1", 1, null, Delay);
                Star2.transform.DOScale(Vector3.one, 0.5f).SetDelay(Delay + 0.5f).SetEase(Ease.OutBounce);
                MasterAudio.PlaySound("Nordic Storm - MFX 6 Star 2", 1, null, Delay+0.5f);
                Star3.transform.DOScale(Vector3.one, 0.5f).SetDelay(Delay + 1f).SetEase(Ease.OutBounce);
                Delay += 1; 
                // The third star's sound uses the already-advanced Delay, so it plays as Star3
                // starts growing.
                MasterAudio.PlaySound("Nordic Storm - MFX 6 Star 3", 3, null, Delay, null, false, false);
                break;
        }

        Delay += 0.5f;
        CardsLeftValue.text = CardBoard.instance.Mesa.Count.ToString();
        // Each value's font size tweens from 0 to 40, giving a pop-in effect; the matching sound
        // plays as the tween ends.
        CardsLeftValue.fontSize = 0;        
        DOTween.To(() => CardsLeftValue.fontSize, x => CardsLeftValue.fontSize = x, 40, 0.3f).SetDelay(Delay).SetEase(Ease.InOutBack);
        MasterAudio.PlaySound("sfx-pop2", 1, null, Delay+ 0.3f);
        Delay += 0.3f;


        // Copies the gold currently shown on the HUD rather than computing it here.
        LevelGoldValue.text = HudGold.text;
        LevelGoldValue.fontSize = 0;
        DOTween.To(() => LevelGoldValue.fontSize, x => LevelGoldValue.fontSize = x, 40, 0.3f).SetDelay(Delay).SetEase(Ease.InOutBack);
        MasterAudio.PlaySound("sfx-pop2", 1, null, Delay + 0.3f);
        Delay += 0.3f;

        ComboMultiplierValue.text = "x " + Level.instance.ComboMultiplier;
        ComboMultiplierValue.fontSize = 0;
        DOTween.To(() => ComboMultiplierValue.fontSize, x => ComboMultiplierValue.fontSize = x, 40, 0.3f).SetDelay(Delay).SetEase(Ease.InOutBack);
        MasterAudio.PlaySound("sfx-pop2", 1, null, Delay + 0.3f);
        Delay += 0.3f;

        TotalLine.transform.DOScale(Vector3.one, 0.3f).SetDelay(Delay).SetEase(Ease.OutBack);
        
        MasterAudio.PlaySound("sfx-pop1", 1, null, Delay);
        Delay += 0.5f;

        TotalGoldValue.fontSize = 0;        
        DOTween.To(() => TotalGoldValue.fontSize, x => TotalGoldValue.fontSize = x, 40, 0.3f).SetDelay(Delay).SetEase(Ease.InOutBack);
        MasterAudio.PlaySound("sfx-pop1", 1, null, Delay + 0.3f);
        MasterAudio.PlaySound("sfx-coins",1, null, Delay + 0.3f);
        Delay += 0.5f;

        // The time bonus and perfect bonus share one Delay step, with the perfect bonus starting
        // 0.3 s later.
        TimeBonusValue.fontSize = 0;       
        DOTween.To(() => TimeBonusValue.fontSize, x => TimeBonusValue.fontSize = x, 40, 0.3f).SetDelay(Delay).SetEase(Ease.InOutBack);
        MasterAudio.PlaySound("sfx-pop1", 1, null, Delay + 0.3f);

        PerfectBonusValue.fontSize = 0;
        DOTween.To(() => PerfectBonusValue.fontSize, x => PerfectBonusValue.fontSize = x, 40, 0.3f).SetDelay(Delay + 0.3f).SetEase(Ease.InOutBack);
        MasterAudio.PlaySound("sfx-pop1", 1, null, Delay + 0.3f + 0.3f);

        // For three stars, Delay ends at 6.0 (1, 1.6, 2.6, 3.1, 3.4, 3.7, 4.0, 4.5, 5.0, then plus
        // 1). For zero or one star it ends at 5.0.
        Delay += 1;
        // Invoke finds the method by its string name, so renaming FinishTotal breaks this call.
        Invoke("FinishTotal", Delay);

        if (Debug.isDebugBuild)
        {
            Log(TotalGoldLevelCompleted);
        }

        // Coins are credited at once, before any of the animations play.
        Main.main.player.SaveData.Coin += TotalGoldLevelCompleted;

    }

    public void FinishTotal()
    {
        // The coroutine is started by its string name.
        StartCoroutine("CounterTotal");
    }

    public IEnumerator CounterTotal()
    {

        TotalGoldLevel.text = "0";

        float Tempo = 0;

        // If the total is zero, the loop is skipped and the label stays "0". Otherwise it runs for
        // about one second of frames.
        while (TotalGoldLevelCompleted > 0 && Tempo < 1)
        {
            Tempo += Time.deltaTime;

            // Lerp clamps its t value, so the frame where Tempo passes 1 shows the full total.
            // Midway, a total of 675 at Tempo 0.5 shows 337.
            TotalGoldLevel.text = ((int)Mathf.Lerp(0, TotalGoldLevelCompleted, Tempo)).ToString();

            // The tick sound is requested on every frame of the count-up.
            MasterAudio.PlaySound("sfx-results-number-increase");

            yield return null;
        }

        // The continue button is revealed only after the count-up finishes.
        btContinue.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        MasterAudio.PlaySound("sfx-pop1");
        MasterAudio.PlaySound("sfx-coins");

        yield return null;
    }

    /// <summary>
    /// The parameter shares its name with the field and hides it inside this method.
    /// </summary>
    public void Log(int TotalGoldLevelCompleted)
    {
        string HeaderTitle = "User" + ";" +
                                    "Chapter" + ";" +
                                    "Level" + ";" +
                                    "LevelFileName" + ";" +
                                    "Time" + ";" +
                                    "CartasMesa" + ";" +
                                    "CartasDeck" + ";" +
                                    "CartasDeckVirado" + ";" +
                                    "Stars" + ";" +
                                    "LevelGold";

        // Fields are separated by semicolons, matching the header. Stars are recomputed from the
        // current table card count.
        string Line = string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9}",
                                    Main.main.player.SaveData.Name, Main.main.player.SaveData.ActiveChapter, Main.main.player.SaveData.ActiveLevel, Main.main.player.SaveData.ActiveLevelFileName, CardBoard.instance.PlayingTickCount,
                                    CardBoard.instance.Mesa.Count, CardBoard.instance.Deck.Count, CardBoard.instance.DeckVirado.Count, Main.main.CartasToStars(CardBoard.instance.Mesa.Count), TotalGoldLevelCompleted);

        string FileContents = string.Empty;

        // The whole file is read, extended by one line and rewritten.
        if (System.IO.File.Exists(Application.persistentDataPath + "/log.csv"))
        {
            FileContents = System.IO.File.ReadAllText(Application.persistentDataPath + "/log.csv");
        }

        // A missing or empty file gets the header line first.
        if (FileContents == string.Empty) FileContents = HeaderTitle + "\n";

        FileContents += Line + "\n";

        System.IO.File.WriteAllText(Application.persistentDataPath + "/log.csv", FileContents);

    }
}
