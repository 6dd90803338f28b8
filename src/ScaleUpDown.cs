/*
 * Pulses a tk2dSprite's scale, or the transform's scale if there is no tk2dSprite, between
 * MinValue and MaxValue at Speed units per second. When not Active, the scale holds at MinValue or
 * MaxValue depending on PadraoMin.
 */
using UnityEngine;

public class ScaleUpDown : MonoBehaviour {

	public float MinValue = 0.9f;
	public float MaxValue = 1f;
	/// <summary>
	/// 0 while growing and 1 while shrinking; starts at 0.
	/// </summary>
	private int UpDown;
	public bool PadraoMin = false;
	public bool Active = true;
	public tk2dSprite sprite;
	public Vector3 Scale;
	public float Speed = 1;

	// Use this for initialization
	void Awake () 
	{
		sprite = gameObject.GetComponent<tk2dSprite>();
		if (sprite != null)
		{
			Scale = sprite.scale;
		}
		else		
		{
			
			Scale = transform.localScale;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Active == false)
		{
			if (PadraoMin)
			{
				Scale = new Vector3(MinValue,MinValue,MinValue);
			}
			else
			{
				Scale = new Vector3(MaxValue,MaxValue,MaxValue);
			}
		}
		else if (UpDown == 0)
		{
			Scale = new Vector3(Scale.x + (Time.deltaTime * Speed) ,Scale.y + (Time.deltaTime * Speed),Scale.z + (Time.deltaTime * Speed));
			// Only x is tested, and the clamp makes all axes equal. With the defaults, one rise
			// from 0.9 to 1 takes 0.1 s.
			if (Scale.x > MaxValue)
			{
				Scale = new Vector3(MaxValue,MaxValue,MaxValue);
				UpDown = 1;
			}
		}
		else
		{
			Scale = new Vector3(Scale.x - (Time.deltaTime * Speed),Scale.y - (Time.deltaTime * Speed),Scale.z - (Time.deltaTime * Speed));
			if (Scale.x < MinValue)
			{
				Scale = new Vector3(MinValue,MinValue,MinValue);
				UpDown = 0;
			}
		}
		if (sprite != null)
		{
			sprite.scale = Scale;
		}
		else
		{
			gameObject.transform.localScale = Scale;
		}
	}
}
