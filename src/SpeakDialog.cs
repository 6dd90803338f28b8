/*
 * Shows a character speech dialog. SetText picks one of three portraits, then after a delay pops
 * in the portrait, dims the background to half black and pops in the speech bubble. Update then
 * reveals the text over about one second. Hide reverses this once the blocked count allows it, and
 * deactivates the object after the portrait has shrunk. The delay field is shared: SetText sets it
 * and Update counts it down before revealing characters.
 */
using UnityEngine;
using I2.Loc;
using TMPro;
using DarkTonic.MasterAudio;
using DG.Tweening;

public enum SpeakDialogPerson
{
    Elof,
    Idyl,
    Freyr
}
public class SpeakDialog : MonoBehaviour
{
    public TextMeshPro Label;
    public string text
    {
        get { return Label.text; }
        set{ SetText(value); }
    }
    public int TextSize;
    public float delay;
    public GameObject Dialog;
    public bool AutoPlay;
    public GameObject Elof;
    public GameObject Idyl;
    public GameObject Freyr;

    /// <summary>
    /// Reveal progress from 0 to 1, not a character count; Update turns it into one through
    /// TextSize.
    /// </summary>
    public float maxVisibleCharacters = -1;
    public tk2dSprite Black;

    GameObject PersonObject;

    public GameObject btShowHelp;
    // Use this for initialization
    void Start()
    {
        if(AutoPlay)
            SetText(this.Label.text,delay);
    }

    // Update is called once per frame
    void Update()
    {
        delay -= Time.deltaTime;

        if (delay <= 0)
        {
            // Adds elapsed seconds, so the full text shows one second after the delay ends,
            // whatever its length; for example, 40 characters at 0.5 progress shows 20.
            maxVisibleCharacters = Mathf.Clamp(maxVisibleCharacters + Time.deltaTime, 0, 1);
            Label.maxVisibleCharacters = (int)Mathf.Lerp(0, TextSize,maxVisibleCharacters);
        }
    }

    public void SetText(string _text, float _delay = 0.6f,SpeakDialogPerson _person = SpeakDialogPerson.Elof, bool ButtonShowHelp = false)
    {
        if (btShowHelp && ButtonShowHelp)
        {
            btShowHelp.GetComponent<tk2dUIToggleButton>().IsOn = Main.main.SaveData.ShowHelp;
            btShowHelp.gameObject.SetActive(true);
        }
        else if (btShowHelp)
            btShowHelp.gameObject.SetActive(false);
        gameObject.SetActive(true);

        if (Elof)
            Elof.gameObject.SetActive(false);
        if (Idyl)
            Idyl.gameObject.SetActive(false);
        // Freyr must be assigned, since unlike the other two portraits it is used without a check.
        Freyr.gameObject.SetActive(false);
        PersonObject = null;
        switch (_person)
        {
            case SpeakDialogPerson.Elof:
                PersonObject = Elof;
                break;
            case SpeakDialogPerson.Idyl:
                PersonObject = Idyl;
                break;
            case SpeakDialogPerson.Freyr:
                PersonObject = Freyr;
                break;
        }
        PersonObject.gameObject.SetActive(true);

        // Update's countdown gets an extra 0.6 seconds, so the text starts after the bubble, which
        // begins scaling at _delay + 0.5.
        delay = _delay + 0.6f;
        Label.text = _text;

        Label.maxVisibleCharacters = 0;

        TextSize = _text.Length;

        this.maxVisibleCharacters = 0;

        PersonObject.transform.localScale = Vector3.zero;
        PersonObject.transform.DOScale(Vector3.one, 0.5f).SetDelay(_delay).SetEase(Ease.OutBack);

        Black.color = new Color(0, 0, 0, 0);
        DOTween.To(() => this.Black.color, x => this.Black.color = x, new Color(0, 0, 0, 0.5f), 0.5f).
            SetDelay(delay - 0.3f);

        Dialog.gameObject.transform.localScale = Vector3.zero;
        Dialog.gameObject.transform.DOScale(Vector3.one, 0.5f).SetDelay(_delay + 0.5f).SetEase(Ease.OutBack);
        MasterAudio.PlaySound("sfx-pop1", 1f, null, _delay);
        MasterAudio.PlaySound("sfx-pop1", 1f, null, _delay + 0.5f);

        // Hide only acts while Main.main.BlockedUITickCount is zero or less; this call passes it
        // the opening time, delay + 0.5.
        Main.main.SetBlockedUITickCount (delay + 0.5f);
    }

    public void Close()
    {
        Dialog.gameObject.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
    }


    public void Hide()
    {
        if(Main.main.BlockedUITickCount <= 0)
        {
            Black.color = new Color(0, 0, 0, 0);

            MasterAudio.PlaySound("sfx-pop1", 1f, null, 0.2f);
            MasterAudio.PlaySound("sfx-pop1", 1f, null, 0.4f);

            Dialog.gameObject.transform.DOScale(Vector3.zero, 0.3f).SetDelay(0.2f).SetEase(Ease.InBack);
            PersonObject.transform.DOScale(Vector3.zero, 0.3f).SetDelay(0.4f).SetEase(Ease.InBack).
                OnComplete(delegate
                    {
                        gameObject.SetActive(false);
                    });
        }
    }
}
