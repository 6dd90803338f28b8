/*
 * Runs the main menu scene. Awake publishes the instance and clears an editor placeholder name.
 * Start makes sure a player is active or opens the create-player dialog, then plays the entrance
 * animations with input blocked. Button handlers open modal dialogs through Utils. Play saves,
 * then loads the intro scene the first time and the map scene afterwards.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using tk2dUI.Examples;
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public static MainMenu instance;

    public SpriteFadeInOut Black;
    public TMPro.TextMeshPro edWelcome;
    public GameObject formCreatePlayer;
    public formError formError;

    public GameObject formPlayers;
    public GameObject formQuitGame;
    public GameObject formExtras;
    public GameObject formAchievements;
    public GameObject interfaceBase;
    public GameObject GameLogo;

    public GameObject btExtras;
    public GameObject btAchievements;

    void Awake()
    {
        instance = this;
        if (Main.main.player != null && Main.main.player.SaveData.Name == "Player(Editor)")
            Main.main.player.SaveData.Name = string.Empty;
    }

    void Start()
    {
        Loading.LasttLevelLoaded = "mainmenu";

        // With no active player or an empty name, there are two cases. An empty player list opens
        // the create-player dialog with input blocked for 5 s; otherwise the first player becomes
        // active.
        if (Main.main.SaveData.ActivePlayerIndex == -1 ||
            Main.main.player.SaveData.Name == string.Empty)
        {
            if (Main.main.SaveData.playerList.Count == 0)
            {
                Main.main.SetBlockedUITickCount(5);
                Utils.ShowDialog(formCreatePlayer);
            }
            else
                Main.main.SaveData.ActivePlayerIndex = 0;
        }
        // Each element is first moved off its place and then tweened back. The base panel drops
        // 1200 units and rises back over 2 s, starting at 0.5 s. The side buttons slide in 250
        // units at 2.5 s.
        interfaceBase.gameObject.transform.Translate(0, -1200, 0);
        interfaceBase.transform.DOLocalMoveY(
            interfaceBase.transform.localPosition.y + 1200, 2)
            .SetEase(Ease.OutElastic).SetDelay(0.5f);

        btExtras.gameObject.transform.Translate(250, 0, 0);
        btExtras.transform.DOMoveX(btExtras.transform.position.x - 250, 0.3f)
            .SetEase(Ease.OutBack).SetDelay(2.5f);

        btAchievements.gameObject.transform.Translate(-250, 0, 0);
        btAchievements.transform.DOMoveX(btAchievements.transform.position.x + 250,
            0.3f).SetEase(Ease.OutBack).SetDelay(2.5f);

        // The logo starts fully transparent and fades to opaque over 2.5 s.
        GameLogo.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
        DOTween.To(() => GameLogo.GetComponent<tk2dSprite>().color,
            x => GameLogo.GetComponent<tk2dSprite>().color = x,
            new Color(1, 1, 1, 1), 2.5f);

        edWelcome.transform.localScale = Vector3.zero;
        // The welcome text pops in at 2.5 s, together with the side buttons; its sound is
        // scheduled earlier, at 1.5 s.
        edWelcome.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).SetDelay(2.5f);
        MasterAudio.PlaySound("sfx_menu_in", 1, null, 1.5f);
        Main.main.SetBlockedUITickCount(3);
    }

    public void QuitOk()
    {
        Application.Quit();
    }

    void ChangePlayer()
    {
        Utils.ShowDialog(formPlayers);
    }

    void Quit()
    {
        Utils.ShowDialog(formQuitGame);
    }

    void Extras()
    {
        Utils.ShowDialog(formExtras);
    }

    void Achievements()
    {
        Utils.ShowDialog(formAchievements);
    }

    void Options()
    {
        Utils.ShowDialog(Main.main.formOptions);
    }

    public void Play(tk2dUIItem obj)
    {
        Main.main.Save();

        // The intro flag is set before the load, so the intro scene is chosen only on the first
        // Play for this player.
        if (!Main.main.player.SaveData.StoryDialogs.intro)
        {
            Main.main.player.SaveData.StoryDialogs.intro = true;
            Loading.instance.LoadLevel("intro", LoadingStyle.ScreenLoading);
        }
        else
            Loading.instance.LoadLevel("map", LoadingStyle.ScreenLoading);
    }

    void FixedUpdate()
    {
        // Rebuilt every step, so a player switch or language change shows at once.
        if (Main.main.player != null)
            edWelcome.text = string.Format(LocalizationManager.GetTermTranslation("welcome"),
                Main.main.player.SaveData.Name);
    }

    public void CloseDialog(tk2dUIItem obj)
    {
        // Closes the topmost modal, the last entry in Utils.ModalDialogs.
        Utils.CloseDialog(Utils.ModalDialogs[Utils.ModalDialogs.Count - 1]);
    }

    void Credits()
    {
        Loading.instance.LoadLevel("credits", LoadingStyle.ScreenLoading);
    }

    public void QueensGarden1()
    {
        // Both methods open the same external web page.
        Application.OpenURL(
            "http://www.bigfishgames.com/games/8863/queens-garden/");
    }

    public void QueensGarden2()
    {
        Application.OpenURL(
            "http://www.bigfishgames.com/games/8863/queens-garden/");
    }
}
