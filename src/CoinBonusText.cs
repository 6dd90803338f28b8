/*
 * Shows a floating coin-bonus number and adds that amount to the level's running bonus. Spawn
 * takes an instance from the "level" pool and calls PlayAnim to set the label and credit
 * Level.instance.CoinBonus. OnSpawned fades the text in, moves it up, fades it out and returns it
 * to the pool.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class CoinBonusText : MonoBehaviour {
public TMPro.TextMeshPro text;
	public int Gold;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public static void Spawn(int _gold, Vector3 _position){
		GameObject go = PoolManager.Pools["level"].Spawn("CoinBonusText", _position, Quaternion.identity).gameObject;
		go.GetComponent<CoinBonusText>().PlayAnim(_gold);
	}

	void PlayAnim(int _gold){
		text.text = _gold.ToString();
		Gold = _gold;
		Level.instance.CoinBonus += Gold;
	}

	public void OnSpawned(){
		text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
		DOTween.ToAlpha(() => text.color, x => text.color = x, 1, 0.3f);
		// The fade-out starts at 1 s and ends at 1.3 s, before the 1.6 s rise finishes and
		// despawns the object.
		DOTween.ToAlpha(() => text.color, x => text.color = x, 0, 0.3f).SetDelay(1);


		transform.DOMoveY(200, 1.6f, true).OnComplete(() => {
			PoolManager.Pools["level"].Despawn(transform);
		});
	}
}
