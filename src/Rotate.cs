using UnityEngine;

public class Rotate : MonoBehaviour {

	public Vector3 RotateDir;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// RotateDir is in degrees per second on each axis; scaling by deltaTime keeps the speed
		// frame-rate independent.
		gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x + (RotateDir.x * Time.deltaTime),gameObject.transform.eulerAngles.y + (RotateDir.y * Time.deltaTime),gameObject.transform.eulerAngles.z + (RotateDir.z * Time.deltaTime));
	}
}
