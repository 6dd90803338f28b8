/*
 * Drives the level editor scene. Each frame it refreshes the counters and labels, turns keyboard
 * shortcuts into SelectionArea edits, and tracks a shift-drag rectangle for box selection.
 * Shortcuts act on the selected cards or, when none are selected, on the focused card, and number
 * keys set a card's depth. Button callbacks build a fresh shuffled deck, open the save and load
 * dialogs, save, step to neighbouring levels and hand the current level to the play scene. The
 * code relies on the shared singletons CardBoard.instance, SelectionArea.instance and Main.main,
 * and treats any level number of zero or less as unsaved.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LevelEditor : MonoBehaviour 
{
	public CardBoard CardBoard;
	public TMPro.TextMeshPro TotalCardsDeck;
	public TMPro.TextMeshPro TotalCardsMesa;
	public TMPro.TextMeshPro SelectionLabel;

	public tk2dSlicedSprite Selection;
	
	public static LevelEditor instance;
	
	/// <summary>
	/// Holds the anchor and signed extent of the shift-drag box; x and y both equal to -1 mean no
	/// drag is in progress.
	/// </summary>
	public Rect SelectionRect;

	public Vector2 GridSize;

	public List<Card> SelectCards;

	public GameObject btNew;
	public GameObject btSave;
	public GameObject btSaveAs;
	public GameObject btLoad;
	public GameObject btNext;
	public GameObject btPrior;

	public GameObject formLoad;
	public GameObject formSave;

	public TMPro.TextMeshPro labeLevel;

	public TMPro.TextMeshPro labelMessage;

	public tk2dUIToggleButton ShowBackground;

	public TMPro.TextMeshPro labelBackground;


	/// <summary>
	/// Gives the defaults when Unity creates the component; serialized values stored on the
	/// component replace them afterwards.
	/// </summary>
	public LevelEditor(){
		SelectionRect = new Rect(-1,-1,-1,-1);	
		GridSize = new Vector2(20f, 20f);	
		SelectCards = new List<Card>();
	}

	void Awake()
	{
		// Exposes this editor to ButtonSaveLoad, which calls SaveOk through it after a save slot
		// is picked.
		instance = this;
	}

	void Start()
	{
		CardBoard.TestingFromEditor = true;

		// Reopens the level the player last had active, for example after returning from
		// PlayLevel; if that load fails, a fresh unsaved board is built instead.
		if (!CardBoard.instance.Load(Main.main.player.SaveData.ActiveLevelFileName))
		{
			New();
		}
	}

	/// <summary>
	/// Holding Left Control makes a shortcut fire on every frame while its key is held; without
	/// Control it fires once per key press.
	/// </summary>
	public bool CheckKey(KeyCode key)
	{
		if (Input.GetKey(KeyCode.LeftControl)){
			return Input.GetKey(key);
		}
		else{
			return Input.GetKeyDown(key);
		}
	}

	/// <summary>
	/// Keeps one background prefab under BackgroundGameObject that matches CardBoard.Background.
	/// When the toggle is on and the first child is missing or named for another number, that child
	/// is destroyed and "Prefabs/Backgrounds/bk" plus the number is instantiated. Turning the
	/// toggle off leaves the current background in place.
	/// </summary>
	void FixedUpdate()
	{
		labelBackground.text = CardBoard.instance.Background.ToString();

		if (ShowBackground.IsOn)
		{
			if (CardBoard.instance.BackgroundGameObject.transform.childCount == 0 || CardBoard.instance.BackgroundGameObject.transform.GetChild(0).name != ("bk"+CardBoard.instance.Background))
			{
				if (CardBoard.instance.BackgroundGameObject.transform.childCount > 0){
					Destroy(CardBoard.instance.BackgroundGameObject.transform.GetChild(0).gameObject);
				}
				GameObject board = (GameObject)Instantiate (Resources.Load("Prefabs/Backgrounds/bk"+CardBoard.instance.Background));	
				// Named without the copy's "(Clone)" suffix so the check above matches it.
				board.name = "bk"+CardBoard.instance.Background;
				board.transform.parent = CardBoard.instance.BackgroundGameObject.transform;
			}
		}
	}



	void Update () 
	{
		// A level above zero has a save slot; New sets -1, which shows "Unsaved".
		if (CardBoard.Level > 0){
			labeLevel.text = "Level "+CardBoard.Level;
		}
		else{
			labeLevel.text = "Unsaved";
		}

		// Space turns the focused card face up or face down and refreshes its sprite.
		if (Input.GetKeyDown(KeyCode.Space) && CardBoard.instance.FocusedCard != null)
		{
			CardBoard.instance.FocusedCard.Info.Flipped = !CardBoard.instance.FocusedCard.Info.Flipped;
			CardBoard.instance.FocusedCard.AdjustCardSprite();
		}
	
		// Hides the Prior button on level 1 and on unsaved boards, since there is no lower level
		// to step to.
		btPrior.gameObject.SetActive(CardBoard.instance.Level >1);

		TotalCardsDeck.text = CardBoard.Deck.Count.ToString();
		TotalCardsMesa.text = CardBoard.Mesa.Count.ToString();
		SelectionLabel.text = SelectionArea.instance.CardsInSelection.Count.ToString();


		// With cards selected, every shortcut acts on the selection; otherwise only depth,
		// rotation, ice, rock and hammer act on the focused card.
		if (SelectionArea.instance.CardsInSelection.Count > 0)
		{
			if (CheckKey(KeyCode.RightArrow))
			{
				SelectionArea.instance.MoveRight();
			}

			if (CheckKey(KeyCode.LeftArrow))
			{
				SelectionArea.instance.MoveLeft();
			}

			if (CheckKey(KeyCode.UpArrow))
			{
				SelectionArea.instance.MoveUp();
			}

			if (CheckKey(KeyCode.DownArrow))
			{
				SelectionArea.instance.MoveDown();
			}

			if (CheckKey(KeyCode.X))
			{
				SelectionArea.instance.FlipX();
			}

			if (CheckKey(KeyCode.Y))
			{
				SelectionArea.instance.FlipY();
			}

			if (CheckKey(KeyCode.D))
			{
				SelectionArea.instance.Duplicate();
			}

			if (CheckKey(KeyCode.F))
			{
				SelectionArea.instance.SetFixedCard();
			}

			if (CheckKey(KeyCode.C))
			{
				SelectionArea.instance.ChangeCard();
			}

			if (CheckKey(KeyCode.Delete))
			{
				SelectionArea.instance.ModeBackToDeck();
			}

			if (CheckKey(KeyCode.W))
			{
				SelectionArea.instance.ChangeZDown(null);
			}

			if (CheckKey(KeyCode.Q))
			{
				SelectionArea.instance.ChangeZUp(null);
			}

			if (CheckKey(KeyCode.A))
			{
				SelectionArea.instance.RotateLeft(null);
			}

			if (CheckKey(KeyCode.S))
			{
				SelectionArea.instance.RotateRight(null);
			}

			if (CheckKey(KeyCode.I))
			{
				SelectionArea.instance.ChangeIce(null);
			}

			if (CheckKey(KeyCode.R))
			{
				SelectionArea.instance.ChangeRock(null);
			}

			if (CheckKey(KeyCode.H))
			{
				SelectionArea.instance.ChangeHammer(null);
			}

			if (CheckKey(KeyCode.Z))
			{
				SelectionArea.instance.InvertZ();
			}
			if (CheckKey(KeyCode.P))
			{
				SelectionArea.instance.RandomPos();
			}
			if (CheckKey(KeyCode.O))
			{
				SelectionArea.instance.RandomRotation();
			}
		}
		else if (CardBoard.instance.FocusedCard != null)
		{
			if (CheckKey(KeyCode.W))
			{
				SelectionArea.instance.ChangeZDown(CardBoard.instance.FocusedCard);
			}
			
			if (CheckKey(KeyCode.Q))
			{
				SelectionArea.instance.ChangeZUp(CardBoard.instance.FocusedCard);
			}
			
			if (CheckKey(KeyCode.A))
			{
				SelectionArea.instance.RotateLeft(CardBoard.instance.FocusedCard);
			}
			
			if (CheckKey(KeyCode.S))
			{
				SelectionArea.instance.RotateRight(CardBoard.instance.FocusedCard);
			}

			if (CheckKey(KeyCode.I))
			{
				SelectionArea.instance.ChangeIce(CardBoard.instance.FocusedCard);
			}

			if (CheckKey(KeyCode.R))
			{
				SelectionArea.instance.ChangeRock(CardBoard.instance.FocusedCard);
			}
			
			if (CheckKey(KeyCode.H))
			{
				SelectionArea.instance.ChangeHammer(CardBoard.instance.FocusedCard);
			}

		}


		// While the right mouse button is held, the cursor's world point goes to
		// SelectionArea.MoveTo on every frame.
		if (Input.GetMouseButton(1))
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			SelectionArea.instance.MoveTo(pos);
		}

		// Shift plus left drag: the first frame stores the anchor and clears the selection, and
		// each later frame stores the signed offset from the anchor to the cursor.
		if (Input.GetMouseButton(0) && Input.GetKey(KeyCode.LeftShift))
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition); 
			
			if (SelectionRect.x == -1 && SelectionRect.y==-1)
			{
				SelectionRect = new Rect(pos.x, pos.y, -1f, -1f);
				SelectionArea.instance.CardsInSelection.Clear();
			}
			else{
				SelectionRect = new Rect(SelectionRect.x, SelectionRect.y, pos.x - SelectionRect.x, pos.y-SelectionRect.y);
			}
			
			// Only a negative width is normalized, by shifting x left, while height stays signed.
			// Example: anchor (100,50) and cursor (40,80) give width -60, so the rect becomes x
			// 40, width 60, height 30.
			Rect rect = SelectionRect;
			if (rect.width < 0){
				rect.x += rect.width;
				rect.width *= -1f;
			}

			Selection.transform.position = new Vector3(rect.x,rect.y,-500f);
			Selection.dimensions = new Vector2(rect.width,-rect.height);
			
			// The collider's local z centre of 500 cancels the -500 position and puts it at z 0
			// (assuming unit scale), and its 1500 depth spans z -750 to 750, so cards at any depth
			// in that band fall inside the box.
			Selection.GetComponent<BoxCollider>().center = new Vector3(rect.width/2, rect.height/2, 500f);
			Selection.GetComponent<BoxCollider>().size = new Vector3(rect.width, rect.height,1500f);
			Selection.gameObject.SetActive(true);
		}
		else{
			// Releasing Shift or the mouse resets the anchor to the sentinel, so the next drag
			// starts a new box, and hides the box.
			SelectionRect = new Rect(-1,-1,-1,-1);
			Selection.gameObject.SetActive(false);
		}





		// Number keys 1 to 9 set the dragged card's local z to -1 through -9, or the focused
		// card's when nothing is being dragged; the value is absolute, not a step.
		if (CardBoard.DraggingCard){
			if (Input.GetKeyUp(KeyCode.Alpha1)){
				CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -1f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha2)){
				CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -2f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha3)){
				CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -3f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha4)){
				CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -4f);
			}			
			if (Input.GetKeyUp(KeyCode.Alpha5)){
				CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -5f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha6)){
				CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -6f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha7)){
				CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -7f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha8)){
				CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -8f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha9)){
				CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -9f);
			}

		}
		else if (CardBoard.FocusedCard){
			if (Input.GetKeyUp(KeyCode.Alpha1)){
				CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -1f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha2)){
				CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -2f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha3)){
				CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -3f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha4)){
				CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -4f);
			}			
			if (Input.GetKeyUp(KeyCode.Alpha5)){
				CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -5f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha6)){
				CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -6f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha7)){
				CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -7f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha8)){
				CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -8f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha9)){
				CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -9f);
			}
		}
	}

	/// <summary>
	/// Places a new face-flipped card on the table from a palette button and makes it the only
	/// selected card. The button's sprite name picks the card type; a sprite name not listed here
	/// leaves the prefab's default type.
	/// </summary>
	public void AddCard(tk2dUIItem item)
	{
		tk2dSprite sprite = item.GetComponent<tk2dSprite>();
		string spriteName = sprite.CurrentSprite.name;

		Card card = ((GameObject)Instantiate(Resources.Load ("prefabs/CardBoard/Card"))).GetComponent<Card>();
		
		CardBoard.Mesa.Add(card);
		card.transform.parent = CardBoard.MesaGameObject.transform;
		card.CardPosition = CardPosition.Mesa;
		card.Info.Flipped = true;
		
		switch (spriteName){
		case "joker" :	card.Info.CardType = CardType.Joker; break;
		case "wild_2": card.Info.CardType = CardType.Wild2; break;
		case "wild_3": card.Info.CardType = CardType.Wild3; break;
		case "wild_4": card.Info.CardType = CardType.Wild4; break;
		case "wild_5": card.Info.CardType = CardType.Wild5; break;
		case "wild_6": card.Info.CardType = CardType.Wild6; break;
		case "wild_7": card.Info.CardType = CardType.Wild7; break;
		case "wild_8": card.Info.CardType = CardType.Wild8; break;
		case "wild_9": card.Info.CardType = CardType.Wild9; break;
		case "wild_10": card.Info.CardType = CardType.Wild10; break;
		case "necklace": card.Info.CardType = CardType.Necklace; break;
		case "scepter": card.Info.CardType = CardType.Scepter; break;
		case "basket": card.Info.CardType = CardType.Basket; break;
		case "chest": card.Info.CardType = CardType.Chest; break;
		case "shield": card.Info.CardType = CardType.Shield; break;
		}

	
		card.AdjustCardSprite();
		
		SelectionArea.instance.CardsInSelection.Clear();
		SelectionArea.instance.CardsInSelection.Add(card);
	}

	/// <summary>
	/// Replaces the board with ranks 1 to 13 for each suit from Club through Spade, shuffled into
	/// the deck. Level is set to -1 so the first save opens the slot picker. The suit loop steps
	/// through the Naipe values in their numeric order.
	/// </summary>
	public void New()
	{
		CardBoard.RemoveAllCards();
		CardBoard.instance.Level = -1;
		
		for (int i = 1; i <= 13; i++){
			for (Naipe n = Naipe.Club; n<= Naipe.Spade; n ++){
				CardBoard.instance.AddCard(CardPosition.Deck,CardType.Card,i,n,false,string.Empty,false);		
			}
		}
		
		
		System.Random r = new System.Random();
		CardBoard.Deck.Shuffle(r);
		
		CardBoard.AlignCardsDeck();
		
		// On a new board only Save stays visible, since Next, Save As and New need a level number.
		btNext.gameObject.SetActive(false);
		btSave.gameObject.SetActive(true);
		btSaveAs.gameObject.SetActive(false);
		btNew.gameObject.SetActive(false);
	}
	
	public void SaveAs()
	{
		Utils.ShowDialog(formSave);
	}




	public void Close()
	{
		// With no dialog open the index is -1, and the list access throws.
		Utils.CloseDialog(Utils.ModalDialogs[Utils.ModalDialogs.Count-1], 0f);
	}

	/// <summary>
	/// A load can land on any saved level, so every navigation button is shown again before the
	/// picker opens.
	/// </summary>
	public void Load()
	{
		btNext.gameObject.SetActive(true);
		btSave.gameObject.SetActive(true);
		btSaveAs.gameObject.SetActive(true);
		btNew.gameObject.SetActive(true);

		Utils.ShowDialog(formLoad);
	}

	/// <summary>
	/// A level of zero or less has no slot yet, so the save-as picker opens instead of writing.
	/// Picking a slot comes back here through ButtonSaveLoad.SaveOk with Level set to that slot,
	/// and the file is then written.
	/// </summary>
	public void SaveOk()
	{
		if (CardBoard.instance.Level <= 0){
			SaveAs();
		}
		else{
			btNext.gameObject.SetActive(true);
			btSave.gameObject.SetActive(true);
			btSaveAs.gameObject.SetActive(true);
			btNew.gameObject.SetActive(true);

			CardBoard.Save();
		}
		instance.ShowMessage("Level <color=#FFFFFF>"+CardBoard.instance.Level+"</color> Saved!");
	}
	
	/// <summary>
	/// Saves first, then tries the next level number; if that load fails, the number is restored
	/// and Next is hidden. Example: on level 5 with no level 6 saved, Load(6) fails and Level
	/// returns to 5.
	/// </summary>
	public void NextLevel()
	{
		SaveOk();
		CardBoard.instance.Level ++;
		if (!CardBoard.instance.Load(CardBoard.instance.Level)){
			CardBoard.instance.Level --;
			btNext.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Saves first, then moves back one level; a failed load restores the original number.
	/// </summary>
	public void PriorLevel()
	{
		SaveOk();
		CardBoard.instance.Level --;
		if (!CardBoard.instance.Load(CardBoard.instance.Level)){
			CardBoard.instance.Level ++;
			btNext.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Clears the selection when a click lands on no card, unless Shift, the key that starts a box
	/// selection, is held.
	/// </summary>
	public void UnSelect()
	{
		if (SelectionArea.instance.CardsInSelection.Count >0 && CardBoard.instance.FocusedCard == null && !Input.GetKey(KeyCode.LeftShift)){
			SelectionArea.instance.CardsInSelection.Clear();
		}
	}
	
	
	public void PlayLevel()
	{
		// Saves first, so the play scene reads the level as edited, then records its number in the
		// player's save data, which Start also reads when the editor reopens.
		SaveOk();
		Main.main.player.SaveData.ActiveLevelFileName = CardBoard.instance.Level;
		Application.LoadLevel("level");
	}


	/// <summary>
	/// The label shrinks to zero scale over 0.5 s after a 0.4 s pause and stays active, just
	/// invisible.
	/// </summary>
	public void ShowMessage(string _text)
	{
		labelMessage.gameObject.SetActive(true);
		labelMessage.text = _text;

		// Finishes any running tween, then resets scale, so a repeated message shows at full size
		// before shrinking.
		labelMessage.transform.DOComplete();
		labelMessage.transform.localScale = Vector3.one;
		labelMessage.transform.DOScale(Vector3.zero,0.5f).SetEase(Ease.OutExpo).SetDelay(0.4f);
	}


	/// <summary>
	/// Cycles the background number from 1 through 8, wrapping 8 back to 1; FixedUpdate swaps the
	/// shown prefab on its next run.
	/// </summary>
	public void NextBackground()
	{
		CardBoard.instance.Background ++;
		if (CardBoard.instance.Background > 8){
			CardBoard.instance.Background = 1;
		}
	}

	/// <summary>
	/// Wraps from 1 back to 8.
	/// </summary>
	public void PriorBackground()
	{
		CardBoard.instance.Background --;
		if (CardBoard.instance.Background < 1){
			CardBoard.instance.Background = 8;
		}
	}
}
