/*
 * Each frame, moves this object to the mouse position, converted to world space through the main
 * camera, at z -100; on iPhone, Android and Windows Phone players it deactivates itself at start.
 */
using UnityEngine;

public class GameCursor : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer 
            || Application.platform == RuntimePlatform.Android 
            || Application.platform == RuntimePlatform.WP8Player)
        {
            gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (Camera.main)
	    {
            Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(p.x, p.y, -100);
	    }
	}
}
