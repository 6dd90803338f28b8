/*
 * Runs one level's session. Awake registers the shared instance, and Start sets the label and
 * board level and builds the background. The first Update in which the story sequence is not
 * playing loads, shuffles and deals the board once. FixedUpdate counts the coin display toward
 * CoinBonus, shows or hides the end-turn and undo buttons, and ends the turn once the table is
 * cleared. EndTurn scatters the remaining cards, hides the HUD and opens the completion dialog a
 * second later.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityStandardAssets.ImageEffects;
using PathologicalGames;
using DG.Tweening;

public class Level : MonoBehaviour {
	public GameObject btEditor;
	public GameObject btEndTurn;
	public GameObject btEndCombo;
	public GameObject btUndo;
	public GameObject hud_up;
	public GameObject hud_lower;
	public GameObject HudCombo;
	public TMPro.TextMeshPro lbLevel;
	public GameObject CoinGameObject;
	public static Level instance;
	/// <summary>
	/// Total coins credited this level; CoinBonusValue is the shown value that counts up toward it
	/// in FixedUpdate.
	/// </summary>
	public int CoinBonus;
	public float ComboMultiplier = 1;
	/// <summary>
	/// Pending combo gain: EndCombo reveals one card per 0.1, adds it to ComboMultiplier and resets
	/// it, and the level cannot complete while it is nonzero.
	/// </summary>
	public float ComboMultiplierAdditive;
	public float TimePlaying;
	public formLevelCompleted dialogLevelCompleted;
	public GameObject formMenu;
	public TMPro.TextMeshPro levelCoin;
	public float CoinBonusValue;
	public TMPro.TextMeshPro labelUndoAvailable;
	/// <summary>
	/// Played lets Update load and deal the board only once, so after EndTurn clears Playing the
	/// level is not dealt again.
	/// </summary>
	bool Playing;
	bool Played;
	public float ComboMultiplierMax = 3;
	public float TickToWaitToCompleteLevel;
	public GameObject LabelCombo;
	public bool AcabouVirarCartaFromDeckToDeckVirado;
	public bool BoosterInfoVisible;
	public GameObject BoosterInfo;
	public TMPro.TextMeshPro BoosterInfoLabel;
	public GameObject LensUsing;
	public GameObject MagnetUsing;
	public GameObject Bean1Using;
	public GameObject Bean2Using;
	public GameObject Bean3Using;
    // Use this for initialization
    public void Awake () {
		instance = this;
		btEditor.gameObject.SetActive(CardBoard.TestingFromEditor);

		BoosterInfo.transform.Translate(0, 200, 0);
	}

	void Start(){
		lbLevel.SetText(I2.Loc.LocalizationManager.GetTermTranslation("level", false), Main.main.player.SaveData.ActiveChapter, Main.main.player.SaveData.ActiveLevel);
		CardBoard.instance.Level = Main.main.player.SaveData.ActiveLevelFileName;
		Utils.ModalDialogs.Clear();
		StartInterface();

		
	}
	
	// Update is called once per frame
	public void Update () {
		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.N)){
		CardBoard.instance.Mesa.Clear();
		}
		if(!Playing && !Played && LevelStory.instance.Playing == false){
		Played = true;
		CardBoard.instance.Load(CardBoard.instance.Level);
		System.Random rnd = new System.Random();
		CardBoard.instance.Playing = true;
		CardBoard.instance.Deck.Shuffle(rnd);
		CardBoard.instance .AlignCardsDeck();
		CardBoard.instance .FlyCardsFromDeck();
		Playing = true;
			// On level file 1 the last card of the shuffled deck is forced to number 5.
			if(Main.main.player.SaveData.ActiveLevelFileName == 1){
				CardBoard.instance.Deck[CardBoard.instance.Deck.Count-1].CardNumber = 5;
			}
		}
		
    }

	void StartInterface(){
		btEndTurn.gameObject.SetActive(false);
		btUndo.gameObject.SetActive(false);

		//Fundo decorado
		int LevelFundo = CardBoard.instance.Level;
		// Background prefabs repeat every eight levels: level 9 and level 17 use bk1, and level 16
		// uses bk8.
		while(LevelFundo > 8){
		LevelFundo -= 8;
		}
		GameObject BackgroundInstance = (GameObject)Instantiate(Resources.Load("Prefabs/Backgrounds/bk" + LevelFundo));
		BackgroundInstance.transform.parent = CardBoard.instance .BackgroundGameObject.transform;
		BackgroundInstance.transform.localPosition = new Vector3(0, 0, 600); 
	}

	void FixedUpdate(){
		TickToWaitToCompleteLevel -= Time.fixedDeltaTime;

		
		if(CoinBonusValue < CoinBonus){
			// Closes a tenth of the gap per 0.01 s and rounds up, never passing the integer
			// target: from 0 toward 50 with a 0.02 s step, Lerp gives 10, then 18.
			CoinBonusValue = Mathf.CeilToInt(Mathf.Lerp(CoinBonusValue, CoinBonus, Time.deltaTime * 10));
		}
		levelCoin.text = (int)CoinBonusValue + "";
		labelUndoAvailable.text = CardBoard.instance.UndoAvailable + "";

		if(PlayingSemNenhumDialog()){
			// Completion needs an empty table, no pending combo gain and TickToWaitToCompleteLevel
			// at or below zero; EndTurn clears Playing, so this fires once.
			if(CardBoard.instance.Mesa.Count <= 0 && instance.ComboMultiplierAdditive == 0 && TickToWaitToCompleteLevel <= 0){
				EndTurn();
			}
			TimePlaying += Time.deltaTime;
            //btEndTurn
			if(btEndTurn.activeSelf == false && CardBoard.instance.Deck.Count <= 0){
			btEndTurn.gameObject.SetActive(true);
			btEndTurn.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			btEndTurn.gameObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);
				MasterAudio.PlaySound("sfx-pop");
			}

			// Started once: the button stays active until its shrink tween ends.
			if(btEndTurn.activeSelf == true && CardBoard.instance.Deck.Count > 0 && !DOTween.IsTweening(btEndTurn.transform)){
				btEndTurn.gameObject.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine).OnComplete(() => btEndTurn.gameObject.SetActive(false));
				MasterAudio.PlaySound("sfx-pop");
			}

			// Undo appears only when more than one card is face up, undos remain and
			// AcabouVirarCartaFromDeckToDeckVirado is true.
			if(btUndo.activeSelf == false && CardBoard.instance.DeckVirado.Count > 1 && CardBoard.instance.UndoAvailable > 0 && AcabouVirarCartaFromDeckToDeckVirado == true){
			btUndo.gameObject.SetActive(true);
			btUndo.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			btUndo.gameObject.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBounce);
			}

			if(btUndo.activeSelf == true){
				if(CardBoard.instance.DeckVirado.Count <= 1 || CardBoard.instance.UndoAvailable <= 0 || AcabouVirarCartaFromDeckToDeckVirado == false){
				// The button stays active while it shrinks and is deactivated when the tween
				// completes.
				btUndo.gameObject.SetActive(true);
				btUndo.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
				btUndo.gameObject.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() => btUndo.gameObject.SetActive(false));
				}
			}
		}
	}

	bool PlayingSemNenhumDialog(){
		// FixedUpdate's button and completion logic runs only while this holds.
		if(Main.main.BlockedUITickCount <= 0 && Utils.ModalDialogs.Count <= 0 && Playing)
		return true;
		else
		return false;
	}

	public void Undo(){
		Main.main.player.SaveData.Achievements.Undo.Qtde++;
		DarkTonic.MasterAudio.MasterAudio.PlaySound("flip+place");
		CardBoard.instance.UndoCardFromDeckVirado();
	}

	public void Editor(){
		Application.LoadLevel("editor");
	}

	public void EndCombo(){
		float delay = 0;

		// Each 0.1 of gain reveals one card from the top of the face-up pile: with 0.3, i = 1..3
		// picks indices Count-3, Count-2 and Count-1, each delayed 0.1 s more than the last.
		int qtdeCardsToRevealOnEndCombo = (int)(ComboMultiplierAdditive * 10);
		for (int i = 1; i <= qtdeCardsToRevealOnEndCombo; i++) {
		CardBoard.instance.DeckVirado[CardBoard.instance.DeckVirado.Count - (qtdeCardsToRevealOnEndCombo - i + 1)].GoToComboUI(delay);
		delay += 0.1f;
		}

		MasterAudio.PlaySound("sfx-cards-flipbonus");

		// Keeps the multiplier within 1..ComboMultiplierMax: 2.8 plus 0.3 is capped at 3.
		ComboMultiplier = Mathf.Clamp(ComboMultiplier + ComboMultiplierAdditive, 1, ComboMultiplierMax); 
		ComboMultiplierAdditive = 0; 
		// The loop leaves delay at count × 0.1, so ViraCartaSeTiverNoDeck runs 0.1 s after the
		// last reveal starts.
		CardBoard.instance.Invoke ("ViraCartaSeTiverNoDeck", delay);
	}

	public void EndTurn(){
		if(CardBoard.instance.Mesa.Count > 0)
		MasterAudio.PlaySound("sfx-cards-flipbonus");
		foreach(Card card in CardBoard.instance.Mesa){
		if(Random.Range(0,100) < 50){
			card.transform.DOMove(new Vector3(-800, Random.Range(-500, 500), card.transform.position.z), 1f).SetEase(Ease.InBack).SetDelay(Random.Range(0, 0.2f));
		} else {
			card.transform.DOMove(new Vector3(800, Random.Range(-500, 500), card.transform.position.z), 1f).SetEase(Ease.InBack).SetDelay(Random.Range(0, 0.2f));
			}
		card.transform.DORotate(Random.rotation.eulerAngles * 2, 1, RotateMode.FastBeyond360);
		}
		CardBoard.instance.DeckViradoGameObject.transform.DOMoveY(-300, 0.5f).SetEase(Ease.InSine).SetRelative();
		CardBoard.instance.DeckGameObject.transform.DOMoveY(-300, 0.5f).SetEase(Ease.InSine).SetRelative();
		CardBoard.instance.DeckPowerUpsGameObject.transform.DOMoveY(-300, 0.5f).SetEase(Ease.InSine).SetRelative();
		Playing = false;

		HideHud(0);
		// The dialog opens after the 1 s card fly-out and receives the number of cards left on the
		// table.
		Invoke("ShowLevelCompleted", 1f);
		Main.main.SetBlockedUITickCount(1);
	}

	public void ShowLevelCompleted(){
		dialogLevelCompleted.Show(CardBoard.instance.Mesa.Count);
	}

	public void Map(){
		Main.main.Save();
		Loading.instance.LoadLevel("map", LoadingStyle.ScreenLoading);
	}

	public void Options(){
		Utils.ShowDialog(Main.main.formOptions);
	}

	public void Menu(){
		Utils.ShowDialog(formMenu, 0, 1, true);
	}
	public void CloseMenu(){
		Utils.CloseDialog(formMenu, 0);
	}

	public void ShowComboLabel(){
		LabelCombo.gameObject.SetActive(true);
		LabelCombo.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		LabelCombo.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack);
		LabelCombo.transform.DOScale(Vector3.zero, 1f).SetEase(Ease.InBack).SetDelay(1f).OnComplete(() => LabelCombo.gameObject.SetActive(false));
	}

	public void HideHud(float _delay = 1){
		DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_menu_out", 1, null, _delay);
		// Both bars slide away after _delay, in step with the exit sound, which is played with the
		// same delay.
		hud_lower.transform.DOLocalMoveY(hud_lower.transform.position.y - 600, 1f).SetDelay(_delay).SetEase(Ease.InSine);
		hud_up.transform.DOLocalMoveY(hud_up.transform.position.y + 300, 1f).SetDelay(_delay).SetEase(Ease.InSine);
	}
}
