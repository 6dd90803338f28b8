/*
 * Fades a tk2d sprite or a plain SpriteRenderer between transparent and its original alpha. Awake
 * records that alpha and hides the sprite. FadeIn and FadeOut reset the timer and set a status
 * that Update advances each frame, running an optional one-shot callback at the end. A finished
 * fade-out deactivates the object, which also removes it from the static list of enabled faders
 * used by FadeOutAll.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteFadeInOut : MonoBehaviour {
	/// <summary>
	/// 0 means idle, 1 fading in and 2 fading out.
	/// </summary>
	int status;
	public static List<SpriteFadeInOut> SpriteListFadeInOut = new List<SpriteFadeInOut>();

	// FIELDS
	public tk2dSprite _sprite;
    public SpriteRenderer _spriteNative;
	public float FadeTime = 1.0f;
	
	// PRIVATE
	private float FadeTickCount = 0f;

	private System.Action OnFadeIn;
	private System.Action OnFadeOut;

	/// <summary>
	/// The alpha a fade-in reaches, taken from the sprite's colour in Awake.
	/// </summary>
	public float MaxAlpha = 0;
    // unity stuff...
    void Awake()
    {
        _sprite = gameObject.GetComponent<tk2dSprite>();
        _spriteNative = gameObject.GetComponent<SpriteRenderer>();
        if (_sprite)
        {
            MaxAlpha = _sprite.color.a;
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 0);
        }
        else
        {
            MaxAlpha = _spriteNative.color.a;
            _spriteNative.color = new Color(_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, 0);
        }
    }
	
	// Use this for initialization
	void Start () {
	
	}

	void OnEnable()
	{
		SpriteListFadeInOut.Add(this);

	}

	void OnDisable()
	{
		SpriteListFadeInOut.Remove(this);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (status != 0)
		{
			if (Main.main)
				Main.main.SetBlockedUITickCount(1);
			FadeTickCount += Time.deltaTime;
			// Clamping makes the last step land exactly on 1. For example, FadeTime 1 and MaxAlpha
			// 0.8 give alpha 0.4 after 0.5 s.
			if (FadeTickCount > FadeTime)
				FadeTickCount = FadeTime;

			if (status == 1)
			{
				if (_sprite)
					_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, Mathf.Lerp(0f, MaxAlpha,FadeTickCount / FadeTime));
				if (_spriteNative)
					_spriteNative.color = new Color(_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, Mathf.Lerp(0f, MaxAlpha,FadeTickCount / FadeTime));
				if (FadeTickCount >= FadeTime)
				{
					status = 0;
					if (Main.main)
						Main.main.BlockedUITickCount = 0;
					if (OnFadeIn != null)
					{
						// The callback is cleared after running, so it fires for one fade only.
						OnFadeIn();
						OnFadeIn = null;
					}

				}
			}
			if (status == 2)
			{
				if (_sprite)
					_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, Mathf.Lerp(MaxAlpha, 0f,FadeTickCount / FadeTime));
				if (_spriteNative)
					_spriteNative.color = new Color(_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, Mathf.Lerp(MaxAlpha, 0f,FadeTickCount / FadeTime));
				if (FadeTickCount >= FadeTime)
				{
					status = 0;
					if (Main.main)
						Main.main.BlockedUITickCount = 0;
					if (OnFadeOut != null)
					{
						OnFadeOut();
						OnFadeOut = null;
					}
					gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void FadeIn()
	{
		// Activates the object first so that Update runs, then snaps alpha to 0, so calling this
		// mid-fade restarts from the start.
		gameObject.SetActive(true);
		if (_sprite)
			_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 0);
		
		if (_spriteNative)
			_spriteNative.color = new Color(_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, 0);		
		FadeTickCount = 0;
		status = 1;
	}
	
	public void FadeOut()
	{
		gameObject.SetActive(true);
		if (_sprite)
			_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, MaxAlpha);
        if (_spriteNative)
            _spriteNative.color = new Color(_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, MaxAlpha);
		FadeTickCount = 0;
		// Mirrors FadeIn, starting from MaxAlpha instead of 0.
		status = 2;
	}

	public static void FadeOutAll()
	{
		foreach(SpriteFadeInOut sprite in SpriteListFadeInOut)
		{
			sprite.FadeOut();
		}
	}

	public void FadeIn(System.Action exitNow)
	{
		// Replaces any stored fade-in callback, then starts the fade.
		this.OnFadeIn = exitNow;
		this.FadeIn();
	}
	public void FadeOut(System.Action exitNow)
	{
		this.OnFadeOut = exitNow;
		this.FadeOut();
	}
}
