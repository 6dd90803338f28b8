/*
 * Fades a logo in and then out while preloading the main menu with activation held. Once the
 * fade-out completes, PodeSair lets Update activate the menu.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Splash : MonoBehaviour {
	
	public SpriteRenderer Logo;
	AsyncOperation async;
	public bool PodeSair = false;
	public SpriteFadeInOut Black;

	// Use this for initialization
	void Start () 
	{
		Logo.color = new Color(1,1,1,0);
		PodeSair = false;
		StartGame();
	}

	void StartGame()
	{

		Logo.DOColor(new Color(1,1,1,1),1f).SetDelay(0.5f);

		// This fade-out starts 4 s in, so the menu can appear about 5 s after start at the
		// earliest.
		Logo.DOColor(new Color(1,1,1,0),1f).SetDelay(4f).OnComplete(()=>
		{
			PodeSair = true;
		});

	

		StartCoroutine(LoadMainMenu());
	}

	

	void Update()
	{
		if (PodeSair) async.allowSceneActivation = true;
	}

	IEnumerator LoadMainMenu()
	{
		yield return new WaitForSeconds(.3f);
		async = Application.LoadLevelAsync("mainmenu");
		async.allowSceneActivation = false;
		yield return async;

	}

	void AllowExit()
	{
		PodeSair = true;
	}
	
}
