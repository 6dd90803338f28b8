/*
 * Shows a loading screen. LoadLevel fades in black and starts a coroutine that loads the scene
 * asynchronously, growing a fill bar while the localized loading text gets animated dots.
 * Activation is held until the bar reaches 0.9, then released as the black fades out. The fade-out
 * callback clears LoadingNow, and Update then deactivates the object, which stops the label
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using TinyHelpers.DG;
using TinyHelpers.Extensions;
using System.Collections.Generic;
using DG.Tweening;

  public  enum LoadingStyle
{
	FadeInOutBlack,
	ScreenLoading,
	Credits,
  }

public class Loading : MonoBehaviour {

	public static Loading instance;

	public static string LevelToLoad = string.Empty;
	public static string LasttLevelLoaded = "mainmenu";

	public GameObject Black;
	public bool LoadingNow = false;
	public LoadingStyle LoadingStyle;
	public SpriteFadeInOut SpriteFadeInOutBlack;
	public  TMPro.TextMeshPro label;
	public tk2dSlicedSprite FillBarr;
	public tk2dSlicedSprite FillBarrBase;
	public string LoadingText;
	public AsyncOperation async;

	public tk2dSprite Logo;
	public SpriteRenderer BackGround;

	public bool Saindo;
	
	public void Awake()
	{
		// LevelToLoad is static and outlives the scene, so a freshly loaded "loading" scene
		// resumes the pending load.
		if (LevelToLoad != string.Empty && Application.loadedLevelName == "loading")
		{			
			LoadLevel(LevelToLoad, LoadingStyle.ScreenLoading);
		}
		
		instance = this;
		LoadingText = I2.Loc.LocalizationManager.GetTermTranslation("loading");
	}

	void OnEnable()
	{
		LoadingText = I2.Loc.LocalizationManager.GetTermTranslation("loading");
		label.text = LoadingText + "...";
		StartCoroutine("UpdateLabel");
	}

	void OnDisable()
	{
		StopCoroutine("UpdateLabel");
	}

	public void LoadLevel(string _name, LoadingStyle _style = LoadingStyle.ScreenLoading)
	{
		Saindo = false;
		Main.main.SetBlockedUITickCount(100f);
		Utils.ModalDialogs.Clear();
		LevelToLoad = _name;
		// The credits scene is not remembered as the last level loaded.
		if (LevelToLoad != "credits")
			LasttLevelLoaded = LevelToLoad;
		gameObject.SetActive(true);
		Black.SetActive(true);
		SpriteFadeInOutBlack.FadeIn();
		LoadingNow = true;
		StartCoroutine (LoadLevelNow (LevelToLoad, _style));
		UpdateColors();
	}

	


	IEnumerator LoadLevelNow (string _name, LoadingStyle _style = LoadingStyle.ScreenLoading)
	{			
		FillBarr.dimensions = new Vector2(90, 60);
		yield return new WaitForSeconds(1);		
		async = Application.LoadLevelAsync(_name);	
		async.allowSceneActivation = false;	
		var p = 0f;
		// With activation held, async.progress stops at 0.9, so the loop waits for the load, and p
		// rises at most 0.01 per wait. The bar grows from 90+410*0.1 = 131 to about 500 wide.
		while (p < 0.9f)
		{
			if (p < async.progress)
				p += 0.01f;
			FillBarr.dimensions = new Vector2(90 + 410 * (p + 0.1f), 60);
			yield return new WaitForSeconds(0.01f);
		}		
		async.allowSceneActivation = true;
		SpriteFadeInOutBlack.FadeOut(FinishLoading);

		Saindo = true;
	}

	void FinishLoading()
	{
		LoadingNow = false;
		Main.main.BlockedUITickCount = 0;
	}

	IEnumerator UpdateLabel ()
	{
		while(true)
		{
			// The label holds the text plus three dots, and showing 1, 2, 3 and then 0 of them,
			// each for 0.1 s, animates the ellipsis.
			label.maxVisibleCharacters = LoadingText.Length+1;
			yield return new WaitForSeconds(0.1f);
			label.maxVisibleCharacters = LoadingText.Length+2;
			yield return new WaitForSeconds(0.1f);
			label.maxVisibleCharacters = LoadingText.Length+3;
			yield return new WaitForSeconds(0.1f);
			label.maxVisibleCharacters = LoadingText.Length;
			yield return new WaitForSeconds(0.1f);
		}
	}

	void Update()
	{
		if (!LoadingNow)
		{
			gameObject.SetActive(false);
			
		}
		UpdateColors();
	}

	void UpdateColors()
	{
		// Every part takes the background's colour, and the label takes only its alpha, so the
		// whole screen fades with the background.
		Logo.color = BackGround.color;
		FillBarr.color = BackGround.color;
		FillBarrBase.color = BackGround.color;
		label.color = new Color(label.color.r, label.color.g, label.color.b, BackGround.color.a);
	}

}
