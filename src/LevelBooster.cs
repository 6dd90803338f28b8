/*
 * Drives one booster button in a level: Start picks the icon for its BoosterType, Update mirrors
 * the player's saved booster count onto the label, tint and collider every frame, and UseBooster
 * spends the booster and starts its effect. The CardBoard flags for shovel, bean and lens are set
 * here and read back in Update, which keeps a button greyed while its booster is active. Update
 * also ends the shovel glow once UsingShovel is cleared. ShowInfo and HideInfo slide a shared info
 * panel in and out, and Level.BoosterInfoVisible stops a second slide-in while it is showing.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class LevelBooster : MonoBehaviour
{
    public BoosterType BoosterType;
    public tk2dSprite BoosterSprite;
    public tk2dSprite Glow;
    public TextMeshPro BoosterQtdeLabel;
    public Collider UIItem;
    /// <summary>
    /// True while the shovel glow loops, so Update turns it off once, when CardBoard clears
    /// UsingShovel.
    /// </summary>
    private bool Glowing;
    public bool InfoVisible;
    /// <summary>
    /// Lockout timer in seconds, counted down in Update; UseBooster does nothing while it is above
    /// zero.
    /// </summary>
    private float CannotUseTick;

    private void Start()
    {
        // The glow starts hidden and is shown only by the shovel or bean branches of UseBooster.
        Glow.gameObject.SetActive(false);
        UIItem = gameObject.GetComponent<Collider>();

        // A type with no case here keeps whatever sprite the prefab already has.
        switch (BoosterType)
        {
            case BoosterType.Shovel:
                BoosterSprite.SetSprite("shovel");
                break;
            case BoosterType.Magnet:
                BoosterSprite.SetSprite("magnet");
                break;
            case BoosterType.MagicBean:
                BoosterSprite.SetSprite("beans");
                break;
            case BoosterType.Lens:
                BoosterSprite.SetSprite("lens");
                break;
            case BoosterType.ExtraCards:
                BoosterSprite.SetSprite("morecards");
                break;
        }
    }

    private void Update()
    {
        // Can go far below zero when idle; only its sign is read.
        CannotUseTick -= Time.deltaTime;
        var boosters = Main.main.player.SaveData.Boosters;
        var disabledColor = new Color(1f, 1f, 1f, 0.5f);

        switch (BoosterType)
        {
            case BoosterType.Shovel:
                // Tappable only with stock left and no shovel already in use; this one flag drives
                // both the count badge and the collider.
                var canUseShovel = boosters.Shovel > 0 && !CardBoard.instance.UsingShovel;
                BoosterQtdeLabel.text = boosters.Shovel.ToString();
                // The icon stays white while the shovel is in use, even when the count has dropped
                // to zero.
                BoosterSprite.color = boosters.Shovel > 0 || CardBoard.instance.UsingShovel ? Color.white : disabledColor;
                BoosterQtdeLabel.transform.parent.gameObject.SetActive(canUseShovel);
                UIItem.enabled = canUseShovel;
                // CardBoard clears UsingShovel when the dig ends, so the glow and the prompt from
                // UseBooster are removed here on the first frame after that.
                if (Glowing && !CardBoard.instance.UsingShovel)
                {
                    Glow.gameObject.SetActive(false);
                    Glowing = false;
                    HideInfo();
                }
                break;
            case BoosterType.Magnet:
                BoosterQtdeLabel.text = boosters.Magnet.ToString();
                BoosterQtdeLabel.transform.parent.gameObject.SetActive(boosters.Magnet > 0);
                BoosterSprite.color = boosters.Magnet > 0 ? Color.white : disabledColor;
                UIItem.enabled = boosters.Magnet > 0;
                break;
            case BoosterType.MagicBean:
                var canUseBean = boosters.MagicBean > 0 && !CardBoard.instance.UsingMagicBean;
                BoosterQtdeLabel.text = boosters.MagicBean.ToString();
                BoosterSprite.color = boosters.MagicBean > 0 || CardBoard.instance.UsingMagicBean ? Color.white : disabledColor;
                UIItem.enabled = canUseBean;
                BoosterQtdeLabel.transform.parent.gameObject.SetActive(canUseBean);
                break;
            case BoosterType.Lens:
                var canUseLens = boosters.Lens > 0 && !CardBoard.instance.UsingBoosterLens;
                BoosterQtdeLabel.text = boosters.Lens.ToString();
                BoosterSprite.color = boosters.Lens > 0 || CardBoard.instance.UsingBoosterLens ? Color.white : disabledColor;
                UIItem.enabled = canUseLens;
                BoosterQtdeLabel.transform.parent.gameObject.SetActive(canUseLens);
                break;
            case BoosterType.ExtraCards:
                BoosterQtdeLabel.text = boosters.ExtraCards.ToString();
                BoosterQtdeLabel.transform.parent.gameObject.SetActive(boosters.ExtraCards > 0);
                BoosterSprite.color = boosters.ExtraCards > 0 ? Color.white : disabledColor;
                UIItem.enabled = boosters.ExtraCards > 0;
                break;
            default:
                // Update runs every frame, so a BoosterType without a case throws on every frame.
                throw new System.ArgumentOutOfRangeException();
        }
    }

    public void UseBooster()
    {
        // Set by the magnet (3.4 s) and extra-cards (1 s) branches to block repeat taps while
        // their animation runs.
        if (CannotUseTick > 0f) return;

        switch (BoosterType)
        {
            case BoosterType.Shovel:
                // No shovel is spent here; the count only gates the button in Update.
                CardBoard.instance.UsingShovel = true;
                Glow.gameObject.SetActive(true);
                // Kills the last loop by its id, so repeated taps do not stack alpha tweens on the
                // glow.
                DOTween.Kill("glow");
                DOTween.ToAlpha(() => Glow.color, x => Glow.color = x, 0.7f, 0.4f)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetId("glow");
                Glowing = true;
                // AutoHide is false, so the prompt stays up until Update calls HideInfo when the
                // shovel is no longer in use.
                ShowInfo(LocalizationManager.GetTermTranslation("shoveluse", false), false);
                break;

            case BoosterType.Magnet:
                // Only the first card whose Obstacle is "hammer" is handled; the return below ends
                // the search.
                foreach (Card card in CardBoard.instance.Mesa)
                {
                    if (card.Obstacle != "hammer") continue;

                    // Locked out while the magnet wobbles and lifts the card, so a second tap does
                    // not spend another magnet on the same hammer.
                    CannotUseTick = 3.4f;
                    Level.instance.MagnetUsing.transform.position = transform.position;
                    Level.instance.MagnetUsing.gameObject.SetActive(true);
                    // Opaque again after the previous use's fade-out.
                    Level.instance.MagnetUsing.GetComponent<tk2dSprite>().color = Color.white;
                    // Moves the magnet to 27 units right of and 67 units above that card.
                    Level.instance.MagnetUsing.transform.DOMove(
                        new Vector3(card.transform.position.x + 27f, card.transform.position.y + 67f,
                            card.transform.position.z), 0.3f);
                    // 16 half-loops of 0.15 s make the wobble last 2.4 s, and the magnet is spent
                    // only when it ends.
                    Level.instance.MagnetUsing.transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.15f)
                        .SetLoops(16, LoopType.Yoyo)
                        .OnComplete(() =>
                        {
                            Main.main.player.SaveData.Boosters.Magnet--;
                            // After the card bounces to local z -100, its links to the cards above
                            // and below are cleared so it no longer counts as covered.
                            card.transform.DOLocalMoveZ(-100f, 1f)
                                .SetEase(Ease.OutBounce)
                                .OnComplete(() =>
                                {
                                    card.LiberaCarta();
                                    card.CartasEmBaixo.Clear();
                                    card.CartasEmCima.Clear();
                                    card.ComCartaEmCima = false;
                                });
                            var box = card.transform.GetComponent<BoxCollider>();
                            // The box is 200 deep and centred at local z 100, so it spans local z
                            // 0 to 200.
                            box.size = new Vector3(box.size.x, box.size.y, 200f);
                            box.center = new Vector3(0f, 0f, 100f);
                            card.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.5f).SetLoops(2, LoopType.Yoyo);
                            Main.main.player.SaveData.Achievements.Magnet.Qtde++;
                            MasterAudio.PlaySound("sfx_magnetuse");
                        });
                    MasterAudio.PlaySound("use_magnet", 1f, null, 0.3f);
                    // The fade starts at 2.5 s and ends at 3.0 s, after the 2.4 s wobble and
                    // before the 3.4 s lockout runs out.
                    DOTween.ToAlpha(() => Level.instance.MagnetUsing.GetComponent<tk2dSprite>().color,
                            x => Level.instance.MagnetUsing.GetComponent<tk2dSprite>().color = x, 0f, 0.5f)
                        .SetDelay(2.5f);
                    return;
                }

                // With no hammer on the table nothing is spent; only a message that hides itself
                // is shown.
                ShowInfo(LocalizationManager.GetTermTranslation("magnetnohammer", false), true);
                break;

            case BoosterType.MagicBean:
                // Spent at once; the button itself shrinks to zero scale a few lines below.
                Main.main.player.SaveData.Boosters.MagicBean--;
                CardBoard.instance.UsingMagicBean = true;
                Glow.gameObject.SetActive(true);
                // This loop has no id, so DOTween.Kill("glow") in the shovel branch does not stop
                // it.
                DOTween.ToAlpha(() => Glow.color, x => Glow.color = x, 0.7f, 0.4f)
                    .SetLoops(-1, LoopType.Yoyo);
                Main.main.player.SaveData.Achievements.Beans.Qtde++;
                transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InSine);
                BeansEffect();
                ShowInfo(LocalizationManager.GetTermTranslation("beansuse", false), true);
                MasterAudio.PlaySound("sfx_beanbonus");
                break;

            case BoosterType.Lens:
                Main.main.player.SaveData.Boosters.Lens--;
                CardBoard.instance.UsingBoosterLens = true;
                Main.main.player.SaveData.Achievements.Lens.Qtde++;
                ShowInfo(LocalizationManager.GetTermTranslation("lensuse", false), true);
                Level.instance.LensUsing.gameObject.SetActive(true);
                Level.instance.LensUsing.GetComponent<Renderer>().sortingOrder = 1;
                // DOTween reads the current position as the end value before the next lines move
                // the lens onto this button, so the lens flies from the button back to where it
                // sat. The same holds for the rotation: its end is ten times the old angles, and
                // it starts from zero.
                Level.instance.LensUsing.transform.DOMove(Level.instance.LensUsing.transform.position, 1f);
                Level.instance.LensUsing.transform
                    .DORotate(Level.instance.LensUsing.transform.localEulerAngles * 10f, 0.8f, RotateMode.FastBeyond360)
                    .OnComplete(() => Level.instance.LensUsing.GetComponent<Renderer>().sortingOrder = 0);
                Level.instance.LensUsing.transform.position = transform.position;
                Level.instance.LensUsing.transform.localEulerAngles = Vector3.zero;
                transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InSine);
                break;

            case BoosterType.ExtraCards:
                float delay = 0f;
                // Deals five cards with a random rank from 1 to 13 and a random suit.
                for (int i = 1; i <= 5; i++)
                {
                    Naipe suit = Naipe.Club;
                    // The int overload of Random.Range leaves out the upper bound, so roll is 1 to
                    // 4; 1 keeps Club.
                    int roll = Random.Range(1, 5);
                    if (roll == 2) suit = Naipe.Diamond;
                    if (roll == 3) suit = Naipe.Heart;
                    if (roll == 4) suit = Naipe.Spade;

                    Card newCard = CardBoard.instance.AddCard(CardPosition.Deck, CardType.Card, Random.Range(1, 14),
                        suit, false, string.Empty, false);
                    // Each card gets the deck slot that matches the deck's size after AddCard.
                    newCard.transform.localPosition = CardBoard.instance.DeckCardPosition(CardBoard.instance.Deck.Count);
                    Debug.Log("Card " + i + "/" + CardBoard.instance.Deck.Count + " Position " +
                              newCard.transform.localPosition);
                    newCard.transform.localScale = Vector3.zero;
                    // As with the lens, the end value is the deck slot, read before the position
                    // is moved to this button, so each card flies from the button to the deck.
                    // With delay rising by 0.2, the five tweens last 0.5, 0.7, 0.9, 1.1 and 1.3 s.
                    newCard.transform.DOMove(newCard.transform.position, 0.5f + delay).SetDelay(0.2f);
                    newCard.transform.DOScale(Vector3.one, 0.5f + delay).SetDelay(0.2f);
                    // z is -991 to -995, so each later card sits in front of the ones before it
                    // while in flight.
                    newCard.transform.position = new Vector3(transform.position.x, transform.position.y, -990 - i);
                    delay += 0.2f;
                }

                MasterAudio.PlaySound("plusfivecards");
                Main.main.player.SaveData.Achievements.ExtraCards.Qtde++;
                // The clamp keeps the count from going below zero: with 0 left, Clamp(-1, 0, 0)
                // gives 0.
                Main.main.player.SaveData.Boosters.ExtraCards = Mathf.Clamp(
                    Main.main.player.SaveData.Boosters.ExtraCards - 1, 0,
                    Main.main.player.SaveData.Boosters.ExtraCards);
                CannotUseTick = 1f;
                break;

            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// The text always changes, even when the panel is already out and no new slide runs.
    /// </summary>
    public void ShowInfo(string _text, bool AutoHide = false)
    {
        Level.instance.BoosterInfoLabel.text = _text;
        if (Level.instance.BoosterInfoVisible) return;

        Level.instance.BoosterInfoVisible = true;
        MasterAudio.PlaySound("sfx_menu_in");
        Level.instance.BoosterInfo.transform.DOLocalMoveY(-40f, 0.5f).SetEase(Ease.InOutBounce);

        if (AutoHide)
        {
            // The out sound is delayed 4 s so it plays as the delayed slide-out starts.
            MasterAudio.PlaySound("sfx_menu_out", 1f, null, 4f);
            Level.instance.BoosterInfo.transform.DOLocalMoveY(160f, 0.5f)
                .SetEase(Ease.InBack)
                .SetDelay(4f)
                .OnComplete(() => Level.instance.BoosterInfoVisible = false);
        }
    }

    public void HideInfo()
    {
        // Plays the sound and slides the panel out even if it is already hidden.
        MasterAudio.PlaySound("sfx_menu_out");
        Level.instance.BoosterInfo.transform.DOLocalMoveY(160f, 0.5f)
            .SetEase(Ease.InBack)
            .OnComplete(() => Level.instance.BoosterInfoVisible = false);
    }

    public void BeansEffect()
    {
        // Three beans leave 0.1 s apart and fly to the combo HUD.
        GoBeanToUI(Level.instance.Bean1Using, 0f);
        GoBeanToUI(Level.instance.Bean2Using, 0.1f);
        GoBeanToUI(Level.instance.Bean3Using, 0.2f);
        Multiplier.instance.GlowParticle.gameObject.SetActive(true);
        Multiplier.instance.GlowParticle.Play();
        Level.instance.HudCombo.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f);
        // The delay of 0.3 s makes this start as the grow ends, so the HUD swells to 1.2 and then
        // returns to 1.
        Level.instance.HudCombo.transform.DOScale(Vector3.one, 0.3f).SetDelay(0.3f);
        MasterAudio.PlaySound("sfx-glow");
        MasterAudio.PlaySound("sfx-sparkle");
    }

    public void GoBeanToUI(GameObject bean, float _delay = 0)
    {
        bean.gameObject.SetActive(true);
        // Keeps the HUD's x and y but uses z -500 so the bean draws in front.
        var target = new Vector3(Level.instance.HudCombo.transform.position.x,
            Level.instance.HudCombo.transform.position.y, -500f);
        bean.transform.position = transform.position;
        bean.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        bean.transform.DOMove(target, 1f).SetDelay(_delay);
        // Adds a random spin of 0 to 719 degrees on each axis during the one second flight.
        bean.transform.DORotate(new Vector3(Random.Range(0, 720), Random.Range(0, 720), Random.Range(0, 720)), 1f,
            RotateMode.LocalAxisAdd).SetDelay(_delay);
        bean.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.5f).SetDelay(_delay);
        // Grows for the first half second, then shrinks to nothing in the second, landing unseen
        // at the HUD.
        bean.transform.DOScale(Vector3.zero, 0.5f).SetDelay(_delay + 0.5f);
    }
}
