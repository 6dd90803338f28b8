/*
 * Shows up to three splash images from the streaming assets folder, then activates a preloaded
 * scene. Start loads the images, fades the black cover out and begins loading the "splash" scene
 * with activation held. Update gives each image four seconds, fading through black to the next
 * loaded one. After the last image it fades to black, and GoToMenu releases the held scene.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using DG.Tweening;
using TinyHelpers.DG;
using TinyHelpers.Extensions;

public class PublisherSplash : MonoBehaviour {

	public SpriteFadeInOut Black;
	public Sprite Splash1;
	string Splash1File;
	public Sprite Splash2;
	string Splash2File;
	public Sprite Splash3;
	string Splash3File;
	public SpriteRenderer SplashSprites;
	bool Completed = false;
	float Delay = 0;
	AsyncOperation async;
	public bool PodeSair = false;
	public bool LoadingMain = true;
	public int SplashNow = 1;

	// Use this for initialization
	void Start () {
		Splash1File = Application.streamingAssetsPath+"/splash1.jpg";
		Splash2File = Application.streamingAssetsPath+"/splash2.jpg";
		Splash3File = Application.streamingAssetsPath+"/splash3.jpg";
		StartCoroutine("LoadSplash1");
		StartCoroutine("LoadSplash2");
		StartCoroutine("LoadSplash3");
		Black.gameObject.SetActive(true);
		Black.FadeOut();
		LoadingMain = false;
		StartCoroutine(LoadSplash());
	}

	IEnumerator LoadSplash1()
	{
		if (Splash1File.Contains ("://")) {
			WWW www = new WWW(Splash1File);
			yield return www;
			if (www.texture)
				Splash1 = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0.5f, 0.5f), 1);
		} else {
			Texture2D tex;
			// LoadImage resizes this 2x2 placeholder to the image's size.
			tex = new Texture2D (2, 2);
			if (System.IO.File.Exists (Splash1File)) {				
				tex.LoadImage (System.IO.File.ReadAllBytes (Splash1File));
				Splash1 = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f), 1);
			}
		}
		// Only the first image is shown here. ShowSplash2 and ShowSplash3 swap in the others.
		SplashSprites.sprite = Splash1;
	}

	IEnumerator LoadSplash2()
	{
		if (Splash2File.Contains ("://")) {
			WWW www = new WWW(Splash2File);
			yield return www;
			if (www.texture)
				Splash2 = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0.5f, 0.5f), 1);
		} else {
			Texture2D tex;
			tex = new Texture2D (2, 2);
			if (System.IO.File.Exists (Splash2File)) {				
				tex.LoadImage (System.IO.File.ReadAllBytes (Splash2File));
				Splash2 = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f), 1);
			}
		}
	}

	IEnumerator LoadSplash3()
	{
		if (Splash3File.Contains ("://")) {
			WWW www = new WWW(Splash3File);
			yield return www;
			if (www.texture)
				Splash3 = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0.5f, 0.5f), 1);
		} else {
			Texture2D tex;
			tex = new Texture2D (2, 2);
			if (System.IO.File.Exists (Splash3File)) {				
				tex.LoadImage (System.IO.File.ReadAllBytes (Splash3File));
				Splash3 = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f), 1);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		Delay+=Time.deltaTime;
		if (Delay > 4 && !Completed)
		{
			// Advances only once the black cover is fully transparent, that is, after its fade-out
			// has finished.
			if (Black._sprite.color.a == 0)
			{								
				Delay = 0;
				SplashNow++;
				// A missing second image is skipped: SplashNow goes to 3, and if the third is also
				// missing, the menu path runs in the same frame.
				if (SplashNow == 2 && !Splash2)
					SplashNow++;
				if (SplashNow == 2 && Splash2)
				{
					Black.FadeIn(ShowSplash2);
					return;
				}
				if (SplashNow == 3 && Splash3)
				{
					Black.FadeIn(ShowSplash3);
					return;
				}
                if (!LoadingMain) {
					Completed = true;
										
					Black.FadeIn(GoToMenu);
				}
				else
				{
					// Retries after about 0.5 s, when Delay passes 4 again.
					Delay = 3.5f;
				}
			}
		}
		if (Input.anyKeyDown)
		{
			if (Black._sprite.color.a == 0 && Delay > 1)
			{
				// A key press after the first second of a visible image skips it on the next
				// frame, since Delay then exceeds 4.
				Delay = 4;
			}
		}
	}

	void ShowSplash3()
	{
		SplashSprites.sprite = Splash3;		
		Black.FadeOut();
	}

	void ShowSplash2()
	{
		SplashSprites.sprite = Splash2;		
		Black.FadeOut();
	}



	public void GoToMenu()
	{
		async.allowSceneActivation = true;
	}

	IEnumerator LoadSplash()
	{
		
		async = Application.LoadLevelAsync("splash");
		async.allowSceneActivation = false;
		yield return async;
		PodeSair = true;
	}

}
