/*
 * Animates a pooled hammer that breaks one rock obstacle on the board in three hits. UseHammer
 * spawns it and calls Animate, which picks the first table card whose Obstacle is "rock_2" and
 * schedules swing tweens. Invoke timers and delayed sounds then step that obstacle down to
 * "rock_1", "rock_0" and empty, spawning a break effect each time, and a final shrink tween
 * despawns the hammer. OnSpawned restores the sprite position saved in Awake and resets the fading
 * sprite to opaque.
 */
using PathologicalGames;
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class Hammer : MonoBehaviour {
	public tk2dSprite spriteLaco;
	public tk2dSprite spriteHammer;
	/// <summary>
	/// Captured once in Awake, so each reuse from the pool starts from the same spot after Animate
	/// has moved the sprite away.
	/// </summary>
	public Vector3 originalHammerPos;
	public Card RockCard;

 	public void Awake(){
		originalHammerPos = spriteHammer.transform.localPosition;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	void OnSpawned(){
		spriteHammer.transform.localPosition = originalHammerPos;
		spriteLaco.color = Color.white;

	}

	// Update is called once per frame
	void Update () {
		spriteLaco.color = new Color(1, 1, 1, spriteLaco.color.a - Time.deltaTime);
	}

	void Animate(Vector3 _position){
		// Only a rock at full strength is targeted; with none on the table the hammer leaves at once.
		RockCard = null;
		foreach(Card card in CardBoard.instance.Mesa){
			if(card.Obstacle == "rock_2"){
				RockCard = card;
				break;
			}
		}
		if (RockCard == null){
			Despawn();
			return;
		}
		// TimeScale halves the listed durations and delays: with 0.5, the hits land at 0.75 s, 1.5
		// s and 2 s, and the 0.2 s shrink starts at 3.05 s.
		float TimeScale = 0.5f;
		spriteHammer.transform.DORotate(new Vector3(0, 0, -30), 1 * TimeScale).SetEase(Ease.InOutBack);
		spriteHammer.transform.DOMove(new Vector3(RockCard.transform.position.x + 60, RockCard.transform.position.y - 40, -100), 1.5f * TimeScale).SetEase(Ease.InOutSine);
		spriteHammer.transform.DORotate(new Vector3(0, 0, 40), 0.5f * TimeScale, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine).SetDelay(1.1f * TimeScale).SetLoops(2, LoopType.Yoyo);
		spriteHammer.transform.DORotate(new Vector3(0, 0, 40), 0.5f * TimeScale, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine).SetDelay(2.6f * TimeScale).SetLoops (2, LoopType.Yoyo);
		spriteHammer.transform.DORotate(new Vector3(0, 0, 40), 0.5f * TimeScale, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine).SetDelay(3.7f * TimeScale).SetLoops(2, LoopType.Yoyo);
		spriteHammer.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).SetDelay(6.1f * TimeScale).OnComplete(() => Despawn());

		// Each obstacle step and its sound use the same delay, so every change is heard as it
		// happens; the SpawnRock methods rely on RockCard still being set at those times.
		Invoke("SpawnRock1", 1.5f * TimeScale);
		MasterAudio.PlaySound("rockbreak1", 1, null, 1.5f * TimeScale);
		Invoke("SpawnRock2", 3 * TimeScale);
		MasterAudio.PlaySound("rockbreak2", 1, null, 3 * TimeScale);
		Invoke("SpawnRock3", 4 * TimeScale);
		MasterAudio.PlaySound("rockbreak1", 1, null, 4 * TimeScale);
	}

	void Despawn(){
		PoolManager.Pools["level"].Despawn(transform);
	}

	public void SpawnRock1(){
		RockCard.Obstacle = "rock_1";
		PoolManager.Pools["level"].Spawn("rock_break", RockCard.transform.position, RockCard.transform.rotation);
	}
	
	public void SpawnRock2(){
		RockCard.Obstacle = "rock_0";
		PoolManager.Pools["level"].Spawn("rock_break", RockCard.transform.position, RockCard.transform.rotation);
	}

	public void SpawnRock3(){
		RockCard.Obstacle = string.Empty;
		PoolManager.Pools["level"].Spawn("rock_break", RockCard.transform.position, RockCard.transform.rotation);
	}

	public static void UseHammer(Vector3 position){
		Hammer hammer = PoolManager.Pools["level"].Spawn("HammerUse", position, Quaternion.identity).GetComponent<Hammer>();
		hammer.Animate(position);
	}
}
