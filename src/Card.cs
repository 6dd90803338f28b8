/*
 * Represents one card on the board: it keeps a CardSave record and mirrors it into sprites, a
 * GameObject name and membership in one of CardBoard's four card lists. Physics trigger callbacks
 * record which overlapping cards lie above or below by local z, and that "covered" state gates
 * both clicking and the automatic flip in FixedUpdate. Click sends play through hammers,
 * collectibles, wild cards, deck draws, the shovel and rank matching against the top of
 * DeckVirado, with DOTween animations deferring some list changes until a tween completes.
 * OnEnable and OnDisable keep the static ListCards registry current so UpdateGraphics can redraw
 * every enabled card.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using PathologicalGames;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
	/// <summary>
	/// Persistent state of the card; the properties below read and write through to it.
	/// </summary>
	public CardSave Info = new CardSave();

	public string Obstacle
	{
		get { return Info.Obstacle; }
		// A non-empty value is also used as the obstacle sprite name and shows that sprite; an
		// empty value hides it.
		set
		{
			this.Info.Obstacle = value;
			if (value != string.Empty)
			{
				this.ObstacleSprite.SetSprite(value);
				this.ObstacleSprite.gameObject.SetActive(true);
			}
			else
				this.ObstacleSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sprite name built by AdjustCardSprite, also reused as the GameObject name.
	/// </summary>
	private string CardSprite;
	public tk2dSprite frontSprite;
	public GameObject Base;
	public GameObject Selection;
	public GameObject RedSelection;
	public tk2dSprite ObstacleSprite;
	public tk2dSpriteAnimator ObstacleSpriteAnimation;

	public Naipe CardNaipe
	{
		get { return Info.CardNaipe; }
		// Every write re-runs AdjustCardSprite so the visible sprite follows the data.
		set { Info.CardNaipe = value; AdjustCardSprite(); }
	}

	public int CardNumber
	{
		get { return Info.CardNumber; }
		set { Info.CardNumber = value; AdjustCardSprite(); }
	}

	/// <summary>
	/// Registry of enabled cards, maintained by OnEnable and OnDisable and walked by
	/// UpdateGraphics.
	/// </summary>
	public static List<Card> ListCards = new List<Card>();
	public GameObject Glow;

	/// <summary>
	/// Overlapping cards with a larger local z than this one; CartasEmCima holds those with a
	/// smaller z.
	/// </summary>
	public List<Card> CartasEmBaixo = new List<Card>();
	public List<Card> CartasEmCima = new List<Card>();

	private tk2dUIDragItemGrid DragItem;
	public TextMeshPro LabelZ;
	public TextMeshPro LabelFixedCard;

	private CardPosition _cardPosition;
	/// <summary>
	/// The setter removes the card from the list of its current position, then adds it to the new
	/// position's list and reparents it, so a card sits in at most one of these four lists.
	/// Assigning the position it already has moves it to the end of that list.
	/// </summary>
	public CardPosition CardPosition
	{
		get
		{
			return _cardPosition;
		}
		set
		{
			switch (_cardPosition)
			{
				case CardPosition.Deck:
					CardBoard.instance.Deck.Remove(this);
					break;
				case CardPosition.Mesa:
					CardBoard.instance.Mesa.Remove(this);
					break;
				case CardPosition.DeckVirado:
					CardBoard.instance.DeckVirado.Remove(this);
					break;
				case CardPosition.DeckPowerUps:
					CardBoard.instance.DeckPowerUps.Remove(this);
					break;
			}
			_cardPosition = value;
			switch (value)
			{
				case CardPosition.Deck:
					// The Contains check stops duplicates when a caller has already added the card
					// to the list.
					if (!CardBoard.instance.Deck.Contains(this))
						CardBoard.instance.Deck.Add(this);
					this.transform.parent = CardBoard.instance.DeckGameObject.transform;
					break;
				case CardPosition.Mesa:
					if (!CardBoard.instance.Mesa.Contains(this))
						CardBoard.instance.Mesa.Add(this);
					this.transform.parent = CardBoard.instance.MesaGameObject.transform;
					break;
				case CardPosition.DeckVirado:
					if (!CardBoard.instance.DeckVirado.Contains(this))
						CardBoard.instance.DeckVirado.Add(this);
					this.transform.parent = CardBoard.instance.DeckViradoGameObject.transform;
					break;
				case CardPosition.DeckPowerUps:
					if (!CardBoard.instance.DeckPowerUps.Contains(this))
						CardBoard.instance.DeckPowerUps.Add(this);
					this.transform.parent = CardBoard.instance.DeckPowerUpsGameObject.transform;
					break;
			}
		}
	}

	/// <summary>
	/// True while another card covers this one; it blocks Click and the automatic flip.
	/// </summary>
	public bool ComCartaEmCima;
	/// <summary>
	/// Set by the trigger callbacks when an overlapping card shares this card's z, shown in editor
	/// mode through RedSelection, and cleared at the end of every FixedUpdate.
	/// </summary>
	private bool ComCartaEmCimaComMesmoZ;

	// Use this for initialization
	void Start()
	{
		DragItem = gameObject.GetComponent<tk2dUIDragItemGrid>();
		// Dragging is available only in editor mode.
		DragItem.enabled = CardBoard.instance.EditorMode;
		AdjustCardSprite();
	}

	public void AdjustCardSprite()
	{
		// Flipped maps to a Y rotation of 0 on Base, otherwise 180.
		this.Base.transform.localEulerAngles = new Vector3(0, Info.Flipped ? 0 : 180, 0);
		switch (Info.CardType)
		{
			case CardType.Card:
				{
					switch (Info.CardNaipe)
					{
						case Naipe.Club:
							CardSprite = "club_";
							break;
						case Naipe.Diamond:
							CardSprite = "diamond_";
							break;
						case Naipe.Heart:
							CardSprite = "heart_";
							break;
						case Naipe.Spade:
							CardSprite = "spade_";
							break;
					}
					// Example: Heart with number 12 gives "heart_Q", or "heart_Q 1" when the
					// CardDeck setting is 1. A number outside 1 to 13 is only logged, and the name
					// keeps just the suit prefix.
					if ((Info.CardNumber > 1) && (Info.CardNumber <= 10))
						CardSprite += Info.CardNumber.ToString();
					else if (Info.CardNumber == 11)
						CardSprite += "J";
					else if (Info.CardNumber == 12)
						CardSprite += "Q";
					else if (Info.CardNumber == 13)
						CardSprite += "K";
					else if (Info.CardNumber == 1)
						CardSprite += "A";
					else
						Debug.Log("Error in Card " + Info.CardNumber);

					// A CardDeck value of 1 appends " 1", selecting a second sprite set.
					if (Main.main.SaveData.CardDeck == 1)
						CardSprite += " 1";
				}
				break;
			case CardType.Joker:
				{
					CardSprite = "joker";
					// Joker and wild types overwrite the number so CombinaCom compares these
					// values. A Joker's -1 is never adjacent to a rank from 1 to 13, so it matches
					// only when it is the card doing the matching.
					Info.CardNumber = -1;
				}
				break;
			case CardType.Wild2:
				{
					CardSprite = "wild_2";
					Info.CardNumber = 2;
				}
				break;
			case CardType.Wild3:
				{
					CardSprite = "wild_3";
					Info.CardNumber = 3;
				}
				break;
			case CardType.Wild4:
				{
					CardSprite = "wild_4";
					Info.CardNumber = 4;
				}
				break;
			case CardType.Wild5:
				{
					CardSprite = "wild_5";
					Info.CardNumber = 5;
				}
				break;
			case CardType.Wild6:
				{
					CardSprite = "wild_6";
					Info.CardNumber = 6;
				}
				break;
			case CardType.Wild7:
				{
					CardSprite = "wild_7";
					Info.CardNumber = 7;
				}
				break;
			case CardType.Wild8:
				{
					CardSprite = "wild_8";
					Info.CardNumber = 8;
				}
				break;
			case CardType.Wild9:
				{
					CardSprite = "wild_9";
					Info.CardNumber = 9;
				}
				break;
			case CardType.Wild10:
				{
					CardSprite = "wild_10";
					Info.CardNumber = 10;
				}
				break;
			case CardType.Chest:
				{
					CardSprite = "chest";
					// The sprite is set early so the root BoxCollider can copy the front sprite's
					// collider size; the sprite's own collider is then disabled so only the root
					// collider receives hits.
					this.frontSprite.SetSprite(CardSprite);
					this.GetComponent<BoxCollider>().size = this.frontSprite.GetComponent<BoxCollider>().size;
					this.frontSprite.GetComponent<BoxCollider>().enabled = false;
				}
				break;
			case CardType.Necklace:
				{
					CardSprite = "necklace";
					this.frontSprite.SetSprite(CardSprite);
					this.GetComponent<BoxCollider>().size = this.frontSprite.GetComponent<BoxCollider>().size;
					this.frontSprite.GetComponent<BoxCollider>().enabled = false;
				}
				break;
			case CardType.Scepter:
				{
					CardSprite = "scepter";
					this.frontSprite.SetSprite(CardSprite);
					this.GetComponent<BoxCollider>().size = this.frontSprite.GetComponent<BoxCollider>().size;
					this.frontSprite.GetComponent<BoxCollider>().enabled = false;
				}
				break;
			case CardType.Shield:
				{
					CardSprite = "shield";
					this.frontSprite.SetSprite(CardSprite);
					this.GetComponent<BoxCollider>().size = this.frontSprite.GetComponent<BoxCollider>().size;
					this.frontSprite.GetComponent<BoxCollider>().enabled = false;
				}
				break;
			case CardType.Basket:
				{
					CardSprite = "basket";
					this.frontSprite.SetSprite(CardSprite);
					this.GetComponent<BoxCollider>().size = this.frontSprite.GetComponent<BoxCollider>().size;
					this.frontSprite.GetComponent<BoxCollider>().enabled = false;
				}
				break;
			default:
				// Any CardType without a case here throws.
				throw new ArgumentOutOfRangeException();
		}

		this.frontSprite.SetSprite(CardSprite);
		name = CardSprite;
	}

	private RaycastHit hit;

	void FixedUpdate()
	{
		// Recomputed from the list every physics step, which overrides whatever a trigger callback
		// set.
		ComCartaEmCima = CartasEmCima.Count > 0;

		if (CardBoard.instance.EditorMode)
		{
			LabelZ.gameObject.SetActive(CardBoard.instance.EditorMode && _cardPosition == CardPosition.Mesa);
			LabelFixedCard.gameObject.SetActive(Info.FixedCard);
			// Shows the negated depth, so a local z of -3 reads "3".
			LabelZ.text = (-transform.localPosition.z).ToString();
			Selection.gameObject.SetActive(SelectionArea.instance.CardsInSelection.Contains(this));
			RedSelection.gameObject.SetActive(ComCartaEmCimaComMesmoZ);
		}

		// After play has run for more than a second, an uncovered, unflipped table card whose
		// obstacle allows it turns over. FlipAnimating sets Flipped at once, so this fires only
		// once per card.
		if (CardBoard.instance.PlayingAMaisDeUmSegundo() && this.CardPosition == CardPosition.Mesa && !ComCartaEmCima && !Info.Flipped && PodeVirar())
			FlipAnimating();

		ComCartaEmCimaComMesmoZ = false;
	}

	/// <summary>
	/// True only with no obstacle or with either ice state; a hammer, rock or any other obstacle
	/// blocks flipping.
	/// </summary>
	private bool PodeVirar()
	{
		return Obstacle == string.Empty || Obstacle == "ice" || Obstacle == "ice_break";
	}

	public void LateUpdate()
	{
	}

	/// <summary>
	/// Sorts the entering card by local z: a larger z means it lies beneath, a smaller z means it
	/// covers this card. Power-up cards never count as covered.
	/// </summary>
	public void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Card"))
		{
			if (other.transform.localPosition.z > transform.localPosition.z)
				CartasEmBaixo.Add(other.GetComponent<Card>());
		}

		if (other.CompareTag("Card"))
		{
			if (other.transform.localPosition.z < transform.localPosition.z && this.CardPosition != CardPosition.DeckPowerUps)
			{
				ComCartaEmCima = true;
				CartasEmCima.Add(other.GetComponent<Card>());
			}
		}

		// Any non-card collider, or a card at a different z, clears the same-z flag.
		if (other.CompareTag("Card"))
		{
			if (other.transform.localPosition.z == transform.localPosition.z)
			{
				if (this.CardPosition != CardPosition.DeckPowerUps)
					ComCartaEmCimaComMesmoZ = true;
				else
					ComCartaEmCimaComMesmoZ = false;
			}
			else
				ComCartaEmCimaComMesmoZ = false;
		}
		else
			ComCartaEmCimaComMesmoZ = false;
	}

	/// <summary>
	/// Refreshes the flags while an overlap lasts but adds nothing to the lists, so the next
	/// FixedUpdate count decides ComCartaEmCima again.
	/// </summary>
	public void OnTriggerStay(Collider other)
	{
		if (other.CompareTag("Card"))
		{
			if (other.transform.localPosition.z < transform.localPosition.z)
				ComCartaEmCima = this.CardPosition != CardPosition.DeckPowerUps;
		}

		if (other.CompareTag("Card"))
		{
			if (other.transform.localPosition.z == transform.localPosition.z)
				ComCartaEmCimaComMesmoZ = this.CardPosition != CardPosition.DeckPowerUps;
		}
	}

	/// <summary>
	/// Unlinks both sides so the two cards' lists stay consistent, then recomputes the covered flag
	/// from the list.
	/// </summary>
	public void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Card"))
		{
			CartasEmCima.Remove(other.GetComponent<Card>());
			CartasEmBaixo.Remove(other.GetComponent<Card>());
			other.GetComponent<Card>().CartasEmCima.Remove(this);
			other.GetComponent<Card>().CartasEmBaixo.Remove(this);
			ComCartaEmCima = CartasEmCima.Count > 0;
		}

		if (other.CompareTag("Card"))
		{
			if (other.transform.localPosition.z == transform.localPosition.z)
				ComCartaEmCimaComMesmoZ = false;
		}
	}

	/// <summary>
	/// Makes each card below behave as if this card had left it. The list is copied because each
	/// call removes entries from this card's CartasEmBaixo during iteration; destroyed cards are
	/// skipped.
	/// </summary>
	public void LiberaCartasEmBaixo()
	{
		foreach (Card c in new List<Card>(CartasEmBaixo))
		{
			if (c)
				c.OnTriggerExit(this.GetComponent<BoxCollider>());
		}
	}

	void Update()
	{
        // Power-up cards slide at 100 units per second: up to y 30 while hovered (FocusedCard),
        // otherwise back down to y 0. They do not move while a tween runs or, when lowering, while
        // local x is exactly 0.
        if (CardPosition == CardPosition.DeckPowerUps)
		{
			if (!DOTween.IsTweening(transform))
			{
                if (CardBoard.instance.FocusedCard == this)
				{
					transform.Translate(0, Time.deltaTime * 100, 0);
					if (transform.localPosition.y > 30)
						transform.localPosition = new Vector3(transform.localPosition.x, 30, transform.localPosition.z);
				}
				else
				{
					if (transform.localPosition.x != 0)
					{
						transform.Translate(0, -Time.deltaTime * 100, 0);
						if (transform.localPosition.y < 0)
							transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
					}
				}
			}
		}
	}

	public void Click()
	{
		// Clicks do nothing in editor mode or on a covered card.
		if (CardBoard.instance.EditorMode)
			return;
		if (ComCartaEmCima)
			return;

		// A hammer obstacle is consumed by the click, with no rank matching.
		if (Obstacle == "hammer")
		{
			Hammer.UseHammer(this.transform.position);
			Obstacle = string.Empty;
			return;
		}

		switch (Info.CardType)
		{
			case CardType.Necklace:
			case CardType.Scepter:
			case CardType.Basket:
			case CardType.Chest:
			case CardType.Shield:
				// Disabling the UI item stops repeat clicks. The card pulses for 2 s, shrinks over
				// 1 s, then pays 350 coins and is removed from Mesa and destroyed.
				this.GetComponent<tk2dUIItem>().enabled = false;

				Glow.gameObject.SetActive(true);

				gameObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 2).SetEase(Ease.InOutElastic);
				gameObject.transform.DOScale(Vector3.zero, 1).SetEase(Ease.InOutSine).SetDelay(2).OnComplete(() =>
				{
					CoinBonus.Spawn(350, gameObject.transform.position);
					MasterAudio.PlaySound("sfx-coins");
					CardBoard.instance.Mesa.Remove(this);
					Destroy(gameObject);
				});

				Level.instance.TickToWaitToCompleteLevel = 2;

				MasterAudio.PlaySound("sfx-bonus");

				Main.main.player.ActiveLevelProgress().SpecialCardPicked = true;
				return;
			case CardType.Joker:
			case CardType.Wild2:
			case CardType.Wild3:
			case CardType.Wild4:
			case CardType.Wild5:
			case CardType.Wild6:
			case CardType.Wild7:
			case CardType.Wild8:
			case CardType.Wild9:
			case CardType.Wild10:
				// A wild card on the table moves to the power-up row; one in the power-up row
				// becomes the new top of DeckVirado. In any other position it falls through to the
				// normal handling below.
				if (this.CardPosition == CardPosition.Mesa)
				{
					Main.main.player.ActiveLevelProgress().WildCardPicked = true;
					MoveWildCardToPowerUp();
					MasterAudio.PlaySound("sfx_wildcard");
					return;
				}
				else if (this.CardPosition == CardPosition.DeckPowerUps)
				{
					FlipToDeckVirado();
					MasterAudio.PlaySound("sfx_wildcard");
					Main.main.player.SaveData.Achievements.WildCards.Qtde++;
					return;
				}
				break;
		}

		// Obstacles other than the ice states block everything from here on.
		if (Obstacle != string.Empty && Obstacle != "ice" && Obstacle != "ice_break")
			return;

		if (this.CardPosition == CardPosition.Deck)
		{
			// Before drawing, the first uncovered plain table card (rocks excluded) that would
			// have matched the current top is shaken and the miss is recorded. The draw still
			// happens afterwards.
			if (CardBoard.instance.DeckVirado.Count > 0)
			{
				foreach (Card c in CardBoard.instance.Mesa)
				{
					if (!c.ComCartaEmCima && c.Info.CardType == CardType.Card && c.gameObject.activeSelf && c.Obstacle != "rock_2")
						if (c.CombinaCom(CardBoard.instance.DeckVirado[CardBoard.instance.DeckVirado.Count - 1]))
						{
							c.Treme(true);
							MasterAudio.PlaySound("sfx_miss");
							CardBoard.instance.MissedCard = true;
							break;
						}
				}
			}
			CardBoard.instance.ViraCartaSeTiverNoDeck();
		}
		if (this.CardPosition == CardPosition.Mesa)
		{
			// The shovel explodes a plain card with no obstacle, uses up one shovel and increments
			// the Lightning counter, with no combo or coin credit.
			if (CardBoard.instance.UsingShovel && Obstacle == string.Empty && this.Info.CardType == CardType.Card)
			{
				GameObject obj = (Instantiate(Resources.Load("Prefabs/CardExplode"), this.gameObject.transform.position, Quaternion.identity) as GameObject);
                var CardExplode = obj.GetComponent<CardExplode>();
                CardExplode.Play(this);
				CardBoard.instance.UsingShovel = false;
				Main.main.player.SaveData.Boosters.Shovel--;
				Main.main.player.SaveData.Achievements.Lightning.Qtde++;
				return;
			}

			// Matching is asked of the DeckVirado top, so a Joker on top accepts any table card.
			if (CardBoard.instance.CartaDeckVirado().CombinaCom(this))
			{
				CardBoard.instance.Stats.CardsCombo++;

				// Example with ComboStartsWith returning 3: the 3rd consecutive match shows the
				// label and plays "sfx_combo1", the 5th plays "sfx_combo3", and the 9th and beyond
				// all play "sfx_combo7".
				if (CardBoard.instance.Stats.CardsCombo >= CardBoard.instance.ComboStartsWith())
				{
					if (CardBoard.instance.Stats.CardsCombo == CardBoard.instance.ComboStartsWith())
						Level.instance.ShowComboLabel();
				}
				if (CardBoard.instance.Stats.CardsCombo >= CardBoard.instance.ComboStartsWith())
					MasterAudio.PlaySound("sfx_combo" + ((CardBoard.instance.Stats.CardsCombo - CardBoard.instance.ComboStartsWith() + 1) < 7 ? (CardBoard.instance.Stats.CardsCombo - CardBoard.instance.ComboStartsWith() + 1).ToString() : "7"));

				// Ice takes two matches, from ice to ice_break to none; while it lasts the card
				// stays on the table and ViraCartaSeTiverNoDeck is called instead.
				if (Obstacle == "ice")
				{
					Obstacle = "ice_break";
					PoolManager.Pools["level"].Spawn("ice_break", transform.position, transform.rotation);
					PoolManager.Pools["level"].Spawn("ice_dust", transform.position, transform.rotation);
					CardBoard.instance.ViraCartaSeTiverNoDeck();
					MasterAudio.PlaySound("icebreak2");
				}
				else if (Obstacle == "ice_break")
				{
					Obstacle = string.Empty;
					PoolManager.Pools["level"].Spawn("ice_break", transform.position, transform.rotation);
					PoolManager.Pools["level"].Spawn("ice_dust", transform.position, transform.rotation);
					CardBoard.instance.ViraCartaSeTiverNoDeck();
					MasterAudio.PlaySound("icebreak1");
					MasterAudio.PlaySound("icebreak2");
				}
				else
				{
					MasterAudio.PlaySound("card_flip");
					FlipToDeckVirado();
					// The conditional binds first, so the magic bean pays a flat 50; otherwise the
					// reward is 10 times the multiplier, truncated toward zero, and the multiplier
					// then rises by 0.1 per match.
					CoinBonusText.Spawn((int)(CardBoard.instance.UsingMagicBean ? 50 : 10 * CardBoard.instance.Stats.CoinBonusMultiplier), gameObject.transform.position);
					CardBoard.instance.Stats.CoinBonusMultiplier += 0.1f;

					Main.main.player.SaveData.Achievements.Cards.Qtde++;
					// Unlinks this card from its neighbours so cards it covered are freed on their
					// next FixedUpdate.
					LiberaCarta();
				}
			}
			else
				Treme();
		}
	}

	private void MoveWildCardToPowerUp()
	{
		// Target is 30 units right of the free power-up slot. The z is snapped first so the card
		// travels at its final depth, and the card stays in Mesa until the 1.1 s move finishes.
		Vector3 FinalPosition = new Vector3(CardBoard.instance.DeckPowerUpsFreePosition().x + 30, CardBoard.instance.DeckPowerUpsFreePosition().y, CardBoard.instance.DeckPowerUpsFreePosition().z);
		var position = transform.position;
		transform.position = new Vector3(position.x, position.y, FinalPosition.z);
		transform.DOMove(FinalPosition, 1).SetDelay(0.1f).OnComplete(() =>
		{
			this.CardPosition = CardPosition.DeckPowerUps;
		});
	}

	/// <summary>
	/// Disabling the collider during the 0.3 s shake blocks clicks and trigger overlaps until
	/// ActiveCollider restores it.
	/// </summary>
	void Treme(bool DesativaCollider = true)
	{
		if (DesativaCollider)
			this.GetComponent<Collider>().enabled = false;

		gameObject.transform.DOShakeRotation(0.3f, 15, 30, 90).OnComplete(ActiveCollider);
		MasterAudio.PlaySound("sfx_wrongcard");
	}

	void ActiveCollider()
	{
		this.GetComponent<Collider>().enabled = true;
	}

	/// <summary>
	/// True if this card is a Joker or the ranks differ by one, with Ace and King wrapping.
	/// Example: 5 against 6 matches, 1 against 13 matches, 7 against 7 does not.
	/// </summary>
	bool CombinaCom(Card card)
	{
		return Info.CardType == CardType.Joker || Info.CardNumber == card.Info.CardNumber - 1 || Info.CardNumber == card.Info.CardNumber + 1 || 
		       (Info.CardNumber == 1 && card.CardNumber == 13 || Info.CardNumber == 13 && card.CardNumber == 1);
	}

	/// <summary>
	/// Toggles Flipped right away and then tweens Base to Y 0 or 180 over 0.2 s.
	/// </summary>
	public void FlipAnimating()
	{
		if (Info.Flipped)
		{
			Info.Flipped = false;
			Base.gameObject.transform.DORotate(new Vector3(Base.gameObject.transform.eulerAngles.x, 180, -Base.gameObject.transform.eulerAngles.z), 0.2f).SetEase(Ease.InSine);
		}
		else
		{
			Info.Flipped = true;
			Base.gameObject.transform.DORotate(new Vector3(Base.gameObject.transform.eulerAngles.x, 0, -Base.gameObject.transform.eulerAngles.z), 0.2f).SetEase(Ease.OutSine);
		}
	}

	/// <summary>
	/// CardType is set first because the CardNumber, CardNaipe and Obstacle setters already redraw.
	/// The closing AdjustCardSprite draws the complete state, and for wild types it overrides the
	/// number passed in.
	/// </summary>
	public void Init(CardType _cardtype, int _cardNumber, Naipe _naipe, bool _Flipped, string _Obstacle, bool _Fixed = false)
	{
		Info.CardType = _cardtype;
		CardNumber = _cardNumber;
        CardNaipe = _naipe;
		Info.Flipped = _Flipped;
		Info.FixedCard = _Fixed;
		Obstacle = _Obstacle;

		this.transform.localPosition = Vector3.zero;

		AdjustCardSprite();
	}

	public void CardDown()
	{
		// Editor drag start, accepted only when no other card is being dragged. A card taken from
		// the deck goes onto the table at z -1.
		if (CardBoard.instance.EditorMode && CardBoard.instance.DraggingCard == null)
		{
			CardBoard.instance.DraggingCard = this;

			if (CardBoard.instance.Deck.IndexOf(this) >= 0)
			{
				CardBoard.instance.Deck.Remove(this);
				CardBoard.instance.Mesa.Add(this);
				this.CardPosition = CardPosition.Mesa;
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1);
			}
		}
	}

	public void CardRelease()
	{
		if (CardBoard.instance.EditorMode)
			CardBoard.instance.DraggingCard = null;
	}


	void OnMouseEnter()
	{
		// FocusedCard drives the hover lift in Update.
		CardBoard.instance.FocusedCard = this;
	}

	void OnMouseExit()
	{
		CardBoard.instance.FocusedCard = null;
	}

	void OnMouseOver()
	{
        
	}

	/// <summary>
	/// Editor action: ends the drag, returns the card to the deck unrotated and unselected, then
	/// realigns the deck.
	/// </summary>
	public void MoveBackToDeck()
	{
		DragItem.ButtonRelease();
		CardBoard.instance.DraggingCard = null;
		CardBoard.instance.Mesa.Remove(this);
		CardBoard.instance.Deck.Add(this);
		this.CardPosition = CardPosition.Deck;
		transform.localEulerAngles = Vector3.zero;
		SelectionArea.instance.CardsInSelection.Remove(this);
		CardBoard.instance.AlignCardsDeck();
	}

	public void FlyFromDeck(float _delay)
	{
		// Remembers the laid-out pose, jumps to 60 units left of the deck at the final z, and
		// tweens back after 0.5 s plus the delay. The obstacle stays hidden until
		// FinishFlyAnimation.
		Vector3 finalposition = gameObject.transform.localPosition;
		Vector3 finalangle = gameObject.transform.localEulerAngles;
		gameObject.transform.localEulerAngles = Vector3.zero;
		gameObject.transform.position = new Vector3( CardBoard.instance.DeckGameObject.transform.position.x - 60, CardBoard.instance.DeckGameObject.transform.position.y, finalposition.z);
		gameObject.transform.DOMove(finalposition, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f + _delay);
		gameObject.transform.DORotate(finalangle, 0.5f).SetDelay(0.5f + _delay).SetEase(Ease.InOutBack);
		ObstacleSprite.gameObject.SetActive(false);
	}

	public void FlipToDeckVirado()
	{
		// The source position is read before the setter below overwrites it; the level flag is
		// true only for a draw from the deck.
		bool FromMesa = (this.CardPosition == CardPosition.Mesa);
		Level.instance.AcabouVirarCartaFromDeckToDeckVirado = (this.CardPosition == CardPosition.Deck);

		this.Info.Flipped = true;
		this.CardPosition = CardPosition.DeckVirado;
		// Pulling z 50 forward keeps the card in front during the move. The target z uses
		// childCount after reparenting, so a pile that now has 3 children gives z -4.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 50);
		gameObject.transform.DOLocalMove(new Vector3(0, 0, -CardBoard.instance.DeckViradoGameObject.transform.childCount - 1), 0.3f).SetEase(Ease.InOutSine);
		// Cards played from the table spin a full turn with a larger pulse; drawn cards just
		// rotate flat.
		if (FromMesa)
		{
			Base.transform.DORotate(new Vector3(0, 0, 360), 0.3f, RotateMode.FastBeyond360).SetEase(Ease.OutBack);
			Base.gameObject.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.15f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutBack);
		}
		else
		{
			Base.gameObject.transform.DORotate(Vector3.zero, 0.3f).SetEase(Ease.OutSine);
			Base.gameObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.15f).SetLoops(2, LoopType.Yoyo);
		}
	}

	public void FlipBackFromDeckVirado()
	{
		// Defaults to x -60 and z -1 for an empty deck; otherwise the card lands 2 units right of
		// and 1 unit in front of the current last deck card, read before this card joins the deck.
		float FinalPosition = -60;
        float FinalZPosition = -1;

		if (CardBoard.instance.Deck.Count > 0)
		{
			FinalPosition = CardBoard.instance.Deck[CardBoard.instance.Deck.Count - 1].transform.localPosition.x;
            FinalZPosition = CardBoard.instance.Deck[CardBoard.instance.Deck.Count - 1].transform.localPosition.z;
		}

		if (!CardBoard.instance.UsingBoosterLens)
		{
			Info.Flipped = false;
			Base.gameObject.transform.DORotate(new Vector3(0, 180, 0), 0.3f).SetEase(Ease.OutSine);
		}
		else
		{
			// With the lens booster, this card stays flipped and lands 25 units further left, the
			// second-to-last deck card is unflipped and the last one slides 25 left.
			FinalPosition -= 25;

			if (CardBoard.instance.Deck.Count > 1)
				CardBoard.instance.Deck[CardBoard.instance.Deck.Count - 2].Info.Flipped = false;

			if (CardBoard.instance.Deck.Count > 0)
				CardBoard.instance.Deck[CardBoard.instance.Deck.Count - 1].transform.DOLocalMoveX(-25, 0.3f).SetRelative();
		}

		this.CardPosition = CardPosition.Deck;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 50);
		gameObject.transform.DOLocalMove(new Vector3(FinalPosition + 2, 0, FinalZPosition - 1), 0.5f).SetEase(Ease.InOutSine).OnComplete(CardBoard.instance.AlignCardsDeck);
		ComCartaEmCima = false;
	}

	public void FinishFlyAnimation()
	{
		// A hammer scales in; ice and rock play their form animation after a delay, which is 1.5 s
		// for unflipped ice. The delayed methods are called by name, so renaming them breaks
		// Invoke.
		if (Obstacle == "hammer")
		{
			ObstacleSprite.gameObject.SetActive(true);
			ObstacleSprite.gameObject.transform.localScale = Vector3.zero;
			ObstacleSprite.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
		}
		else if (Obstacle != string.Empty)
		{
			ObstacleSpriteAnimation.AnimationCompleted = FlyAnimationCompleted;

			if (Obstacle == "ice")
			{
				if (!Info.Flipped)
					Invoke("ShowIceAnimating", 1.5f);
				else
					Invoke("ShowIceAnimating", UnityEngine.Random.Range(0f, 0.5f));
			}

			if (Obstacle == "rock_2")
				Invoke("ShowRockAnimating", UnityEngine.Random.Range(0f, 0.5f));
		}
	}

	private void ShowRockAnimating()
	{
		ObstacleSpriteAnimation.gameObject.SetActive(true);
		ObstacleSpriteAnimation.Play("rockform");
		PoolManager.Pools["level"].Spawn("rock_dust", transform.position, transform.rotation);
		MasterAudio.PlaySound("sfx-rock");
	}

	private void ShowIceAnimating()
	{
		ObstacleSpriteAnimation.gameObject.SetActive(true);
		ObstacleSpriteAnimation.Play("iceform");
		PoolManager.Pools["level"].Spawn("ice_dust", transform.position, transform.rotation);
		MasterAudio.PlaySound("sfx-ice");
	}

	void FlyAnimationCompleted(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
	{
		// The self-assignment reruns the Obstacle setter, showing the static obstacle sprite once
		// the form animation ends.
		Obstacle = Obstacle;
		ObstacleSpriteAnimation.gameObject.SetActive(false);
	}

	public void GoToComboUI(float _delay)
	{
		// z -500 keeps the card in front while it flies, spins randomly, grows and then shrinks to
		// the combo HUD.
		transform.position = new Vector3(transform.position.x, transform.position.y, -500);

		Vector3 FinalPosition = new Vector3(Level.instance.HudCombo.transform.position.x, Level.instance.HudCombo.transform.position.y, -500);

		transform.DOMove(FinalPosition, 1).SetDelay(_delay);
		transform.DORotate(new Vector3(UnityEngine.Random.Range(0, 720), UnityEngine.Random.Range(0, 720), UnityEngine.Random.Range(0, 720)), 1, RotateMode.LocalAxisAdd).SetDelay(_delay);
		transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.5f).SetDelay(_delay);
		transform.DOScale(Vector3.zero, 0.5f).SetDelay(_delay + 0.5f).OnComplete(()=>
		{
			// The card leaves DeckVirado and is disabled, but its CardPosition still reads
			// DeckVirado.
			CardBoard.instance.DeckVirado.Remove(this);
			gameObject.SetActive(false);

			// Only the card started with zero delay triggers the HUD glow and sounds, so a
			// staggered batch plays them once.
			if (_delay == 0)
			{
				Multiplier.instance.GlowParticle.gameObject.SetActive(true);
				Multiplier.instance.GlowParticle.Play();
				Level.instance.HudCombo.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f);
				Level.instance.HudCombo.transform.DOScale(Vector3.one, 0.3f).SetDelay(0.3f);
				MasterAudio.PlaySound("sfx-glow");
				MasterAudio.PlaySound("sfx-sparkle");
			}
		});
	}

	public void OnEnable()
	{
		ListCards.Add(this);
	}

	public void OnDisable()
	{
		ListCards.Remove(this);
		// Unlinking on disable stops a hidden card from keeping others covered.
		LiberaCarta();
	}

	/// <summary>
	/// Removes this card from its neighbours' lists but leaves its own lists untouched.
	/// </summary>
	public void LiberaCarta()
	{
		foreach (Card a in CartasEmBaixo)
		{
			if (a)
				a.CartasEmCima.Remove(this);
		}

		foreach (Card a in CartasEmCima)
		{
			if (a)
				a.CartasEmBaixo.Remove(this);
		}
	}

	/// <summary>
	/// Redraws every enabled card, for example after the CardDeck setting changes.
	/// </summary>
	public static void UpdateGraphics()
	{
		foreach (Card c in ListCards)
		{
			c.AdjustCardSprite();
		}
	}
}
