/*
 * Scrolls the map while the pointer is over this object's collider. CurrentSpeed ramps from 0 to 1
 * in half a second and back down on exit. MapOffSet then moves by CurrentSpeed times Speed per
 * second, clamped to plus or minus 275.
 */
using UnityEngine;

public class MapScroll : MonoBehaviour {
    public float Speed;
    public bool MouseIsOver;
    public float CurrentSpeed;

    public void OnMouseOver() {
        MouseIsOver = true;
    }

    public void OnMouseExit() {
        MouseIsOver = false;
    }

	void Start () {
        
	}
	
	void Update () {
        if (MouseIsOver)
            CurrentSpeed += Time.deltaTime * 2;
        else
            CurrentSpeed -= Time.deltaTime * 2;

        if (CurrentSpeed > 1)
            CurrentSpeed = 1;
        if (CurrentSpeed < 0)
            CurrentSpeed = 0;

        Main.main.player.SaveData.MapOffSet = Mathf.Clamp(Main.main.player.SaveData.MapOffSet + (CurrentSpeed * Speed * Time.deltaTime), -275, 275);
	}
}
