/*
 * Drives one store tile for a single booster kind. Start fills in its art, localized title,
 * description and price once. Update re-reads the player's coins and stock every frame to enable
 * the buy button and show the owned count. Buy adds one of that booster and charges the price. The
 * static ActiveBuyBooster marks which tile shows its detail panel. All counts live in
 * Main.main.player.SaveData, so several tiles stay in step without referencing each other.
 */
using System;
using DarkTonic.MasterAudio;
using I2.Loc;
using TMPro;
using tk2dUI.Examples;
using UnityEngine;

public class BuyBooster : MonoBehaviour
{
    /// <summary>
    /// Selects which of the five booster counters this tile shows and increments; any other value
    /// makes Start, Update and Buy throw ArgumentOutOfRangeException.
    /// </summary>
    public BoosterType BoosterType;
    /// <summary>
    /// Cost in coins; compared with the player's coins to enable the button and subtracted on
    /// purchase.
    /// </summary>
    public int Price;

    public tk2dSprite BoosterSprite;
    public tk2dSprite BoosterSprite2;
    public TextMeshPro BoosterTitle;
    public TextMeshPro BoosterDescription;
    public TextMeshPro LabelPrice;
    public TextMeshPro LabelQtde;

    public tk2dUIHoverDisabledItem btBuy;

    public GameObject BoosterDetail;

    /// <summary>
    /// Shared by every tile; each tile's Update compares it with itself to show or hide its own
    /// BoosterDetail, so only one detail panel is visible at a time.
    /// </summary>
    public static BuyBooster ActiveBuyBooster;

    private void Start()
    {
        switch (BoosterType)
        {
            case BoosterType.Shovel:
                BoosterSprite.SetSprite("store_shovel");
                BoosterTitle.text = LocalizationManager.GetTermTranslation("shovel");
                BoosterDescription.text = LocalizationManager.GetTermTranslation("shoveldesc");
                // The Shovel tile becomes the default selection, so a detail panel is visible
                // before the player picks anything; if several Shovel tiles start, the last one to
                // run Start wins.
                ActiveBuyBooster = this;
                break;
            case BoosterType.Magnet:
                BoosterSprite.SetSprite("store_magnet");
                BoosterTitle.text = LocalizationManager.GetTermTranslation("magnet");
                BoosterDescription.text = LocalizationManager.GetTermTranslation("magnetdesc");
                break;
            case BoosterType.MagicBean:
                BoosterSprite.SetSprite("store_beans");
                BoosterTitle.text = LocalizationManager.GetTermTranslation("beans");
                BoosterDescription.text = LocalizationManager.GetTermTranslation("beansdesc");
                break;
            case BoosterType.Lens:
                BoosterSprite.SetSprite("store_lens");
                BoosterTitle.text = LocalizationManager.GetTermTranslation("lens");
                BoosterDescription.text = LocalizationManager.GetTermTranslation("lensdesc");
                break;
            case BoosterType.ExtraCards:
                BoosterSprite.SetSprite("store_extra_cards");
                BoosterTitle.text = LocalizationManager.GetTermTranslation("extracards");
                BoosterDescription.text = LocalizationManager.GetTermTranslation("extracardsdesc");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        LabelPrice.text = Price.ToString();
        // The second sprite copies whatever name the first one ended up with, so the switch above
        // is the only place the art is chosen.
        BoosterSprite2.SetSprite(BoosterSprite.CurrentSprite.name);
    }


    public void Update()
    {
        // Purchases are gated here rather than in Buy: the button is enabled only while coins are
        // at least Price, so 50 coins with Price 50 enables it and 49 does not.
        btBuy.Enabled = Main.main.player.SaveData.Coin >= Price;

        switch (BoosterType)
        {
            case BoosterType.Shovel:
                LabelQtde.text = Main.main.player.SaveData.Boosters.Shovel.ToString();
                // The count badge's parent is hidden when the player owns none, so a zero or
                // negative count is never displayed.
                LabelQtde.transform.parent.gameObject.SetActive(Main.main.player.SaveData.Boosters.Shovel > 0);
                break;
            case BoosterType.Magnet:
                LabelQtde.text = Main.main.player.SaveData.Boosters.Magnet.ToString();
                LabelQtde.transform.parent.gameObject.SetActive(Main.main.player.SaveData.Boosters.Magnet > 0);
                break;
            case BoosterType.MagicBean:
                LabelQtde.text = Main.main.player.SaveData.Boosters.MagicBean.ToString();
                LabelQtde.transform.parent.gameObject.SetActive(Main.main.player.SaveData.Boosters.MagicBean > 0);
                break;
            case BoosterType.Lens:
                LabelQtde.text = Main.main.player.SaveData.Boosters.Lens.ToString();
                LabelQtde.transform.parent.gameObject.SetActive(Main.main.player.SaveData.Boosters.Lens > 0);
                break;
            case BoosterType.ExtraCards:
                LabelQtde.text = Main.main.player.SaveData.Boosters.ExtraCards.ToString();
                LabelQtde.transform.parent.gameObject.SetActive(Main.main.player.SaveData.Boosters.ExtraCards > 0);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        BoosterDetail.gameObject.SetActive(ActiveBuyBooster == this);
    }

    public void Buy()
    {
        // Every negative counter, not only the one being bought, is reset to zero first, so a
        // purchase from -2 ends at 1 rather than -1.
        if (Main.main.player.SaveData.Boosters.Shovel < 0) Main.main.player.SaveData.Boosters.Shovel = 0;
        if (Main.main.player.SaveData.Boosters.Magnet < 0) Main.main.player.SaveData.Boosters.Magnet = 0;
        if (Main.main.player.SaveData.Boosters.MagicBean < 0) Main.main.player.SaveData.Boosters.MagicBean = 0;
        if (Main.main.player.SaveData.Boosters.Lens < 0) Main.main.player.SaveData.Boosters.Lens = 0;
        if (Main.main.player.SaveData.Boosters.ExtraCards < 0) Main.main.player.SaveData.Boosters.ExtraCards = 0;

        switch (BoosterType)
        {
            case BoosterType.Shovel:
                Main.main.player.SaveData.Boosters.Shovel++;
                break;
            case BoosterType.Magnet:
                Main.main.player.SaveData.Boosters.Magnet++;
                break;
            case BoosterType.MagicBean:
                Main.main.player.SaveData.Boosters.MagicBean++;
                break;
            case BoosterType.Lens:
                Main.main.player.SaveData.Boosters.Lens++;
                break;
            case BoosterType.ExtraCards:
                Main.main.player.SaveData.Boosters.ExtraCards++;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // The sound and the coin deduction come after the increment, so an unknown BoosterType
        // throws before any coins are spent.
        MasterAudio.PlaySound("sfx-coins");
        Main.main.player.SaveData.Coin -= Price;
    }

    public void ShowBooster()
    {
        // Selecting this tile makes the next Update of every tile hand the detail panel to it.
        ActiveBuyBooster = this;
    }
}
